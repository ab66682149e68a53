/*
 * Asset data tying a weapon name to its stats and prefab.
 */
using UnityEngine;

public class WeaponInfo : ScriptableObject{

    public string weaponName;
    public WeaponStats myStats;
    public GameObject myPrefab;
	
}
