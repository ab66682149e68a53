// Stand-in for the Facebook.Unity SDK (FB, AccessToken, results): login grants the asked
// permissions to FacebookGraph.LocalUserId, FB.API and FB.AppRequest answer from FacebookGraph.
// Every callback arrives on the next frame, as the SDK's asynchronous calls do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OneSignalPush.MiniJSON;

namespace Facebook.Unity
{
	public enum HttpMethod { GET, POST, DELETE }

	public enum OGActionType { SEND, ASKFOR, TURN }

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
		Texture2D Texture { get; }
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	/// <summary>One reply of the stand-in: an error, a cancel, or a JSON body (and a texture for pictures).</summary>
	public class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public IList<object> ResultList { get; private set; }
		public Texture2D Texture { get; private set; }
		public AccessToken AccessToken { get; private set; }
		public string RequestID { get; private set; }
		public IEnumerable<string> To { get; private set; }

		public static FacebookResult Reply(object body, Texture2D texture = null)
		{
			var r = new FacebookResult();
			r.RawResult = Json.Serialize(body);
			r.ResultDictionary = body as IDictionary<string, object>;
			r.ResultList = body as IList<object>;
			r.Texture = texture;
			r.AccessToken = global::Facebook.Unity.AccessToken.CurrentAccessToken;
			if (r.ResultDictionary != null && r.ResultDictionary.TryGetValue("request", out object id))
			{
				r.RequestID = id as string;
				r.To = r.ResultDictionary.TryGetValue("to", out object to) ? ((IEnumerable<object>)to).Select(x => x.ToString()).ToList() : new List<string>();
			}
			return r;
		}

		public static FacebookResult Fail(string message, int code = 100)
		{
			var r = new FacebookResult();
			r.Error = message;
			var body = new Dictionary<string, object> {
				{ "error", new Dictionary<string, object> { { "message", message }, { "type", "OAuthException" }, { "code", code } } }
			};
			r.RawResult = Json.Serialize(body);
			r.ResultDictionary = body;
			return r;
		}

		public static FacebookResult Cancel()
		{
			var r = new FacebookResult();
			r.Cancelled = true;
			var body = new Dictionary<string, object> { { "cancelled", true } };
			r.RawResult = Json.Serialize(body);
			r.ResultDictionary = body;
			return r;
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		public DateTime? LastRefresh { get; private set; }

		public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = new List<string>(permissions ?? new string[0]);
			LastRefresh = lastRefresh;
		}
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		internal static void ResetInit()
		{
			IsInitialized = false;
		}

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.Now; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			FacebookGraph.Later(() =>
			{
				IsInitialized = true;
				Debug.Log("FB: initialized");
				if (onInitComplete != null) onInitComplete();
			});
		}

		public static void ActivateApp()
		{
			if (!IsInitialized) { Debug.LogError("FB.ActivateApp: FB.Init has not completed"); return; }
			FacebookGraph.ActivateAppCount++;
			Debug.Log("FB: app activated");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, false, callback);
		}

		/// <summary>The only login that grants publish_ permissions.</summary>
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, true, callback);
		}

		static void LogIn(IEnumerable<string> permissions, bool publish, FacebookDelegate<ILoginResult> callback)
		{
			var asked = new List<string>(permissions ?? new string[0]);
			FacebookGraph.Later(() =>
			{
				FacebookResult result;
				string user = FacebookGraph.LocalUserId;
				if (!IsInitialized)
					result = FacebookResult.Fail("FB.Init has not completed");
				else if (string.IsNullOrEmpty(user))
					result = FacebookResult.Cancel();
				else
				{
					var granted = new List<string>();
					var old = AccessToken.CurrentAccessToken;
					if (old != null && old.UserId == user && IsLoggedIn)
						granted.AddRange(old.Permissions);
					foreach (string p in asked)
					{
						if (p.StartsWith("publish_") == publish && !granted.Contains(p))
							granted.Add(p);
					}
					AccessToken.CurrentAccessToken = new AccessToken(FacebookGraph.NewToken(), user,
						DateTime.Now.AddDays(60), granted, DateTime.Now);
					Debug.Log("FB: logged in " + user + " (" + string.Join(",", granted) + ")");
					result = FacebookResult.Reply(new Dictionary<string, object> {
						{ "user_id", user },
						{ "access_token", AccessToken.CurrentAccessToken.TokenString },
						{ "permissions", string.Join(",", granted) }
					});
				}
				if (callback != null) callback(result);
			});
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			Debug.Log("FB: logged out");
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			var form = formData == null ? null : new Dictionary<string, string>(formData);
			FacebookGraph.Later(() =>
			{
				FacebookResult result = IsInitialized ? FacebookGraph.Answer(query, method, form) : FacebookResult.Fail("FB.Init has not completed");
				if (callback != null) callback(result);
			});
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
			IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			Request(message, null, null, to, data, title, maxRecipients, callback);
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to,
			string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Request(message, actionType, objectId, to, data, title, null, callback);
		}

		static void Request(string message, OGActionType? actionType, string objectId, IEnumerable<string> to,
			string data, string title, int? maxRecipients, FacebookDelegate<IAppRequestResult> callback)
		{
			var recipients = to == null ? null : new List<string>(to);
			FacebookGraph.Later(() =>
			{
				FacebookResult result = IsInitialized
					? FacebookGraph.SendRequest(message, actionType, objectId, recipients, data, title, maxRecipients)
					: FacebookResult.Fail("FB.Init has not completed");
				if (callback != null) callback(result);
			});
		}
	}
}
