using System;
using GooglePlayGames;
using Service;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: the web services on this machine, the boot scene built as the engine would, the frame loop
/// run until Splash has loaded the next scene, then the profile printed and the quit save.
/// Settings: --prefs FILE (PlayerPrefs file, example.prefs.json), --player ID [--name NAME] (the Google Play
/// player signed in; none = not signed in), --records FILE (the player-data service's records).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		LocalWebService service = new LocalWebService();
		service.RecordsFile = Setting(args, "--records", "example.records.json");
		service.Start(0, BootScene.ApiKey, LocalWebService.DefaultDataFolder);
		BootScene.ServiceUrl = service.BaseUrl;

		Host.PrefsFile = Setting(args, "--prefs", "example.prefs.json");
		Host.Reset();
		PlayGamesPlatform.LocalPlayerId = Setting(args, "--player", null);
		PlayGamesPlatform.LocalPlayerName = Setting(args, "--name", PlayGamesPlatform.LocalPlayerId);

		Host.RegisterScene("Splash", BootScene.Build);
		SceneManager.LoadScene("Splash");
		bool loaded = Host.RunUntil(() => SceneManager.GetActiveScene().name != "Splash", 60);

		Console.WriteLine();
		Console.WriteLine(loaded ? "Splash loaded " + SceneManager.GetActiveScene().name : "Splash did not load a scene");
		PlayerInfo p = PlayerInfo.instance;
		Console.WriteLine("Profile: " + p.playerName + ", level " + p.level + ", lives " + p.lives + ", gold " + p.gold + ", dake " + p.dake + ", bag " + (p.myBag ? p.myBag.name : "none"));
		Console.WriteLine("Inventory: " + string.Join(", ", p.inventory));
		Console.WriteLine("Saved DATA: " + NotMuchHere.instance.Decrypt(PlayerPrefs.GetString("DATA")));
		Application.Quit();
		service.Stop();
		return loaded ? 0 : 1;
	}

	static string Setting(string[] args, string flag, string fallback)
	{
		int i = Array.IndexOf(args, flag);
		return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
	}
}
