/*
 * A thrown explosive that detonates once, either when its stats' delayTime runs out or when it
 * touches an object tagged "Enemy", whichever comes first. Explode returns at once if hasExploded
 * is set, so the timer and a collision can never both deal damage. It stops the body, plays the
 * impact sound and particles, swaps the grenade visual for the explosion object, and disables its
 * own collider before searching the range circle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grenade : BaseObject
{
	public WeaponStats myStats;
	public bool hasExploded;
	public GameObject grenadeObj;
	public GameObject explosion;
	public Rigidbody2D myRig;
	public CircleCollider2D myCol;
	public ParticleSystem expPart;
	public UnitSoundManager mySound;
	public void Start()
	{
		StartCoroutine (TimedExplode());
	}

	IEnumerator TimedExplode()
	{
		yield return new WaitForSeconds (myStats.delayTime);
		Explode ();
	}
	public void Explode()
	{
		if (hasExploded)
			return;
		myRig.isKinematic = true;
		myRig.velocity = Vector2.zero;
		if (mySound) 
		{
			mySound.PlayUnitSound (UnitSoundManager.UnitSoundType.impact);
		}
		hasExploded = true;
		if (expPart) 
		{
			expPart.Play ();
		}
		if (explosion) 
		{
			explosion.SetActive (true);
		}
		grenadeObj.SetActive (false);
		myCol.enabled = false;
		// Each collider in range is checked. A target with several colliders carrying Destructable
		// is hit once.
		Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, myStats.range);
		List<Destructable> hit = new List<Destructable>();
		foreach (var obj  in hitColliders) 
		{	
			var dest = obj.GetComponent<Destructable> ();
			if (dest) {	

				// Same-team and dead targets are skipped. Blockades take damageVsBlockers, all
				// others take damage.
				if (dest.team != team && !dest.isDead && !hit.Contains(dest)) {
					hit.Add(dest);
					if (dest.blockade) {
						dest.TakeDamage (myStats.damageVsBlockers, false, false);
					} else {
						dest.TakeDamage (myStats.damage, false, false);
					}
				}
			}
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Enemy") 
		{
			Explode ();
		}
	}

}
