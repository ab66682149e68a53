/*
 * Scene-wide controller for a level. It loads the level data, pauses and resumes play, and runs
 * the menus for leaving, restarting, respawning and dying, including a rewarded-ad path. Awake
 * loads the LevelInfo named by the SceneToLoad preference, and other scripts read it through the
 * static instance. Pausing broadcasts OnStop or OnStart to subscribers. When the player dies with
 * only one life left in either lives or fbLife and the other empty, the ad offer opens;
 * AddSuccess, ADClosed and ADFailed each show one result panel, and declining or continuing after
 * a failure falls through to DoDeath.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public delegate void StopMovement();
    /// <summary>
    /// Static events let subscribers listen without holding a reference to this object.
    /// StopEverything and StartEverything check for null, so raising an event with no subscribers
    /// does nothing.
    /// </summary>
    public static event StopMovement OnStop;

    public delegate void StartMovement();
    public static event StartMovement OnStart;

    public static GameManager instance;

    public bool paused;

    public GameObject pauseMenu;
    public GameObject backGround;
    public SettingsMenu settings;

    public LevelInfo levelInfo;

    public GameObject dakeWarning;
    public GameObject adRequestDeathMenu;

    public GameObject adFailed;
    public GameObject adCutout;
    public GameObject adComplete;
    public GameObject adLoading;

    public Text replay;

    public bool dead;
    // Use this for initialization

    private void Awake()
    {
        instance = this;
        // Runs in Awake so levelInfo is set before the Start methods of components such as
        // CameraFollow and BoxSpawner read it.
        GetLevelInfo();
    }

    void Start () {

        CameraFollow.instance.maxX = levelInfo.cameraEndPoint;
    }

    
    void GetLevelInfo()
    {
        // Falls back to the asset named Level_0_Stage_1 when no scene name has been saved.
        // Resources.Load returns null for a missing asset, and the as-cast keeps it null.
        levelInfo = Resources.Load("Levels/" + PlayerPrefs.GetString("SceneToLoad", "Level_0_Stage_1")) as LevelInfo;
    }
    
    public void TogglePause()
    {
        paused = !paused;

        settings.ShowMenu();
        

        if(paused)
        {
            StopEverything();
            pauseMenu.SetActive(true);
            backGround.SetActive(true);
        }
        else
        {
            StartEverything();
            pauseMenu.SetActive(false);
            backGround.SetActive(false);
        }

    }

    public void StopEverything()
    {
        if (OnStop != null)
            OnStop();
    }

    public void StartEverything()
    {
        if (OnStart != null)
            OnStart();
    }

    public void OnClickNoMainMenu()
    {
        UIManager.instance.mainMenuWarning.SetActive(false);
        UIManager.instance.damageWarning.SetActive(false);
        UIManager.instance.noDamageWarning.SetActive(false);
        
    }

    public void OnClickPauseMainMenu()
    {
        UIManager.instance.mainMenuWarning.SetActive(true);

        if (UIManager.instance.damaged)
        {
            UIManager.instance.damageWarning.SetActive(true);
            UIManager.instance.noDamageWarning.SetActive(false);
        }
        else
        {
            UIManager.instance.damageWarning.SetActive(false);
            UIManager.instance.noDamageWarning.SetActive(true);
        }
    }

    public void OnclickMainMenuLooseLife()
    {
        // Time scale is reset to 1 before each scene change so the next scene does not start
        // frozen or slowed.
        Time.timeScale = 1;
        UIManager.instance.mainMenuWarning.SetActive(false);
        PlayerInfo.instance.PlayerDied();
        SceneManager.LoadScene("MainMenu");
    }

    public void OnClickMainMenu()
    {
        Time.timeScale = 1;
        UIManager.instance.mainMenuWarning.SetActive(false);
        SceneManager.LoadScene("MainMenu");
    }

    public void OnClickNext()
    {
        Time.timeScale = 1;

        // Stores the current level under ReturnedFromStage and goes through LoadingScene with
        // MainMenu as the target.
        PlayerPrefs.SetInt("ReturnedFromStage", PlayerInfo.instance.currentLevel);

        PlayerPrefs.SetString("SceneToLoad", "MainMenu");
        SceneManager.LoadScene("LoadingScene");
    }

    public void OnClickRestart()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(Application.loadedLevelName);
    }

    public void OnClickReSpawn()
    {
        // Once dead has been set on the ad-offer path, respawning returns to the menu instead of
        // replaying.
        if(dead)
        {
            Time.timeScale = 1;

            PlayerPrefs.SetInt("ReturnedFromStage", PlayerInfo.instance.currentLevel);

            PlayerPrefs.SetString("SceneToLoad", "MainMenu");

            SceneManager.LoadScene("LoadingScene");
            return;
        }

        // If any lives or fbLife remain, the level-ready menu opens. On the player's current
        // level, a stage beyond currentStage is replaced by currentStage: for example, level 2
        // stage 3 with currentStage 1 offers Level_2_Stage_1. If no life remains, the life
        // regeneration screen opens instead.
        if (PlayerInfo.instance.lives > 0 || PlayerInfo.instance.fbLife > 0)
        {
            Time.timeScale = 1;
            if (levelInfo.level == PlayerInfo.instance.currentLevel)
            {
                if (levelInfo.stage > PlayerInfo.instance.currentStage)
                {
                    UILevelReadyMenu.instance.SetUp("Level_" + PlayerInfo.instance.currentLevel.ToString() + "_Stage_" + PlayerInfo.instance.currentStage.ToString(), PlayerInfo.instance.currentStage, PlayerInfo.instance.currentLevel);
                }
                else
                {
                    UILevelReadyMenu.instance.SetUp(PlayerPrefs.GetString("SceneToLoad"), levelInfo.stage, levelInfo.level);
                }
            }
            else
            {
                UILevelReadyMenu.instance.SetUp(PlayerPrefs.GetString("SceneToLoad"), levelInfo.stage, levelInfo.level);
            }
        }
        else
        {
            UILifeRegen.instance.SetUp();
        }
    }

    public void ShowDakeWarning()
    {
        dakeWarning.SetActive(true);
    }

    public void PlayerDied()
    {
        // NeedsDeath stays 1 until DoDeath or AddSuccess clears it, so a death left pending while
        // the ad menu is open is kept in preferences.
        PlayerPrefs.SetInt("NeedsDeath", 1);
        PlayerInfo.instance.needDeathinfo = false;

        // Matches the two last-life cases. For example, lives 1 and fbLife 0 opens the ad offer,
        // while lives 2 goes straight to DoDeath.
        if (PlayerInfo.instance.lives == 1 && PlayerInfo.instance.fbLife <= 0)
        {
            dead = true;
            adRequestDeathMenu.SetActive(true);
        }
        else if (PlayerInfo.instance.lives <= 0 && PlayerInfo.instance.fbLife == 1)
        {
            dead = true;
            adRequestDeathMenu.SetActive(true);
        }
        else
        {
            DoDeath();
        }
    }
        
    

    public void DoDeath()
    {
        PlayerPrefs.SetInt("NeedsDeath", 0);
        PlayerInfo.instance.PlayerDied();
        UIDeathMenu.instance.DoDeath();
        MusicManager.instance.LoadedScene(MusicManager.instance.currentSceneName, "Level_Dead");
    }

    public void AddLife()
    {
        PlayerInfo.instance.AddLife(false);
    }

    public void OnClickViewAd()
    {
        adRequestDeathMenu.SetActive(false);
        adFailed.SetActive(false);
        adCutout.SetActive(false);
        adComplete.SetActive(false);
        adLoading.SetActive(true);
        StartCoroutine(StartUpAd());
    }

    IEnumerator StartUpAd()
    {

        Debug.Log("Wake");

        WWW wakeIt = new WWW("http://studio.example/");
        // The wake-up request is waited on for at most three seconds. One more second then passes
        // before the rewarded ad is shown, whether or not the request finished.
        float timer = 3.0f;

        while (!wakeIt.isDone && timer > 0f)
        {
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();                
        }

        Debug.Log("wake over");

        yield return new WaitForSeconds(1f);

        adLoading.SetActive(false);

        AdManager.instance.ShowRewardedAdLife();
    }

    public void AddSuccess()
    {
        adRequestDeathMenu.SetActive(false);
        adFailed.SetActive(false);
        adCutout.SetActive(false);
        adComplete.SetActive(true);
        adLoading.SetActive(false);

        // A successful ad refills health, clears fbLife and grants three lives.
        PlayerInfo.instance.AddHealth(10000);
        PlayerInfo.instance.fbLife = 0;
        PlayerInfo.instance.AddLife(false);
        PlayerInfo.instance.AddLife(false);
        PlayerInfo.instance.AddLife(false);

        PlayerPrefs.SetInt("NeedsDeath", 0);
    }

    public void ADClosed()
    {
        adRequestDeathMenu.SetActive(false);
        adFailed.SetActive(false);
        adCutout.SetActive(true);
        adComplete.SetActive(false);
        adLoading.SetActive(false);
    }

    public void ADFailed()
    {
        adRequestDeathMenu.SetActive(false);
        adFailed.SetActive(true);
        adCutout.SetActive(false);
        adComplete.SetActive(false);
        adLoading.SetActive(false);
    }

    public void OnClickNoVideo()
    {
        adRequestDeathMenu.SetActive(false);
        adFailed.SetActive(false);
        adCutout.SetActive(false);
        adComplete.SetActive(false);
        adLoading.SetActive(false);
        DoDeath();
    }

    public void OnClickContinueFromFailed()
    {
        adRequestDeathMenu.SetActive(false);
        adFailed.SetActive(false);
        adCutout.SetActive(false);
        adComplete.SetActive(false);
        adLoading.SetActive(false);
        DoDeath();
    }

    public void OnClickRewatch()
    {
        adRequestDeathMenu.SetActive(false);
        adFailed.SetActive(false);
        adCutout.SetActive(false);
        adComplete.SetActive(false);
        adLoading.SetActive(true);

        StartCoroutine(StartUpAd());
    }

    /// <summary>
    /// Shows the same death screen and music as DoDeath, but does not clear NeedsDeath or call
    /// PlayerInfo.PlayerDied.
    /// </summary>
    public void OnClickComplete()
    {
        adRequestDeathMenu.SetActive(false);
        adFailed.SetActive(false);
        adCutout.SetActive(false);
        adComplete.SetActive(false);
        adLoading.SetActive(false);
        UIDeathMenu.instance.DoDeath();
        MusicManager.instance.LoadedScene(MusicManager.instance.currentSceneName, "Level_Dead");
    }
}
