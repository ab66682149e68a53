/*
 * Runs the end-of-level reward screen. Awake records the level and XP before this screen's
 * rewards. SetUp stores the token count, fills the XP display and rolls tokens into tokensEarned,
 * which are added to the inventory and saved. ShowMenu then starts DoShow. DoShow scales the panel
 * in and animates the XP bar from the recorded values to the current ones, pausing at each
 * level-up. It then waits for the box click (unless forced), spawns one UISalvageItem for each
 * earned token and reveals the next button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIEndGameSalvage : MonoBehaviour {

	public static UIEndGameSalvage instance;

	public GameObject menuItem;

	public List<TokenInfo> tokens = new List<TokenInfo>();

	public Dictionary<TokenInfo, int> tokensEarned = new Dictionary<TokenInfo, int>();

	public int numberEarned;

	public Transform itemTransform;
	public GameObject item;

	public Text coinTotal;
	public Text coinAddition;
	public GameObject bg;

	public GameObject eclimation;

	/// <summary>
	/// startLevel and startXP come from Awake. finishXP and finsishLevel come from SetUpXP, after
	/// the player's XP has been updated.
	/// </summary>
	public int startLevel;
	public int startXP;
	public int finishXP;
	public int finsishLevel;
	public Slider xpSlider;
	public Text xpAmount;
	public Text xpGained;

	public List<GameObject> items = new List<GameObject>();

	public List<int> possibleTokens = new List<int>();

	public GameObject coinItems;
	public List<GameObject> boxitems = new List<GameObject>();
	public bool hasHitBox;
	public ParticleSystem boxExplosion;
	public GameObject box;
	public GameObject nextButyton;

	/// <summary>
	/// Cleared when a level-up panel opens and set again by OnClickOKLevelUp; DoShow waits on it.
	/// </summary>
	private bool canContinueLevel = true;

	public void Awake () {
		instance = this;

		startLevel = PlayerInfo.instance.level;
		startXP = PlayerInfo.instance.xp;
	}

	public void SetUp (int number, bool force = false) {
		numberEarned = number;
		if(xpAmount)
			SetUpXP();
		GetRandomTokens(force);
	}

	public void SetUpXP () {
		if(startLevel == PlayerInfo.instance.levelCap){
			xpAmount.text = "MAX";
		}else{
			// Shows progress within the current level. With thresholds 100 and 250 and startXP
			// 160, this displays "60/150" and the slider is set to 0.4.
			xpAmount.text = (startXP - PlayerInfo.instance.levels[startLevel].amountNeeded) + "/" + (PlayerInfo.instance.levels[startLevel + 1].amountNeeded - PlayerInfo.instance.levels[startLevel].amountNeeded).ToString();			
		}
		xpSlider.value = (float)(startXP - PlayerInfo.instance.levels[startLevel].amountNeeded) / (float)(PlayerInfo.instance.levels[startLevel + 1].amountNeeded - PlayerInfo.instance.levels[startLevel].amountNeeded);
		finishXP = PlayerInfo.instance.xp;
		finsishLevel = PlayerInfo.instance.level;
	}

	public void OnClickContinue () {
		if(bg)
			bg.SetActive(false);
		foreach(GameObject obj in items){
			Destroy(obj);
		}
		items.Clear();
		menuItem.SetActive(false);
	}

	public void ShowMenu (bool force = false) {
		StartCoroutine(DoShow(force));
	}

	public void OnClickOKLevelUp(){
		MenuSoundManager.instance.PlaySound("ui_button");
		canContinueLevel = true;
	}

	/// <summary>
	/// The force flag skips the wait for the box click.
	/// </summary>
	private IEnumerator DoShow (bool force = false) {
		if(bg)
			bg.SetActive(true);

		yield return new WaitForSeconds(1.0f);

		menuItem.SetActive(true);

		Hashtable h = new Hashtable();
		h.Add("scale", new Vector3(0.0f, 0.0f, 0.0f));
		h.Add("time", Random.Range(1.5f, 1.75f));
		h.Add("easetype", "easeOutBack");
		iTween.ScaleFrom(menuItem, h);
		canContinueLevel = true;
		if(xpAmount){
			yield return new WaitForSeconds(1.0f);
			if(startLevel != PlayerInfo.instance.levelCap){
				xpGained.text = "+" + (finishXP - startXP).ToString();
				int shownXP = startXP;
				int curLevel = startLevel;
				float timer = 0;
				// Lerp runs from startXP to finishXP as timer grows by half the frame time, so the
				// bar takes about two seconds. The loop stops at finishXP or at the level cap.
				while(shownXP < finishXP && curLevel < PlayerInfo.instance.levelCap){
					shownXP = (int)Mathf.Lerp(startXP, finishXP, timer);
					timer += Time.deltaTime * 0.5f;
					// Each time the shown XP crosses the next threshold, the level-up panel opens
					// and the loop waits for the player's confirmation. A jump across two
					// thresholds is handled over two iterations.
					if(shownXP >= PlayerInfo.instance.levels[curLevel + 1].amountNeeded){
						curLevel++;
						canContinueLevel = false;
						UILevelUpPanel.instance.OnClickLevelUp(curLevel);
					}
					while(!canContinueLevel){
						yield return new WaitForEndOfFrame();
					}
					xpSlider.value = (float)(shownXP - PlayerInfo.instance.levels[curLevel].amountNeeded) / (float)(PlayerInfo.instance.levels[curLevel + 1].amountNeeded - PlayerInfo.instance.levels[curLevel].amountNeeded);
					xpAmount.text = (shownXP - PlayerInfo.instance.levels[curLevel].amountNeeded) + "/" + (PlayerInfo.instance.levels[curLevel + 1].amountNeeded - PlayerInfo.instance.levels[curLevel].amountNeeded).ToString();
					yield return new WaitForEndOfFrame();
				}
			}
		}
		yield return new WaitForSeconds(0.05f);

		// Waits until OnClickBox sets hasHitBox.
		while(!hasHitBox && !force){
			yield return new WaitForEndOfFrame();
		}

		// Goes through tokens in list order and spawns an item only for earned tokens. The 0.05 s
		// delay applies to every token, whether or not it was earned.
		for(int i = 0; i < tokens.Count; i++){
			if(tokensEarned.ContainsKey(tokens[i])){
				GameObject g = Instantiate(item);
				g.transform.SetParent(itemTransform);
				g.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				g.GetComponent<UISalvageItem>().SetUp(tokens[i], tokensEarned[tokens[i]]);
				h.Clear();
				h.Add("scale", new Vector3(0.0f, 0.0f, 0.0f));
				h.Add("time", Random.Range(1.5f, 1.75f));
				h.Add("easetype", "easeOutBack");
				iTween.ScaleFrom(g, h);
				items.Add(g);
			}
			yield return new WaitForSeconds(0.05f);
		}
		yield return new WaitForSeconds(0.25f);
		if(nextButyton){
			nextButyton.SetActive(true);
			h.Clear();
			h.Add("scale", new Vector3(0.0f, 0.0f, 0.0f));
			h.Add("time", Random.Range(1.5f, 1.75f));
			h.Add("easetype", "easeOutBack");
			iTween.ScaleFrom(nextButyton, h);
		}
	}

	public void OnClickBox () {
		hasHitBox = true;
		boxExplosion.Play();
		box.SetActive(false);
		foreach(GameObject obj in boxitems){
			obj.SetActive(false);
		}
		MenuSoundManager.instance.PlaySound("ui_crateBreak");
	}

	/// <summary>
	/// Either grants a one-time tutorial token or rolls a weighted random set. In both cases the
	/// results are added to the inventory and the player data is saved.
	/// </summary>
	public void GetRandomTokens (bool force) {
		bool hasShotgun = false;

		if(UIManager.instance){
			foreach(Weapon weapon in UIManager.instance.playerController.weapons){
				if(weapon.myStats.weaponID.Contains("Shotgun")){
					hasShotgun = true;
					Debug.Log("Has");
				}
			}
		}

		// Tutorial case: on the scene "Level_0_Stage_1", when the PlayerPrefs flag is unset and
		// the player has no weapon whose ID contains "Shotgun", tokens[2] is granted once and the
		// flag is set.
		if(Application.loadedLevelName == "Level_0_Stage_1" && PlayerPrefs.GetInt("Tutorial_Shotgun", 0) == 0 && !hasShotgun){
			tokensEarned.Add(tokens[2], 1);
			PlayerPrefs.SetInt("Tutorial_Shotgun", 1);
			eclimation.SetActive(true);
			foreach(KeyValuePair<TokenInfo, int> token in tokensEarned){
				PlayerInfo.instance.AddInventoryItem(token.Key.id, token.Value, true);
			}
			PlayerInfo.instance.SavePlayerData(true);
		}else{
			tokensEarned.Clear();
			possibleTokens.Clear();
			
			List<float> numbers = new List<float>();

			// Random.Range with ints excludes the maximum, so the +1 makes maxTokenDrops
			// reachable. A forced call keeps the number passed to SetUp.
			if(!force)
				numberEarned = Random.Range(GameManager.instance.levelInfo.tokenDrops, GameManager.instance.levelInfo.maxTokenDrops + 1);

			float chance = 0;

			// On level 1 of a stage, each token that meets minLevel and matches the current stage
			// is granted once and uses up one drop. numberEarned can fall below zero, which skips
			// the random draws.
			if(PlayerInfo.instance.currentLevel == 1){
				foreach(TokenInfo token in tokens){
					if(PlayerInfo.instance.level >= token.minLevel && token.stageToHave == PlayerInfo.instance.currentStage){
						if(tokensEarned.ContainsKey(token)){
							tokensEarned[token] = tokensEarned[token] + 1;
						}else{
							Debug.Log("add token " + token.id);
							tokensEarned.Add(token, 1);
						}
						numberEarned--;
					}
				}
			}

			List<WeaponInfo> builtWeaps = new List<WeaponInfo>();
			foreach(KeyValuePair<string, int> weap in PlayerInfo.instance.inventory){
				if(weap.Key.Contains("Wep")){
					builtWeaps.Add(Resources.Load("Weapons/" + weap.Key) as WeaponInfo);
				}
			}

			List<TokenInfo> availableTokens = new List<TokenInfo>();
			for(int i = 0; i < tokens.Count; i++){
				if(PlayerInfo.instance.level >= tokens[i].minLevel){
					availableTokens.Add(tokens[i]);
				}
			}
			if(!force){
				// Unless forced, the available pool is cut at random to between 1 and 8 tokens.
				int amt = Random.Range(1, 9);
				while(availableTokens.Count > amt){
					availableTokens.RemoveAt(Random.Range(0, availableTokens.Count));
				}
			}
			// Builds cumulative weights, with possibleTokens[i] equal to i. Each built weapon that
			// uses a token adds its chance, or 1.5 times its chance if the weapon's level is below
			// the player's. A token no built weapon uses adds its chance once.
			for(int i = 0; i < availableTokens.Count; i++){
				possibleTokens.Add(i);
				bool hasBuiltWeapon = false;
				foreach(WeaponInfo weap in builtWeaps){
					if(weap.myStats.weaponToken == availableTokens[i].id){
						hasBuiltWeapon = true;
						if(weap.myStats.level < PlayerInfo.instance.level){
							chance = chance + availableTokens[i].chance * 1.5f;
						}else{
							chance = chance + availableTokens[i].chance;
						}
					}
				}
				if(!hasBuiltWeapon){
					chance = chance + availableTokens[i].chance;
				}
				numbers.Add(chance);
			}
			
			while(numberEarned > 0){
				numberEarned--;
				// Picks the first token whose cumulative weight reaches the draw. For chances 2, 3
				// and 5 the weights are 2, 5 and 10, so a draw of 4.1 selects the second token.
				// With no available tokens, each draw grants nothing.
				float ran = Random.Range(0.0f, chance);
				for(int i = 0; i < numbers.Count; i++){
					if(ran <= numbers[i]){
						if(tokensEarned.ContainsKey(availableTokens[possibleTokens[i]])){
							tokensEarned[availableTokens[possibleTokens[i]]] = tokensEarned[availableTokens[possibleTokens[i]]] + 1;
						}else{
							tokensEarned.Add(availableTokens[possibleTokens[i]], 1);
						}
						break;
					}
				}
			}
			
			foreach(KeyValuePair<TokenInfo, int> token in tokensEarned){
				PlayerInfo.instance.AddInventoryItem(token.Key.id, token.Value, false);
			}
			PlayerInfo.instance.SavePlayerData(true);
		}
	}
}
