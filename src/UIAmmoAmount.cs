/*
 * Drives one row of the ammo shop. SetUp reads the player's stock from PlayerInfo's inventory,
 * scales capacity by the bag's ammo multiplier, and decides which buy buttons show and what a full
 * refill costs. The buy handlers charge gold through PlayerInfo, add to the inventory, and can ask
 * the owning UIAmmoMenu to rebuild every row, which calls SetUp again with fresh counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAmmoAmount : MonoBehaviour {

	public UIAmmoMenu ammoMenu;
	public string ammoID;
	public int currentAmount;
	public int maxAmount;
	public int maxCostAmt;
	public int ammoPackCost;
	public int amtPerPack;
	public Image ammoIcon;
	public Text currentAmmo;
	public Text addAmount;
	public Text addCost;
	public Text maxCost;
	public Text maxAmmo;
	public GameObject packBuy;
	public GameObject maxBuy;

	public void SetUp(string id, int ammoCost, int ammoAmountPerPack, int max){
		ammoID = id;
		amtPerPack = ammoAmountPerPack;
		ammoPackCost = ammoCost;
		ammoIcon.sprite = Resources.Load<Sprite> ("AmmoIcons/" + ammoID);
		if (PlayerInfo.instance.inventory.ContainsKey (ammoID)) {
			currentAmount = PlayerInfo.instance.inventory [ammoID];
		} else {
			currentAmount = 0;
		}

		// Rounded up: max 25 with multiplier 1.5 gives 37.5, so 38.
		maxAmount =  Mathf.CeilToInt(max * PlayerInfo.instance.myBag.ammoMultiplier);

		if (maxAmount <= currentAmount) {
			packBuy.SetActive (false);
			maxBuy.SetActive (false);
			currentAmmo.text = currentAmount + "/" + maxAmount;
		} else {
			currentAmmo.text = ""+currentAmount+"/" + maxAmount;
			addAmount.text = "ADD (+" + ammoAmountPerPack.ToString ()+")";
			addCost.text = ammoCost.ToString ();
			// Hides the pack button when a full pack would not fit, or when a pack is the whole
			// capacity.
			if (ammoAmountPerPack  > (maxAmount - currentAmount) || ammoAmountPerPack == maxAmount) {
				packBuy.SetActive (false);
			}
			maxAmmo.text ="MAX (+"+  (maxAmount - currentAmount ).ToString () +")";
			// The cost is in proportion to the missing ammo, rounded down: 25 missing, packs of 10
			// at cost 4 gives floor(2.5 × 4) = 10.
			maxCostAmt = Mathf.FloorToInt ((((float)maxAmount - (float)currentAmount) / ammoAmountPerPack) * ammoCost);
			maxCost.text = maxCostAmt.ToString ();
		}
	}

	/// <summary>
	/// Pass refreshMenu as false to skip rebuilding the menu after buying.
	/// </summary>
	public void OnClickBuyMax(bool refreshMenu = true){
		if (PlayerInfo.instance.MakePurchaseGold (maxCostAmt)) {
			PlayerInfo.instance.AddInventoryItem (ammoID, maxAmount - currentAmount,true);
			if(refreshMenu){
				ammoMenu.SetUP ();
			}
		} else {

		}
	}
	
	public void OnClickBuyPack(){
		if (PlayerInfo.instance.MakePurchaseGold (ammoPackCost)) {
			// Mathf.Min keeps the amount added within the space left.
			PlayerInfo.instance.AddInventoryItem (ammoID, Mathf.Min (maxAmount - currentAmount, amtPerPack),true);
			ammoMenu.SetUP ();
		} else {
			
		}
	}
}
