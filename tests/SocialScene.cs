using System;
using System.Collections.Generic;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene building for SocialTests: the boot scene's managers, the social canvas with its entry
/// prefabs, and a seeded social graph.
/// </summary>
public static class SocialScene
{
	public const string Me = "100", Ann = "101", Bob = "102", Cy = "103";

	/// <summary>
	/// A fresh world (or, with fresh false, a restart on the same prefs file) and the persistent
	/// managers the boot scene holds.
	/// </summary>
	public static PlayerInfo Boot(string playId = null, bool fresh = true)
	{
		if (fresh)
			World.Fresh();
		else
			Host.Reset();
		PlayGamesPlatform.LocalPlayerId = playId;
		PlayGamesPlatform.LocalPlayerName = "Maxine";
		PlayerInfo p = World.Make<PlayerInfo>();
		for (int i = 0; i <= 30; i++)
			p.levels.Add(new XPLevel());
		p.loadingBar = new GameObject("LoadingBar");
		p.bar = World.Make<Image>("Bar");
		World.Make<NotMuchHere>();
		GPGManager g = World.Make<GPGManager>();
		g.signInBtn = World.Make<Button>("SignIn");
		g.signOutBtn = World.Make<Button>("SignOut");
		World.Make<AnalyticsManager>();
		World.Make<AchivementManager>();
		World.Make<LeaderboardManager>();
		World.Make<MenuSoundManager>().mySource = World.Make<AudioSource>();
		World.Make<UIMoney>().dake = World.Make<Text>("Dake");
		return p;
	}

	/// <summary>Runs the start until the profile is loaded.</summary>
	public static void Started()
	{
		if (!Host.RunUntil(() => PlayerInfo.instance.doneLoading, 10))
			throw new Exception("the start did not finish");
	}

	/// <summary>Seeds the graph: me, three friends using the app, and logs in me.</summary>
	public static void Graph()
	{
		FacebookGraph.Users[Me] = "Max Power";
		FacebookGraph.Users[Ann] = "Ann Lee";
		FacebookGraph.Users[Bob] = "Bob Ray";
		FacebookGraph.Users[Cy] = "Cy Wu";
		FacebookGraph.Friends.AddRange(new[] { Ann, Bob, Cy });
		FacebookGraph.LocalUserId = Me;
	}

	/// <summary>Nothing thrown or logged as an error, callbacks of the SDK stand-ins included.</summary>
	public static void Clean()
	{
		Xunit.Assert.Empty(Host.Exceptions);
		Xunit.Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}

	public static void Ask(string from, string data)
	{
		FacebookGraph.AppRequests.Add(new GraphAppRequest { Id = "r" + from + data, FromId = from, ToId = Me, Message = data + " from " + from, Data = data });
	}

	/// <summary>The social canvas with FBholder, wired as the scene wires it, then woken.</summary>
	public static FBholder Holder()
	{
		GameObject canv = new GameObject("FBCanvas");
		canv.SetActive(false);
		FBholder fb = canv.AddComponent<FBholder>();
		fb.canv = canv;
		fb.UIFBIsLoggedIn = Child(canv, "LoggedIn");
		fb.UIFBNotLoggedIn = Child(canv, "NotLoggedIn");
		fb.UIFBAvatar = Child(canv, "Avatar", typeof(Image));
		fb.UIFBUserName = Child(canv, "UserName", typeof(Text));
		fb.LifeTxt = Child(canv, "Lives", typeof(Text)).GetComponent<Text>();
		fb.requestScreen = Child(canv, "Requests");
		fb.messagesScreen = Child(canv, "Messages");
		fb.ScoreScrollList = Child(canv, "Scores");
		fb.AppUserScrollList = Child(canv, "AppUsers");
		fb.AppReqScrollList = Child(canv, "AppReqs");
		fb.empty = new Sprite();

		GameObject score = new GameObject("ScoreEntry");
		Child(score, "FriendName", typeof(Text));
		Child(score, "FriendScore", typeof(Text));
		Child(score, "FriendAvatar", typeof(Image));
		fb.ScoreEntryPanel = Host.MakeAsset(score);

		GameObject user = new GameObject("AppUserEntry");
		Child(user, "AppUserName", typeof(Text));
		Child(user, "FriendSelect", typeof(Toggle));
		Child(Child(user, "Mask"), "AppUserAvatar", typeof(Image));
		fb.AppUserEntryPanel = Host.MakeAsset(user);

		GameObject req = new GameObject("AppReqEntry");
		FriendItem item = req.AddComponent<FriendItem>();
		item.pName = Child(req, "Name", typeof(Text)).GetComponent<Text>();
		item.message = Child(req, "Message", typeof(Text)).GetComponent<Text>();
		item.icon = Child(req, "Icon", typeof(Image)).GetComponent<Image>();
		item.tog = Child(req, "FriendSelect", typeof(Toggle)).GetComponent<Toggle>();
		fb.AppReqEntryPanel = Host.MakeAsset(req);

		canv.SetActive(true);
		return fb;
	}

	public static GameObject Child(GameObject parent, string name, params Type[] parts)
	{
		GameObject g = new GameObject(name, parts);
		g.transform.SetParent(parent.transform);
		return g;
	}

	/// <summary>The rows of a scroll list still alive, in order.</summary>
	public static List<Transform> Rows(GameObject list)
	{
		var rows = new List<Transform>();
		foreach (Transform t in list.transform)
			if (t != null)
				rows.Add(t);
		return rows;
	}

	public static string Text(Transform row, string child)
	{
		return row.Find(child).GetComponent<Text>().text;
	}
}
