// Stand-in for UnityEngine.Application: an Android player; Quit sends OnApplicationQuit, saves PlayerPrefs and stops the host loop.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Settable so a test can take the iOS/OS X paths.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return false; } }

		public static string persistentDataPath { get { return Folder("persistent"); } }

		static string Folder(string n)
		{
			// The folder sits under the system temp path and is created on each read, unlike
			// Unity's per-app data folder.
			string p = Path.Combine(Path.GetTempPath(), "unity-standin", n);
			Directory.CreateDirectory(p);
			return p;
		}

		public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
		public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
		public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }

		public static void Quit()
		{
			foreach (var c in Engine.allComponents.ToArray())
				if (!c.destroyed && c.awoken) Engine.Call(c, "OnApplicationQuit");
			PlayerPrefs.Save();
			Host.Quit = true;
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}
}
