/*
 * Shows the player's current bag and the next bag tier, and lets them buy the upgrade. Both
 * HasUpgrade and SetUp take the first inventory key containing "Bag" and load its BagInfo from
 * Resources. They then build the next tier's path from ItemNumber + 1 and set which price, icon
 * and status objects are visible. HasUpgrade also reports whether the upgrade can be bought right
 * now. SetUp additionally opens the menu and plays a sound. OnClickBuy pays, swaps the bag item in
 * the inventory, refreshes bag and weapon state, and calls SetUp again to redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIBagMenu : MonoBehaviour {

	public static UIBagMenu instance;

	public GameObject menu;

	/// <summary>
	/// Filled by HasUpgrade or SetUp. OnClickBuy reads both fields, so one of those methods must
	/// have run first.
	/// </summary>
	public BagInfo currentBag;

	public BagInfo nextBag;

	public UIBagInfo curBagUI;

	public UIBagInfo nextBagUI;

	public Text cost;

	/// <summary>
	/// When a next bag exists, exactly one of buy, notEnough and lowLevel is shown; when none
	/// exists, all three are hidden.
	/// </summary>
	public GameObject buy;
	public GameObject notEnough;
	public GameObject lowLevel;

	public Text dakeText;

	public GameObject dakeIcon;
	public GameObject goldIcon;
	public GameObject upText;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Does the same lookup and display as SetUp but neither opens the menu nor plays a sound.
	/// Returns true only in the branches that show buy, meaning the player meets the level and can
	/// pay.
	/// </summary>
	public bool HasUpgrade () {
		// Only the first matching key counts. If no key contains "Bag", currentBag and nextBag
		// keep whatever an earlier call loaded.
		foreach(KeyValuePair<string, int> bag in PlayerInfo.instance.inventory){
			if(bag.Key.Contains("Bag")){
				currentBag = Resources.Load("Bag/"+ bag.Key) as BagInfo;
				// The next tier is found by name: with ItemNumber 2 the path is Bag/Bag_3. If no
				// such asset exists, the cast yields null and the final else branch hides all
				// purchase UI.
				nextBag = Resources.Load("Bag/Bag_"+ (currentBag.ItemNumber + 1).ToString()) as BagInfo;
				break;
			}
		}
		
		curBagUI.SetUp(currentBag);
		
		if(nextBag){
			nextBagUI.SetUp(nextBag);
				
			if(nextBag.bagCurrency == "gold"){
				dakeIcon.SetActive(false);
				dakeText.gameObject.SetActive(false);
				goldIcon.SetActive(true);
				cost.gameObject.SetActive(true);
				upText.SetActive(true);
				cost.text = nextBag.bagCost.ToString();
				// Level is checked before price. With level 4 against a bagLevel of 5, lowLevel
				// shows even when gold covers bagCost.
				if(PlayerInfo.instance.level < nextBag.bagLevel){
					lowLevel.SetActive(true);
					notEnough.SetActive(false);
					buy.SetActive(false);
				}else{
					if(PlayerInfo.instance.gold < nextBag.bagCost){
						lowLevel.SetActive(false);
						notEnough.SetActive(true);
						buy.SetActive(false);
					}else{
						lowLevel.SetActive(false);
						notEnough.SetActive(false);
						buy.SetActive(true);
						return true;
					}
				}
			}else{
				// Any currency string other than "gold" is priced in dakeText and checked against
				// the player's dake balance.
				dakeIcon.SetActive(true);
				dakeText.gameObject.SetActive(true);
				goldIcon.SetActive(false);
				cost.gameObject.SetActive(false);
				upText.SetActive(true);
				dakeText.text = nextBag.bagCost.ToString();
				if(PlayerInfo.instance.level < nextBag.bagLevel){
					lowLevel.SetActive(true);
					notEnough.SetActive(false);
					buy.SetActive(false);
				}else{
					if(PlayerInfo.instance.dake < nextBag.bagCost){
						lowLevel.SetActive(false);
						notEnough.SetActive(true);
						buy.SetActive (false);
					}else{
						lowLevel.SetActive(false);
						notEnough.SetActive(false);
						buy.SetActive (true);
						return true;
					}
				}
			}
		}else{
			dakeIcon.SetActive(false);
			dakeText.gameObject.SetActive(false);
			goldIcon.SetActive(false);
			cost.gameObject.SetActive(false);
			upText.SetActive(false);
			nextBagUI.gameObject.SetActive(false);
			lowLevel.SetActive(false);
			notEnough.SetActive(false);
			buy.SetActive(false);
		}
		return false;
	}

	/// <summary>
	/// Opens the menu, then applies the same lookup and visibility rules as HasUpgrade, without a
	/// return value.
	/// </summary>
	public void SetUp () {
		menu.SetActive(true);
		MenuSoundManager.instance.PlaySound("ui_Bag");
		foreach(KeyValuePair<string, int> bag in PlayerInfo.instance.inventory){
			if(bag.Key.Contains("Bag")){
				Debug.Log(bag.Key);
				currentBag = Resources.Load("Bag/"+ bag.Key) as BagInfo;
				nextBag = Resources.Load("Bag/Bag_"+ (currentBag.ItemNumber + 1).ToString()) as BagInfo;
				break;
			}
		}

		curBagUI.SetUp(currentBag);

		if(nextBag){
			nextBagUI.SetUp(nextBag);
			
			if(nextBag.bagCurrency == "gold"){
				dakeIcon.SetActive(false);
				dakeText.gameObject.SetActive(false);
				goldIcon.SetActive(true);
				cost.gameObject.SetActive(true);
				upText.SetActive(true);
				cost.text = nextBag.bagCost.ToString();
				if(PlayerInfo.instance.level < nextBag.bagLevel){
					lowLevel.SetActive(true);
					notEnough.SetActive(false);
					buy.SetActive(false);
				}else{
					if(PlayerInfo.instance.gold < nextBag.bagCost){
						lowLevel.SetActive(false);
						notEnough.SetActive(true);
						buy.SetActive(false);
					}else{
						lowLevel.SetActive(false);
						notEnough.SetActive(false);
						buy.SetActive(true);
					}
				}
			}else{
				dakeIcon.SetActive(true);
				dakeText.gameObject.SetActive(true);
				goldIcon.SetActive(false);
				cost.gameObject.SetActive(false);
				upText.SetActive(true);
				dakeText.text = nextBag.bagCost.ToString();
				if(PlayerInfo.instance.level < nextBag.bagLevel){
					lowLevel.SetActive(true);
					notEnough.SetActive(false);
					buy.SetActive(false);
				}else{
					if(PlayerInfo.instance.dake < nextBag.bagCost){
						lowLevel.SetActive(false);
						notEnough.SetActive(true);
						buy.SetActive(false);
					}else{
						lowLevel.SetActive(false);
						notEnough.SetActive(false);
						buy.SetActive(true);
					}
				}
			}
		}else{
			dakeIcon.SetActive(false);
			dakeText.gameObject.SetActive(false);
			goldIcon.SetActive(false);
			cost.gameObject.SetActive(false);
			upText.SetActive(false);
			nextBagUI.gameObject.SetActive(false);
			lowLevel.SetActive(false);
			notEnough.SetActive(false);
			buy.SetActive(false);
		}
	}

	public void OnClickBack () {
		menu.SetActive(false);
		MenuSoundManager.instance.PlaySound("ui_back");
	}

	public void OnClickBuy () {
		MenuSoundManager.instance.PlaySound("ui_button");
		// Uses nextBag from the last SetUp. The level requirement is applied here only through
		// whether SetUp showed the buy object.
		if(nextBag.bagCurrency == "gold"){
			// Nothing changes when the purchase call returns false. On success the old bag is
			// removed before the new one is added. SetBag runs after both changes so it sees the
			// new bag, and SetUp then redraws with the new bag as current and loads the tier after
			// it.
			if(PlayerInfo.instance.MakePurchaseGold(nextBag.bagCost)){
				PlayerInfo.instance.RemoveInventoryItem(currentBag.bagID, 1, true, true);
				PlayerInfo.instance.AddInventoryItem(nextBag.bagID, 1, true);
				PlayerInfo.instance.SetBag();
				WeaponInfoMenu.instance.CheckWeapons();
				SetUp();
			}
		}else{
			if(PlayerInfo.instance.MakePurchaseDake(nextBag.bagCost)){
				PlayerInfo.instance.RemoveInventoryItem(currentBag.bagID, 1, true, true);
				PlayerInfo.instance.AddInventoryItem(nextBag.bagID, 1, true);
				PlayerInfo.instance.SetBag();
				WeaponInfoMenu.instance.CheckWeapons();
				SetUp();
			}
		}
	}
}
