/*
 * Drives the social and service features inside the scene SocialScene builds: Facebook login and
 * token reuse, life requests, scores and invites through FBManager and FBholder, Google Play
 * sign-in with achievement and leaderboard reports, achievement rewards, analytics events and
 * crash reporting. Each fact boots a world, seeds the fake graph or platform state, calls the
 * components' click handlers and then advances frames or seconds with Host.Tick or Host.Run so
 * coroutines and callbacks finish before asserting. The flow facts end with Clean, so an exception
 * or an error line logged along the way fails them. The Rule_ facts pin single behaviours the
 * flows depend on.
 */
using System;
using System.Linq;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.CrashLog;
using UnityEngine.UI;
using Xunit;
using static SocialScene;
using Kind = DestructableAICharacter.EnemyType;
using Board = LeaderBoardInfo.LeaderboardType;

/// <summary>Social and services: each job, and the rules they rest on.</summary>
public class SocialTests
{
	[Fact]
	public void FacebookLogin_SavesTheTokenReusesItAndShowsTheProfile()
	{
		Boot();
		Graph();
		FBManager login = LoginButtons();
		FBholder fb = Holder();
		// Two frames let the login buttons and the social canvas run their start-up before the
		// logged-out state is checked.
		Host.Tick(2);
		Assert.True(login.FBLoginBtn.activeSelf);
		Assert.False(login.LifeReqBtn.activeSelf);

		login.OnClickLogin();
		Host.Tick(2);
		// The token saved under FBACCESSTOKEN is kept here and compared again after the restart
		// further down, where it must be the one the SDK logs in with.
		string token = PlayerPrefs.GetString("FBACCESSTOKEN");
		Assert.Equal(AccessToken.CurrentAccessToken.TokenString, token);
		Assert.Equal(Me, PlayerPrefs.GetString("FBUSERID"));
		Assert.True(login.LifeReqBtn.activeSelf);
		// The request this sends through the friend picker is checked at the end of this block as
		// one with no recipient and the askfor JSON as its data.
		login.OnClickAppReuest();	// through the friend picker, app users only

		fb.OnClickFacebook();
		Host.Tick(2);
		Assert.True(fb.UIFBIsLoggedIn.activeSelf);
		Assert.False(fb.UIFBNotLoggedIn.activeSelf);
		// The greeting shows only the part of Me's graph name before the first space.
		Assert.Equal("Hello, Max", fb.UIFBUserName.GetComponent<Text>().text);
		Assert.Equal(128, fb.UIFBAvatar.GetComponent<Image>().sprite.texture.width);
		Assert.Contains(FacebookGraph.AppRequests, r => r.ToId == null && r.Data == "{\"askfor\":\"life\"}");

		// The menu scene loaded again, the SDK already up: the buttons show the login.
		login = LoginButtons();
		Assert.True(login.LifeReqBtn.activeSelf);
		Assert.False(login.FBLoginBtn.activeSelf);
		// Profile requests that keep failing are sent again only a few times.
		FacebookGraph.Users.Remove(Me);
		fb.OnClickFacebook();
		Host.Tick(20);
		Assert.Equal(5, Host.Log.Count(l => l == "problem with getting profile picture"));

		// The next start logs in with the saved token; a login dialog would be cancelled.
		Boot(fresh: false);
		Graph();
		FacebookGraph.LocalUserId = null;
		login = LoginButtons();
		Host.Tick(2);
		Assert.Equal(token, AccessToken.CurrentAccessToken.TokenString);
		Assert.True(login.LifeReqBtn.activeSelf);
		Assert.False(login.FBLoginBtn.activeSelf);
		Clean();
	}

