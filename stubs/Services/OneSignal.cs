// Stand-in for OneSignal (push notifications): Init registers this device under a local player
// id, GetIdsAvailable answers it, PostNotification keeps the notification and answers it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
	public delegate void IdsAvailable(string playerID, string pushToken);
	public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
	public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

	/// <summary>Host setting: this device's player id; null gives a new id at Init.</summary>
	public static string PlayerId;
	/// <summary>Host setting: this device's push token (may stay null).</summary>
	public static string PushToken;
	/// <summary>Every notification posted and accepted.</summary>
	public static List<Dictionary<string, object>> Notifications = new List<Dictionary<string, object>>();

	static string appId;
	static NotificationReceived received;

	public static string AppId { get { return appId; } }

	public static void ResetStandIn()
	{
		PlayerId = null;
		PushToken = null;
		Notifications = new List<Dictionary<string, object>>();
		appId = null;
		received = null;
	}

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate, bool autoRegister = true)
	{
		OneSignal.appId = appId;
		received = inNotificationDelegate;
		if (PlayerId == null) PlayerId = Guid.NewGuid().ToString();
		Debug.Log("OneSignal: initialised app " + appId + ", player " + PlayerId);
	}

	public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate)
	{
		if (appId == null)
		{
			Debug.Log("OneSignal: GetIdsAvailable before Init");
			return;
		}
		if (inIdsAvailableDelegate != null) inIdsAvailableDelegate(PlayerId, PushToken);
	}

	public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess inOnPostNotificationSuccess, OnPostNotificationFailure inOnPostNotificationFailure)
	{
		string error = null;
		object ids;
		var players = new List<string>();
		if (appId == null)
			error = "OneSignal is not initialised";
		else if (data == null || !data.ContainsKey("contents"))
			error = "Notification content must not be null for any languages.";
		else if (!data.TryGetValue("include_player_ids", out ids) || !(ids is IEnumerable))
			error = "You must include which players, segments, or tags you wish to send this notification to.";
		else
		{
			foreach (object id in (IEnumerable)ids)
			{
				if (id == null || id.ToString().Length == 0) { error = "Invalid player ids"; break; }
				players.Add(id.ToString());
			}
			if (error == null && players.Count == 0) error = "All included players are not subscribed";
		}
		if (error != null)
		{
			Debug.Log("OneSignal: notification refused: " + error);
			if (inOnPostNotificationFailure != null)
				inOnPostNotificationFailure(new Dictionary<string, object> { { "errors", new List<object> { error } } });
			return;
		}
		Notifications.Add(new Dictionary<string, object>(data));
		string notificationId = Guid.NewGuid().ToString();
		Debug.Log("OneSignal: notification " + notificationId + " posted to " + string.Join(",", players));
		if (inOnPostNotificationSuccess != null)
			inOnPostNotificationSuccess(new Dictionary<string, object> { { "id", notificationId }, { "recipients", (long)players.Count } });
	}

	/// <summary>Host hook: a notification arrives while the game runs.</summary>
	public static void Receive(string message, Dictionary<string, object> additionalData)
	{
		if (received != null) received(message, additionalData, true);
	}
}
