/*
 * Flying variant that patrols back and forth between two waypoints placed ten units to each side
 * of its spawn, and drops a grenade when a target is nearly level with it horizontally. Once a
 * target is found, GetTarget moves it to patrol rather than pursue, so Update's state dispatch
 * runs DoAIPatrol each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestructableAICharacterBird : DestructableAICharacter 
{
	/// <summary>
	/// Index into waypoints of the point currently flown to.
	/// </summary>
	public int curPoint;
	public List<Vector3> waypoints = new List<Vector3> ();
    public float offset = 1;

    //in air guy
    //shoots down at player
    //shoot grenade

    public override void Start()
    {
        //make patrol points
        if(Random.Range(0,10) > 5)
        {
            // Random.Range(0,10) gives 0 to 9, so the left point comes first in 4 of 10 cases.
            waypoints.Add(transform.position - new Vector3(10, 0, 0));
            waypoints.Add(transform.position + new Vector3(10, 0, 0));
        } else
        {
            waypoints.Add(transform.position + new Vector3(10, 0, 0));
            waypoints.Add(transform.position - new Vector3(10, 0, 0));
        }

        for(int i = 0; i < waypoints.Count; i++)
        {
            // Each ray, 11 units long toward its waypoint, pulls the point back to any groundLayer
            // hit, so the path stops at ground in the way.
            RaycastHit2D hitInfo = Physics2D.Raycast(transform.position, waypoints[i] - transform.position, 11, groundLayer);

            if (hitInfo)
            {
                waypoints[i] = hitInfo.point;
            }
        }

        base.Start();
    }

    public override void GetTarget()
    {
        if (myTarget == null)
        {
            myTarget = myTargetManager.GetClosestTarget();
            if (myTarget)
            {
                AIStartUp();
            }
        }
        if (myTarget != null)
        {
            ChangeAIState(AIState.patrol);
        }
    }

    /// <summary>
    /// Skips the base aiming and coroutine: if it can attack and the current weapon has ammo, it
    /// spawns a new grenade at the firepoint with myGrenade's stats but the character's own damage.
    /// </summary>
    public virtual void Attack()
    {
        if (freeze || isDead)
            return;

        if (!canMelee)
            return;
        //attack
        if (canAttack && weapons[currentWeapon].currentAmmoCount > 0)
        {
            StartCoroutine(AttackDelay());
            
            soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.weapon);
            
            myAnim.SetTrigger("Attack");

            GameObject proj = Object.Instantiate(grenade, firepoint.position, Quaternion.identity);
            proj.GetComponent<Grenade>().myStats.SetWeaponStats(myGrenade.myStats);
            proj.GetComponent<Grenade>().myStats.damage = myStats.damage;
        }

    }

    public override void EnterAIPatrol()
    {
    }

	public override void DoAIPatrol()
	{
		//fly over area
        Move(Vector3.Normalize(waypoints[curPoint] - transform.position));
		
		// Within 0.7 units the next waypoint is chosen, wrapping to index 0 after the last.
		if(Vector3.Distance(transform.position, waypoints[curPoint]) < 0.7f)
		{
			curPoint++;
			if(curPoint >= waypoints.Count)
			{
				curPoint = 0;
			}
		}
        

		//if the target is in range, shoot
		if(myTarget)
		{
            // Attacks only when the target is within half a unit horizontally, whatever the height
            // difference, using the grenade Attack declared in this class.
            if(Mathf.Abs(myTarget.transform.position.x - transform.position.x) <= 0.5f)
            {
                Attack();
            }
		

		}
        

	}
}