	[Fact]
	public void FacebookLives_AsksFriendsNotYetAskedAndAcceptsRequests()
	{
		Boot();
		// FBREQUSERS holds a JSON map of user id to the time that user was last asked. Cy was
		// asked two hours ago, within the one-day window the expiry rule below tests, so Cy must
		// not be offered again.
		PlayerPrefs.SetString("FBREQUSERS", "{\"" + Cy + "\": \"" + DateTime.Now.AddHours(-2) + "\"}");
		Graph();
		// Incoming requests to Me, in this order: Ann asks for a life, Cy and Bob each send one.
		Ask(Ann, "FreeLifeReq");
		Ask(Cy, "Life");
		Ask(Bob, "Life");
		FBholder fb = Holder();
		// Waiting for the profile to finish loading ensures FbReqUsers is read before the app
		// users are listed.
		Started();
		fb.FBlogin();
		Host.Tick(2);

		fb.QueryAppUsers();
		Host.Tick(3);
		var rows = Rows(fb.AppUserScrollList);
		// Cy is left out because of the recent ask seeded above; Me never appears in the list.
		Assert.Equal(new[] { "Ann Lee", "Bob Ray" }, rows.Select(r => Text(r, "AppUserName")));
		rows[0].Find("FriendSelect").GetComponent<Toggle>().isOn = true;
		fb.SendLifeReq();	// the first one asks for publish_actions
		Host.Tick(2);
		fb.SendLifeReq();
		Host.Tick(2);
		// Only one request from Me exists after two SendLifeReq calls, which agrees with the first
		// call only getting the permission.
		GraphAppRequest sent = FacebookGraph.AppRequests.Single(r => r.FromId == Me);
		// The request goes to the selected row's user with FreeLifeReq as data and askfor as
		// action type, and that user is then recorded in FbReqUsers.
		Assert.Equal((Ann, "FreeLifeReq", "askfor"), (sent.ToId, sent.Data, sent.ActionType));
		Assert.Contains(Ann, PlayerInfo.instance.FbReqUsers.Keys);
		fb.SendLifeReq();	// the same selection again
		Host.Tick(2);
		// A second request goes out even though Ann was just recorded, so the recorded list
		// filters the picker, not a send.
		Assert.Equal(2, FacebookGraph.AppRequests.Count(r => r.FromId == Me));

		fb.GetAppRequests();
		Host.Tick(2);
		var items = Rows(fb.AppReqScrollList).Select(r => r.GetComponent<FriendItem>()).ToList();
		// Request rows keep the order the requests were added in.
		Assert.Equal(new[] { "Ann Lee", "Cy Wu", "Bob Ray" }, items.Select(i => i.pName.text));
		Assert.Equal("Life from " + Cy, items[1].message.text);
		items.ForEach(i => i.tog.isOn = true);
		fb.AcceptReq();
		Host.Tick(4);
		// Ann gets a life back, Cy's gift is credited once, Bob's stays for later.
		Assert.Equal(1, PlayerInfo.instance.fbLife);
		// Accepting Cy's gift also removes Cy from FbReqUsers, so Cy can be asked again.
		Assert.DoesNotContain(Cy, PlayerInfo.instance.FbReqUsers.Keys);
		Assert.Contains(FacebookGraph.AppRequests, r => r.FromId == Me && r.ToId == Ann && r.Data == "Life");
		// Accepted requests are deleted from the graph; only Bob's remains addressed to Me.
		Assert.Equal(new[] { Bob }, FacebookGraph.AppRequests.Where(r => r.ToId == Me).Select(r => r.FromId));
		Assert.Equal(new[] { "Bob Ray" }, Rows(fb.AppReqScrollList).Select(r => r.GetComponent<FriendItem>().pName.text));
		Clean();
	}

	[Fact]
	public void FacebookScores_ListedOnStageButtonsPostedThenInviteAndLogout()
	{
		Boot();
		Graph();
		// Scores Ann 1, Bob 7, Me 9 make the descending order checked below unambiguous.
		FacebookGraph.Scores[Ann] = 1;
		FacebookGraph.Scores[Bob] = 7;
		FacebookGraph.Scores[Me] = 9;
		FBholder fb = Holder();
		MapController map = World.Make<MapController>();
		map.mapMenu = new GameObject("Map");
		LevelButton one = Stage(1), two = Stage(2);
		Started();
		fb.FBlogin();
		Host.Tick(2);

		// Setting up the map and the stage buttons starts the score query; ten frames let the
		// scores and pictures arrive.
		map.SetUp();
		one.SetUp(0, "", 0, true);
		two.SetUp(0, "", 0, true);
		Host.Tick(10);
		Assert.Equal(new[] { "Max Power 9", "Bob Ray 7", "Ann Lee 1" },
			Rows(fb.ScoreScrollList).Select(r => Text(r, "FriendName") + " " + Text(r, "FriendScore")));
		// Only stage 1 gets a friend marker with a 128-pixel picture; stage 2 shows none.
		Assert.True(one.facebookFriend.activeSelf);
		Assert.Equal(128, one.facebookImage.sprite.texture.width);
		Assert.False(two.facebookFriend.activeSelf);

		// Called here only for the publish permission, since nothing is selected in the app user
		// list.
		fb.SendLifeReq();	// asks for publish_actions, which posting a score needs
		Host.Tick(2);
		PlayerInfo.instance.currentLevel = 1;
		PlayerInfo.instance.currentStage = 3;
		fb.SetScore();
		fb.InviteFriends();
		Host.Tick(2);
		// SetScore posts the current stage, 3, and it replaces Me's earlier 9 although lower.
		Assert.Equal(3, FacebookGraph.Scores[Me]);
		Assert.Contains(FacebookGraph.AppRequests, r => r.FromId == Me && r.ToId == null && r.Title == "Invite your friends to join aMax");
		fb.Logout();
		Assert.False(FB.IsLoggedIn);
		Assert.False(fb.UIFBIsLoggedIn.activeSelf);
		Clean();
	}

