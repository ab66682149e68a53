// Stand-in for UnityEngine.SceneManagement: LoadScene unloads what is not kept, builds the host's registered content, sends OnLevelWasLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;
		internal int index;
		public string name { get { return sceneName ?? ""; } }
		public int buildIndex { get { return index; } }
		public bool isLoaded { get { return true; } }
		public bool IsValid() { return sceneName != null; }
		public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
	}

	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		static Scene active = new Scene { sceneName = "", index = -1 };
		internal static List<string> built = new List<string>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static int sceneCount { get { return 1; } }

		public static Scene GetActiveScene() { return active; }

		/// <summary>
		/// Inside a frame the load happens at the end of that frame (as Unity, so the caller finishes its
		/// method first); called from outside the frame loop (a test, the example) it happens at once.
		/// </summary>
		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName); }
		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex >= 0 && sceneBuildIndex < built.Count) Engine.RequestLoad(built[sceneBuildIndex]);
			else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
		}

		internal static void Reset() { active = new Scene { sceneName = "", index = -1 }; built.Clear(); sceneLoaded = null; }

		// build indexes: the host's registered scenes in order of registration (others appended when loaded)
		internal static void DoLoad(string sceneName)
		{
			Engine.UnloadScene();
			if (!built.Contains(sceneName)) built.Add(sceneName);
			active = new Scene { sceneName = sceneName, index = built.IndexOf(sceneName) };
			Time.LevelLoaded();
			if (Host.scenes.TryGetValue(sceneName, out var build)) build();
			else Debug.LogWarning("Scene '" + sceneName + "' has no content registered with the host");
			int index = active.index;
			foreach (var g in Engine.SceneObjects())
				if (g.transform.root.gameObject.keep)
					foreach (var c in g.components.ToArray())
						if (!c.destroyed && c.enabledCalled) Engine.Call(c, "OnLevelWasLoaded", index, 1);
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}
	}
}
