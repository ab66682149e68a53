// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: the active social platform
// (PlayGamesPlatform.Activate sets it) does the work; with none active, sign-in and reports fail.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class NoUser : ILocalUser
		{
			public string id { get { return "0"; } }
			public string userName { get { return ""; } }
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback)
			{
				Debug.Log("Social: no social platform is active");
				if (callback != null) callback(false);
			}
		}

		static readonly NoUser noUser = new NoUser();

		/// <summary>
		/// With nothing assigned Active stays null, unlike Unity, whose getter falls back to a
		/// built-in default platform.
		/// </summary>
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser
		{
			get { return Active != null ? Active.localUser : noUser; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (Active != null) Active.ReportProgress(achievementID, progress, callback);
			else if (callback != null) callback(false);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (Active != null) Active.ReportScore(score, board, callback);
			else if (callback != null) callback(false);
		}

		public static void ShowAchievementsUI()
		{
			if (Active != null) Active.ShowAchievementsUI();
			else Debug.Log("Social: no social platform is active");
		}

		public static void ShowLeaderboardUI()
		{
			if (Active != null) Active.ShowLeaderboardUI();
			else Debug.Log("Social: no social platform is active");
		}
	}
}
