/// <summary>
/// One row of the Weapons worksheet, keyed by ID; UnityDataConnector copies it into the weapon's
/// stats.
/// </summary>
[System.Serializable]
public struct WeaponStruct
{
	public string ID;
	public float FireRate;
	public float Damage;
	public string Ammo_ID;
	public float ProjectileSpeed;
	public float Range;
	public float Delay;
	public int Cost;
	public float AnimationSpeed;
	public int StatRate;
	public int StatPower;
	public int AmmoCount;
	public int AmmoCost;
}
