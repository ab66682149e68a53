/*
 * Backs the options menu. ShowMenu loads saved settings from PlayerPrefs into the toggles and
 * sliders, and each handler writes its control's value straight back under the same key. Reset
 * wipes all saved data and quits. Other buttons change PlayerInfo directly, granting ammo, gold,
 * Dake, an fbLife, a level jump or a thrown exception.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsMenu : MonoBehaviour {

    public Slider soundFX;
    public Slider gameMusic;
    public ToggleGroup difficulty;
    public ToggleGroup healthbars;
    public Toggle[] diffToggles;
    public Toggle[] hbar;
    public GameObject optionsmenu;

    public void ShowMenu()
    {
		MenuSoundManager.instance.PlaySound ("ui_button");
       if (diffToggles.Length > 0) 
	   {
            // The saved ints are used as array indexes. diffToggles needs an entry for each saved
            // difficulty, and hbar needs at least two because ShowHealthBars defaults to 1.
            diffToggles[PlayerPrefs.GetInt("Difficulty", 0)].isOn = true;
			hbar[PlayerPrefs.GetInt("ShowHealthBars",1)].isOn = true;
            
        }     
        soundFX.value = PlayerPrefs.GetFloat("SFX", 1);
        gameMusic.value = PlayerPrefs.GetFloat("Music", 1);
		if (optionsmenu) {
			optionsmenu.SetActive (true);
		}
    }

    public void OnToogleDifficulty(int dif)
    {

        PlayerPrefs.SetInt("Difficulty", dif);
    }

    public void SetSoundFX()
    {

        PlayerPrefs.SetFloat("SFX", soundFX.value);
    }

    public void SetMusic()
    {
        PlayerPrefs.SetFloat("Music", gameMusic.value);
    }

	public void OnToggleHealthBars(int turnOn)
	{
		PlayerPrefs.SetInt("ShowHealthBars", turnOn);
	}

    public void Close()
    {
        optionsmenu.SetActive(false);
		MenuSoundManager.instance.PlaySound ("ui_back");
    }

	public void Reset()
	{
		PlayerPrefs.DeleteAll ();
		// The Reset key is written after DeleteAll so it survives the wipe.
		PlayerPrefs.SetInt ("Reset",1);
		Application.Quit ();
		ShowMenu ();
    }

    public void AddPistolAmmo()
    {
        PlayerInfo.instance.AddInventoryItem("Ammo_Pistol", 20,true);
    }

    public void OnClickAddCoins()
    {
        PlayerInfo.instance.AddGold(300);
    }

    public void OnClickLevels()
    {
        PlayerInfo.instance.currentLevel = 2;
        PlayerInfo.instance.currentStage = 10;
    }

    public void OnClickAddDake()
    {
        PlayerInfo.instance.AddDake(300);
    }
    public void OnClickFBlife()
    {
        PlayerInfo.instance.fbLife = 1;
    }

    public void OnClickCrash()
    {
        throw new System.Exception("Button press exception");
    }

    public void OnClickIncreaseLevel()
    {

        // level stops at levelCap, so levels needs an entry at that index. xp and both health
        // values are then taken from the entry for the new level.
        if (PlayerInfo.instance.level < PlayerInfo.instance.levelCap)
        {
            PlayerInfo.instance.level++;

        }
        PlayerInfo.instance.xp = PlayerInfo.instance.levels[PlayerInfo.instance.level].amountNeeded;
        PlayerInfo.instance.currentHealth = PlayerInfo.instance.levels[PlayerInfo.instance.level].health;
        PlayerInfo.instance.maxHealth = PlayerInfo.instance.levels[PlayerInfo.instance.level].health;
        SceneManager.LoadScene("MainMenu");
    }
}
