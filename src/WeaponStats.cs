/*
 * Serializable weapon data covering names and IDs, fire rate and damage, projectile, ammo and crit
 * values, levels, prices, and the sprites a menu shows. SetWeaponStats copies part of another
 * instance's values into this one.
 */
using UnityEngine;

/// <summary>
/// Weapon which we change values to as weapon is upgraded
/// </summary>
[System.Serializable]
public class WeaponStats
{
	//both
	public string weaponID;
	public string weaponName;
	public string weaponToken;
	public float fireInterval = 0.2f;
	public float damage;
	public string ammoID;
	public float delayTime;
	public float projectileSpeed;
	public float range;
	public float projectileCount;
    public int level; // overall player level
    public int weaponLevel;
    public Sprite weaponIcon;
	public Sprite weaponinfo;

	public Sprite weapontitle;
	public Sprite weaponequipInfo;
	public Sprite weaponAlreadyMax;
	public int cost;
	public int goldCost;
	public float animationSpeed;

	public int ammoCount;
	public int ammoCost;
	public int iconRate = 1;
	public int iconPower = 4;
	public string description;
	public float critChance;
	public float critAmount;
	public int maxAmmo;
	public float damageVsBlockers;
	public int passTrhough;
	public string fireMode;
	public float explosiveRange;
   
    /// <summary>
    /// Sets all the stats of the weapon to the given weapon
    /// </summary>
    /// <param name="stats">Stats.</param>
    public void SetWeaponStats(WeaponStats stats)
	{
		// Copies values into this object in place. weaponToken, the sprites, goldCost, ammoCount,
		// ammoCost, iconRate, iconPower and description are not copied and keep their current
		// values.
		weaponID = stats.weaponID;
		weaponName = stats.weaponName;
		fireInterval = stats.fireInterval;
		damage = stats.damage;
		ammoID = stats.ammoID;
		delayTime = stats.delayTime;
		projectileSpeed = stats.projectileSpeed;
		range = stats.range;
		weaponLevel = stats.weaponLevel;
		level = stats.level;
		cost = stats.cost;
		maxAmmo = stats.maxAmmo;
		fireMode = stats.fireMode;
		passTrhough = stats.passTrhough;
		animationSpeed = stats.animationSpeed;
		critChance = stats.critChance;
		critAmount = stats.critAmount;

		damageVsBlockers = stats.damageVsBlockers;

		projectileCount = stats.projectileCount;
		explosiveRange = stats.explosiveRange;
	}
}
