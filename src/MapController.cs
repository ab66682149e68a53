/*
 * Controls the world map and its stage select. SetUp opens the map, refreshes Facebook scores when
 * logged in, and reveals each unlocked map area in turn. OnClickLevel fills the stage buttons with
 * lock states for the chosen level and can play an unlock animation saved in PlayerPrefs.
 * OnClickStage checks lives before opening the level-ready menu. levelSelected carries the chosen
 * level from OnClickLevel to OnClickStage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapController : MonoBehaviour {

	public static MapController instance;
	public GameObject mapMenu;
	public GameObject stageSelect;
	public Image levelName;
	public GameObject livesWarning;
    public GameObject animComver;
    public GameObject boosButton;
	public List<MapArea> mapAreas = new List<MapArea>();
	public List<LevelButton> levelButtons = new List<LevelButton>();
	public List<Sprite> levelNames = new List<Sprite>();
	private int levelSelected = 0;

	void Awake()
	{
		instance = this;
	}

	public void OnClickBack()
	{
		MenuSoundManager.instance.PlaySound ("ui_back");
        for (int i = 0; i < mapAreas.Count; i++ )
        {
            mapAreas[i].gameObject.SetActive(false);
        }
		mapMenu.SetActive (false);
	}

	void Start () {
	}

	public void SetUp()
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            FBholder.instance.QueryScores();
        }
        mapMenu.SetActive(true);
        StartCoroutine(SetUpButtons());        
    }

	IEnumerator SetUpButtons()
	{
		for (int i = 0; i < mapAreas.Count; i++) {
			// Areas with an index up to currentLevel are shown 0.1 seconds apart, and only the
			// area equal to currentLevel is marked newest.
			if (PlayerInfo.instance.currentLevel >= i) {
				mapAreas [i].gameObject.SetActive (true);
				mapAreas [i].SetUp (0, (PlayerInfo.instance.currentLevel == i ));
				yield return new WaitForSeconds (0.1f);
			}
		}
	}

	public void OnClickLevel(int num)
	{	
		MenuSoundManager.instance.PlaySound ("ui_button");
		levelSelected = num;
        // if it is the tutorial level only add one stage
		if (num == 0) {
			// Level 0 skips stage select: it stores the stage 1 scene name under SceneToLoad and
			// loads LoadingScene.
			PlayerPrefs.SetString ("SceneToLoad", "Level_" + levelSelected.ToString () + "_Stage_" + "1");
			SceneManager.LoadScene ("LoadingScene");
			return;
		}
        
        levelName.sprite = levelNames[num];
        stageSelect.SetActive(true);
        for (int i = 0; i < levelButtons.Count; i++)
        {
            // A button is unlocked when the player is past this level or when its index is below
            // currentStage. For example, currentStage 3 unlocks buttons 0 to 2.
            if (PlayerInfo.instance.currentLevel > num)
            {
                levelButtons[i].SetUp(num-1, "", 0, true);
            }
            else if (PlayerInfo.instance.currentStage > i)
            {
                levelButtons[i].SetUp(num-1, "", 0, true);
            }
            else if(PlayerPrefs.GetInt("NeedsAnimation",0) == 1)
            {
                // Locked buttons below OldStage hide their lock so DoLockAnimation can animate it
                // in.
                if (i < PlayerPrefs.GetInt("OldStage"))
                {
                    levelButtons[i].SetUp(num - 1, "", 0, false,true);
                }
                else
                {
                    levelButtons[i].SetUp(num - 1, "", 0, false,false);
                }
            }
            else
            {
                levelButtons[i].SetUp(num-1, "", 0, false);
            }

		
        }
        if (levelSelected == 2) 
		{
			boosButton.SetActive (true);
		} else{
			boosButton.SetActive (false);
		}
        if (PlayerPrefs.GetInt("NeedsAnimation", 0) == 1)
        {
            // The flag is cleared only after the button loop, which reads it, so the animation
            // plays once.
            PlayerPrefs.SetInt("NeedsAnimation", 0);
            StartCoroutine(DoLockAnimation());
        }
	}

    IEnumerator DoLockAnimation()
    {
        animComver.SetActive(true);
        int stage = PlayerPrefs.GetInt("OldStage");
        
        // Animates buttons from OldStage − 1 down to currentStage, one per second. For example,
        // OldStage 5 and currentStage 3 animate buttons 4 then 3, and animComver stays active
        // throughout.
        while (stage > PlayerInfo.instance.currentStage)
        {
            levelButtons[stage - 1].DoLockanimation();
            stage--;
            yield return new WaitForSeconds(1);
        }
        animComver.SetActive(false);
    }

	public void OnClickMap()
	{
		MenuSoundManager.instance.PlaySound ("ui_back");
		stageSelect.SetActive (false);
	}

	public void OnClickShop(){
		stageSelect.SetActive (false);
		mapMenu.SetActive (false);

		WeaponInfoMenu.instance.OpenShop ();
	}

	public void OnClickStage(int stage)
	{
		MenuSoundManager.instance.PlaySound ("ui_button");
		PlayerInfo.instance.CheckLives();
		if (PlayerInfo.instance.lives <= 0 && PlayerInfo.instance.fbLife == 0) 
		{
			livesWarning.SetActive (true);
			return;
		}
		UILevelReadyMenu.instance.SetUp("Level_"+levelSelected.ToString()+"_Stage_"+stage.ToString(),stage,levelSelected);
	}
}
