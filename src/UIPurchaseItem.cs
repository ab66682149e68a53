/*
 * Fills the shop's detail panel from one PurchaseInfo. Only an exact, case-sensitive currency
 * match on "Dake" shows the dake icon and uses the dakec colour; any other value hides the icon
 * and uses the money colour.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class UIPurchaseItem : MonoBehaviour {

	public PurchaseInfo myInfo;
	public Image icon;
	public Text itemType;
	public Text amount;
	public Text itemame;
	public Text description;
	public Text cost;

	public GameObject dake;

	public Color money;
	public Color dakec;

	public void SetUp( PurchaseInfo info){

		
		myInfo = info;
		icon.sprite = myInfo.icon;
		itemType.text = myInfo.item;
		if(info.currency == "Dake" )
		{
			dake.SetActive(true);
			cost.color = dakec;
		}
		else
		{
			dake.SetActive(false);
			cost.color = money;
		}
		amount.text= myInfo.amount.ToString();
		itemame.text = myInfo.name;

		description.text= myInfo.description;
		cost.text = myInfo.costString;
	}


}
