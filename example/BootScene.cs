/*
 * Builds the Splash scene's objects in code. Each component gets its own inactive GameObject from
 * Add, which records it in built; Build then fills in the fields the scene would set, and at the
 * end activates every recorded object. ServiceUrl and ApiKey must be set before Build runs, since
 * the player and data URLs are built from them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the boot scene "Splash": the objects the scene holds, wired as the scene wires
/// them, each inactive until wired so that Awake sees its fields as the engine would.
/// </summary>
public static class BootScene
{
	public static string ServiceUrl = "http://127.0.0.1:8787/";
	public static string ApiKey = "local-key";

	public static void Build()
	{
		Splash splash = Add<Splash>("Splash");
		splash.alvavo = Add<CanvasGroup>("Alvavo");
		splash.tap = Add<CanvasGroup>("Tap");
		splash.tapToStart = new GameObject("TapToStart");

		PlayerInfo player = Add<PlayerInfo>("PlayerInfo");
		// i runs from 0 through 30, giving 31 entries, so levels indexed by level number 0 to 30
		// each have one.
		for (int i = 0; i <= 30; i++)
		{
			player.levels.Add(new XPLevel());
		}
		player.loadingBar = new GameObject("LoadingBar");
		// LoadingBar is never added to built, so it stays inactive after Build.
		player.loadingBar.SetActive(false);
		player.bar = Add<Image>("Bar");
		player.dbURL = ServiceUrl + "players/";
		player.apiKey = ApiKey;

		Add<NotMuchHere>("NotMuchHere");
		GPGManager gpg = Add<GPGManager>("GPGManager");
		gpg.signInBtn = Add<Button>("SignIn");
		gpg.signOutBtn = Add<Button>("SignOut");
		Add<AnalyticsManager>("AnalyticsManager");
		Add<AchivementManager>("AchivementManager");
		Add<LeaderboardManager>("LeaderboardManager");
		Add<MenuSoundManager>("MenuSoundManager").mySource = Add<AudioSource>("MenuSound");
		MusicManager music = Add<MusicManager>("MusicManager");
		music.audioSource = Add<AudioSource>("Music");
		MusicSelection splashMusic = new MusicSelection();
		splashMusic.sceneName = "Splash";
		splashMusic.possibleAudio.Add(new AudioClip("Splash", 60));
		music.scenes.Add(splashMusic);
		Add<AdManager>("AdManager");
		Add<CrashManager>("CrashManager");
		Add<PurchaseManager>("PurchaseManager");

		UnityDataConnector data = Add<UnityDataConnector>("UnityDataConnector");
		data.webServiceUrl = ServiceUrl + "exec";
		data.worksheetWeapons = "Weapons";
		data.worksheetPickups = "Pickups";
		data.worksheetContainers = "DestructableItems";
		data.worksheetEnemies = "Enemies";
		data.worksheetPlayerCharacter = "Characters";
		data.worksheetXP = "XP";

		// Objects are activated in the order they were added, so Splash comes first.
		foreach (GameObject o in built)
		{
			o.SetActive(true);
		}
		// Emptied so a later Build activates only its own objects.
		built.Clear();
	}

	static List<GameObject> built = new List<GameObject>();

	static T Add<T>(string name) where T : Component
	{
		GameObject o = new GameObject(name);
		o.SetActive(false);
		built.Add(o);
		return o.AddComponent<T>();
	}
}
