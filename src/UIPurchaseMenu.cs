/*
 * Runs the shop menu. lists holds one PurchaseList per category, and choosing a category rebuilds
 * the rows from its entries, highlights the matching button and selects the first row. Selecting a
 * row highlights it and shows it in the detail panel. Buying sends entries that have a store key
 * to PurchaseManager and spends Dake on the other entries according to their item name.
 */
using System.Collections.Generic; 
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class  PurchaseList{
	public List<PurchaseInfo> purchase = new List<PurchaseInfo>();

}


public class UIPurchaseMenu : MonoBehaviour {

	public static UIPurchaseMenu instance;

	public GameObject menu;
	
	public List<PurchaseList> lists = new List<PurchaseList>();
	public List<GameObject> currentitems = new List<GameObject>();
	public Transform listTransform;

	public GameObject listItem;

	public int selectedItem =0;
	public int curSelectedP;
	public UIPurchaseItem item;
	public List<Image> catButtons = new List<Image>();
	public bool dakeOnly;

	public Color deselectColor;
	public Color selectColor;
	
	public void Awake(){
		instance = this;
	}


	/// <summary>
	/// catButtons indices must line up with lists indices. An index outside either list throws.
	/// </summary>
	public void OnClickSelectCatagory( int cat){

		SetUp(cat);

		foreach( Image i in catButtons)
		{
			i.color = deselectColor;
		}

		catButtons[cat].color = selectColor;
	}

	/// <summary>
	/// dakeOnly opens category 0; otherwise category 2 opens, so lists then needs at least three
	/// entries.
	/// </summary>
	public void OnClickOpenShop(){

		menu.SetActive(true);

		if(dakeOnly)
		{
			OnClickSelectCatagory(0);
		}
		else
		{
			OnClickSelectCatagory(2);
		}
	}

	public void OnClickCloseShop(){

		
		menu.SetActive(false);
		MenuSoundManager.instance.PlaySound("ui_button");

	}
	
	public void SetUp( int newSelection){
		
		selectedItem = newSelection;
			
		// Rows from the previous category are destroyed before the new ones are built, so the two
		// sets never mix.
		foreach( GameObject g in currentitems)
		{
			Destroy(g);
		}
		
		currentitems.Clear();
		for( int i = 0; i < lists[selectedItem].purchase.Count; i++)
		{
			GameObject g = Instantiate(listItem);
			g.transform.SetParent(listTransform);
			g.transform.localScale = new Vector3(1,1,1);
			// Each row receives its index, which it reports back to SelectedNewItem when clicked.
			g.GetComponent<UIPurchaseSelection>().SetUp( lists[selectedItem].purchase[i], i );
			currentitems.Add( g );
		}

		// SelectedNewItem reads currentitems[0], so opening an empty category throws
		// ArgumentOutOfRangeException.
		SelectedNewItem(0);
		MenuSoundManager.instance.PlaySound("ui_button");
	}

	public void SelectedNewItem( int num){
		MenuSoundManager.instance.PlaySound("ui_button");
			curSelectedP = num;

		foreach( GameObject g in currentitems)
		{
			g.GetComponent<UIPurchaseSelection>().Selected(false);
		}

		currentitems[num].GetComponent<UIPurchaseSelection>().Selected(true);

		item.SetUp(lists[selectedItem].purchase[num]);		
	}

	public void OnClickPurchaseItem(){
		MenuSoundManager.instance.PlaySound("ui_button");
		// A key of "none" marks an entry that is paid in Dake inside the game instead of through
		// PurchaseManager.
		if( lists[selectedItem].purchase[curSelectedP].key != "none")
		{
			PurchaseManager.instance.BuyItem( lists[selectedItem].purchase[curSelectedP].key);
		}
		else
		{
			switch( lists[selectedItem].purchase[curSelectedP].item )
			{
			case "Coins":
			// The (int) cast drops any fractional cost, so 12.9 is charged as 12. The reward is
			// granted only if MakePurchaseDake returns true, and any item name not listed below
			// does nothing.
			if(PlayerInfo.instance.MakePurchaseDake( (int)lists[selectedItem].purchase[curSelectedP].cost) )
			{
				PlayerInfo.instance.AddGold(lists[selectedItem].purchase[curSelectedP].amount);
			}
			break;
			
			case "Parts":
			if(PlayerInfo.instance.MakePurchaseDake( (int)lists[selectedItem].purchase[curSelectedP].cost) )
			{
				UIEndGameSalvage.instance.SetUp( lists[selectedItem].purchase[curSelectedP].amount, true);
				UIEndGameSalvage.instance.ShowMenu( true );

			}
			break;
			case "Day Boost":

			if( PlayerInfo.instance.MakePurchaseDake( (int)lists[selectedItem].purchase[curSelectedP].cost)   )
			{
				PlayerInfo.instance.AddBuff(lists[selectedItem].purchase[curSelectedP].amount);	
			}
			
			break;
			}

		}
		
		
	}
}
