/*
 * Fills a bag display from the BagInfo passed to SetUp, which is also kept in bag: name,
 * description, ammo multiplier with an "X" in front, grenade count, level and icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBagInfo : MonoBehaviour {

	public BagInfo bag;

	public Text textBagName;
	public Text textBagDescription;
	public Text textAmmoMultiplier;
	public Text textGrenadeCount;
	public Text textLevel;
	public Image icon;

	public void SetUp(BagInfo info){
		bag = info;

		textBagName.text = bag.bagName;
		textBagDescription.text = bag.bagDescription;
		textAmmoMultiplier.text = "X"+bag.ammoMultiplier.ToString();
		textGrenadeCount.text = bag.grenadeCount.ToString();
		textLevel.text = "" + bag.bagLevel.ToString();
		icon.sprite = bag.bagIcon;
	}
}
