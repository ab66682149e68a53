// Stand-in for UnityEngine.CrashLog (Unity crash reporting): Init is recorded and logged.
namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static bool Initialized;
		public static string AppId;
		public static string AppVersion;
		public static string CustomLogFile;

		public static void Init(string appID, string appVersion = "", string customLogFile = "")
		{
			Initialized = true;
			AppId = appID;
			AppVersion = appVersion;
			CustomLogFile = customLogFile;
			Debug.Log("CrashReporting: initialised for " + appID + " version " + appVersion);
		}
	}
}
