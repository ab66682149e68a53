/*
 * Stores one bag as an asset: its shop listing fields plus an ammo multiplier, a grenade count and
 * an item number.
 */
using UnityEngine;

public class BagInfo :ScriptableObject {
	public string bagID;
	public string bagName;
	public string bagCurrency="gold";
	public int bagCost=0;
	public int bagLevel=0;
	public string bagDescription;
	public Sprite bagIcon=null;

	public float ammoMultiplier;
	public int grenadeCount;
	public int ItemNumber;

}
