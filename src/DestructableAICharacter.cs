/*
 * Drives a ground enemy through a small AI state machine layered on the base character's states.
 * Start either wakes the AI or parks it frozen until a later GetTarget call finds a target through
 * myTargetManager, and Update then runs one handler per frame for curAIState. In idle the enemy
 * wanders left and right between pauses and polls for a target. Once it has one it switches to
 * pursue, walks toward the target along x until in range, attacks, and falls back to idle when the
 * target can no longer be seen. Attacks run through a 0.3 second coroutine that fires a pooled
 * projectile for guns or applies damage directly otherwise, and death disables colliders, pins the
 * body and hands out rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestructableAICharacter : DestructableCharacter 
{
	/// <summary>
	/// Defaults to idle, the first enum member, unless set in the inspector; Update dispatches on
	/// it every frame.
	/// </summary>
	public AIState curAIState;
    public enum AIState
    {
        idle,
        patrol,
        pursue,
        passive
    }
    public enum EnemyType
    {
        common,
        hulking,
        cleaver,
        condor,
        darter
    }
    public EnemyType zombieType;

    /// <summary>
    /// Layer mask for the one-unit raycasts that halt horizontal movement in idle and pursue.
    /// </summary>
    public LayerMask zBlockLayer;
	/// <summary>
	/// Guards AIStartUp so repeated calls from GetTarget, which runs every idle frame, do the setup
	/// only once; AIShutDown clears it.
	/// </summary>
	public bool hasAIStarted;
    public bool startActive;

    public bool ambush;
    
	public override void Awake ()
	{
		base.Awake ();
	}

	public override void Start ()
	{
		base.Start ();
        // InAttackRange uses this value, taken from the first weapon in the list, plus a 0.75
        // margin.
        myStats.attackRange = weapons[0].myStats.range;
		ChangeState (State.spawn);
        // An enemy with startActive, or with no sight range, runs at once; otherwise it stays
        // frozen and kinematic until a GetTarget call finds a target and calls AIStartUp.
        if (startActive)
        {
            AIStartUp();
        }
        else if (myStats.sightRange > 0)
        {
            AIShutDown();
        }
        else
        {
            AIStartUp();
        }
	}

    public virtual void AIShutDown()
    {
        // Freezing position and making the body kinematic keeps a dormant enemy in place, and the
        // animator is disabled as well.
        rigidBody.constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
        rigidBody.isKinematic = true;
        myAnim.enabled = false;
        hasAIStarted = false;
        myTargetManager.ShutDown();
    }

    public virtual void AIStartUp()
    {
        if (hasAIStarted)
            return;

        // The health bar is fetched when the AI wakes rather than in Start.
        SetUpHealthBar();
        rigidBody.isKinematic = false;
        rigidBody.constraints = RigidbodyConstraints2D.None;
        rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
        myAnim.enabled = true;
        hasAIStarted = true;
        
    }

    public override void TakeDamage(float amount, bool criticalHit, bool ignorehealthpacks = false)
    {
        // Damage to a dead enemy is dropped, so no health bar update or popup follows death.
        if(isDead)
        {
            return;
        }

        base.TakeDamage(amount, criticalHit, ignorehealthpacks);
        // The bar gets the remaining fraction, e.g. 30 of 120 health gives 0.25.
        myHealthbar.SetHealth(myStats.health / myStats.maxHealth);

        // The number pops up two units above the enemy, styled as critical or normal damage.
        if (criticalHit)
        {
            UICombatText.instance.ShowText(UICombatText.PopUpTypes.critDamage, transform.position + Vector3.up * 2, UICombatText.instance.SetNumber(amount));
        }
        else
        {
            UICombatText.instance.ShowText(UICombatText.PopUpTypes.damage, transform.position + Vector3.up * 2, UICombatText.instance.SetNumber(amount));
        }
    }

    public override void DropItem()
    {
        if (itemToDrop.Count > 0)
        {
            // Each of numberToDrop rounds scatters 3 or 4 pickups (the int Random.Range excludes
            // its maximum), each a random entry of itemToDrop.
            for (int i = 0; i < numberToDrop; i++)
            {
                int amountofspawns = Random.Range(3, 5);

                for (int k = 0; k < amountofspawns; k++)
                {
                    GameObject go = ObjectPool.instance.GetAnObject(itemToDrop[Random.Range(0,itemToDrop.Count)], 10, transform.position);
                    go.SetActive(true);
                    go.GetComponent<PickUp>().StartUp(transform.position);
					// Gold is split across the round's pickups and rounded up, so 10 gold over 3
					// pickups gives 4 each, 12 in total; every round repeats the full gold.
					go.GetComponent<PickUp>().amount = Mathf.CeilToInt((float)myStats.gold / (float)amountofspawns);
					// The horizontal impulse is a whole number from -3 to 2, with 5 upward, so the
					// pickups spray out.
					go.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-3, 3), 5), ForceMode2D.Impulse);
                }

            }
        }
    }

    public override void DeadCheck(bool ignorehealthpacks = false)
    {
        base.DeadCheck(ignorehealthpacks);

        // Colliders are turned off once dead so the corpse no longer collides.
        if (isDead)
        {
            if (myCollider)
                myCollider.enabled = false;
            if (myPolyCollider)
                myPolyCollider.enabled = false;
        }
    }

    protected override void EnterDead ()
	{
		base.EnterDead ();
		myHealthbar.gameObject.SetActive (false);
		// Zero gravity plus FreezeAll pins the corpse where it died.
		rigidBody.gravityScale = 0;
		rigidBody.constraints = RigidbodyConstraints2D.FreezeAll;
		// XP and a token spawn one unit above the body, the kill is credited to this zombieType,
		// and one kill goes to the leaderboard.
		XPManager.instance.AddXPItem (myStats.xp, myStats.difficulty, transform.position + Vector3.up);
        TokenManager.instance.DropToken(transform.position + Vector3.up);
        AchivementManager.instance.ZombieKilled(zombieType);
        LeaderboardManager.instance.AddScore(LeaderBoardInfo.LeaderboardType.kills, 1);
    }

	public virtual void SetUpHealthBar()
	{
		// Difficulty is computed from the player's info for this enemy's level before the bar is
		// requested.
		myStats.difficulty = PlayerInfo.instance.GetDifficulty (myStats.level);
		myHealthbar = UIHealthBarManager.instance.GetHealthBar (this);
	}

	public virtual void GetTarget()
	{
		// Only asks the target manager when there is no target, so an existing target is kept.
		if (myTarget == null) {
			myTarget = myTargetManager.GetClosestTarget ();
			if (myTarget) {
				AIStartUp ();
			}
		}
		// Any target, new or kept, moves the AI to pursue; ChangeAIState ignores the call when
		// already pursuing.
		if(myTarget != null)
		{
			ChangeAIState (AIState.pursue);
		}
	}

	public virtual bool InAttackRange()
	{
		// Uses full 3D distance with a 0.75 margin: an attack range of 2 accepts targets up to
		// 2.75 away. myTarget must be non-null here.
		if (Vector3.Distance (myTarget.transform.position, transform.position) <= myStats.attackRange + 0.75f) 
		{
			return true;
		} else 
		{
			return false;
		}
	}

	public override void Attack()
	{
		// Facing is updated before the freeze and melee checks, so a frozen enemy still turns
		// toward its target.
		LookInDirection ();
		if (freeze) return;
		if (!canMelee)
			return;
		
		// The weapon aims at the target's targetPoint when it has one, otherwise at its origin.
		if (myTarget && weapon) {
            if (myTarget.targetPoint)
            {
                WeaponTrack(myTarget.targetPoint.position);
            } else
            {
                WeaponTrack(myTarget.transform.position);
            }
		}

        //attack
        if (canAttack)
        {

            
            // DoFire clears canAttack immediately, so later frames skip this branch until it is
            // set again.
            StartCoroutine(DoFire());
        }
    }
	protected IEnumerator DoFire()
	{
		// Clearing canAttack first stops Attack from starting a second coroutine during the 0.3
		// second wind-up, which lets the animation lead the shot.
		canAttack = false;
		myAnim.SetTrigger("Attack");
		yield return (new WaitForSeconds (0.3f)); 

        StartCoroutine (AttackDelay ());
        soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.weapon);

        // A gun fires a pooled projectile; any other type hits the target directly with the
        // character's own damage.
        if (weapons[currentWeapon].type == Weapon.WeaponType.gun)
        {
            // The two branches differ only in how the projectile is turned to match facing: facing
            // right sets its y angle to -180, facing left spins it 180 degrees around z.
            if (!lookingLeft)
            {
                //only play animation on bullets
                if (weaponEffects.Count > currentWeapon)
                {
                    weaponEffects[currentWeapon].SetTrigger("Fire");
                }
                if (smokeEffect)
                {
                    smokeEffect.Play();
                }
                GameObject proj = ObjectPool.instance.GetAnObject(weapons[currentWeapon].projectile, 3, firepoint.position, firepoint.rotation);
                proj.SetActive(true);
                Projectile p = proj.GetComponent<Projectile>();
                // The pooled projectile takes damage, speed and range from the current weapon, not
                // from the character's stats.
                p.myStats.damage = weapons[currentWeapon].myStats.damage;
                p.myStats.speed = weapons[currentWeapon].myStats.projectileSpeed;
                p.myStats.range = weapons[currentWeapon].myStats.range;

                //need to rot the symbol 
                Vector3 rot = proj.transform.rotation.eulerAngles;
                rot.y = -180;
                proj.transform.rotation = Quaternion.Euler(rot);

                p.Fired();
            }
            else
            {
                //only play animation on bullets
                if (weaponEffects.Count > currentWeapon)
                {
                    weaponEffects[currentWeapon].SetTrigger("Fire");
                }
                if (smokeEffect)
                {
                    smokeEffect.Play();
                }
                GameObject proj = ObjectPool.instance.GetAnObject(weapons[currentWeapon].projectile, 3, firepoint.position, firepoint.rotation);
                proj.SetActive(true);
                Projectile p = proj.GetComponent<Projectile>();
                p.myStats.damage = weapons[currentWeapon].myStats.damage;
                p.myStats.speed = weapons[currentWeapon].myStats.projectileSpeed;
                p.myStats.range = weapons[currentWeapon].myStats.range;
                proj.transform.Rotate(0, 0, 180);
                p.Fired();
            }
            // Ammo is decremented for each shot in either direction.
            weapons[currentWeapon].currentAmmoCount--;
        }
        else if(myTarget)
        {
            // Non-gun weapons deal the character's own damage, not the weapon's, as a non-critical
            // hit.
            myTarget.TakeDamage(myStats.damage, false);
        }
	}


	public virtual void ChangeAIState(AIState newState)
	{
		// Entry logic runs only on a real change, so calling this every frame with the same state
		// does nothing.
		if (curAIState != newState) {
			EnterAIState (newState);
			curAIState = newState;
		}
	}

	public virtual void EnterAIState(AIState newState)
	{
		// Only idle has entry logic, which looks for a target at once.
		switch (newState) 
		{
		case AIState.idle:
			EnterAIIdle();
			break;
		case AIState.passive:
			break;
		case AIState.patrol:
			break;
		case AIState.pursue:
			break;
		}
	}

	protected override void Update ()

	{
        if(GameManager.instance.paused)
        {
            return;
        }
		// Paused or frozen enemies skip base.Update as well.
		if (freeze) return;
        base.Update ();
		// Rechecked after base.Update, so if that call leaves the enemy dead or frozen the AI step
		// is skipped this frame.
		if (isDead) return;
		if (freeze) return;
		switch (curAIState) 
		{
		case AIState.idle:
			DoAIIdle();
			break;
		case AIState.passive:
			DoAIPassive();
			break;
		case AIState.patrol:
			DoAIPatrol();
			break;
		case AIState.pursue:
			DoAIPursue();
			break;
		}
	}

	public virtual void EnterAIIdle()
	{
		GetTarget ();
	}

	public virtual void EnterAIPassive()
	{
		
	}

	public virtual void EnterAIPursue()
	{
		
	}

	public virtual void EnterAIPatrol()
	{
		
	}

    /// <summary>
    /// rtimer counts down a walk in direction rdirection (0 left, 1 right) and rdelay counts down a
    /// pause; with rtimer at 0 and rdelay at 1, a new enemy first waits one second.
    /// </summary>
    float rtimer;
    int rdirection = 0;
    float rdelay = 1.0f;

	/// <summary>
	/// Alternates timed walks and pauses, then polls GetTarget every frame so idle ends as soon as
	/// a target turns up.
	/// </summary>
	public virtual void DoAIIdle()
	{
        // Vertical position is locked while idling and locked again on each stop.
        rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
        if (rtimer > 0)
        {
            rtimer -= Time.deltaTime;
            Vector2 dir = Vector2.zero;
            if (rdirection == 0)
            {
                dir = Vector2.left;
            }
            else
            {
                dir = Vector2.right;
            }
            // A one-unit ray from half a unit above the origin checks for a blocker on
            // zBlockLayer; if it hits, the enemy stands still instead of walking.
            RaycastHit2D rayInfo = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y) + new Vector2(0, 0.5f), dir, 1, zBlockLayer);
            if (!rayInfo)
            {
                Move(dir);
            }
            else
            {
                Move(Vector2.zero);
                rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
            }
            if (rtimer <= 0)
            {
                // A finished walk starts a pause of 2 to 5 whole seconds.
                rdelay = Random.Range(2, 6);
            }
        }
        else
        {
            if (rdelay > 0)
            {
                rdelay -= Time.deltaTime;
                Move(Vector2.zero);
                rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
                if (rdelay <= 0)
                {
                    // Both are int overloads with exclusive maxima, so the walk lasts 2 seconds
                    // and the direction is 0 or 1.
                    rtimer = Random.Range(2, 3);
                    rdirection = Random.Range(0, 2);
                }
            }
        }

        //Roam around
        //move left, move right
        
        
		//check for a target
		GetTarget ();
	}

	public virtual void DoAIPassive()
	{

	}

	/// <summary>
	/// Losing sight drops the target and returns to idle; otherwise the enemy attacks when in
	/// range, walks along x when more than one unit away horizontally, and stands still in between.
	/// </summary>
	public virtual void DoAIPursue()
	{
		//if we can not see the target dont go after them
		if(myTargetManager.CanSee(myTarget.transform) == false)
		{
            // Clearing myTarget makes the next GetTarget ask for the closest target again.
            myTarget = null;
            ChangeAIState(AIState.idle); 
            ChangeState(State.idle);
        }
		//if we are in attack range stop and attack
		else if(InAttackRange())
		{
            ChangeState(State.idle);
            //stop
            rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
            Stop ();
			// Dead targets are not attacked, but the enemy still stops beside them.
			if(!myTarget.isDead)
			{
				Attack();
			}
		}
		//if we are not in range move to the target
		else if (Mathf.Abs(transform.position.x  - myTarget.transform.position.x) > 1) 
		{
            // Before each step a one-unit ray toward the target checks zBlockLayer, so a blocker
            // halts the enemy instead of it pushing on.
            if (myTarget.transform.position.x < transform.position.x)
            {
                RaycastHit2D hitInfo = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y) + new Vector2(0, 0.5f), new Vector2(-1, 0), 1, zBlockLayer);
                if (!hitInfo)
                {
                    Move(new Vector2(-1, 0));
                }
                else
                {
                    Move(Vector2.zero);
                    rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
                }
            }
            else
            {
                //move right
                RaycastHit2D hitInfo = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y) + new Vector2(0, 0.5f), new Vector2(1, 0), 1, zBlockLayer);
                if (!hitInfo)
                {
                    Move(new Vector2(1, 0));
                }
                else
                {
                    Move(Vector2.zero);
                    rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
                }
            }
		} else
        {
            // Within one unit horizontally but out of attack range, e.g. a target high above, the
            // enemy just waits.
            Move(Vector2.zero);
            rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
        }
	}

	public virtual void DoAIPatrol()
	{

	}

	/// <summary>
	/// Mirrors the aim when facing right because the body is flipped: facing left, a target
	/// straight left gives atan2 of 180 degrees, minus 180, so z rotation 0; facing right, a target
	/// straight right is mirrored to the same 0, with x at 180 to flip the weapon.
	/// </summary>
	protected void WeaponTrack(Vector3 lookPos)
	{
		Vector3 dir = (lookPos - weapon.position).normalized;
		if (!lookingLeft)
		{
			dir.x = -dir.x;
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			Quaternion rot = new Quaternion();
			rot.eulerAngles = new Vector3(180, 0, angle - 180);
			weapon.rotation = rot;
		}
		else
		{
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			Quaternion rot = new Quaternion();
			rot.eulerAngles = new Vector3(0, 0, angle - 180);
			weapon.rotation = rot;
		}
	}

	protected void LookInDirection()
	{
		Vector2 dir = new Vector2(0, 0);
		if (myTarget)
		{
			if (myTarget.targetPoint)
			{
				dir = myTarget.targetPoint.position - transform.position;
			}
			else
			{
				dir = myTarget.transform.position - transform.position;
			}
		}
		// Negative x faces left with scale 1 and positive faces right with scale -1; zero,
		// including having no target, keeps the current facing.
		if (dir.x < 0)
		{
			Vector3 scale = body.localScale;
			scale.x = 1;
			body.localScale = scale;
			lookingLeft = true;
		}
		else if (dir.x > 0)
		{
			Vector3 scale = body.localScale;
			scale.x = -1;
			body.localScale = scale;
			lookingLeft = false;
		}
	}
}
