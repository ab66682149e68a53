// Stand-in for UnityEngine.Analytics (Unity Analytics): events and user facts are recorded in
// static lists and logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		/// <summary>Every custom event sent: its name and a copy of its data.</summary>
		public static List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
		public static string UserId;
		public static int UserBirthYear;

		public static void ResetStandIn()
		{
			Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
			UserId = null;
			UserBirthYear = 0;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
			var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserId(string userId)
		{
			UserId = userId;
			Debug.Log("Analytics: user id " + userId);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserBirthYear(int birthYear)
		{
			UserBirthYear = birthYear;
			Debug.Log("Analytics: user birth year " + birthYear);
			return AnalyticsResult.Ok;
		}
	}
}
