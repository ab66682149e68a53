/*
 * Runs a physics-driven 2D character that can be damaged and that moves, jumps, shoots, throws
 * grenades and melees. Movement sets the Rigidbody2D velocity directly, and it locks or frees the
 * Y position depending on whether the character is idle, running, airborne or swinging. Landing is
 * found in two ways: collisions with objects tagged "Ground", and a fallback in FixedUpdate that
 * uses a raycast or a check that Y has stopped changing. Both reset the jump counter.
 * GameManager's OnStop and OnStart events freeze and resume the physics and animator; the velocity
 * is saved while stopped. ChangeState runs an Enter method only when the state actually changes,
 * and Update runs the per-frame Do method for the current state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestructableCharacter : Destructable
{

    /// <summary>
    /// The jump and fall states have no case in EnterState or Update, so entering them only updates
    /// curState.
    /// </summary>
    public enum State
    {
        idle,
        running,
        dead,
        jump,
        fall,
        spawn
    }

    /// <summary>
    /// Change this through ChangeState so the matching Enter method and animator update run;
    /// assigning it directly skips them.
    /// </summary>
    public State curState;
    public Rigidbody2D rigidBody;
    public CircleCollider2D myCollider;
    public PolygonCollider2D myPolyCollider;
    public Transform body;

    public bool lookingLeft;
    public Transform weapon;
    public Animator myAnim;
    /// <summary>
    /// 0 on the ground, 1 after Jump, 2 after DoubleJump; only Landed resets it to 0.
    /// </summary>
    public int jumpNumer;
    /// <summary>
    /// Set by both jumps and cleared by Landed. Move reads it to decide whether to lock Y, and
    /// MeleeAttack reads it to choose the vertical slice.
    /// </summary>
    public bool falling;
    public TargetManager myTargetManager;
    /// <summary>
    /// Index into weapons. SwitchWeapon wraps it, but Attack indexes without a bounds check, so
    /// weapons must not be empty.
    /// </summary>
    public int currentWeapon;
    public ParticleSystem smokeEffect;
    public List<Weapon> weapons = new List<Weapon>();
    public List<Animator> weaponEffects = new List<Animator>();
    public List<WeaponFirePoint> firePoints = new List<WeaponFirePoint>();
    /// <summary>
    /// Cleared by AttackDelay for the weapon's fire interval after each attack.
    /// </summary>
    public bool canAttack = true;
    /// <summary>
    /// False for the whole of a melee swing. Move and Attack return early while it is false.
    /// </summary>
    public bool canMelee = true;
    public WeaponInfo myGrenade;
    public GameObject grenade;
    public SpriteRenderer weaponRenderer;
    public SpriteRenderer knifeRenderer;
    /// <summary>
    /// Spawn point for projectiles, grenades and slash effects. FireWeaponEffects reassigns it to
    /// the last fire point that matches the current weapon.
    /// </summary>
    public Transform firepoint;
    public float spawnTimer;
    public bool finishedSpawning;
    public Destructable myTarget;
    public int grenadeCount;
    public bool freeze;
    /// <summary>
    /// Multiplier on horizontal run speed in Move.
    /// </summary>
    public float speedOffset = 1f;
    public Weapon meleeWeapon;
    public LayerMask groundLayer;

    public bool spawnSound;

    public UIHealthBar myHealthbar;
    public Transform hbarPos;
    /// <summary>
    /// Turns on the slope speed boost in Move.
    /// </summary>
    public bool raycast;

    /// <summary>
    /// Seconds spent in the dead state before the object is destroyed; DoDead counts it down.
    /// </summary>
    public float deadDestroyTimer = 2f;

    /// <summary>
    /// Velocity saved by OnStop and restored by OnStart.
    /// </summary>
    Vector2 pauseVelocity;

    /// <summary>
    /// myTargetManager must be assigned before Awake, because it is dereferenced here to register
    /// this unit.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        myTargetManager.myDest = this;
        if (spawnSound)
            soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.spawn);
    }

    /// <summary>
    /// Paired with OnDisable, so a disabled character does not react to game stop or start.
    /// </summary>
    public virtual void OnEnable()
    {
        GameManager.OnStop += OnStop;
        GameManager.OnStart += OnStart;
    }

    public virtual void OnDisable()
    {
        GameManager.OnStop -= OnStop;
        GameManager.OnStart -= OnStart;
    }

    /// <summary>
    /// Reverses OnStop. If no OnStop came first, pauseVelocity is still its default of zero.
    /// </summary>
    public virtual void OnStart()
    {
        freeze = false;

        if(rigidBody)
        {
            rigidBody.isKinematic = false;
            rigidBody.velocity = pauseVelocity;
        }

        if(myAnim)
        {
            myAnim.enabled = true;
        }
    }

    public virtual void OnStop()
    {
        freeze = true;

        if(rigidBody)
        {
            // Velocity is saved before it is zeroed; swapping these lines would lose the momentum
            // that OnStart restores.
            pauseVelocity = rigidBody.velocity;
            rigidBody.velocity = Vector2.zero;
            // A kinematic body ignores gravity, so the character hangs in place while stopped.
            rigidBody.isKinematic = true;            
        }

        if(myAnim)
        {
            myAnim.enabled = false;
        }
    }

    /// <summary>
    /// Only horizontal velocity is cleared, so a character in mid-air keeps falling.
    /// </summary>
    public virtual void Stop()
    {
        Vector2 newVelocity = rigidBody.velocity;
        newVelocity.x = 0f;
        rigidBody.velocity = newVelocity;
    }

    public override void TakeDamage(float amount, bool criticalHit, bool ignorehealthpacks = false)
    {
        // This guard keeps DeadCheck and its death sound from running again on a unit that is
        // already dead.
        if(isDead)
        {
            return;
        }

        myStats.health -= amount;
        DeadCheck(ignorehealthpacks);

        EffectManager.instance.PlayParticle(EffectManager.EffectType.Blood, (this.transform.position + Vector3.up));

    }

    //NOT SURE WHY WE ARE NOT SETTING OFF LANDING CHECK , SO WE ARE FORCING IT HERE
    public float lastYPos = 0f;
    /// <summary>
    /// Set by Landed. FixedUpdate only checks for landing while this is false, and only
    /// OnCollisionEnter2D clears it, when a ground contact has no floor under it.
    /// </summary>
    bool doneLanding;
    public virtual void FixedUpdate()
    {
        //Raycast guess if we have landed
        if (!doneLanding)
        {
            // Casts one unit straight down from the pivot against groundLayer.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 1f, groundLayer);

            if( hit )
            {
                Landed();
            }
            else
            {
                doneLanding = false;
            }
        

            //if again we have not landed , then we may have been lifted in the physics sim? , so force us to be grounded
            if(!doneLanding)
            {
                // A fallback: if Y moved less than 0.01 since the last physics step, the character
                // counts as grounded. For example, a move from 2.000 to 2.005 differs by 0.005 and
                // triggers Landed.
                if( Mathf.Abs(lastYPos - transform.position.y) < 0.01f)
                {
                    Landed();
                }
            }
        }

        // Y is recorded every step, even while doneLanding is true, so the comparison always uses
        // the previous step.
        lastYPos = transform.position.y;
    }

    public virtual void Move(Vector2 direction)
    {

        // A dead or frozen character has its whole velocity zeroed, including any fall.
        if(isDead || freeze)
        {
            rigidBody.velocity = Vector3.zero;
            return;
        }

        // Inputs of magnitude 0.1 or less act as a dead zone and take the idle branch.
        if (direction.magnitude > 0.1f && !freeze)
        {
            // Only rotation stays frozen here, which releases the Y lock that the idle branch
            // applies.
            rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            ChangeState(State.running);

            if (freeze)
            {
                return;
            }
            // During a melee swing the state still becomes running, but velocity and facing are
            // left unchanged.
            if (!canMelee)
            {
                return;
            }

            Vector2 velocity = rigidBody.velocity;
            // For example, direction.x 0.5 × speed 4 × speedOffset 1 gives 2 units per second.
            velocity.x = direction.x * myStats.speed * speedOffset;

            if(raycast)
            {
                float angle = 0f;

                //GET GROUND STEEPNESS
                RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 3f, groundLayer);
                if(hit)
                {
                    // Gives the slope's angle from vertical in degrees: flat ground with normal
                    // (0,1) gives 0. The speed is then scaled by 1 + angle × deltaTime, so 30° at
                    // 0.016 s gives ×1.48.
                    angle = Mathf.Abs(Mathf.Atan2(hit.normal.x, hit.normal.y) * Mathf.Rad2Deg);

                    velocity.x *= 1f + (angle * Time.deltaTime);
                }
            }

            // Vertical velocity is carried over so gravity and jumps are not cancelled.
            velocity.y = rigidBody.velocity.y;

            rigidBody.velocity = velocity;

            // Clamps the character at x = -9 so it cannot move past the left edge.
            if (transform.position.x <= -9f)
            {
                Vector3 pos = transform.position;
                pos.x = -9f;
                transform.position = pos;
            }

            // A positive body X scale means facing left and a negative one means facing right. A
            // direction.x of exactly zero keeps the current facing.
            if (direction.x < 0)
            {
                Vector3 localScale = body.localScale;
                localScale.x = 1f;
                body.localScale = localScale;

                lookingLeft = true;
            }
            else if (direction.x > 0)
            {
                Vector3 localScale = body.localScale;
                localScale.x = -1f;
                body.localScale = localScale;

                lookingLeft = false;
            }
        }
        else
        {
            // While idle on the ground, Y position is frozen so the character does not slide down
            // slopes; in the air it is left free to fall. Movement, jumps and melee change this
            // constraint again.
            rigidBody.constraints = falling ? RigidbodyConstraints2D.FreezeRotation : RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;

            direction = Vector2.zero;

            rigidBody.angularVelocity = 0f;

            ChangeState(State.idle);

            // Horizontal motion is cleared and vertical motion is kept.
            Vector2 vel = rigidBody.velocity;
            vel.x = 0;
            rigidBody.velocity = vel;

            if (freeze)
            {
                return;
            }
            if (!canMelee)
            {
                return;
            }

        }
    }

    /// <summary>
    /// Flips the facing the same way Move does, without moving the character and with no freeze or
    /// death check.
    /// </summary>
    public virtual void TurnLeft()
    {
        Vector3 localScale = body.localScale;
        localScale.x = 1f;
        body.localScale = localScale;

        lookingLeft = true;
    }

    public virtual void TurnRight()
    {

        Vector3 localScale = body.localScale;
        localScale.x = -1f;
        body.localScale = localScale;

        lookingLeft = false;
    }

    /// <summary>
    /// Works only from the ground. Zeroing velocity first makes the jump height independent of
    /// earlier motion, and the Y lock is removed so the force can lift the body.
    /// </summary>
    public virtual void Jump()
    {
        if(freeze || isDead)
        {
            return;
        }

        if (jumpNumer == 0)
        {
            myAnim.SetTrigger("Jumped");
            myAnim.SetBool("Falling", true);

            falling = true;
            rigidBody.gravityScale = 1.5f;
            rigidBody.velocity = Vector2.zero;
            rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            rigidBody.AddForce(new Vector3(0, myStats.jumpForce));
            jumpNumer++;
        }
    }

    /// <summary>
    /// Allowed only after exactly one jump. Afterwards jumpNumer is 2, which blocks both jumps
    /// until Landed.
    /// </summary>
    public virtual void DoubleJump()
    {
        if (freeze || isDead)
        {
            return;
        }

        if (jumpNumer == 1)
        {

            myAnim.SetTrigger("DoubleJump");
            myAnim.SetBool("Falling", true);

            falling = true;
            rigidBody.gravityScale = 1.5f;
            rigidBody.velocity = Vector2.zero;
            rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            rigidBody.AddForce(new Vector3(0, myStats.doubleJumpForce));
            jumpNumer++;
        }
    }

    /// <summary>
    /// Fires every fire point whose weaponType is contained in the current weapon's weaponID. If
    /// several match, firepoint ends on the last one; if none match, it keeps its previous value.
    /// </summary>
    public virtual void FireWeaponEffects()
    {
        foreach (WeaponFirePoint firePoint in firePoints)
        {
            if (weapons[currentWeapon].myStats.weaponID.Contains(firePoint.weaponType))
            {
                firepoint = firePoint.transform;

                firePoint.Fired(soundManager);
            }
        }
    }

    /// <summary>
    /// Both branches need canAttack and ammo above zero. Only the gun branch spends ammo, one round
    /// per shot.
    /// </summary>
    public virtual void Attack()
    {
        int projectileFired = 0;           

        if (freeze || isDead)
            return;

        if(!canMelee)
        {
            // A call made during a melee swing only re-locks Y and does nothing else.
            rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
            return;
        }

        if (canAttack && weapons[currentWeapon].currentAmmoCount > 0)
        {
            StartCoroutine(AttackDelay());
            if (weapons[currentWeapon].type == Weapon.WeaponType.gun)
            {

                bool crit = false;

                // Random.Range with integers returns 0 to 99. So a critChance of 25 passes for 26
                // of the 100 values, and a critChance of 0 still passes when the roll is 0.
                if(weapons[currentWeapon].myStats.critChance >= Random.Range(0,100))
                {
                    crit = true;
                }

                // The two branches differ only in how the projectile is turned: facing right
                // negates its Z angle, and facing left rotates it 180° around Z.
                if (!lookingLeft)
                {
                    if (firePoints.Count > 0)
                    {
                        FireWeaponEffects();
                    }

                    // If firePoints is empty, firepoint must already be set, because it is read
                    // here.
                    GameObject proj = ObjectPool.instance.GetAnObject(weapons[currentWeapon].projectile, 3 , firepoint.position, firepoint.rotation);
                    proj.SetActive(true);
                    Projectile projectile = proj.GetComponent<Projectile>();
                    projectile.team = this.team;
                    projectile.myStats.damage = weapons[currentWeapon].myStats.damage;
                    projectile.myStats.blockadeDamage = weapons[currentWeapon].myStats.damageVsBlockers;
                    projectile.myStats.speed = weapons[currentWeapon].myStats.projectileSpeed;
                    projectile.myStats.range = weapons[currentWeapon].myStats.range;
                    projectile.passThrough = weapons[currentWeapon].myStats.passTrhough;
                    projectile.crit = crit;

                    if(crit)
                    {
                        // A critical hit replaces the base damage with damage × critAmount; it is
                        // not added on top.
                        projectile.myStats.damage = weapons[currentWeapon].myStats.damage * weapons[currentWeapon].myStats.critAmount;
                    }

                    Vector3 rot = proj.transform.rotation.eulerAngles;
                    rot.z = -rot.z;
                    proj.transform.rotation = Quaternion.Euler(rot);
                    projectile.Fired();
                    projectileFired++;
                }
                else
                {
                    if (firePoints.Count > 0)
                    {
                        FireWeaponEffects();
                    }

                    GameObject proj = ObjectPool.instance.GetAnObject(weapons[currentWeapon].projectile, 3, firepoint.position, firepoint.rotation);
                    proj.SetActive(true);
                    Projectile projectile = proj.GetComponent<Projectile>();
                    projectile.team = this.team;
                    projectile.myStats.damage = weapons[currentWeapon].myStats.damage;
                    projectile.myStats.blockadeDamage = weapons[currentWeapon].myStats.damageVsBlockers;
                    projectile.myStats.speed = weapons[currentWeapon].myStats.projectileSpeed;
                    projectile.myStats.range = weapons[currentWeapon].myStats.range;
                    projectile.passThrough = weapons[currentWeapon].myStats.passTrhough;
                    projectile.crit = crit;

                    if (crit)
                    {
                        projectile.myStats.damage = weapons[currentWeapon].myStats.damage * weapons[currentWeapon].myStats.critAmount;
                    }

                    proj.transform.Rotate(0, 0, 180);
                    projectile.Fired();
                    projectileFired++;
                }

                weapons[currentWeapon].currentAmmoCount--;
            }
            else
            {
                // A non-gun weapon hits myTarget directly, so myTarget must not be null. Blockades
                // take damageVsBlockers instead of damage.
                soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.weapon);
                myAnim.SetTrigger("Attack");
                if (myTarget.blockade)
                {
                    myTarget.TakeDamage(weapons[currentWeapon].myStats.damageVsBlockers, false);
                }
                else
                {
                    myTarget.TakeDamage(weapons[currentWeapon].myStats.damage, false);
                }
            }
        }
    }

    public virtual void AddAmmo(string id, int amt)
    {
        // Passes the item to the shared PlayerInfo inventory; the weapons' currentAmmoCount is not
        // changed here.
        PlayerInfo.instance.AddInventoryItem(id, amt, true);
    }

    public virtual void AddGrenade(int amt)
    {
        // Adds to the shared PlayerInfo count, which ThrowGrenade reads; the grenadeCount field is
        // not touched.
        PlayerInfo.instance.grenades += amt;
    }

    public virtual void ThrowGrenade()
    {
        if (freeze)
            return;

        // The grenade is deducted at once, but the actual throw happens 0.5 s later in
        // DoGrenadeThrow.
        if (PlayerInfo.instance.grenades > 0)
        {
            myAnim.SetTrigger("Grenade");
            Stop();
            StartCoroutine(DoGrenadeThrow());
            PlayerInfo.instance.grenades--;
        }
    }

    /// <summary>
    /// Facing is read after the delay, so turning during the wind-up changes the throw direction.
    /// The force is (±projectileSpeed, projectileSpeed × 0.5); for example, 400 gives (400, 200).
    /// </summary>
    public virtual IEnumerator DoGrenadeThrow()
    {
        yield return new WaitForSeconds(.5f);

        if (!lookingLeft)
        {
            // Each throw creates a new instance rather than taking one from ObjectPool.
            GameObject proj = Instantiate(grenade, firepoint.position, firepoint.rotation);
            Vector3 rot = proj.transform.rotation.eulerAngles;
            rot.z = -rot.z;

            proj.GetComponent<Grenade>().myStats.SetWeaponStats(myGrenade.myStats);

            proj.transform.rotation = Quaternion.Euler(rot);
            proj.GetComponent<Rigidbody2D>().AddForce(new Vector3(myGrenade.myStats.projectileSpeed, (myGrenade.myStats.projectileSpeed * 0.5f), 0));
        }
        else
        {
            GameObject proj = Instantiate(grenade, firepoint.position, firepoint.rotation);
            // A 180° turn around Y mirrors the grenade to face left.
            proj.transform.Rotate(0, 180, 0);
            proj.GetComponent<Grenade>().myStats.SetWeaponStats(myGrenade.myStats);
            proj.GetComponent<Rigidbody2D>().AddForce(new Vector3(-myGrenade.myStats.projectileSpeed, (myGrenade.myStats.projectileSpeed * 0.5f), 0));
        }
    }
    
    /// <summary>
    /// An airborne swing is a vertical slice; otherwise the horizontal animation is chosen by
    /// facing. The gun sprite is hidden and Y is locked until DoingMelee finishes.
    /// </summary>
    public virtual void MeleeAttack()
    {
        if (freeze || !canMelee)
            return;

        bool ver = false;

        if (falling)
        {
            myAnim.SetTrigger("MeleeVert");
            ver = true;
        }
        else if(lookingLeft)
        {
            myAnim.SetTrigger("MeleeLeft");
        }
        else
        {
            myAnim.SetTrigger("Melee");
        }

        weaponRenderer.enabled = false;

        rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
        StartCoroutine(DoingMelee(ver));
    }

    /// <summary>
    /// The interval is read when the coroutine starts, so switching weapons during the wait does
    /// not change it.
    /// </summary>
    public virtual IEnumerator AttackDelay()
    {
        canAttack = false;
        yield return new WaitForSeconds(weapons[currentWeapon].myStats.fireInterval);
        canAttack = true;
    }

    /// <summary>
    /// Damage lands 0.4 s after the start for a vertical slice or 0.3 s for a horizontal one, and
    /// the swing ends 0.15 s after that.
    /// </summary>
    public IEnumerator DoingMelee(bool ver)
    {
        canMelee = false;

        if(ver)
        {
            yield return new WaitForSeconds(0.2f);
            soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.knife);
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
            soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.knife);
            yield return new WaitForSeconds(0.1f);
        }
        
        bool didEffect = false;

        foreach (Destructable unit in myTargetManager.GetTargetsInRange((meleeWeapon.myStats.range)))
        {

            bool canHit = false;

            // Hits only units on the facing side, with 0.5 units of slack. Facing left, a unit
            // hits if its x is below own x + 0.5; facing right, if its x is above own x - 0.5.
            if (unit.transform.position.x - 0.5f < transform.position.x && lookingLeft)
            {
                canHit = true;
            }
            else if(unit.transform.position.x + 0.5f > transform.position.x && !lookingLeft)
            {
                canHit = true;
            }

            if (canHit)
            {
                // The death type is set before damage, so EnterDead picks the slice animation if
                // this blow kills.
                if(ver)
                    unit.deathType = DeathType.verticleSlice;
                else
                    unit.deathType = DeathType.horizontalSlice;

                if (unit.blockade)
                {
                    unit.TakeDamage(meleeWeapon.myStats.damageVsBlockers, false);
                }
                else
                {
                    if(ver)
                    {
                        // A vertical slice deals double damage and passes the critical flag.
                        unit.TakeDamage(meleeWeapon.myStats.damage * 2, true);
                    }
                    else
                    {
                        unit.TakeDamage(meleeWeapon.myStats.damage, false);                        
                    }
                }

                // The first unit hit decides the single effect for the swing: Slash for a
                // character, Break for anything else.
                if (unit as DestructableCharacter)
                {
                    if(!didEffect)
                        EffectManager.instance.PlayParticle(EffectManager.EffectType.Slash, firepoint.position);
                }
                else
                {
                    if (!didEffect)
                        EffectManager.instance.PlayParticle(EffectManager.EffectType.Break, firepoint.position);
                }
                didEffect = true;

            }
        }


        // After a 0.15 s recovery the gun sprite returns and melee is allowed again.
        yield return new WaitForSeconds(0.15f);
        knifeRenderer.enabled = false;
        weaponRenderer.enabled = true;
        canMelee = true;
    }

    public virtual void SwitchWeapon()
    {
        if (freeze)
            return;

        // Cycles through the weapons; with 3 weapons, index 2 wraps to 0. Then the sprite, the
        // switch sound and the HUD icon with the weapon level are updated.
        currentWeapon++;
        if (currentWeapon >= weapons.Count)
            currentWeapon = 0;

        weaponRenderer.sprite = weapons[currentWeapon].weapon;
        soundManager.PlayUnitSound(weapons[currentWeapon].soundType);
        UIManager.instance.SetWeaponIcon(weapons[currentWeapon].weaponHud,weapons[currentWeapon].myStats.level.ToString());
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // The raycast checks that ground is below, not only touching from the side. On a miss,
        // doneLanding is cleared so FixedUpdate checks again.
        if(coll.gameObject.tag == "Ground")
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 1f, groundLayer);
            if (hit)
            {
                Landed();
            }
            else
            {
                doneLanding = false;
            }
        }
    }

    /// <summary>
    /// Resetting jumpNumer to 0 allows Jump again.
    /// </summary>
    public virtual void Landed()
    {
        doneLanding = true;

        if (myAnim)
        {
            myAnim.SetBool("Falling", false);
        }

        jumpNumer = 0;
        falling = false;
    }

    public override void DeadCheck(bool ignorehealthpacks = false)
    {
        base.DeadCheck(ignorehealthpacks);
        if (isDead)
        {
            // Unsubscribing keeps a dead unit from being revived by a later OnStart.
            GameManager.OnStop -= OnStop;
            GameManager.OnStart -= OnStart;

            ChangeState(State.dead);
            soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.death);

        }
    }

    public virtual void ChangeState(State newState)
    {
        // Repeated calls with the same state are ignored, so Move running every frame does not
        // retrigger animator parameters.
        if (curState != newState)
        {
            curState = newState;
            EnterState();
        }
    }

    #region Unity_methods
    protected virtual void Update()
    {
        // While paused, no per-frame state logic runs, so the death and spawn timers also stop.
        if (GameManager.instance.paused)
        {
            return;
        }
        switch (curState)
        {
            case State.idle: DoIdle();
                break;
            case State.running: DoRunning();
                break;
            case State.dead: DoDead();
                break;
            case State.spawn: DoSpawn();
                break;
        }
    }
    #endregion

    #region Enter_and_Leave_State_Methods
    protected virtual void EnterState()
    {
        switch (curState)
        {
            case State.idle: EnterIdle();
                break;
            case State.running: EnterRunning();
                break;
            // Horizontal velocity is cleared before the death animation starts.
            case State.dead: Stop(); EnterDead();
                break;
            case State.spawn: EnterSpawn();
                break;
        }
    }

    protected virtual void EnterIdle()
    {
        myAnim.SetInteger("State", 0);
    }

    protected virtual void EnterRunning()
    {

        myAnim.SetInteger("State", 1);
    }

    protected virtual void EnterDead()
    {
        // Any other death type sets no animator trigger.
        if (deathType == DeathType.shot)
        {
            myAnim.SetTrigger("Death");
        }
        else if (deathType == DeathType.horizontalSlice)
        {
            myAnim.SetTrigger("Death_slice_hor");
        }
        else if (deathType == DeathType.verticleSlice)
        {
            myAnim.SetTrigger("Death_slice_ver");
        }
    }

    protected virtual void EnterSpawn()
    {
        spawnTimer = myStats.spawnTime;
        finishedSpawning = false;

        Debug.Log(gameObject.name);

        // The animator is disabled while the game is stopped, and the trigger is skipped then.
        if (myAnim.enabled)
        {
            myAnim.SetTrigger("Spwan");
        }
    }

    /// <summary>
    /// Empty hooks for subclasses to override.
    /// </summary>
    protected virtual void DoIdle()
    {

    }

    protected virtual void DoRunning()
    {

    }

    protected virtual void DoDead()
    {
        deadDestroyTimer -= Time.deltaTime;

        // The object that UIManager holds as the player controller is never destroyed here; other
        // characters are destroyed once the timer reaches zero.
        if (deadDestroyTimer <= 0f && (UIManager.instance.playerController.gameObject != gameObject))
        {
            Destroy(gameObject);
        }
    }

    protected virtual void DoSpawn()
    {
        spawnTimer -= Time.deltaTime;

        // When the timer runs out, the character becomes idle.
        if (spawnTimer <= 0)
        {
            finishedSpawning = true;
            ChangeState(State.idle);
        }
    }
    #endregion
}
