/*
 * Splash screen that readies first-run preferences and waits for loading to finish. After that it
 * lets the player tap to start, or starts on its own after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class Splash : MonoBehaviour {

    public static Splash instance;
    public bool started;
    public CanvasGroup alvavo;
    public CanvasGroup tap;
    public GameObject tapToStart;
    public bool canTap;

    public void Awake()
    {
        // A missing key reads as -1, so the first weapon's level is set to 0 only on first run.
        if (PlayerPrefs.GetInt("Weapon_0_Level", -1) == -1)
        {
            PlayerPrefs.SetInt("Weapon_0_Level", 0);
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        StartUp();
        instance = this;
    }

    

    public void StartUp()
    {
        StartCoroutine(Intro());
        
    }

    public void OnClickStart()
    {
        // The started flag stops a double scene load when a tap and the automatic start from Intro
        // both happen. canTap blocks taps until loading has finished.
        if (started || !canTap)
            return;

        started = true;

        // The first start sends the player to the first stage and sets the flag, so every later
        // start loads the main menu.
        if (PlayerPrefs.GetInt("BootCampComplete", 0) == 0)
        {
            PlayerPrefs.SetInt("BootCampComplete", 1);
            SceneManager.LoadScene("Level_0_Stage_1");
        }
        else
        { 
            SceneManager.LoadScene("MainMenu");
        }
    }

    /// <summary>
    /// Waits one second, then waits for a download if one is needed and for loading to finish. The
    /// flag checks repeat once per frame. Only after that can the player tap, and after 2.5 more
    /// seconds it starts by itself, at least 3.5 seconds after launch.
    /// </summary>
    IEnumerator Intro()
    {
        yield return new WaitForSeconds(1f);
        if (PlayerInfo.instance.needsToDownload)
        {
            while (!PlayerInfo.instance.downloadComplete)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        while (!PlayerInfo.instance.doneLoading)
        {
            yield return new WaitForEndOfFrame();
        }

        canTap = true;
        yield return new WaitForSeconds(2.5f);

        OnClickStart();
        
    }
}
