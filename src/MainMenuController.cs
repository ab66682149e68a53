/*
 * Runs the main menu. It mirrors the player name and sign-in state from PlayerInfo, reopens the
 * map on the level the player came back from, and turns button clicks into calls on MapController,
 * UILevelReadyMenu, GPGManager, FBholder and the warning popups. Most handlers also play a sound
 * through MenuSoundManager. PlayerInfo.instance must already be set when Awake runs here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu controller.
/// </summary>
public class MainMenuController : MonoBehaviour {

    public static MainMenuController instance;
    public InputField playerName;
    public GameObject livesWarning;
    public GameObject dakeWarning;
    public GameObject coinWarning;
    public GameObject googlePlayOn;
    public GameObject googlePlayOff;
    public GameObject logOutMenu;
	void Awake(){
        instance = this;
		playerName.text = PlayerInfo.instance.playerName;
    }
    // Use this for initialization
    void Start()
    {
        SetPlayState();
        //if the player came from a level then go to that stage again
        if (PlayerPrefs.GetInt("ReturnedFromStage", -1) != -1)
        {
            OnClickMap();
            // The stored value is a level number passed to OnClickLevel, so a stored 0 loads the
            // tutorial scene straight away instead of showing stage select.
            MapController.instance.OnClickLevel(PlayerPrefs.GetInt("ReturnedFromStage"));
            // Setting the key back to -1 makes the return jump happen only once.
            PlayerPrefs.SetInt("ReturnedFromStage", -1);
        }
    }


    public void SetPlayState()
    {
        // Exactly one of the two sign-in objects is active at a time.
        if (PlayerInfo.instance.signedIn)
        {
            googlePlayOn.SetActive(true);
            googlePlayOff.SetActive(false);
        }
        else
        {
            googlePlayOn.SetActive(false);
            googlePlayOff.SetActive(true);
        }
    }

    public void OnChange()
    {
        PlayerInfo.instance.playerName = playerName.text;
    }

    public void OnClickPlay()
    {
        // CheckLives runs first so the lives count is current. Play is refused only when no lives
        // remain and fbLife is also 0.
        PlayerInfo.instance.CheckLives();
        if (PlayerInfo.instance.lives <= 0 && PlayerInfo.instance.fbLife == 0)
        {
            livesWarning.SetActive(true);
            return;
        }
        // Builds the scene name from the current level and stage: level 2, stage 4 gives
        // Level_2_Stage_4.
        UILevelReadyMenu.instance.SetUp("Level_" + PlayerInfo.instance.currentLevel.ToString()+"_Stage_" + PlayerInfo.instance.currentStage.ToString(), PlayerInfo.instance.currentStage, PlayerInfo.instance.currentLevel);
    }

    public void OnClickMap()
    {
		MenuSoundManager.instance.PlaySound ("ui_map");
        MapController.instance.SetUp();
    }

    public void OnClickAlvavo()
    {
		MenuSoundManager.instance.PlaySound ("ui_button");
        // Opens an external web page, then evaluates script in the hosting web page so its link
        // opens the same address in a new tab.
        Application.OpenURL("http://studio.example/");
        Application.ExternalEval("var link=document.getElementById('newtablink'); link.onclick=function() { window.open('http://studio.example/','_blank') }");
    }

    public void OnClickAddLife()
    {
        UILifeRegen.instance.SetUp();
		MenuSoundManager.instance.PlaySound ("ui_button");
    }

    public void OnClickFacebook()
    {
        SceneManager.LoadScene("fbScene");
		MenuSoundManager.instance.PlaySound ("ui_button");
    }

    public void OnClickNotification()
    {
        PlayerInfo.instance.ScheduleNextLifeNotifcation(1);
		MenuSoundManager.instance.PlaySound ("ui_button");
    }

    public void ShowDakeWarning()
    {
        dakeWarning.SetActive(true);
		MenuSoundManager.instance.PlaySound ("ui_button");
    }

    public void ShowCoinWarning()
    {
        coinWarning.SetActive(true);
    }

    public void OnClickShowLeaderboard()
    {
		GPGManager.instance.OnClickLeaderboard ();
		MenuSoundManager.instance.PlaySound ("ui_button");
    }

    public void OnClickFB()
    {
        FBholder.instance.OnClickFacebook();
		MenuSoundManager.instance.PlaySound ("ui_button");
    }

    public void OnClickAchivements()
    {
		MenuSoundManager.instance.PlaySound ("ui_button");
		GPGManager.instance.OnClickAchievements ();
    }

    public void OnClickGooglePlay()
    {
        // If the player isn't signed in, this starts sign-in; if they are, it opens the log-out
        // menu instead.
        if (!PlayerInfo.instance.signedIn)
        {
            GPGManager.instance.OnSignInClicked(true);
        }
        else
        {
            logOutMenu.SetActive(true);
        }
		MenuSoundManager.instance.PlaySound ("ui_button");
    }
    
    public void OnClickLogout()
    {
		MenuSoundManager.instance.PlaySound ("ui_button");
        GPGManager.instance.OnClickLogout();

    }

}
