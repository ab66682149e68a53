// Stand-in for the Unity player itself: the test/example side drives the world through this class.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public static string PrefsFile = "playerprefs.prefs.json";
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static float FrameTime = 1f / 60f;
		public static List<string> Log = new List<string>();
		/// <summary>Exceptions thrown by game code called from the engine (logged and swallowed, as Unity does).</summary>
		public static List<Exception> Exceptions = new List<Exception>();
		/// <summary>Set by Application.Quit; Tick, Run and RunUntil stop while it is set.</summary>
		public static bool Quit;

		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static void Reset()
		{
			Engine.Clear();
			assets.Clear(); scenes.Clear();
			Resources.ClearCache();
			Time.Reset();
			Input.Reset();
			Random.InitState(0);
			SceneManager.Reset();
			LayerMask.Reset();
			Log.Clear(); Exceptions.Clear();
			Quit = false;
			PlayerPrefs.Load();
			// The services' stand-ins start fresh with the world.
			GooglePlayGames.PlayGamesPlatform.ResetStandIn();
			Facebook.Unity.FacebookGraph.Reset();
			Advertisements.Advertisement.ResetStandIn();
			Analytics.Analytics.ResetStandIn();
			Purchasing.StandInStore.Reset();
			OneSignal.ResetStandIn();
		}

		public static void Tick(int frames = 1)
		{
			for (int i = 0; i < frames && !Quit; i++) Engine.Frame(FrameTime);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			Tick(frames);
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			float t = 0;
			while (true)
			{
				if (done()) return true;
				if (t >= maxSeconds - 1e-6f || Quit) return false;
				Engine.Frame(FrameTime);
				t += FrameTime;
			}
		}

		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject g) MakeAsset(g);
			assets[path] = asset;
		}

		/// <summary>Takes a GameObject out of the scene as a prefab asset: no lifecycle, not found, kept across loads.</summary>
		public static GameObject MakeAsset(GameObject g)
		{
			if (g.transform.parentValue != null) g.transform.SetParent(null, true);
			g.isAsset = true;
			Engine.RefreshHierarchy(g);
			return g;
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
			if (!SceneManagement.SceneManager.built.Contains(name)) SceneManagement.SceneManager.built.Add(name);
		}

		public static void Seed(int seed) { Random.InitState(seed); }

		public static void PressKey(KeyCode k) { Input.Press(k); }
		public static void ReleaseKey(KeyCode k) { Input.Release(k); }

		/// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause(bool) to every live component.</summary>
		public static void Pause(bool paused)
		{
			foreach (var c in Engine.allComponents.ToArray())
				if (!c.destroyed && c.enabledCalled) Engine.Call(c, "OnApplicationPause", paused, 1);
		}

		/// <summary>Names a user layer for LayerMask.NameToLayer / GetMask.</summary>
		public static void DefineLayer(int layer, string name) { LayerMask.Define(layer, name); }
	}
}