	[Fact]
	public void GooglePlay_SignsInAndOutFromTheMenuAndReports()
	{
		Boot("g-42");
		// Signed out last time, so the start does not sign in.
		PlayerPrefs.SetInt("AutoPlayLogin", 2);	// signed out last time: the start does not sign in
		// Target 4 makes one common kill report 25.0 percent (1 of 4 × 100), as asserted below.
		AchivementManager.instance.achivements.Add(Ach("COMMON HUNTER", 4, 0));
		LeaderboardManager.instance.leaderboards.Add(new LeaderBoardInfo { myType = Board.kills, id = "LB_KILLS", key = "lb_kills" });
		MainMenuController menu = Menu();
		Started();
		// Without an automatic sign-in the start leaves the menu showing the off state.
		Assert.True(menu.googlePlayOff.activeSelf);

		menu.OnClickGooglePlay();
		Assert.True(PlayerInfo.instance.signedIn);
		Assert.True(menu.googlePlayOn.activeSelf);
		Assert.True(GPGManager.instance.signOutBtn.enabled);
		Assert.Equal("g-42", GPGManager.instance.gId);
		// The Google id is kept both on GPGManager and in the GID pref.
		Assert.Equal("g-42", PlayerPrefs.GetString("GID"));
		AchivementManager.instance.ZombieKilled(Kind.common);
		LeaderboardManager.instance.AddScore(Board.kills, 3);
		// Progress and scores are reported under each entry's key field, not its ID, which is why
		// the report reads "key COMMON HUNTER".
		Assert.Equal(new[] { ("key COMMON HUNTER", 25.0) }, PlayGamesPlatform.ReportedProgress.Select(p => (p.Key, p.Value)));
		Assert.Equal(new[] { ("lb_kills", 3L) }, PlayGamesPlatform.ReportedScores.Select(p => (p.Key, p.Value)));
		menu.OnClickAchivements();
		menu.OnClickShowLeaderboard();
		Assert.Contains(Host.Log, l => l.Contains("achievements UI shown"));
		Assert.Contains(Host.Log, l => l.Contains("leaderboard UI shown"));

		// Clicking while signed in opens the logout menu instead of signing out straight away.
		menu.OnClickGooglePlay();
		Assert.True(menu.logOutMenu.activeSelf);
		menu.OnClickLogout();
		Assert.False(PlayerInfo.instance.signedIn);
		Assert.True(menu.googlePlayOff.activeSelf);
		Assert.False(GPGManager.instance.signOutBtn.enabled);
		AchivementManager.instance.ZombieKilled(Kind.common);
		// After sign-out a further kill adds no report, so the one from before is still the only
		// one.
		Assert.Single(PlayGamesPlatform.ReportedProgress);

		// A failed sign-in from the menu keeps the running profile and refreshes the menu.
		PlayGamesPlatform.LocalPlayerId = null;
		// A marker value: if the failed sign-in reloaded the profile, gold would no longer be
		// 4321.
		PlayerInfo.instance.gold = 4321;
		// Forcing the on state first lets the assert below prove the menu was refreshed back to
		// off.
		menu.googlePlayOn.SetActive(true);
		menu.OnClickGooglePlay();
		Host.Run(2);
		Assert.Equal(4321, PlayerInfo.instance.gold);
		Assert.True(menu.googlePlayOff.activeSelf);
		Clean();
	}

