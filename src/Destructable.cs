/*
 * Tracks a unit's health through its Stats and marks it dead once health reaches zero. TakeDamage
 * subtracts health and calls DeadCheck, and DeadCheck calls DropItem on the hit that kills. After
 * that, isDead makes later hits return early, so drops happen once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Destructable : BaseObject
{

    public enum DeathType { shot, explosion, horizontalSlice, verticleSlice}
    public DeathType deathType = DeathType.shot;
    public bool isDead;
    public Stats myStats;
	public List<GameObject> itemToDrop = new List<GameObject>();
    public float numberToDrop;
    public UnitSoundManager soundManager;
    public Transform targetPoint;
    public bool blockade;
    public bool targetable;

    

    /// <summary>
    /// Any hit that takes health to zero or below kills the unit: 10 health and a 15 damage hit
    /// leaves -5, so DeadCheck sets isDead.
    /// </summary>
    public virtual void TakeDamage( float amount, bool criticalHit, bool ignorehealthpacks = false)
    {
        if (isDead)
        {
            return;
        }
      
        myStats.health -= amount;
        DeadCheck(ignorehealthpacks);

    }

    public virtual void DeadCheck(bool ignorehealthpacks = false)
    {
        if (myStats.health <= 0)
        {
            isDead = true;
            DropItem();
        }
    }

    public virtual void DropItem()
    {
        if (itemToDrop.Count > 0)
        {
            // The loop runs while i is below the float count, so a numberToDrop of 2.5 spawns
            // three items. Each item is picked at random on its own, so the same prefab can drop
            // more than once.
            for (int i = 0; i < numberToDrop; i++)
            {
                Instantiate(itemToDrop[Random.Range(0, itemToDrop.Count)], transform.position, Quaternion.identity);
            }
        }
    }
}
