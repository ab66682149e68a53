/*
 * Builds the ammo shop list. SetUP destroys the earlier rows, takes the inventory keys that
 * contain "Wep_" but not "Knife" or "Grenade", loads each one's WeaponInfo from Resources/Weapons,
 * and fills a UIAmmoAmount row with that weapon's ammo stats before showing the menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAmmoMenu : MonoBehaviour {

	public static UIAmmoMenu instance;

	public GameObject menu;
	public GameObject ammoObject;
	public Transform holder;
	public List<GameObject> objects = new List<GameObject>();


	// Use this for initialization
	public void Awake () {
		instance = this;
	}
	

	public void SetUP(){
		MenuSoundManager.instance.PlaySound ("ui_Ammo");
		foreach (GameObject obj in objects) {
			Destroy (obj);
		}
		// The buy handlers on the rows call SetUP again. Clearing here means objects only ever
		// holds the rows of the current build.
		objects.Clear ();
		List<string> ammoSupply = new List<string> ();
		foreach (KeyValuePair<string,int> entry in PlayerInfo.instance.inventory) {
			if (entry.Key.Contains ("Wep_") && !entry.Key.Contains("Knife") && !entry.Key.Contains("Grenade")) {
				ammoSupply.Add (entry.Key);
			}
		}

		foreach (string val in ammoSupply) {

			GameObject ammo = Instantiate (ammoObject);
			ammo.transform.SetParent(holder);
			ammo.transform.localScale = new Vector3(1,1,1);
			WeaponInfo info = Resources.Load("Weapons/" + val) as WeaponInfo;

			ammo.GetComponent<UIAmmoAmount>().ammoMenu = this;
			ammo.GetComponent<UIAmmoAmount>().SetUp(info.myStats.ammoID,info.myStats.ammoCost,info.myStats.ammoCount,info.myStats.maxAmmo);
			objects .Add(ammo);
			
		}
		menu.SetActive (true);
	}

	public void OnClickBack(){
		menu.SetActive (false);
	}
}
