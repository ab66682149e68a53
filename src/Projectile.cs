/*
 * A pooled bullet that moves along its local x axis until it has covered its range or is stopped
 * by hits, then plays its impact and returns itself to ObjectPool after waitTime. Fired must run
 * on each reuse to reset the per-shot state. While enabled, it listens to GameManager's OnStop and
 * OnStart to pause and resume movement. Both collision and trigger hits damage a Destructable on
 * the hit object or its parent when it belongs to another team, using blockadeDamage for
 * blockades. passThrough counts how many more hits the bullet survives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Projectile : BaseObject 
{
	public ProjectileStats myStats;
	public float dis;
	public BoxCollider2D col;
	public GameObject bullet;
	public ParticleSystem impactPart;
	public float waitTime;
	bool impacted;
	public bool crit;
	public int passThrough;
	public bool explosive;
	public bool canMove = true;
	public List<Collider2D> hitalready = new List<Collider2D>();
	public float explosiveRange = 3;
	/// <summary>
	/// Subscribing only while enabled keeps pooled, inactive bullets out of the pause events and
	/// stops handlers from being added twice when an instance is re-enabled.
	/// </summary>
	void OnEnable()
	{
		GameManager.OnStop += OnStop;
		GameManager.OnStart += OnStart;
	}
	void OnDisable()
	{
		GameManager.OnStop -= OnStop;
		GameManager.OnStart -= OnStart;
	}
	public override void Start()
	{
		base.Start ();
	}

	public virtual void OnStart()
	{
		canMove = true;
	}

	public virtual void OnStop()
	{
		canMove = false;
	}
	/// <summary>
	/// passThrough, crit and explosive are not reset here and are left to whoever fires the bullet.
	/// </summary>
	public void Fired()
	{
		hitalready.Clear ();
		dis = 0;
		col.enabled = true;
		bullet.SetActive (true);
		impacted = false;
	}

	public void FixedUpdate()
	{
		if (impacted || !canMove)
			return;
		// dis grows by the same step as the translation, so range is measured in local units
		// travelled. For example, speed 20 and range 10 give about half a second of flight.
		if (dis < myStats.range) 
		{
			dis += Time.deltaTime * myStats.speed;
			transform.Translate (myStats.speed*Time.deltaTime, 0, 0,Space.Self);
		} 
		else 
		{
			DoImpact ();
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if (impacted)
			return;
		var dest = coll.gameObject.GetComponent<Destructable> ();
		if (dest) 
		{
			if(dest.team != team)
			{
				if (dest.blockade) {
					dest.TakeDamage (myStats.blockadeDamage, crit, false);
				} else {
					dest.TakeDamage (myStats.damage, crit, false);
				}
			}
		} 
		else if (coll.transform.parent) 
		{
			dest = coll.transform.parent.gameObject.GetComponent<Destructable> ();
			if (dest) 
			{
				if(dest.team != team)
				{
					if (dest.blockade) {
						dest.TakeDamage (myStats.blockadeDamage, crit, false);
					} else {
						dest.TakeDamage (myStats.damage, crit, false);
					}
				}
			}
		}
		// Ground sets passThrough to 0 so the decrement takes it to −1 and impacts at once. An
		// enemy hit with passThrough 2 leaves 1, and the bullet flies on.
		if (coll.gameObject.tag == "Ground") 
		{
			passThrough = 0;
		} 
		passThrough--;
		if (passThrough < 0)
			DoImpact ();
	}

	void OnTriggerEnter2D(Collider2D coll)
	{	
		// Each collider is handled once per firing, even if it re-enters, and none after the impact.
		if (impacted || hitalready.Contains (coll))
			return;
		hitalready.Add (coll);
		// An explosive bullet damages everything within explosiveRange of its own position, not
		// only the collider it touched.
		if (explosive) {
			Collider2D[] hitColliders = Physics2D.OverlapCircleAll (transform.position, explosiveRange);
			foreach (var obj in hitColliders) {
				var dest = obj.GetComponent<Destructable> ();
				if (dest) {
					if (dest.team != team && !dest.isDead) {
						if (dest.blockade) {
							dest.TakeDamage (myStats.blockadeDamage, crit, false);
						} else {
							dest.TakeDamage (myStats.damage, crit, false);
						}
					}
				} else if (obj.transform.parent) {
					dest = obj.transform.parent.gameObject.GetComponent<Destructable> ();
					if (dest) {
						if (dest.team != team) {
							if (dest.blockade) {
								dest.TakeDamage (myStats.blockadeDamage, crit, false);
							} else {
								dest.TakeDamage (myStats.damage, crit, false);
							}
						}
					}
				}
			}
		}
		else 
		{
			var dest = coll.gameObject.GetComponent<Destructable> ();
			if (dest) {
				if (dest.team != team) {
					if (dest.blockade) {
						dest.TakeDamage (myStats.blockadeDamage, crit, false);
					} else {
						dest.TakeDamage (myStats.damage, crit, false);
					}
				}
				else
				{
					// This offsets the decrement below, so passing through a same-team
					// Destructable uses up no pass-through.
					passThrough++;
				}
			} else if (coll.transform.parent) {
				dest = coll.transform.parent.gameObject.GetComponent<Destructable> ();
				if (dest) {
					if (dest.team != team) {
						if (dest.blockade) {
							dest.TakeDamage (myStats.blockadeDamage, crit, false);
						} else {
							dest.TakeDamage (myStats.damage, crit, false);
						}
					}
				}
			}
		
		}
		if (coll.gameObject.tag == "Ground") {
			passThrough = 0;
		} 
		passThrough--;
		if (passThrough < 0)
			DoImpact ();
	}

	/// <summary>
	/// The collider is disabled and impacted is set first, so no later hit or movement step acts on
	/// this shot.
	/// </summary>
	public void DoImpact()
	{
		col.enabled = false;
		impacted = true;
		bullet.SetActive (false);
		impactPart.Play ();
		if (crit) {
			EffectManager.instance.PlayParticle (EffectManager.EffectType.Crit, transform.position);
		}
		StartCoroutine (Return ());
	}

	/// <summary>
	/// The wait gives the impact particles time to play before the object is deactivated by its
	/// pool.
	/// </summary>
	IEnumerator Return()
	{
		yield return new WaitForSeconds (waitTime);
		ObjectPool.instance.ReturnAnObject (this.gameObject);
	}

}
