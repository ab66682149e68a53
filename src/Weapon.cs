using UnityEngine;

/// <summary>
/// The component on every weapon prefab: its stats, the projectile it pools per shot, the ammo it
/// holds and the sprites for the arm and the HUD. UnityDataConnector finds it by id.
/// </summary>
public class Weapon : BaseObject {

	/// <summary>
	/// gun fires a pooled projectile (value 0); melee hits the target directly.
	/// </summary>
	public enum WeaponType
	{
		gun,
		melee
	}

	public WeaponType type;

	public WeaponStats myStats = new WeaponStats();

	/// <summary>
	/// Prefab handed to ObjectPool for every shot.
	/// </summary>
	public GameObject projectile;

	public int currentAmmoCount;

	/// <summary>
	/// Arm sprite shown on the character while this weapon is held.
	/// </summary>
	public Sprite weapon;

	/// <summary>
	/// Icon shown in the HUD while this weapon is held.
	/// </summary>
	public Sprite weaponHud;

	/// <summary>
	/// Sound played when the character switches to this weapon.
	/// </summary>
	public UnitSoundManager.UnitSoundType soundType;
}
