/*
 * Boots the game's start scene and related screens on the host, then checks which scene loads next
 * and what profile ends up saved. Boot registers and loads Splash and runs frames until another
 * scene is active, and SavedProfile decrypts the stored profile back into JSON. Serve starts
 * LocalWebService on a free port and points BootScene and the Play Games player at it. Silent
 * opens a port that never replies. Tests that start either one stop it in finally, since they
 * outlive a failed assert. Connector gives the stats downloader one held object per table, so the
 * downloaded values can be read back from them.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using GooglePlayGames;
using LitJson;
using Service;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	/// <summary>The boot scene as the example starts it, run until Splash has loaded the next scene.</summary>
	static string Boot(float seconds = 30)
	{
		Host.RegisterScene("Splash", BootScene.Build);
		SceneManager.LoadScene("Splash");
		// RunUntil gives up after the given seconds, so a boot that never leaves Splash returns
		// "Splash" instead of hanging.
		Host.RunUntil(() => SceneManager.GetActiveScene().name != "Splash", seconds);
		return SceneManager.GetActiveScene().name;
	}

	static JsonData SavedProfile()
	{
		return JsonMapper.ToObject(NotMuchHere.instance.Decrypt(PlayerPrefs.GetString("DATA")));
	}

	/// <summary>The web services on a free port, the boot scene pointed at them, and the Google Play player (null: sign-in fails).</summary>
	static LocalWebService Serve(string player, string apiKey = null)
	{
		LocalWebService service = new LocalWebService { RecordsFile = null };
		// Port 0 lets the system pick a free port, and BaseUrl carries the chosen one. The Play
		// Games name is set only when a player id is given.
		service.Start(0, apiKey ?? BootScene.ApiKey, null);
		BootScene.ServiceUrl = service.BaseUrl;
		PlayGamesPlatform.LocalPlayerId = player;
		PlayGamesPlatform.LocalPlayerName = player == null ? null : "Ann";
		return service;
	}

	/// <summary>A service on this machine that takes connections and never answers; WWW waits for it only briefly.</summary>
	static TcpListener Silent(out string url)
	{
		WWW.Timeout = 0.2f;
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
		return silent;
	}

	static void StopSilent(TcpListener silent)
	{
		silent.Stop();
		WWW.Timeout = 10f;
	}

	/// <summary>A saved profile without the optional keys; extra puts some in front.</summary>
	static string Profile(string extra = "")
	{
		// extra is inserted right after the opening brace, so it must end with a comma.
		return "{" + extra + "\"PlayerName\":\"Zed\",\"Level\":4,\"XP\":700,\"Lives\":3,\"Gold\":750,\"Dake\":40,\"CurrentLevel\":1,\"CurrentStage\":5,"
			+ "\"LastLifeTime\":\"2024-01-01 10:00:00\",\"CurrentHealth\":130.0,\"MaxHealth\":130.0,\"Grenades\":2,"
			+ "\"InventoryItems\":[{\"ID\":\"Wep_Pistol_0\",\"Amount\":1},{\"ID\":\"Bag_2\",\"Amount\":1}],\"StatItem\":[{\"ID\":\"Kills\",\"Amount\":9}]}";
	}

	/// <summary>An object as a prefab in the connector's arrays holds it: inactive, with its stats component.</summary>
	static GameObject Held<T>(string id) where T : BaseObject
	{
		GameObject o = new GameObject(id);
		// The object is made inactive before the component is added, so Unity does not call the
		// component's Awake.
		o.SetActive(false);
		o.AddComponent<T>().id = id;
		return o;
	}

	[Fact]
	public void FirstStart_WritesTheDefaultProfileAndLoadsBootCamp()
	{
		World.Fresh();
		// With empty prefs the default profile is written: level 1, three lives, 200 dake, a bag
		// and a pistol, knife and grenade, and Bag_1 equipped.
		Assert.Equal("Level_0_Stage_1", Boot());
		JsonData data = SavedProfile();
		Assert.Equal("Max", (string)data["PlayerName"]);
		Assert.Equal(1, (int)data["Level"]);
		Assert.Equal(3, (int)data["Lives"]);
		Assert.Equal(200, (int)data["Dake"]);
		string[] items = Enumerable.Range(0, data["InventoryItems"].Count).Select(i => (string)data["InventoryItems"][i]["ID"]).ToArray();
		Assert.Contains("Wep_Pistol_0", items);
		Assert.Contains("Wep_Knife_0", items);
		Assert.Contains("Wep_Grenade_0", items);
		Assert.Contains("Bag_1", items);
		Assert.Equal("Bag_1", PlayerInfo.instance.myBag.name);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FirstStartSignedIn_AsksTheServiceThenWritesDefaults()
	{
		World.Fresh();
		LocalWebService service = Serve("g1");
		try
		{
			// The service answers "{}" for an unknown player. The boot then writes the defaults
			// under the Play Games name and stores nothing on the service.
			Assert.Equal("Level_0_Stage_1", Boot());
			Assert.Contains("WWW Ok!: {}", Host.Log);
			JsonData data = SavedProfile();
			Assert.Equal("Ann", (string)data["PlayerName"]);
			Assert.Equal(200, (int)data["Dake"]);
			Assert.Empty(service.Records);
			Assert.Empty(Host.Exceptions);
		}
		finally
		{
			service.Stop();
		}
	}

	[Fact]
	public void ReturningStart_LoadsTheProfileAppliesThePendingDeathAndOpensTheMainMenu()
	{
		World.Fresh();
		Boot();
		// Quitting saves the 75 gold. NeedsDeath is set before Host.Reset restarts. The second
		// boot opens MainMenu, takes one life (3 to 2), clears the flag and saves the new life
		// count.
		PlayerInfo.instance.gold = 75;
		Application.Quit();
		PlayerPrefs.SetInt("NeedsDeath", 1);
		PlayerPrefs.Save();
		Host.Reset();
		Assert.Equal("MainMenu", Boot());
		PlayerInfo player = PlayerInfo.instance;
		Assert.Equal(75, player.gold);
		Assert.Equal("Bag_1", player.myBag.name);
		Assert.Equal(2, player.lives);
		Assert.Equal(0, PlayerPrefs.GetInt("NeedsDeath"));
		Assert.Equal(2, (int)SavedProfile()["Lives"]);
		// Ten seconds in, the first two analytics events are days-played and started, and the
		// started event reports player level 1.
		Host.Run(10);
		Assert.Equal(new[] { "AMAX_1_daysPlayed", "AMAX_1_started" }, Analytics.Events.Take(2).Select(e => e.Key));
		Assert.Equal("1", Analytics.Events[1].Value["playerLevel"]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CloudProfile_DownloadedStoredAndUploaded_AServiceErrorOrASilentOneStartsWithTheDefaults()
	{
		World.Fresh();
		LocalWebService service = Serve("g1");
		try
		{
			// A stored cloud record sends the boot to MainMenu with that profile, Bag_2 included,
			// and FirstPlayDay is written. Days played is then reported as "0".
			service.Records["players/g1"] = "{\"Item\":" + Profile("\"Tutorial\":1,") + "}";
			Assert.Equal("MainMenu", Boot());
			JsonData data = SavedProfile();
			Assert.Equal("Zed", (string)data["PlayerName"]);
			Assert.Equal(750, (int)data["Gold"]);
			Assert.Equal("Bag_2", PlayerInfo.instance.myBag.name);
			Assert.True(PlayerPrefs.HasKey("FirstPlayDay"));
			Host.Run(6);
			Assert.Equal("0", Analytics.Events.First(e => e.Key.EndsWith("daysPlayed")).Value["playerDaysPlayed"]);
			PlayerInfo.instance.gold = 900;
			// SavePlayerData(true) uploads. Once IS_SAVED reads 1, the service record holds the
			// new 900 gold.
			PlayerInfo.instance.SavePlayerData(true);
			Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("IS_SAVED") == 1, 5));
			Assert.Equal(900, (int)JsonMapper.ToObject(service.Records["players/g1"])["Item"]["Gold"]);
			Assert.Empty(Host.Exceptions);
		}
		finally
		{
			service.Stop();
		}

		World.Fresh();
		// A different API key makes the service answer 403. The boot logs the error and starts
		// with the defaults under the Play Games name.
		service = Serve("g1", "another-key");
		try
		{
			Assert.Equal("Level_0_Stage_1", Boot());
			Assert.Contains(Host.Log, l => l.StartsWith("WWW Error: 403"));
			Assert.Equal("Ann", (string)SavedProfile()["PlayerName"]);
			Assert.Empty(Host.Exceptions);
		}
		finally
		{
			service.Stop();
		}

		World.Fresh();
		string url;
		TcpListener silent = Silent(out url);
		try
		{
			// Against a service that never replies, the boot waits past 20 s of game time, logs
			// "DOWNLOAD + False" and falls back to the defaults. Boot's 30 s limit leaves room for
			// this.
			BootScene.ServiceUrl = url;
			PlayGamesPlatform.LocalPlayerId = "g1";
			PlayGamesPlatform.LocalPlayerName = "Ann";
			Assert.Equal("Level_0_Stage_1", Boot());
			Assert.True(Time.time > 20);
			Assert.Contains("DOWNLOAD + False", Host.Log);
			Assert.Equal("Ann", (string)SavedProfile()["PlayerName"]);
			Assert.Empty(Host.Exceptions);
		}
		finally
		{
			StopSilent(silent);
		}
	}

	[Fact]
	public void PauseAndQuit_SaveTheProfile_NoneWhileAResetIsPending()
	{
		World.Fresh();
		Boot();
		PlayerInfo.instance.gold = 321;
		// Both pause and quit save the gold. Once the Reset pref is 1, neither saves, and the
		// stored profile keeps 654.
		Host.Pause(true);
		Assert.Equal(321, (int)SavedProfile()["Gold"]);
		PlayerInfo.instance.gold = 654;
		Application.Quit();
		Assert.Equal(654, (int)SavedProfile()["Gold"]);
		PlayerInfo.instance.gold = 999;
		PlayerPrefs.SetInt("Reset", 1);
		Host.Pause(true);
		Application.Quit();
		Assert.Equal(654, (int)SavedProfile()["Gold"]);
	}

	[Fact]
	public void Reset_WipesThePrefs_TheNextStartRebuildsTheDefaults()
	{
		World.Fresh();
		Boot();
		PlayerInfo.instance.gold = 500;
		PlayerInfo.instance.SavePlayerData();
		SettingsMenu settings = World.Make<SettingsMenu>();
		settings.soundFX = World.Make<Slider>("SFX");
		settings.gameMusic = World.Make<Slider>("Music");
		// Reset deletes DATA and leaves Reset at 1. The next boot clears the flag and rebuilds the
		// defaults: 0 gold, 200 dake, Bag_1.
		settings.Reset();
		Assert.False(PlayerPrefs.HasKey("DATA"));
		Assert.Equal(1, PlayerPrefs.GetInt("Reset"));
		Host.Reset();
		Assert.Equal("Level_0_Stage_1", Boot());
		Assert.Equal(0, PlayerPrefs.GetInt("Reset"));
		JsonData data = SavedProfile();
		Assert.Equal(0, (int)data["Gold"]);
		Assert.Equal(200, (int)data["Dake"]);
		Assert.Equal("Bag_1", PlayerInfo.instance.myBag.name);
	}

	[Fact]
	public void DownloadScreen_FadesTapInAndLoadsSplash()
	{
		World.Fresh();
		Host.RegisterScene("Splash", () => { });
		DownloadManager download = World.Make<DownloadManager>();
		download.tap = World.Make<CanvasGroup>("Tap");
		// With tap starting at alpha 0, it is mid-fade (0.3 to 0.7) after 1.5 s and no scene is
		// active yet. Splash loads within one more second.
		download.tap.alpha = 0;
		Host.Run(1.5f);
		Assert.InRange(download.tap.alpha, 0.3f, 0.7f);
		Assert.Equal("", SceneManager.GetActiveScene().name);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Splash", 1));
	}

	[Fact]
	public void XPTable_ReadFromTheThirtyLevelAssets()
	{
		World.Fresh();
		PlayerInfo player = World.Make<PlayerInfo>();
		// Thirty-one entries make index 30 valid. One tick fills them from the XP assets, so entry
		// 30 matches XP/30, and thresholds rise from level 1 to level 2.
		for (int i = 0; i <= 30; i++)
		{
			player.levels.Add(new XPLevel());
		}
		Host.Tick();
		XPInfo top = Resources.Load("XP/30") as XPInfo;
		Assert.Equal(30, player.levels[30].level);
		Assert.Equal(top.xpNeeded, player.levels[30].amountNeeded);
		Assert.Equal(top.health, player.levels[30].health);
		Assert.Equal(top.message, player.levels[30].levelUpMessage);
		Assert.True(player.levels[2].amountNeeded > player.levels[1].amountNeeded);
	}

	/// <summary>The boot scene's connector, holding one object of each table, and the stats icon (off).</summary>
	static UnityDataConnector Connector(out Image icon)
	{
		BootScene.Build();
		UnityDataConnector connector = UnityEngine.Object.FindObjectOfType<UnityDataConnector>();
		// Each array holds one inactive object whose id is the row the tests check.
		connector.weapons = new[] { Held<Weapon>("Wep_Pistol_1") };
		connector.pickups = new[] { Held<PickUp>("Ammo_Shotgun") };
		connector.containers = new[] { Held<DestructableContainer>("DF_DE_Crate_Token") };
		connector.enemies = new[] { Held<DestructableAICharacter>("Zombie_Cleaver") };
		connector.playerCharacters = new[] { Held<DestructablePlayerCharacter>("Player") };
		// The icon starts disabled, so its being enabled shows that every table arrived.
		icon = new GameObject("GoogleStatPulled").AddComponent<Image>();
		icon.enabled = false;
		return connector;
	}

	[Fact]
	public void RemoteStats_EachWorksheetAppliedAndTheIconShown()
	{
		World.Fresh();
		LocalWebService service = Serve(null);
		try
		{
			Image icon;
			UnityDataConnector connector = Connector(out icon);
			// After five ticks each table's values are on its object, 30 XP rows are stored, and
			// level 2 carries 110 health.
			Host.Tick(5);
			Weapon pistol = connector.weapons[0].GetComponent<Weapon>();
			Assert.Equal(0.35f, pistol.myStats.fireInterval);
			Assert.Equal(14f, pistol.myStats.damage);
			Assert.Equal(8, connector.pickups[0].GetComponent<PickUp>().amount);
			Assert.Equal(30f, connector.containers[0].GetComponent<Destructable>().myStats.maxHealth);
			Assert.Equal(2f, connector.enemies[0].GetComponent<DestructableAICharacter>().myStats.speed);
			Assert.Equal(450f, connector.playerCharacters[0].GetComponent<DestructablePlayerCharacter>().myStats.jumpForce);
			Assert.Equal(30, connector.xpStructs.Count);
			Assert.Equal(110, PlayerInfo.instance.levels[2].health);
			Assert.True(icon.enabled);
			Assert.Empty(Host.Exceptions);
		}
		finally
		{
			service.Stop();
		}
	}

	[Fact]
	public void RemoteStatsRules_WrongPasswordAndBrokenRepliesDropped_ABadCellStopsOnlyItsTable_ASilentServiceTimesOut()
	{
		World.Fresh();
		LocalWebService service = Serve(null);
		try
		{
			Image icon;
			UnityDataConnector connector = Connector(out icon);
			Weapon pistol = connector.weapons[0].GetComponent<Weapon>();
			PickUp ammo = connector.pickups[0].GetComponent<PickUp>();
			// With a sheet password that differs from the connector's, the reply is dropped with
			// "Error: pass" and damage stays 0.
			service.SheetPassword = "secret";
			Host.Tick(5);
			Assert.Contains("Error: pass", Host.Log);
			Assert.Equal(0f, pistol.myStats.damage);

			// The fragment is not sent: the web app gets a SetData request and answers its plain "RCVD OK".
			string url = connector.webServiceUrl;
			connector.webServiceUrl = url + "?action=SetData&sheet=Probe&pass=secret#";
			connector.password = "secret";
			connector.OnclickPullStats();
			Host.Tick(5);
			Assert.Contains("Error: failed", Host.Log);
			Assert.Equal(0f, pistol.myStats.damage);

			connector.webServiceUrl = url;
			// An Amount of "eight" fails to parse, and a single FormatException is recorded.
			// Pickups keeps 0 while weapons and enemies still apply, allRecived stays false and
			// the icon stays off.
			service.Sheets["Pickups"] = new JsonArray(new JsonObject { ["ID"] = "Ammo_Shotgun", ["Amount"] = "eight" });
			connector.OnclickPullStats();
			Host.Tick(5);
			Assert.Equal(14f, pistol.myStats.damage);
			Assert.Equal(0, ammo.amount);
			Assert.Equal(2f, connector.enemies[0].GetComponent<DestructableAICharacter>().myStats.speed);
			Assert.False(connector.allRecived);
			Assert.False(icon.enabled);
			Assert.IsType<FormatException>(Assert.Single(Host.Exceptions));

			string silentUrl;
			TcpListener silent = Silent(out silentUrl);
			try
			{
				// No "con error" is logged until maxWaitTime has passed. One second after that
				// there are exactly six.
				connector.webServiceUrl = silentUrl + "exec";
				connector.OnclickPullStats();
				Host.Run(connector.maxWaitTime - 0.5f);
				Assert.DoesNotContain("Error: con error", Host.Log);
				Host.Run(1);
				Assert.Equal(6, Host.Log.Count(l => l == "Error: con error"));
			}
			finally
			{
				StopSilent(silent);
			}
		}
		finally
		{
			service.Stop();
		}
	}

	[Fact]
	public void DebugClearData_MarksTheRecordEmpty_AFirstStartThenWritesDefaults()
	{
		World.Fresh();
		LocalWebService service = Serve("g1");
		try
		{
			service.Records["players/g1"] = "{\"Item\":" + Profile() + "}";
			DebugClearData clear = World.Make<DebugClearData>();
			clear.pid = "g1";
			clear.dbURL = service.BaseUrl + "players/";
			clear.apiKey = BootScene.ApiKey;
			// Two ticks rewrite the record as EMPTY and set IS_SAVED. The boot logs EMPTY and
			// treats it as a first start: Play Games name, 0 gold, level 1.
			Host.Tick(2);
			Assert.Equal("{\"Item\":{\"EMPTY\":true}}", service.Records["players/g1"]);
			Assert.Equal(1, PlayerPrefs.GetInt("IS_SAVED"));
			Assert.Equal("Level_0_Stage_1", Boot());
			Assert.Contains("EMPTY", Host.Log);
			JsonData data = SavedProfile();
			Assert.Equal("Ann", (string)data["PlayerName"]);
			Assert.Equal(0, (int)data["Gold"]);
			Assert.Equal(1, (int)data["Level"]);
		}
		finally
		{
			service.Stop();
		}
	}

	[Fact]
	public void Rule_ProfileSurvivesEncryption_OptionalKeysRestoredOrKept()
	{
		World.Fresh();
		BootScene.Build();
		PlayerInfo player = PlayerInfo.instance;
		DateTime buff = new DateTime(2030, 1, 2, 3, 4, 5);
		player.fbLife = 1;
		player.buffEnds = buff;
		player.gold = 42;
		player.inventory.Add("Bag_2", 1);
		PlayerPrefs.SetInt("BootCampComplete", 1);
		PlayerPrefs.SetInt("Tutorial_Shotgun", 1);
		// Saving and then clearing every value shows that load restores each one, the two prefs
		// flags included.
		player.SavePlayerData();
		player.fbLife = 0;
		player.buffEnds = DateTime.MinValue;
		player.gold = 0;
		player.inventory.Clear();
		PlayerPrefs.DeleteKey("BootCampComplete");
		PlayerPrefs.DeleteKey("Tutorial_Shotgun");
		player.LoadPlayerData();
		Assert.Equal(1, player.fbLife);
		Assert.Equal(buff, player.buffEnds);
		Assert.Equal(42, player.gold);
		Assert.Equal(1, player.inventory["Bag_2"]);
		Assert.Equal(1, PlayerPrefs.GetInt("BootCampComplete"));
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_Shotgun"));

		// A profile without the optional keys still supplies gold and the Kills stat. fbLife and
		// BootCampComplete keep their current values, and buffEnds is set to between 0.9 and 1.1
		// hours before now.
		PlayerPrefs.SetString("DATA", NotMuchHere.instance.Encrypt(Profile()));
		player.LoadPlayerData();
		Assert.Equal(750, player.gold);
		Assert.Equal(9, player.playerStats["Kills"]);
		Assert.Equal(1, player.fbLife);
		Assert.Equal(1, PlayerPrefs.GetInt("BootCampComplete"));
		Assert.InRange(player.buffEnds, DateTime.Now.AddHours(-1.1), DateTime.Now.AddHours(-0.9));
		Assert.Equal("Max", player.playerName);
	}
}
