/*
 * Queues custom analytics events and sends them to Unity Analytics from an object kept across
 * scene loads. Each event method builds an AnalyticsToSend holding an event id and a dictionary of
 * string values, then appends it to toSend. The SendAnalyticsResults coroutine, started in Start,
 * takes the oldest entry and posts it every 5 seconds. Most events carry the player id from
 * GPGManager, the player level and numberOfDaysPlayed, which stays 0 until SendDailyActivity sets
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
using System;

/// <summary>
/// Pairs an event id with its data; the dictionary is stored as given, not copied.
/// </summary>
public class AnalyticsToSend
{
	public string id;
	public Dictionary<string, object> objs;
	
	public AnalyticsToSend(string i, Dictionary<string, object> info)
	{
		id = i;
		objs = info;
	}
}

public class AnalyticsManager : MonoBehaviour 
{
	public static AnalyticsManager instance;

	/// <summary>
	/// Counts seconds since Start; it is reset there and advanced each frame in Update.
	/// </summary>
	public float timer;
	public string lastLevel = string.Empty;
	public List<AnalyticsToSend> toSend = new List<AnalyticsToSend>();
	public int numberOfDaysPlayed;
	/// <summary>
	/// Guards StartedTheGame so the start event is queued once for the life of this object.
	/// </summary>
	bool sentStartData;

	void Awake()
	{
		AnalyticsManager.instance = this;
		// Kept across scene loads so the queue and the send loop survive level changes.
		DontDestroyOnLoad(gameObject);
	}
	void Start () 
	{
		timer = 0;
		sentStartData = false;
		StartCoroutine(SendAnalyticsResults());
	}
	
	// Update is called once per frame
	void Update () 
	{
		timer += Time.deltaTime;
	}
	
	/// <summary>
	/// Sends at most one event every 5 seconds, so ten queued events take about 50 seconds to
	/// drain; null entries are removed unsent.
	/// </summary>
	IEnumerator SendAnalyticsResults()
	{
		while(true)
		{
			if(toSend.Count > 0)
			{
				if(toSend[0] != null)
				{
					// Event names get a fixed prefix in front of the id that callers pass.
					Analytics.CustomEvent(("AMAX_1_" + toSend[0].id), toSend[0].objs);
				}
				toSend.RemoveAt(0);
			}
			
			yield return new WaitForSeconds(5);
		}
	}

	void OnLevelWasLoaded(int level)
	{
	}

	public void StartedTheGame()
	{
		if(sentStartData)
			return;
		sentStartData = true;
		{
			// Level, stage and days are sent as strings, not numbers.
			toSend.Add(new AnalyticsToSend("started",
		                              new Dictionary<string, object>
		                              {
		                              	{ "playerId", GPGManager.instance.gId },
		                              	{ "playerLevel", PlayerInfo.instance.level.ToString() },
		                              	{ "playerDaysPlayed", numberOfDaysPlayed.ToString() },
		                              	{ "currentLevel", PlayerInfo.instance.currentLevel.ToString() },
		                              	{ "currentStage", PlayerInfo.instance.currentStage.ToString() }
		                              }));
		}
	}

	public void SendDailyActivity(DateTime first)
	{
		// Counts whole days elapsed since first, truncated, so 36 hours ago gives 1; a first date
		// in the future gives zero or a negative count.
		numberOfDaysPlayed = (DateTime.Now - first).Days;
		toSend.Add(new AnalyticsToSend("daysPlayed", //New day
		                               new Dictionary<string, object>
		                               {
		                               	{ "playerId", GPGManager.instance.gId },
		                               	{ "playerLevel", PlayerInfo.instance.level.ToString() },
		                               	{ "playerDaysPlayed", numberOfDaysPlayed.ToString() }
		                               }));
	}

	public void CompletedAchivement(string id)
	{
		toSend.Add(new AnalyticsToSend("completedAchivement",
		                               new Dictionary<string, object>
		                               {
		                               	{ "playerId", GPGManager.instance.gId },
		                               	{ "playerLevel", PlayerInfo.instance.level.ToString() },
		                               	{ "playerDaysPlayed", numberOfDaysPlayed.ToString() },
		                               	{ "achivement", id }
		                               }));
	}

	/// <summary>
	/// Passes straight through to Unity Analytics without queuing, unlike the events.
	/// </summary>
	public void SetUserID(string id)
	{
		Analytics.SetUserId(id);
	}

	public void SetUserBirthDay(int year)
	{
		Analytics.SetUserBirthYear(year);
	}

	/// <summary>
	/// This event sends only the tutorial id, without player id, level or days played.
	/// </summary>
	public void TutorialComplete(string tutorial_ID)
	{
		toSend.Add(new AnalyticsToSend("tutorialComplete",
		                               new Dictionary<string, object>
		                               {                       
		                               	{ "tutorialID", tutorial_ID }
		                               }));
	}

	/// <summary>
	/// Sends the stage and level passed in, not PlayerInfo's current values.
	/// </summary>
	public void SendWatchedAd(int stage, int level)
	{
		toSend.Add(new AnalyticsToSend("watchedAd",
		                               new Dictionary<string, object>
		                               {
		                               	{ "playerId", GPGManager.instance.gId },
		                               	{ "playerLevel", PlayerInfo.instance.level.ToString() },
		                               	{ "playerDaysPlayed", numberOfDaysPlayed.ToString() },
		                               	{ "stage", stage.ToString() },
		                               	{ "level", level.ToString() }
		                               }));
	}

	/// <summary>
	/// id is the purchase id exactly as the caller gives it.
	/// </summary>
	public void SendMadeIAP(string id)
	{
		toSend.Add(new AnalyticsToSend("iap",
		                               new Dictionary<string, object>
		                               {
		                               	{ "playerId", GPGManager.instance.gId },
		                               	{ "playerLevel", PlayerInfo.instance.level.ToString() },
		                               	{ "playerDaysPlayed", numberOfDaysPlayed.ToString() },
		                               	{ "iap", id}
		                               }));
	}

	public void SendStartStage(int stage, int level)
	{
		toSend.Add(new AnalyticsToSend("stageStart",
		                               new Dictionary<string, object>
		                               {
		                               	{ "playerId", GPGManager.instance.gId },
		                               	{ "playerLevel", PlayerInfo.instance.level.ToString() },
		                               	{ "playerDaysPlayed", numberOfDaysPlayed.ToString() },
		                               	{ "stage", stage.ToString() },
		                               	{ "level", level.ToString() }
		                               }));
	}

	public void SendCompleteStage(int stage, int level)
	{
		toSend.Add(new AnalyticsToSend("stageComplete",
		                               new Dictionary<string, object>
		                               {
		                               	{ "playerId", GPGManager.instance.gId },
		                               	{ "playerLevel", PlayerInfo.instance.level.ToString() },
		                               	{ "playerDaysPlayed", numberOfDaysPlayed.ToString() },
		                               	{ "stage", stage.ToString() },
		                               	{ "level", level.ToString() }
		                               }));
	}

	public void SendLostLife(int stage, int level)
	{
		toSend.Add(new AnalyticsToSend("LostLife",
		                               new Dictionary<string, object>
		                               {
		                               	{ "playerId", GPGManager.instance.gId },
		                               	{ "playerLevel", PlayerInfo.instance.level.ToString() },
		                               	{ "playerDaysPlayed", numberOfDaysPlayed.ToString() },
		                               	{ "stage", stage.ToString() },
		                               	{ "level", level.ToString() }
		                               }));
	}

	public void SendDied(int stage, int level)
	{
		toSend.Add(new AnalyticsToSend("CompleteDeath", 
		                               new Dictionary<string, object>
		                               {
		                               	{ "playerId", GPGManager.instance.gId },
		                               	{ "playerLevel", PlayerInfo.instance.level.ToString() },
		                               	{ "playerDaysPlayed", numberOfDaysPlayed.ToString() },
		                              	{ "stage", stage.ToString() },
		                              	{ "level", level.ToString() }
		                               }));
	}
}
