using UnityEngine;
using System.Collections.Generic;

public class DestructableWeaponContainer : DestructableContainer 
{
	/// <summary>
	/// Drops at most one ammo pickup, chosen by weighted roll. Each missing-ammo pickup weighs its
	/// percent missing, e.g. 30 of 100 missing weighs 30. The cap is scaled by the bag.
	/// </summary>
	public override void DropItem()
	{		
		float totalChance = 0;
		List<float> chances = new List<float>();
		List<GameObject> items = new List<GameObject>();
		List<int> amounts = new List<int>();
		
		foreach(Weapon w in DestructablePlayerCharacter.player.weapons)
		{
			int maxAmmo = (int)(w.myStats.maxAmmo * PlayerInfo.instance.myBag.ammoMultiplier);
			foreach(GameObject g in itemToDrop)
			{
				PickUp p = g.GetComponent<PickUp>();
				
				if(p && w.myStats.ammoID == p.id && maxAmmo > PlayerInfo.instance.inventory[w.myStats.ammoID])
				{
					totalChance += (float)(maxAmmo - PlayerInfo.instance.inventory[w.myStats.ammoID])/maxAmmo * 100;
					
					chances.Add(totalChance);
					amounts.Add(maxAmmo - PlayerInfo.instance.inventory[w.myStats.ammoID]);
					items.Add(g);
				}
			}
		}
		
		// With no candidates totalChance is 0, the roll is 0, the list is empty and nothing drops.
		float myRoll = Random.Range(0, totalChance);
		
		for(int i = 0; i < chances.Count; i++)
		{
			// chances holds running totals, so the first total at or above the roll is the pick.
			if(myRoll <= chances[i])
			{
				GameObject myItem = Instantiate(items[i], transform.position, Quaternion.identity);
				myItem.GetComponent<PickUpAmmo>().amount = BoxSpawner.instance.GetAmmoAmount(amounts[i]);
				
				break;
			}
		}
	}
}
