// Stand-in for GooglePlayGames (PlayGamesPlatform) and GooglePlayGames.BasicApi
// (PlayGamesClientConfiguration): signs in the player that LocalPlayerId/LocalPlayerName name
// (none set: sign-in fails), keeps reported achievement progress and scores, logs the screens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		PlayGamesClientConfiguration() { }

		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		/// <summary>Host setting: the player id a sign-in gets; null makes sign-in fail.</summary>
		public static string LocalPlayerId;
		/// <summary>Host setting: that player's display name.</summary>
		public static string LocalPlayerName;
		/// <summary>Every accepted ReportProgress call: achievement id, progress.</summary>
		public static List<KeyValuePair<string, double>> ReportedProgress = new List<KeyValuePair<string, double>>();
		/// <summary>Every accepted ReportScore call: leaderboard id, score.</summary>
		public static List<KeyValuePair<string, long>> ReportedScores = new List<KeyValuePair<string, long>>();

		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public PlayGamesClientConfiguration Configuration { get; private set; }

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			Configuration = configuration;
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null) instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
				return instance;
			}
		}

		/// <summary>Signs out, forgets reports and settings, deactivates the platform.</summary>
		public static void ResetStandIn()
		{
			LocalPlayerId = null;
			LocalPlayerName = null;
			ReportedProgress = new List<KeyValuePair<string, double>>();
			ReportedScores = new List<KeyValuePair<string, long>>();
			instance = null;
			Social.Active = null;
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform(configuration ?? PlayGamesClientConfiguration.DefaultConfiguration);
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public string GetUserId()
		{
			return user.authenticated ? user.id : "0";
		}

		public string GetUserDisplayName()
		{
			return user.authenticated ? user.userName : string.Empty;
		}

		public void SignOut()
		{
			if (user.authenticated) Debug.Log("Play Games: signed out " + user.id);
			user.SignOut();
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok) ReportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
			if (callback != null) callback(ok);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = user.authenticated && !string.IsNullOrEmpty(board);
			if (ok) ReportedScores.Add(new KeyValuePair<string, long>(board, score));
			if (callback != null) callback(ok);
		}

		/// <summary>
		/// Both UI calls only log, where Google Play Games opens its achievements or leaderboard
		/// screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			Debug.Log(user.authenticated ? "Play Games: achievements UI shown" : "Play Games: achievements UI not shown, not signed in");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log(user.authenticated ? "Play Games: leaderboard UI shown" : "Play Games: leaderboard UI not shown, not signed in");
		}

		class PlayGamesLocalUser : ILocalUser
		{
			string playerId;
			string playerName;

			public string id { get { return playerId ?? "0"; } }
			public string userName { get { return playerName ?? string.Empty; } }
			public bool authenticated { get { return playerId != null; } }

			/// <summary>
			/// The callback runs before Authenticate returns, unlike Google Play Games, whose
			/// sign-in finishes later; LocalPlayerId is read only while signed out, so a new value
			/// takes effect only after SignOut.
			/// </summary>
			public void Authenticate(Action<bool> callback)
			{
				if (!authenticated && !string.IsNullOrEmpty(LocalPlayerId))
				{
					playerId = LocalPlayerId;
					playerName = LocalPlayerName ?? LocalPlayerId;
					Debug.Log("Play Games: signed in " + playerId + " (" + playerName + ")");
				}
				else if (!authenticated)
				{
					Debug.Log("Play Games: sign-in failed, no player on this device");
				}
				if (callback != null) callback(authenticated);
			}

			public void SignOut()
			{
				playerId = null;
				playerName = null;
			}
		}
	}
}