	[Fact]
	public void Achievements_CountKillsMissionsAndGoldAndGrantDake()
	{
		Boot();
		Achivement common = Ach("COMMON APPRENTICE", 2, 10), hulk = Ach("HULK APPRENTICE", 5, 15);
		Achivement battle = Ach("BATTLE TESTED", 1, 20), gold = Ach("PENNY PINCHER", 100, 30);
		AchivementManager.instance.achivements.AddRange(new[] { common, hulk, battle, gold });
		LeaderboardManager lb = LeaderboardManager.instance;
		lb.leaderboards.Add(new LeaderBoardInfo { myType = Board.kills, id = "LB_KILLS", key = "lb_kills" });
		lb.leaderboards.Add(new LeaderBoardInfo { myType = Board.gold, id = "LB_GOLD", key = "lb_gold" });
		// The popup object stays inactive while its fields are set and alpha starts at 0, so the
		// fade-in can be measured.
		GameObject pop = new GameObject("Popup");
		pop.SetActive(false);
		UIAchivemntPopup popup = pop.AddComponent<UIAchivemntPopup>();
		popup.title = Child(pop, "Title", typeof(Text)).GetComponent<Text>();
		popup.amount = Child(pop, "Amount", typeof(Text)).GetComponent<Text>();
		popup.can = pop.AddComponent<CanvasGroup>();
		popup.can.alpha = 0;
		pop.SetActive(true);
		Started();
		// Baseline dake after loading, so the reward check below does not depend on the starting
		// amount.
		int dake = PlayerInfo.instance.dake;

		AchivementManager.instance.ZombieKilled(Kind.common);
		AchivementManager.instance.ZombieKilled(Kind.hulking);
		AchivementManager.instance.ZombieKilled(Kind.common);
		// Two common kills reach COMMON APPRENTICE's target of 2, and the popup shows its title
		// with its dake reward.
		Assert.Equal(("COMMON APPRENTICE", "10"), (popup.title.text, popup.amount.text));
		AchivementManager.instance.CompletedMission();
		AchivementManager.instance.GotGold(60);
		lb.AddScore(Board.kills, 3);
		lb.AddScore(Board.kills, 2);
		lb.AddScore(Board.gold, 60);
		Host.Run(1);
		Assert.Equal(1f, popup.can.alpha);
		// One completed mission earns BATTLE TESTED (target 1) and the popup switches to it; 60
		// gold of 100 and one hulking kill of 5 stay unearned.
		Assert.Equal("BATTLE TESTED", popup.title.text);
		Assert.Equal((2, 1, 1, 60), (common.curAmount, hulk.curAmount, battle.curAmount, gold.curAmount));
		Assert.Equal((true, false, true, false), (common.earned, hulk.earned, battle.earned, gold.earned));
		// Only the two earned achievements pay: 10 + 20 = 30 dake, also shown on the money label.
		Assert.Equal(dake + 30, PlayerInfo.instance.dake);
		Assert.Equal((dake + 30).ToString(), UIMoney.instance.dake.text);
		PlayerInfo.instance.SavePlayerData();
		// Saving writes leaderboard totals under their ids and achievement counts under their IDs:
		// kills 3 + 2 = 5, gold 60, common kills 2.
		Assert.Equal((5, 60, 2), (PlayerInfo.instance.playerStats["LB_KILLS"], PlayerInfo.instance.playerStats["LB_GOLD"], PlayerInfo.instance.playerStats["COMMON APPRENTICE"]));
		Host.Run(4);
		// Four more seconds fade the popup back out.
		Assert.Equal(0f, popup.can.alpha);
		Clean();
	}

	[Fact]
	public void Analytics_SendsOneEventEvery5SecondsWithIdAndDays()
	{
		Boot();
		Started();	// the first start, signed out; then signed in from the menu
		PlayGamesPlatform.LocalPlayerId = "g-42";
		// Signing in on this first run stores the Google id for the restart below.
		GPGManager.instance.OnSignInClicked(true);
		// Backdating FirstPlayDay three days and saving the prefs makes the restart count three
		// days played.
		PlayerPrefs.SetString("FirstPlayDay", DateTime.Now.AddDays(-3).ToString());
		PlayerPrefs.Save();

		Boot("g-42", fresh: false);	// three days later, signed in
		Host.Run(6);
		var sent = Assert.Single(Analytics.Events);
		// Six seconds after the restart exactly one event went out, carrying the Google id and
		// "3".
		Assert.Equal(("AMAX_1_daysPlayed", "g-42", "3"), (sent.Key, sent.Value["playerId"], sent.Value["playerDaysPlayed"]));
		Host.Run(5);
		Assert.Equal(2, Analytics.Events.Count);
		sent = Analytics.Events[1];
		// Five seconds later the next event goes out with the same id and day count.
		Assert.Equal(("AMAX_1_started", "g-42", "3"), (sent.Key, sent.Value["playerId"], sent.Value["playerDaysPlayed"]));
		Clean();
	}

	[Fact]
	public void CrashReporting_StartsWithTheApp()
	{
		World.Fresh();
		// Cleared first so the next assert shows that making a CrashManager initialises reporting.
		CrashReporting.Initialized = false;
		World.Make<CrashManager>();
		Assert.True(CrashReporting.Initialized);
		Assert.Equal("0.18", CrashReporting.AppVersion);
	}

