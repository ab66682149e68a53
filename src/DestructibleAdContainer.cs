/*
 * Breakable container that, on death, hides itself in place and gives out a list of rewards chosen
 * by item string: XP orbs, gold or dake drops split into several pieces, or ammo spread over the
 * pickups for the player's weapons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class DestructibleAdContainer : DestructableContainer 
{
	public List<RewardItem> rewards = new List<RewardItem>();
	
	public override void DeadCheck(bool ignorehealthpacks = false)
	{
		if(myStats.health <= 0)
		{
			isDead = true;
			
			// The collider and renderer are switched off rather than the object destroyed, so the
			// death particle can still play from it.
			myCollider.enabled = false;
			myRenderer.enabled = false;
			
			deathParticle.Play();
			
			if(otherObjects)
				otherObjects.SetActive(false);
			
			SendOutItems();
		}
	}
	
	public virtual void SendOutItems()
	{
		int numOfDrop = 0;

		foreach(RewardItem r in rewards)
		{
			switch(r.item)
			{
				case "xp":
					XPManager.instance.AddXPItem(r.amount, 2, transform.position);
					break;
					
				case "gold":
					
					// Int Random.Range excludes its upper bound, so 3 to 6 pieces are spawned.
					numOfDrop = Random.Range(3, 7);
				
					for (int i = 0; i < numOfDrop; i++)
					{
						GameObject myObj = ObjectPool.instance.GetAnObject(r.dropItem, 8,transform.position,Quaternion.identity);
						myObj.SetActive(true);
						myObj.GetComponent<PickUp>().StartUp(transform.position);
						// Each piece carries the amount divided and rounded up, e.g. 10 gold over
						// 3 pieces gives 4 each, 12 in all.
						myObj.GetComponent<PickUp>().amount = Mathf.CeilToInt((float)r.amount/(float)numOfDrop);
						
						// Int ranges give x from -2 to 1 and y from 0 to 1, so the scatter leans
						// left.
						myObj.GetComponent<Rigidbody2D>().AddForce(new Vector3(Random.Range(-2,2),Random.Range(0,2),0), ForceMode2D.Impulse);
					}
					break;
					
				case "dake":
					numOfDrop = Random.Range(3,7);

					for (int i = 0; i < numOfDrop; i++)
					{
						// These drops are instantiated fresh rather than pooled, and StartUp is
						// not called on them.
						GameObject myObj = Instantiate(r.dropItem, transform.position, Quaternion.identity);
						myObj.GetComponent<PickUp>().amount = Mathf.CeilToInt((float)r.amount/(float)numOfDrop);
						
						myObj.GetComponent<Rigidbody2D>().AddForce(new Vector3(Random.Range(-2,2),Random.Range(0,2),0), ForceMode2D.Impulse);
					}
					break;
					
				case "ammo":
					
					List<int> amounts = new List<int>();
					List<GameObject> items = new List<GameObject>();
					List<int> maxamounts = new List<int>();
					
					foreach(Weapon w in DestructablePlayerCharacter.player.weapons)
					{
						foreach(GameObject g in itemToDrop)
						{
							PickUp p = g.GetComponent<PickUp>();
							
							// Only ammo pickups matching a weapon whose stock is below its
							// bag-scaled cap take part, and the free room of each is kept in
							// maxamounts.
							if(p && w.myStats.ammoID == p.id && w.myStats.maxAmmo * PlayerInfo.instance.myBag.ammoMultiplier > PlayerInfo.instance.inventory[w.myStats.ammoID])
							{
								maxamounts.Add( (int)(w.myStats.maxAmmo * PlayerInfo.instance.myBag.ammoMultiplier - PlayerInfo.instance.inventory[w.myStats.ammoID]));
								amounts.Add(0);
								
								items.Add(g);
							}
						}
					}
					
					int localamt = r.amount;
					
					// The reward is dealt one unit at a time to a random pickup that still has
					// room, and once every pickup is full the remaining units are dropped.
					while(localamt > 0)
					{
						localamt--; 
						
						List<int> pickList = new List<int>();

						for(int i = 0; i < items.Count; i++)
						{
							if(amounts[i] < maxamounts[i])
							{
								pickList.Add(i);
							}
						}
						
						if(pickList.Count > 0)
						{
							amounts[pickList[Random.Range(0, pickList.Count)]]++;
						}
					}

					for(int i = 0; i < items.Count; i++)
					{
						// Every eligible pickup is spawned, even one that received zero units.
						GameObject myItem = Instantiate(items[i], transform.position + new Vector3(Random.Range(-1.5f,1.5f),1.5f,0), Quaternion.identity);
						myItem.GetComponent<PickUpAmmo>().amount = amounts[i];
					}
					
					break;
			}
		}
	}
}
