/*
 * Runs the weapon shop screen for weapon numbers 0 to 5. Each weapon's owned level is kept in
 * PlayerPrefs under "Weapon_N_Level", and a missing key counts as not owned. OnClickWeapon reads
 * that level and fills the detail panel through SetUpUI, which offers the next level, or through
 * SetUpUIFull, which shows the top level as maxed. OnClickToggleShop switches the panel between
 * weapon and ammo views. OnClickBuy spends PlayerPrefs "Coins" on the next level or on an ammo
 * pack, depending on the view. CheckWeapons sets the store badges from UIWeaponUpgrade and
 * UIBagMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class WeaponInfoMenu : MonoBehaviour {

	public static WeaponInfoMenu instance;

	public GameObject shopPanel;
	public GameObject panel;

	public Text coinText;
	public Image weaponIcon;
	public Image weaponInfo;
	public Image weaponEquip;
	public Image weaponCostTitle;
	public Image weaponTitle;

	public Text cost;
	public Sprite notEquipped;

	public Sprite powericonOn;
	public Sprite powericonoff;
	public Sprite rofIconOn;
	public Sprite rofIconOff;

	/// <summary>
	/// Both lists are read in one loop bounded by powerIcons.Count, so rofIcons needs at least as
	/// many entries.
	/// </summary>
	public List<Image> powerIcons = new List<Image>();
	public List<Image> rofIcons = new List<Image>();

	/// <summary>
	/// These six lists match weapon numbers 0 to 5 in OnClickWeapon. Each is indexed by level, so
	/// it needs entries 0 to 2.
	/// </summary>
	public List<GameObject> pistols = new List<GameObject>();
	public List<GameObject> rifles = new List<GameObject>();
	public List<GameObject> shotguns = new List<GameObject>();
	public List<GameObject> smgs = new List<GameObject>();
	public List<GameObject> pulses = new List<GameObject>();
	public List<GameObject> launchers = new List<GameObject>();
	/// <summary>
	/// Both are indexed by currentWeaponNumber in the ammo view.
	/// </summary>
	public List<Sprite> ammoInfoIcons = new List<Sprite>();
	public List<Sprite> ammoIcon = new List<Sprite>();

	/// <summary>
	/// Holds the stats of the level on offer, or of the maxed level, and is what OnClickBuy charges
	/// for.
	/// </summary>
	public WeaponStats currentSelectedWeapon;
	public int currentWeaponNumber;

	public GameObject moneyItem;
	public GameObject infoObject;
	public GameObject alreadyUp;
	public GameObject maxObject;
	public GameObject buyObject;

	public List<GameObject> storeIcons = new List<GameObject>();

	/// <summary>
	/// weaponButtons and weaponNames are paired by index in CheckWeapons, so weaponNames needs at
	/// least as many entries.
	/// </summary>
	public List<GameObject> weaponButtons = new List<GameObject>();
	public List<string> weaponNames = new List<string>();

	public Sprite gunsOn;
	public Sprite ammoOn;
	public Image buttonToggle;

	public Image ammoInfo;

	/// <summary>
	/// Decides whether OnClickBuy buys a weapon level or an ammo pack.
	/// </summary>
	public bool onAmmoSelection;

	public GameObject gunInfoPanel;
	public GameObject ammoInfoPanel;

	public Image ammoIconImage;
	public Text ammoCount;

	public GameObject bagIcon;


	public void Awake(){
		instance = this;
	}

	public void Start(){
		CheckWeapons ();
	}

	/// <summary>
	/// Shows a weapon's badge when UIWeaponUpgrade reports an upgrade for its name, and shows the
	/// bag badge the same way. If any badge is on, every storeIcons object is shown; otherwise they
	/// are all hidden.
	/// </summary>
	public void CheckWeapons(){
		bool hasUpgrade = false;
		for (int i = 0; i < weaponButtons.Count; i++){
			if(UIWeaponUpgrade.instance.HasUpgrade(weaponNames[i])){
				weaponButtons[i].SetActive(true);
				hasUpgrade = true;
			}
			else{
				weaponButtons[i].SetActive(false);
			}
		}
		if(UIBagMenu.instance.HasUpgrade()){
			hasUpgrade = true;
			bagIcon.SetActive(true);
		}
		else{
			bagIcon.SetActive(false);
		}

		if (hasUpgrade) {
			foreach( GameObject obj in storeIcons){
				obj.SetActive(true);
			}
		}
		else{
			foreach( GameObject obj in storeIcons){
				obj.SetActive(false);
			}
		}
	}
	public void OnClickWeapon(int weaponSelected){
		currentWeaponNumber = weaponSelected;
		MenuSoundManager.instance.PlaySound ("ui_button");
		// Example for weapon 1: no key offers rifles[0] as not owned; level 0 offers rifles[1]
		// with rifles[0] equipped; level 1 offers rifles[2]; level 2 fails 2 + 1 < 3, so
		// SetUpUIFull shows rifles[2] as maxed.
		switch(weaponSelected){
		case 0:
			// The -1 default detects a missing key. The reads with default 0 only run once the key
			// exists.
			if(PlayerPrefs.GetInt ("Weapon_0_Level",-1) == -1){
				SetUpUI(pistols[0],false,pistols[0]);
			}
			else{
				// True only for stored levels 0 and 1, which leave a higher level to sell.
				if(PlayerPrefs.GetInt ("Weapon_0_Level",0) +1 < 3){
					SetUpUI(pistols[PlayerPrefs.GetInt ("Weapon_0_Level",0) + 1],true,pistols[PlayerPrefs.GetInt ("Weapon_0_Level",0)]);
				}
				else{
					SetUpUIFull(pistols[PlayerPrefs.GetInt ("Weapon_0_Level",0)],true,pistols[PlayerPrefs.GetInt ("Weapon_0_Level",0)]);
				}
			}
			break;
		case 1:
			if(PlayerPrefs.GetInt ("Weapon_1_Level",-1) == -1){
				SetUpUI(rifles[0],false,rifles[PlayerPrefs.GetInt ("Weapon_1_Level",0)]);
			}
			else{
				if(PlayerPrefs.GetInt ("Weapon_1_Level",0) +1 < 3){
					SetUpUI(rifles[PlayerPrefs.GetInt ("Weapon_1_Level",0) + 1],true,rifles[PlayerPrefs.GetInt ("Weapon_1_Level",0)]);
				}
				else{
					SetUpUIFull(rifles[PlayerPrefs.GetInt ("Weapon_1_Level",0)],true,rifles[PlayerPrefs.GetInt ("Weapon_1_Level",0)]);
				}
			}
			break;
		case 2:
			if(PlayerPrefs.GetInt ("Weapon_2_Level",-1) == -1){
				SetUpUI(shotguns[0],false,shotguns[PlayerPrefs.GetInt ("Weapon_2_Level",0)]);
			}
			else{
				if(PlayerPrefs.GetInt ("Weapon_2_Level",0) +1 < 3){
					SetUpUI(shotguns[PlayerPrefs.GetInt ("Weapon_2_Level",0) + 1],true,shotguns[PlayerPrefs.GetInt ("Weapon_2_Level",0)]);
				}
				else{
					SetUpUIFull(shotguns[PlayerPrefs.GetInt ("Weapon_2_Level",0)],true,shotguns[PlayerPrefs.GetInt ("Weapon_2_Level",0)]);
				}
			}
			break;
		case 3:
			if(PlayerPrefs.GetInt ("Weapon_3_Level",-1) == -1){
				SetUpUI(smgs[0],false,smgs[PlayerPrefs.GetInt ("Weapon_3_Level",0)]);
			}
			else{
				if(PlayerPrefs.GetInt ("Weapon_3_Level",0) +1 < 3){
					SetUpUI(smgs[PlayerPrefs.GetInt ("Weapon_3_Level",0) + 1],true,smgs[PlayerPrefs.GetInt ("Weapon_3_Level",0)]);
				}
				else{
					SetUpUIFull(smgs[PlayerPrefs.GetInt ("Weapon_3_Level",0)],true,smgs[PlayerPrefs.GetInt ("Weapon_3_Level",0)]);
				}
			}
			break;
		case 4:
			if(PlayerPrefs.GetInt ("Weapon_4_Level",-1) == -1){
				SetUpUI(pulses[0],false,pulses[PlayerPrefs.GetInt ("Weapon_4_Level",0)]);
			}
			else{
				if(PlayerPrefs.GetInt ("Weapon_4_Level",0) +1 < 3){
					SetUpUI(pulses[PlayerPrefs.GetInt ("Weapon_4_Level",0) + 1],true,pulses[PlayerPrefs.GetInt ("Weapon_4_Level",0)]);
				}
				else{
					SetUpUIFull(pulses[PlayerPrefs.GetInt ("Weapon_4_Level",0)],true,pulses[PlayerPrefs.GetInt ("Weapon_4_Level",0)]);
				}
			}
			break;
		case 5:
			if(PlayerPrefs.GetInt ("Weapon_5_Level",-1) == -1){
				SetUpUI(launchers[0],false,launchers[PlayerPrefs.GetInt ("Weapon_5_Level",0)]);
			}
			else{
				if(PlayerPrefs.GetInt ("Weapon_5_Level",0) +1 < 3){
					SetUpUI(launchers[PlayerPrefs.GetInt ("Weapon_5_Level",0) + 1],true,launchers[PlayerPrefs.GetInt ("Weapon_5_Level",0)]);
				}
				else{
					SetUpUIFull(launchers[PlayerPrefs.GetInt ("Weapon_5_Level",0)],true,launchers[PlayerPrefs.GetInt ("Weapon_5_Level",0)]);
				}
			}
			break;
		}
	}

	/// <summary>
	/// offered is the level on offer, and equipped is the owned level whose equip sprite is shown.
	/// When owned is false, that sprite is replaced by notEquipped.
	/// </summary>
	void SetUpUI(GameObject offered, bool owned, GameObject equipped){
		WeaponStats weapon = offered.GetComponent<Weapon>().myStats;
		currentSelectedWeapon = weapon;
		weaponInfo.sprite =weapon.weaponinfo;
		weaponIcon.sprite =weapon.weaponIcon;
		weaponEquip.sprite =equipped.GetComponent<Weapon>().myStats.weaponequipInfo;
		weaponTitle.sprite = weapon.weapontitle;
		// weaponEquip above shows the owned level's equip sprite, while this title uses the
		// offered level's.
		weaponCostTitle.sprite =weapon.weaponequipInfo;
		alreadyUp.GetComponent<Image>().sprite =weapon.weaponAlreadyMax;
		cost.text =weapon.cost.ToString();
		if(!owned){
			weaponEquip.sprite = notEquipped;
		}
		moneyItem.SetActive (true);
		infoObject.SetActive (true);
		maxObject.SetActive (false);
		buyObject.SetActive (true);
		alreadyUp.SetActive (false);
		// Lights the first iconPower power pips and the first iconRate rate pips: with iconPower
		// 3, indices 0 to 2 are on.
		for(int i = 0;i < powerIcons.Count;i++){
			if(i <= weapon.iconPower -1){
				powerIcons[i].sprite = powericonOn;
			}
			else{
				powerIcons[i].sprite = powericonoff;
			}
			if(i <= weapon.iconRate -1){
				rofIcons[i].sprite = rofIconOn;
			}
			else{
				rofIcons[i].sprite = rofIconOff;
			}
		}

		panel.SetActive (true);
	}
	
	/// <summary>
	/// Fills the panel as SetUpUI does, but for a weapon at its top level: the money, info and buy
	/// objects are hidden, and the max marker and alreadyUp are shown.
	/// </summary>
	void SetUpUIFull(GameObject offered, bool owned, GameObject equipped){
		WeaponStats weapon = offered.GetComponent<Weapon>().myStats;
		currentSelectedWeapon = weapon;
		weaponInfo.sprite =weapon.weaponinfo;
		weaponIcon.sprite =weapon.weaponIcon;
		weaponEquip.sprite =equipped.GetComponent<Weapon>().myStats.weaponequipInfo;
		weaponTitle.sprite = weapon.weapontitle;
		weaponCostTitle.sprite =weapon.weaponequipInfo;
		alreadyUp.GetComponent<Image>().sprite =weapon.weaponAlreadyMax;
		cost.text =weapon.cost.ToString();
		if(!owned){
			weaponEquip.sprite = notEquipped;
		}

		moneyItem.SetActive (false);
		infoObject.SetActive (false);
		maxObject.SetActive (true);
		buyObject.SetActive (false);
		alreadyUp.SetActive (true);
		for(int i = 0;i < powerIcons.Count;i++){
			if(i <= weapon.iconPower -1){
				powerIcons[i].sprite = powericonOn;
			}
			else{
				powerIcons[i].sprite = powericonoff;
			}
			if(i <= weapon.iconRate -1){
				rofIcons[i].sprite = rofIconOn;
			}
			else{
				rofIcons[i].sprite = rofIconOff;
			}
		}
		panel.SetActive (true);
	}
	
	public void OnClickBack(){
		MenuSoundManager.instance.PlaySound ("ui_back");
		panel.SetActive (false);
	}

	public void OnClickBackShop(){
		MenuSoundManager.instance.PlaySound ("ui_back");
		// Back closes an open detail panel first, and only closes the whole shop when no panel is
		// up. From the ammo view it toggles back to guns before closing, so the next open starts
		// on the weapon view.
		if (panel.activeSelf) {
			if(onAmmoSelection){
				buyObject.SetActive(true);
				OnClickToggleShop();
			}
			panel.SetActive(false);
		} else {
			shopPanel.SetActive (false);
		}
	}
	
	public void OpenShop(){
		MenuSoundManager.instance.PlaySound ("ui_store");
		shopPanel.SetActive (true);
		UpdateCoins ();
	}

	public void UpdateCoins(){
		// Reads the balance straight from PlayerPrefs, so it has to run after every change to
		// "Coins" for the text to match.
		coinText.text = PlayerPrefs.GetInt("Coins",0).ToString ();
	}

	/// <summary>
	/// Unlike OpenShop, this does not refresh coinText.
	/// </summary>
	public void OnClickOpenShopToCoins(){
		MenuSoundManager.instance.PlaySound ("ui_store");
		shopPanel.SetActive (true);
		UIPurchaseMenu.instance.OnClickOpenShop ();
		UIPurchaseMenu.instance.OnClickSelectCatagory (1);
	}

	public void OnClickToggleShop(){
		if (onAmmoSelection) {
			ammoCount.gameObject.SetActive(false);
			weaponEquip.gameObject.SetActive(true);
			onAmmoSelection = false;
			buttonToggle.sprite = gunsOn;
			
			gunInfoPanel.SetActive(true);
			ammoInfoPanel.SetActive(false);

			weaponIcon.gameObject.SetActive(true);
			ammoIconImage.gameObject.SetActive(false);

			buyObject.SetActive(true);
			
			// Calling OnClickWeapon again makes the buy and max objects and the sprites match the
			// weapon's current level.
			OnClickWeapon (currentWeaponNumber);
		} else {
			buyObject.SetActive(true);

			onAmmoSelection = true;
			buttonToggle.sprite = ammoOn;
			ammoInfo.sprite = ammoInfoIcons[currentWeaponNumber];
			
			ammoCount.gameObject.SetActive(true);
			weaponEquip.gameObject.SetActive(false);
			// Ammo is stored as "Ammo_" plus the ammoID of the offered level's stats, and reads as
			// 0 when absent.
			ammoCount.text = "Current Ammo: " + PlayerPrefs.GetInt("Ammo_"+currentSelectedWeapon.ammoID).ToString();
			gunInfoPanel.SetActive(false);
			ammoInfoPanel.SetActive(true);

			// Hiding maxObject and showing buyObject lets ammo be bought even for a maxed weapon.
			maxObject.SetActive(false);

			weaponIcon.gameObject.SetActive(false);
			ammoIconImage.gameObject.SetActive(true);

			ammoIconImage.sprite = ammoIcon[currentWeaponNumber];
		}
	}

	public void OnClickBuy(){
		if (!onAmmoSelection) {
			int bux = PlayerPrefs.GetInt ("Coins", 0);
			// Nothing changes unless the coins cover the cost.
			if (bux >= currentSelectedWeapon.cost) {
				MenuSoundManager.instance.PlaySound ("ui_store");
				bux -= currentSelectedWeapon.cost;
				// Adds one to the stored level, with a missing key read as -1, so a first purchase
				// stores 0. OnClickWeapon then refreshes the panel to offer the next level.
				PlayerPrefs.SetInt ("Weapon_" + currentWeaponNumber + "_Level", PlayerPrefs.GetInt ("Weapon_" + currentWeaponNumber + "_Level", -1) + 1);
				PlayerPrefs.SetInt ("Coins", bux);
				UpdateCoins ();
				OnClickWeapon (currentWeaponNumber);
			}
			else{
			}
		} else {
			int bux = PlayerPrefs.GetInt ("Coins", 0);
			if (bux >= currentSelectedWeapon.ammoCost) {
				Debug.Log ("bought ammo");
				bux -= currentSelectedWeapon.ammoCost ;
				PlayerPrefs.SetInt ("Coins", bux);
				MenuSoundManager.instance.PlaySound ("ui_store");
				// Each purchase adds ammoCount rounds for ammoCost coins: with 100 coins, cost 30
				// and count 20, this leaves 70 coins and 20 more rounds.
				PlayerPrefs.SetInt ("Ammo_" + currentSelectedWeapon.ammoID, PlayerPrefs.GetInt ("Ammo_" + currentSelectedWeapon.ammoID) + currentSelectedWeapon.ammoCount);

				ammoCount.text = "Current Ammo: " + PlayerPrefs.GetInt("Ammo_"+currentSelectedWeapon.ammoID).ToString();
				UpdateCoins ();
			}
			else{
			}
		}
	}

	public void OnClickBuyDake(){
		OpenShop ();
		// Shows the UIDakeShop, then switches UIPurchaseMenu to category 0.
		UIDakeShop.instance.OnClickShow ();
		UIPurchaseMenu.instance.OnClickSelectCatagory (0);
	}

}
