using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// The menu shown before a stage starts: names the stage, lists the resupply rows (health,
/// grenades and one ammo row per owned gun) and starts the stage through the loading scene.
/// </summary>
public class UILevelReadyMenu : MonoBehaviour {

	public static UILevelReadyMenu instance;

	public GameObject menu;

	public Text stageText;
	public Text levelText;
	public Text stageName;

	/// <summary>
	/// Fixed rows of the menu, health and grenades.
	/// </summary>
	public List<UIResupplyItem> resupplyItems = new List<UIResupplyItem>();

	/// <summary>
	/// Row prefab for a gun's ammo, placed under ammoHolder.
	/// </summary>
	public GameObject ammoItem;
	public Transform ammoHolder;
	public List<UIResupplyItem> ammoItems = new List<UIResupplyItem>();

	public string sceneToLoad;
	public int stage;
	public int level;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// sceneName is the Level_L_Stage_S name stored for the loading scene.
	/// </summary>
	public void SetUp (string sceneName, int stage, int level) {
		MenuSoundManager.instance.PlaySound("ui_button");

		sceneToLoad = sceneName;
		this.stage = stage;
		this.level = level;

		if(stageText)
			stageText.text = "Stage " + stage.ToString();
		if(levelText)
			levelText.text = "Level " + level.ToString();
		if(stageName){
			LevelInfo info = Resources.Load("Levels/" + sceneName) as LevelInfo;
			stageName.text = info ? info.levelName : string.Empty;
		}

		// Ammo rows are rebuilt each time, so guns bought since the last visit get a row.
		foreach(UIResupplyItem item in ammoItems){
			Destroy(item.gameObject);
		}
		ammoItems.Clear();
		foreach(KeyValuePair<string, int> entry in PlayerInfo.instance.inventory){
			if(entry.Key.Contains("Wep_") && !entry.Key.Contains("Knife") && !entry.Key.Contains("Grenade")){
				GameObject row = Instantiate(ammoItem);
				row.transform.SetParent(ammoHolder);
				row.transform.localScale = new Vector3(1, 1, 1);
				UIResupplyItem item = row.GetComponent<UIResupplyItem>();
				item.supplyType = UIResupplyItem.SupplyType.ammo;
				item.gunID = entry.Key;
				ammoItems.Add(item);
			}
		}

		ResetUPItems();

		menu.SetActive(true);
	}

	/// <summary>
	/// Recomputes every row's amount and price from the current player state.
	/// </summary>
	public void ResetUPItems () {
		foreach(UIResupplyItem item in resupplyItems){
			item.SetUp();
		}
		foreach(UIResupplyItem item in ammoItems){
			item.SetUp();
		}
		if(UIMoney.instance)
			UIMoney.instance.UpdateCurrency();
	}

	public void OnClickStart () {
		MenuSoundManager.instance.PlaySound("ui_button");
		Time.timeScale = 1;
		PlayerPrefs.SetString("SceneToLoad", sceneToLoad);
		AnalyticsManager.instance.SendStartStage(stage, level);
		SceneManager.LoadScene("LoadingScene");
	}

	public void OnClickBack () {
		MenuSoundManager.instance.PlaySound("ui_back");
		menu.SetActive(false);
	}
}
