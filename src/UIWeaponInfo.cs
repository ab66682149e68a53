/*
 * Fills a weapon detail panel from a WeaponInfo's myStats. Damage is rounded up, crit chance is
 * shown as a percent, crit amount as a multiplier, area in metres and fire rate per second.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIWeaponInfo : MonoBehaviour {

	public WeaponInfo myWeapon;

    public Text text_weaponName;
    public Text text_description;
    public Text text_Damage;
    public Text text_Projectiles;
    public Text text_CritChance;
    public Text text_CritAmount;
    public Text text_FireRate;
	public Text text_Level;

	public Text text_penetration;
	public Text text_area;
	public Text text_fireType;

	public Color isLevelColor;
	public Color isNotLevelColor;


	public Image wepIcon;

	public void SetUp( WeaponInfo wepon)
	{
		
		myWeapon = wepon;
		text_Level.text = myWeapon.myStats.level.ToString();
		text_weaponName.text = myWeapon.myStats.weaponName;
		text_description.text = myWeapon.myStats.description;

		text_Damage.text = Mathf.CeilToInt(myWeapon.myStats.damage).ToString();
		text_Projectiles.text = myWeapon.myStats.projectileCount.ToString();
		text_CritChance.text = myWeapon.myStats.critChance.ToString() + "%";
		text_CritAmount.text ="X" + myWeapon.myStats.critAmount.ToString();
		// Shots per second are the inverse of fireInterval, rounded to one decimal. An interval of
		// 0.15 gives 6.67, which is shown as "6.7/sec".
		text_FireRate.text = System.Math.Round((1f/myWeapon.myStats.fireInterval),1).ToString() + "/sec";
		text_penetration.text = myWeapon.myStats.passTrhough.ToString();

		text_area.text = myWeapon.myStats.explosiveRange.ToString() + "m";
		text_fireType.text = myWeapon.myStats.fireMode;

		wepIcon.sprite =myWeapon.myStats.weaponIcon;


	}


}
