// Stand-in for the Facebook Graph API behind FB.API and FB.AppRequest: an in-memory social graph
// that the host seeds (users, friends of the logged-in user, scores, app requests).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>An app request as the graph keeps it; the host may add its own.</summary>
	public class GraphAppRequest
	{
		public string Id;
		public string FromId;
		public string ToId;				// null: sent through the friend picker, to nobody chosen
		public string Message;
		public string Data;
		public string Title;
		public string ActionType;		// "send", "askfor" or null
		public string ObjectId;
		public DateTime CreatedTime = DateTime.UtcNow;
	}

	public static class FacebookGraph
	{
		/// <summary>The player a login signs in; null: the login dialog is cancelled.</summary>
		public static string LocalUserId;
		/// <summary>Every user the graph knows, id -> full name.</summary>
		public static Dictionary<string, string> Users = new Dictionary<string, string>();
		/// <summary>Ids of the logged-in user's friends who use the app.</summary>
		public static List<string> Friends = new List<string>();
		/// <summary>The app's scores, user id -> score.</summary>
		public static Dictionary<string, int> Scores = new Dictionary<string, int>();
		/// <summary>App requests, the host's and those FB.AppRequest sent.</summary>
		public static List<GraphAppRequest> AppRequests = new List<GraphAppRequest>();
		public static int ActivateAppCount;

		static int nextRequestId = 1000;
		static readonly List<Action> pending = new List<Action>();
		static FacebookRunner runner;

		/// <summary>Forgets the graph, the login, FB.Init and any reply not yet delivered.</summary>
		public static void Reset()
		{
			LocalUserId = null;
			Users = new Dictionary<string, string>();
			Friends = new List<string>();
			Scores = new Dictionary<string, int>();
			AppRequests = new List<GraphAppRequest>();
			ActivateAppCount = 0;
			nextRequestId = 1000;
			pending.Clear();
			AccessToken.CurrentAccessToken = null;
			FB.ResetInit();
		}

		internal static string NewToken()
		{
			return "EAA" + Guid.NewGuid().ToString("N");
		}

		/// <summary>Runs the action on the next frame.</summary>
		internal static void Later(Action action)
		{
			pending.Add(action);
			if (runner == null)
			{
				var go = new GameObject("FacebookSDK");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<FacebookRunner>();
			}
		}

		internal static void RunPending()
		{
			Action[] batch = pending.ToArray();
			pending.Clear();
			foreach (Action a in batch)
			{
				try { a(); }
				catch (Exception e) { Debug.LogError(e.ToString()); }
			}
		}

		internal static void RunnerGone(FacebookRunner gone)
		{
			if (!ReferenceEquals(gone, runner)) return;
			runner = null;
			pending.Clear();
		}

		static string NameOf(string id)
		{
			string name;
			return id != null && Users.TryGetValue(id, out name) ? name : null;
		}

		static Dictionary<string, object> UserRef(string id)
		{
			return new Dictionary<string, object> { { "id", id }, { "name", NameOf(id) } };
		}

		internal static FacebookResult Answer(string query, HttpMethod method, Dictionary<string, string> form)
		{
			if (!FB.IsLoggedIn)
				return FacebookResult.Fail("An active access token must be used to query information about the current user.", 2500);
			string me = AccessToken.CurrentAccessToken.UserId;
			if (NameOf(me) == null)
				return FacebookResult.Fail("Invalid OAuth access token.", 190);

			string path = query ?? "";
			int scheme = path.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0)
			{
				int slash = path.IndexOf('/', scheme + 3);
				path = slash < 0 ? "" : path.Substring(slash);
			}
			var args = new Dictionary<string, string>();
			int qm = path.IndexOf('?');
			if (qm >= 0)
			{
				foreach (string pair in path.Substring(qm + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0) args[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
				path = path.Substring(0, qm);
			}
			var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			if (parts.Count > 0 && parts[0].Length > 1 && parts[0][0] == 'v' && char.IsDigit(parts[0][1]))
				parts.RemoveAt(0);
			for (int i = 0; i < parts.Count; i++)
				if (parts[i] == "me") parts[i] = me;

			string fieldsArg;
			List<string> fields = args.TryGetValue("fields", out fieldsArg) ? fieldsArg.Split(',').Select(f => f.Trim()).ToList() : null;
			int limit = Limit(args, fields);

			if (method == HttpMethod.GET && parts.Count == 2 && parts[1] == "picture")
				return Picture(parts[0], args);
			if (method == HttpMethod.GET && parts.Count == 1)
				return Profile(parts[0], me, fields);
			if (method == HttpMethod.GET && parts.Count == 2 && parts[0] == me && parts[1] == "friends")
				return FriendList(me, fields, limit);
			if (method == HttpMethod.GET && parts.Count == 2 && parts[0] == "app" && parts[1] == "scores")
				return ScoreList(me, fields, limit);
			if (method == HttpMethod.POST && parts.Count == 2 && parts[0] == me && parts[1] == "scores")
				return PostScore(me, form);
			if (method == HttpMethod.GET && parts.Count == 2 && parts[0] == me && parts[1] == "apprequests")
				return RequestList(me, fields, args, limit);
			if (method == HttpMethod.DELETE && parts.Count == 1)
				return DeleteRequest(parts[0], me);
			return FacebookResult.Fail("Unsupported " + method + " request: " + query);
		}

		static int Limit(Dictionary<string, string> args, List<string> fields)
		{
			string text;
			int n;
			if (args.TryGetValue("limit", out text) && int.TryParse(text, out n)) return n;
			if (fields != null)
			{
				foreach (string f in fields)
				{
					int at = f.IndexOf(".limit(", StringComparison.Ordinal);
					if (at >= 0 && int.TryParse(f.Substring(at + 7).TrimEnd(')'), out n)) return n;
				}
			}
			return 25;
		}

		static string FieldName(string field)
		{
			int cut = field.IndexOfAny(new[] { '.', '{' });
			return cut < 0 ? field : field.Substring(0, cut);
		}

		static FacebookResult Picture(string id, Dictionary<string, string> args)
		{
			if (NameOf(id) == null)
				return FacebookResult.Fail("Unsupported get request. Object with ID '" + id + "' does not exist.");
			string text;
			int width = 50, height = 50;
			if (args.TryGetValue("width", out text)) int.TryParse(text, out width);
			if (args.TryGetValue("height", out text)) int.TryParse(text, out height);
			var body = new Dictionary<string, object> { { "id", id }, { "width", width }, { "height", height } };
			return FacebookResult.Reply(body, new Texture2D(width, height));
		}

		static Dictionary<string, object> UserFields(string id, string me, List<string> fields, out string bad)
		{
			bad = null;
			string name = NameOf(id);
			var entry = new Dictionary<string, object> { { "id", id } };
			foreach (string field in fields ?? new List<string> { "name" })
			{
				string f = FieldName(field);
				int space = name.IndexOf(' ');
				if (f == "id") continue;
				else if (f == "name") entry["name"] = name;
				else if (f == "first_name") entry["first_name"] = space < 0 ? name : name.Substring(0, space);
				else if (f == "last_name") entry["last_name"] = space < 0 ? "" : name.Substring(space + 1);
				else if (f == "installed") entry["installed"] = id == me || Friends.Contains(id);
				else { bad = f; return null; }
			}
			return entry;
		}

		static FacebookResult Profile(string id, string me, List<string> fields)
		{
			if (NameOf(id) == null)
				return FacebookResult.Fail("Unsupported get request. Object with ID '" + id + "' does not exist.");
			string bad;
			var entry = UserFields(id, me, fields, out bad);
			return entry == null ? FacebookResult.Fail("(#100) Tried accessing nonexisting field (" + bad + ")") : FacebookResult.Reply(entry);
		}

		static FacebookResult FriendList(string me, List<string> fields, int limit)
		{
			var data = new List<object>();
			string bad = null;
			foreach (string id in Friends.Where(f => NameOf(f) != null && f != me).Distinct().Take(limit))
			{
				var entry = UserFields(id, me, fields, out bad);
				if (entry == null) return FacebookResult.Fail("(#100) Tried accessing nonexisting field (" + bad + ")");
				data.Add(entry);
			}
			return FacebookResult.Reply(new Dictionary<string, object> {
				{ "data", data },
				{ "summary", new Dictionary<string, object> { { "total_count", Friends.Count(f => NameOf(f) != null && f != me) } } }
			});
		}

		static FacebookResult ScoreList(string me, List<string> fields, int limit)
		{
			var names = fields == null ? new List<string> { "score", "user" } : fields.Select(FieldName).ToList();
			var people = new List<string> { me };
			people.AddRange(Friends.Where(f => f != me && NameOf(f) != null));
			var data = new List<object>();
			foreach (string id in people.Distinct().Where(Scores.ContainsKey).OrderByDescending(id => Scores[id]).Take(limit))
			{
				var entry = new Dictionary<string, object>();
				if (names.Contains("score")) entry["score"] = Scores[id];
				if (names.Contains("user")) entry["user"] = UserRef(id);
				data.Add(entry);
			}
			return FacebookResult.Reply(new Dictionary<string, object> { { "data", data } });
		}

		static FacebookResult PostScore(string me, Dictionary<string, string> form)
		{
			if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
				return FacebookResult.Fail("(#200) Requires extended permission: publish_actions", 200);
			string text;
			int score;
			if (form == null || !form.TryGetValue("score", out text) || !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
				return FacebookResult.Fail("(#100) Param score must be an integer");
			Scores[me] = score;
			return FacebookResult.Reply(new Dictionary<string, object> { { "success", true } });
		}

		static DateTime When(string text, DateTime otherwise)
		{
			DateTime now = DateTime.UtcNow;
			long seconds;
			DateTime parsed;
			if (string.IsNullOrEmpty(text)) return otherwise;
			if (text == "now") return now;
			if (text == "today") return now.Date;
			if (text == "yesterday") return now.Date.AddDays(-1);
			if (long.TryParse(text, out seconds)) return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
			if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed)) return parsed;
			return otherwise;
		}

		static FacebookResult RequestList(string me, List<string> fields, Dictionary<string, string> args, int limit)
		{
			string text;
			DateTime since = When(args.TryGetValue("since", out text) ? text : null, DateTime.MinValue);
			DateTime until = When(args.TryGetValue("until", out text) ? text : null, DateTime.MaxValue);
			var names = fields == null ? null : fields.Select(FieldName).ToList();
			var data = new List<object>();
			foreach (GraphAppRequest r in AppRequests.Where(r => r.ToId == me && r.CreatedTime >= since && r.CreatedTime <= until).Take(limit))
			{
				var entry = new Dictionary<string, object> {
					{ "id", r.Id },
					{ "from", UserRef(r.FromId) },
					{ "to", UserRef(r.ToId) },
					{ "message", r.Message },
					{ "data", r.Data },
					{ "created_time", r.CreatedTime.ToString("yyyy-MM-dd'T'HH:mm:ss+0000", CultureInfo.InvariantCulture) }
				};
				if (names != null)
				{
					foreach (string key in entry.Keys.ToList())
						if (key != "id" && !names.Contains(key)) entry.Remove(key);
				}
				data.Add(entry);
			}
			return FacebookResult.Reply(new Dictionary<string, object> { { "data", data } });
		}

		static FacebookResult DeleteRequest(string id, string me)
		{
			GraphAppRequest r = AppRequests.FirstOrDefault(x => x.Id == id);
			if (r == null)
				return FacebookResult.Fail("Unsupported delete request. Object with ID '" + id + "' does not exist.");
			if (r.ToId != me && r.FromId != me)
				return FacebookResult.Fail("(#200) Permissions error", 200);
			AppRequests.Remove(r);
			return FacebookResult.Reply(new Dictionary<string, object> { { "success", true } });
		}

		internal static FacebookResult SendRequest(string message, OGActionType? actionType, string objectId,
			List<string> to, string data, string title, int? maxRecipients)
		{
			if (!FB.IsLoggedIn)
				return FacebookResult.Fail("An active access token must be used to send app requests.", 2500);
			string me = AccessToken.CurrentAccessToken.UserId;
			if (string.IsNullOrEmpty(message))
				return FacebookResult.Fail("(#100) Param message must be non-empty");
			if (actionType != null && string.IsNullOrEmpty(objectId))
				return FacebookResult.Fail("(#100) An object id is required with an action type");
			if (to != null)
			{
				string unknown = to.FirstOrDefault(id => NameOf(id) == null || id == me);
				if (unknown != null)
					return FacebookResult.Fail("(#100) Invalid recipient: " + unknown);
			}
			string requestId = (nextRequestId++).ToString(CultureInfo.InvariantCulture);
			var recipients = to ?? new List<string> { null };
			foreach (string id in recipients)
			{
				AppRequests.Add(new GraphAppRequest {
					Id = id == null ? requestId : requestId + "_" + id,
					FromId = me,
					ToId = id,
					Message = message,
					Data = data,
					Title = title,
					ActionType = actionType == null ? null : actionType.ToString().ToLowerInvariant(),
					ObjectId = objectId
				});
			}
			Debug.Log("FB: app request " + requestId + " to " + (to == null ? "(friend picker)" : string.Join(",", to)));
			return FacebookResult.Reply(new Dictionary<string, object> {
				{ "request", requestId },
				{ "to", (to ?? new List<string>()).Cast<object>().ToList() }
			});
		}
	}

	/// <summary>Delivers the SDK's callbacks once per frame.</summary>
	class FacebookRunner : MonoBehaviour
	{
		void Update()
		{
			FacebookGraph.RunPending();
		}

		void OnDestroy()
		{
			FacebookGraph.RunnerGone(this);
		}
	}
}
