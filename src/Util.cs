using System.Collections.Generic;
using LitJson;

/// <summary>
/// Helpers for the social graph replies: the picture path of a user and the JSON replies turned
/// into plain dictionaries and lists.
/// </summary>
public class Util {

	/// <summary>
	/// Graph path of a user's picture at the given size, for FB.API; id may be "me".
	/// </summary>
	public static string GetPictureURL (string id, int width, int height) {
		return "/" + id + "/picture?width=" + width.ToString() + "&height=" + height.ToString();
	}

	/// <summary>
	/// The "data" list of a graph reply, each entry a Dictionary&lt;string, object&gt; (nested objects
	/// likewise). A reply without a data list, or one that is not JSON, gives an empty list.
	/// </summary>
	public static List<object> DeserializeScores (string raw) {
		List<object> list = new List<object>();

		JsonData reply = Parse(raw);
		if(reply == null || !reply.IsObject || !reply.Keys.Contains("data"))
			return list;

		JsonData data = reply["data"];
		if(data == null || !data.IsArray)
			return list;

		for(int i = 0; i < data.Count; i++){
			list.Add(ToPlain(data[i]));
		}
		return list;
	}

	/// <summary>
	/// The top-level fields of a profile reply as strings, e.g. "id" and "first_name". Nested
	/// values are kept as their JSON text; an unreadable reply gives an empty dictionary.
	/// </summary>
	public static Dictionary<string, string> DeserializeJSONProfile (string raw) {
		Dictionary<string, string> profile = new Dictionary<string, string>();

		JsonData reply = Parse(raw);
		if(reply == null || !reply.IsObject)
			return profile;

		foreach(string key in reply.Keys){
			JsonData value = reply[key];
			if(value == null)
				profile[key] = null;
			else if(value.IsObject || value.IsArray)
				profile[key] = value.ToJson();
			else
				profile[key] = ToPlain(value).ToString();
		}
		return profile;
	}

	static JsonData Parse (string raw) {
		if(string.IsNullOrEmpty(raw))
			return null;
		try{
			return JsonMapper.ToObject(raw);
		}catch(System.Exception){
			return null;
		}
	}

	/// <summary>
	/// Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole numbers long,
	/// other numbers double.
	/// </summary>
	static object ToPlain (JsonData value) {
		if(value == null)
			return null;

		if(value.IsObject){
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach(string key in value.Keys){
				dict[key] = ToPlain(value[key]);
			}
			return dict;
		}
		if(value.IsArray){
			List<object> list = new List<object>();
			for(int i = 0; i < value.Count; i++){
				list.Add(ToPlain(value[i]));
			}
			return list;
		}
		if(value.IsString)
			return (string)value;
		if(value.IsInt)
			return (long)(int)value;
		if(value.IsLong)
			return (long)value;
		if(value.IsDouble)
			return (double)value;
		if(value.IsBoolean)
			return (bool)value;
		return null;
	}
}
