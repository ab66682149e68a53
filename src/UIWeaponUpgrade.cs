using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tells the shop which weapons can be built up a level right now. Owned weapons sit in the
/// inventory as "Wep_&lt;name&gt;_&lt;n&gt;" and their levels as WeaponInfo assets under Resources/Weapons.
/// </summary>
public class UIWeaponUpgrade : MonoBehaviour {

	public static UIWeaponUpgrade instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// True when the next level of the weapon exists, the player's level reaches it and the player
	/// holds its price: cost tokens of its weaponToken and goldCost gold. With none owned the next
	/// level is Wep_&lt;name&gt;_0.
	/// </summary>
	public bool HasUpgrade (string weaponName) {
		WeaponInfo next = Resources.Load("Weapons/Wep_" + weaponName + "_" + (OwnedLevel(weaponName) + 1).ToString()) as WeaponInfo;
		if(next == null)
			return false;

		if(PlayerInfo.instance.level < next.myStats.level)
			return false;

		int tokens = 0;
		if(!string.IsNullOrEmpty(next.myStats.weaponToken) && PlayerInfo.instance.inventory.ContainsKey(next.myStats.weaponToken))
			tokens = PlayerInfo.instance.inventory[next.myStats.weaponToken];

		return tokens >= next.myStats.cost && PlayerInfo.instance.gold >= next.myStats.goldCost;
	}

	/// <summary>
	/// The highest n of the owned "Wep_&lt;name&gt;_&lt;n&gt;" keys, or -1 when none is owned.
	/// </summary>
	int OwnedLevel (string weaponName) {
		string prefix = "Wep_" + weaponName + "_";
		int owned = -1;
		foreach(KeyValuePair<string, int> entry in PlayerInfo.instance.inventory){
			int n;
			if(entry.Key.StartsWith(prefix) && int.TryParse(entry.Key.Substring(prefix.Length), out n))
				owned = Mathf.Max(owned, n);
		}
		return owned;
	}
}