	[Fact]
	public void Rule_TiersSharingAnIdEachCount()
	{
		World.Fresh();
		World.Make<PlayerInfo>();
		AchivementManager am = World.Make<AchivementManager>();
		// Two tiers share one ID; a single kill counts toward both.
		Achivement low = Ach("COMMON HUNTER", 5, 0), high = Ach("COMMON HUNTER", 10, 0);
		am.achivements.AddRange(new[] { low, high });
		am.SetUp();
		am.ZombieKilled(Kind.common);
		Assert.Equal((1, 1), (low.curAmount, high.curAmount));
	}

	[Fact]
	public void Rule_CountsBeforeSetUpAreDropped()
	{
		World.Fresh();
		PlayerInfo p = World.Make<PlayerInfo>();
		AchivementManager am = World.Make<AchivementManager>();
		Achivement battle = Ach("BATTLE TESTED", 5, 0);
		am.achivements.Add(battle);
		// Before SetUp a completed mission is not counted at all.
		am.CompletedMission();
		Assert.Equal(0, battle.curAmount);
		p.playerStats["BATTLE TESTED"] = 3;
		am.SetUp();
		// SetUp seeds the count from playerStats under the achievement's ID, so 3 stored plus one
		// mission gives 4.
		am.CompletedMission();
		Assert.Equal(4, battle.curAmount);
	}

	[Fact]
	public void Rule_RequestUsersExpireAfterADay()
	{
		Boot();
		// Ann was asked 25 hours ago, Bob 23; one frame loads the profile and drops only Ann, also
		// from the saved pref.
		PlayerPrefs.SetString("FBREQUSERS", "{\"" + Ann + "\": \"" + DateTime.Now.AddHours(-25) + "\",\"" + Bob + "\": \"" + DateTime.Now.AddHours(-23) + "\"}");
		Host.Tick();
		Assert.Equal(new[] { Bob }, PlayerInfo.instance.FbReqUsers.Keys);
		Assert.DoesNotContain(Ann, PlayerPrefs.GetString("FBREQUSERS"));
	}

	[Fact]
	public void Rule_AFriendIsListedOnce()
	{
		Boot();
		Graph();
		FacebookGraph.Scores[Ann] = 1;
		FBholder fb = Holder();
		Host.Tick();
		fb.FBlogin();
		Host.Tick(2);
		fb.QueryScores();
		Host.Tick(2);
		// A second query with a changed score must update the existing friend, not add one.
		FacebookGraph.Scores[Ann] = 5;
		fb.QueryScores();
		Host.Tick(2);
		Assert.Equal(new[] { Ann }, fb.friends.Keys);
		// The friends map is keyed by user id; the score is stored as a long, and one row shows
		// the new value.
		Assert.Equal(5L, fb.friends[Ann]["score"]);
		Assert.Equal(new[] { "5" }, Rows(fb.ScoreScrollList).Select(r => Text(r, "FriendScore")));
	}

	static Achivement Ach(string id, int target, int dake)
	{
		// Key is the ID with "key " in front; reports to the platform use it.
		return new Achivement { ID = id, key = "key " + id, title = id, target = target, dakeReward = dake };
	}

	static FBManager LoginButtons()
	{
		GameObject g = new GameObject("FBManager");
		// Inactive while its button fields are set, so the component sees them when it wakes on
		// SetActive.
		g.SetActive(false);
		FBManager m = g.AddComponent<FBManager>();
		m.FBLoginBtn = new GameObject("FBLogin");
		m.LifeReqBtn = new GameObject("LifeReq");
		g.SetActive(true);
		return m;
	}

	static LevelButton Stage(int stage)
	{
		LevelButton b = World.Make<LevelButton>("Stage" + stage);
		b.stage = stage;
		b.levelScore = World.Make<Text>();
		b.StageText = World.Make<Text>();
		b.levelImage = World.Make<Image>();
		b.unlockedImage.Add(new Sprite());
		b.facebookFriend = new GameObject("Friend");
		b.facebookImage = World.Make<Image>();
		return b;
	}

	/// <summary>
	/// Built the same way as the login buttons; logOutMenu starts hidden so an assert can show a
	/// click opened it.
	/// </summary>
	static MainMenuController Menu()
	{
		GameObject g = new GameObject("MainMenu");
		g.SetActive(false);
		MainMenuController m = g.AddComponent<MainMenuController>();
		m.playerName = World.Make<InputField>();
		m.googlePlayOn = new GameObject("PlayOn");
		m.googlePlayOff = new GameObject("PlayOff");
		m.logOutMenu = new GameObject("LogOutMenu");
		m.logOutMenu.SetActive(false);
		g.SetActive(true);
		return m;
	}
}
