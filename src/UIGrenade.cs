/*
 * Grenade shop panel. It shows the grenade count against the bag's capacity at a fixed price of
 * 100 gold. Each purchase adds one grenade and redraws the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGrenade : MonoBehaviour {

	public GameObject menu;

	public Text currentCount;

	public Text cost;

	public GameObject buyObj;
	public GameObject cannotAfford;
	public GameObject max;

	private int gCost = 100;

	public void SetUp (){
		menu.SetActive(true);
		currentCount.text = PlayerInfo.instance.grenades.ToString() + "/" + PlayerInfo.instance.myBag.grenadeCount.ToString();

		cost.text = gCost.ToString();

		// The buy object is replaced by max only when the count equals the capacity exactly.
		if(PlayerInfo.instance.grenades == PlayerInfo.instance.myBag.grenadeCount){
			max.SetActive(true);
			buyObj.SetActive(false);
		}else{
			max.SetActive(false);
			buyObj.SetActive(true);
		}
	}

	public void OnClickBuy () {
		// Nothing changes if the purchase call returns false.
		if(PlayerInfo.instance.MakePurchaseGold(gCost)){
			PlayerInfo.instance.grenades += 1;
			SetUp();
		}
	}

	public void OnClickBack () {
		menu.SetActive(false);
	}
}
