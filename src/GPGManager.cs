using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;

public class GPGManager : MonoBehaviour 
{
	public static GPGManager instance;
	string mStatusText = "Ready.";
	public Button signInBtn;
	public Button signOutBtn;

	bool mWaitingForAuth = false;
	bool isAutenticated = false;
	bool gotPlayerInfo = false;

	public string gId;
	public string gName;


	void Awake () 
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
	}
	void Start ()
	{
		#if UNITY_EDITOR
		return;
		#endif
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ()
			.Build ();
		PlayGamesPlatform.InitializeInstance (config);
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate ();
		if (PlayerPrefs.GetInt ("AutoPlayLogin", 0) == 0 || PlayerPrefs.GetInt ("AutoPlayLogin", 0) == 1) 
		{	
			OnSignInClicked ();
		} 
		else 
		{
			Debug.Log ("Not signing in");
			PlayerInfo.instance.signedIn = false;
			PlayerInfo.instance.StartUp ();
		}

	}

	void Update () {
	}

	public void OnSignInClicked(bool throughMainMenu = false) 
	{
		#if UNITY_EDITOR
		return;
		#endif
		// Sign in w/ Play Games, then load saved game data.
		if (!Social.localUser.authenticated) 
		{
			mWaitingForAuth = true;
			Social.localUser.Authenticate ((bool success) => 
				{
					mWaitingForAuth = false;
					if (success) 
					{
						Debug.Log ("Login Success...");
						PlayerPrefs.SetInt("AutoPlayLogin",1);
						PlayerInfo.instance.signedIn = true;
						PlayerInfo.instance.playerNamePlay = PlayGamesPlatform.Instance.GetUserDisplayName();
						PlayerInfo.instance.playerId = this.gId = PlayGamesPlatform.Instance.GetUserId();

						PlayerInfo.instance.playerName = PlayGamesPlatform.Instance.GetUserDisplayName();
						this.gName = PlayGamesPlatform.Instance.GetUserDisplayName();
						if(!string.IsNullOrEmpty(this.gName) && !this.gotPlayerInfo)
						{
							Debug.Log("Name = "+this.gName+" "+PlayerInfo.instance.playerNamePlay);
							this.gotPlayerInfo = true;

							PlayerPrefs.SetString ("GID", this.gId);
						}


						if(!throughMainMenu)
						{
							Debug.Log("DoStartup");
							PlayerInfo.instance.StartUp ();
						}
						else
						{
							PlayerInfo.instance.SavePlayerData (true);
							this.signInBtn.enabled = false;
							this.signOutBtn.enabled = true;
							if (MainMenuController.instance)
							{
								MainMenuController.instance.SetPlayState ();
							}
						}
					} 
					else 
					{

						Debug.Log ("SignIn Issue...Did not sign in");
						PlayerPrefs.SetInt("AutoPlayLogin",2);
					
						PlayerInfo.instance.signedIn = false;
						if(!throughMainMenu)
						{
							PlayerInfo.instance.StartUp ();
						}
						else if (MainMenuController.instance)
						{
							MainMenuController.instance.SetPlayState ();
						}
					}
				});
		}
	}

	public void OnClickLogout()
	{
		#if UNITY_EDITOR
		this.signInBtn.enabled = true;
		this.signOutBtn.enabled = false;
		PlayerInfo.instance.signedIn = false;
		#else
		this.signOutBtn.enabled = false;
		this.signInBtn.enabled = true;
		PlayGamesPlatform.Instance.SignOut ();
		PlayerInfo.instance.signedIn = false;
		#endif
		if (MainMenuController.instance) 
		{
			MainMenuController.instance.SetPlayState ();
		}
	}

	public void OnClickLeaderboard()
	{
		#if UNITY_EDITOR
		return;
		#endif
		Social.ShowLeaderboardUI ();
	}

	public void OnClickAddScore()
	{
	}

	public void OnClickAchievements()
	{
		#if UNITY_EDITOR
		return;
		#endif
		Social.ShowAchievementsUI ();
	}
	public void OnClickAchievementFinished()
	{
	}


	public void AddAchivementProgress(string achID, float progress)
	{
		#if UNITY_EDITOR
		return;
		#endif
		Social.ReportProgress (achID, progress, 
			(bool success) => 
			{
				if(success)
				{
					
				}else
				{
					
				}
			});
	}

	public void AddLeaderBoardScore(string leaderboardID, int score)
	{
		#if UNITY_EDITOR
		return;
		#endif
		Social.ReportScore (score, leaderboardID, 
			(bool success) => 
			{
				if(success){
				}else{
				}
			});
	}
}
