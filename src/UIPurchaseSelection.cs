/*
 * Represents one row in the shop list. It shows an entry's icon and name and stores its index in
 * num. On click it reports that index to UIPurchaseMenu, which then calls Selected on every row to
 * recolour them.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class UIPurchaseSelection : MonoBehaviour {

	public PurchaseInfo myInfo;
	public Image icon;
	public Text name;

	public GameObject selctionIcon;
	public int num;
	public Color deselectColor;
	public Color selectColor;
	public Image buttonImage;
	


	public void SetUp( PurchaseInfo info,  int n){
		num = n;
		myInfo = info;
		icon.sprite = myInfo.icon;
		name.text = myInfo.name;
	}
	
	public void OnClickSelect(){
		MenuSoundManager.instance.PlaySound("ui_button");
		UIPurchaseMenu.instance.SelectedNewItem( num);
		
		}

	public void Selected( bool sel ){

		if( sel )
		{
			buttonImage.color = selectColor;

		}
		else
		{
			buttonImage.color = deselectColor;
		}
	}




}
