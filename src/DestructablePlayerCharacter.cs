/*
 * Drives the player character from keyboard input and on-screen move calls, and keeps the HUD, the
 * shared PlayerInfo inventory and the character's own stats in step. Start builds the weapon set
 * from the inventory through GetWeapons, swaps each entry for a live instance and saves a first
 * checkpoint. LateUpdate reads input each frame into moveDirection, aim and actions, and
 * FixedUpdate then applies that movement and moves the camera. Ammo and grenade stock live in
 * PlayerInfo.instance. Attack, AddAmmo, SwitchWeapon and the grenade methods change that stock and
 * then call UpdateAmmoAmmount or UpdateGrenadeAmmount to refresh the arm sprites and HUD counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestructablePlayerCharacter : DestructableCharacter 
{
	/// <summary>
	/// Static handle to the most recently started player; the weapon and ad containers read its
	/// weapons list through it.
	/// </summary>
	public static DestructablePlayerCharacter player;
	
	public Camera myCam;
	public LayerMask lookLayer;
	
	public Vector2 moveDirection = Vector2.zero;
	
	/// <summary>
	/// Set by MoveLeft and MoveRight and cleared at the end of LateUpdate, so each call counts as
	/// input for one frame only.
	/// </summary>
	public bool movedLeft;
	public bool movedRight;
	public Transform defaultLookPos;
	public float rotSpeed = 10;
	
	public List<ParticleSystem> pickUpEffects = new List<ParticleSystem>();
	
	public Destructable currentTarget;
	
	public int coins;
	
	public Vector3 lastcheckPoint = Vector3.zero;
	
	public PlayerStat myPlayerStats;
	
	public BagInfo myBag;
	
	public int healthPack;
	
	public List<Weapon> pistols = new List<Weapon>();
	public List<Weapon> rifles = new List<Weapon>();
	public List<Weapon> shotguns = new List<Weapon>();
	public List<Weapon> smgs = new List<Weapon>();
	public List<Weapon> pulses = new List<Weapon>();
	public List<Weapon> launchers = new List<Weapon>();
	public List<Weapon> allweapons = new List<Weapon>();
	
	public List<Animator> weaponEffectOptions = new List<Animator>();
	
	public Sprite knifeHandFront;
	public Sprite knifeHandRear;
	public Sprite gunRear;
	
	public SpriteRenderer frintarm;
	public SpriteRenderer rearArm;
	public GameObject knifeRearArm; 
	
	public Transform camTarget; 
	
	public void Start()
	{
		player = this;
		
		// GetWeapons has to run first, because the loop below and every weapons[currentWeapon]
		// lookup rely on the list it fills.
		GetWeapons();
		
		for (int i = 0; i < weapons.Count; i++)
		{
			// The list holds components on prefabs at this point, so each one is replaced by a
			// component on a fresh instance, and 25 of its projectiles are requested from the pool
			// ahead of use.
			GameObject myWeap = Instantiate(weapons[i].gameObject);
			weapons[i] = myWeap.GetComponent<Weapon>();
			ObjectPool.instance.GetAnObject(weapons[i].projectile,25);
		}
		
		weaponRenderer.sprite = weapons[currentWeapon].weapon;
		
		UIManager.instance.SetWeaponIcon(weapons[currentWeapon].weaponHud, weapons[currentWeapon].myStats.level.ToString());
		
		lastcheckPoint = transform.position;
		
		UIManager.instance.playerController = this;
		
		UIManager.instance.SetHealthPacks(healthPack);
		
		myStats.health = PlayerInfo.instance.currentHealth;
		myStats.maxHealth = PlayerInfo.instance.maxHealth;
		UIManager.instance.SetHealth(myStats.health/myStats.maxHealth);

		
		UpdateAmmoAmmount();
		UpdateGrenadeAmmount();
		
		// Saving at the end makes the starting position and stats the first checkpoint that
		// LoadAtCheckPoint can return to.
		myPlayerStats.SaveStats();
	}
	
	public void LoadAtCheckPoint()
	{
		transform.position = lastcheckPoint;
		
		// The stats come back from the save first, and the restored health is then pushed into
		// PlayerInfo so both places agree.
		myPlayerStats.LoadStats(false);
		PlayerInfo.instance.currentHealth = myStats.health;
		
		UIManager.instance.SetHealth(myStats.health/myStats.maxHealth);
		
		UpdateAmmoAmmount();
		UpdateGrenadeAmmount();
	}
	
	public void SaveAtCheckpoint()
	{
		lastcheckPoint = transform.position;
		
		myPlayerStats.SaveStats();
	}
	
	public void MoveLeft()
	{
		movedLeft = true;
	}
	
	public void MoveRight()
	{
		movedRight = true;
	}
	
	public void Jumped()
	{
		DoubleJump();
		Jump();
	}

	public override void TakeDamage(float amount, bool criticalHit, bool ignorehealthpacks = false)
	{
		// Once dead, further hits are ignored, so DeadCheck fires its death handling only once.
		if(isDead) 
			return;
		
		UIManager.instance.damaged = true;
	
		// PlayerInfo is charged before the base class applies the same amount to myStats, which
		// keeps the two health values in step.
		PlayerInfo.instance.RemoveHealth(amount);
		base.TakeDamage(amount, criticalHit, ignorehealthpacks);

		UIManager.instance.SetHealth(myStats.health/myStats.maxHealth);
		
		UICombatText.instance.ShowText(UICombatText.PopUpTypes.playerDamage, transform.position + Vector3.up * 2, UICombatText.instance.SetNumber(amount));
	}
	
	/// <summary>
	/// Replaces the base death handling with a death sound, the isDead flag and a call to
	/// GameManager.PlayerDied.
	/// </summary>
	public override void DeadCheck(bool ignorehealthpacks = false)
	{
		if(myStats.health <= 0)
		{
			soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.death);
			
			isDead = true;
			
			GameManager.instance.PlayerDied();
		}
	}
	
	public override void AddAmmo(string id, int amt)
	{
		foreach(Weapon w in weapons)
		{
			if(w.myStats.ammoID == id)
			{
				// The cap is the weapon's maxAmmo scaled by the bag and rounded up, e.g. maxAmmo
				// 30 with ammoMultiplier 1.5 gives 45.
				PlayerInfo.instance.AddInventoryItem(id, amt, Mathf.CeilToInt(w.myStats.maxAmmo * myBag.ammoMultiplier), false);
				// Weapons sharing an ammo ID share one stock, credited once.
				break;
			}
		}
		
		UpdateAmmoAmmount();
	}
	
	public override void AddGrenade(int amt)
	{
		PlayerInfo.instance.grenades += amt;
		
		// Stock is clamped to what the bag holds, e.g. 3 held plus 2 picked up with a grenadeCount
		// of 4 leaves 4.
		PlayerInfo.instance.grenades = Mathf.Min(PlayerInfo.instance.grenades, myBag.grenadeCount);
		
		UpdateGrenadeAmmount();
	}
	
	public void AddHealthPack(int amt)
	{
		healthPack++;
		
		// Holds at most three packs, and each call adds exactly one whatever amt is.
		healthPack = Mathf.Min(3,healthPack);
		UIManager.instance.SetHealthPacks(healthPack);
	}
	
	public void SetHealth()
	{
		myStats.health = PlayerInfo.instance.currentHealth;
		myStats.maxHealth = PlayerInfo.instance.maxHealth;
		
		UIManager.instance.SetHealth(myStats.health/myStats.maxHealth);
	}
	
	public override void Attack()
	{
		int bulletsFired = 0;
		
		if(freeze)
			return;
			
		if(!canMelee)
			return;
		
		// With an empty stock for the current weapon the attack turns into a melee swing, and the
		// HUD is refreshed first so the knife arm shows.
		if(canAttack && PlayerInfo.instance.inventory[weapons[currentWeapon].myStats.ammoID] == 0)
		{	
			UpdateAmmoAmmount();
			MeleeAttack();
			return;
		}
		else
		if(canAttack && PlayerInfo.instance.inventory[weapons[currentWeapon].myStats.ammoID] > 0)
		{
			StartCoroutine(AttackDelay());
		
			if(weapons[currentWeapon].type == Weapon.WeaponType.gun)
			{				
				bool crit = false;
				
				// Random.Range with ints returns 0 to 99, so a critChance of 25 crits on rolls 0
				// to 25, which is 26 of 100.
				if(weapons[currentWeapon].myStats.critChance >= Random.Range(0,100))
				{
					crit = true;
				}
			
				if(!lookingLeft)
				{
					if(firePoints.Count > 0)
						FireWeaponEffects();
					
					Vector3 myPos = firepoint.position;
					Quaternion myQuat = firepoint.rotation;
					
					float angle = 5;
					
					// Every projectile of one trigger pull shares the same crit roll and the same
					// weapon stats.
					for (int i = 0; i < weapons[currentWeapon].myStats.projectileCount; ++i)
					{
						if(weapons[currentWeapon].myStats.fireMode == "burst")
						{
							// Burst stacks the shots vertically 0.2 apart, starting 0.2 below the
							// fire point, e.g. three shots sit at -0.2, 0 and +0.2.
							myPos = firepoint.position + new Vector3(0,-.2f,0) + new Vector3(0,.2f * i,0);
						}
						
						if(weapons[currentWeapon].myStats.fireMode == "spread")
						{
							// Spread fans the shots 5 degrees apart, e.g. three shots get z
							// offsets of -7.5, -2.5 and +2.5 degrees.
							myQuat = Quaternion.Euler(firepoint.rotation.eulerAngles + new Vector3(0,0, -angle *(weapons[currentWeapon].myStats.projectileCount*.5f)) + new Vector3(0,0, angle * i));
						}

						GameObject proj = ObjectPool.instance.GetAnObject(weapons[currentWeapon].projectile, 3, myPos, myQuat);
						proj.SetActive(true);
						
						Projectile myProj = proj.GetComponent<Projectile>();
						myProj.team = team;
						myProj.myStats.damage = weapons[currentWeapon].myStats.damage;
						myProj.myStats.speed = weapons[currentWeapon].myStats.projectileSpeed;
						myProj.myStats.range = weapons[currentWeapon].myStats.range;
						myProj.passThrough = weapons[currentWeapon].myStats.passTrhough;
						myProj.explosiveRange = weapons[currentWeapon].myStats.explosiveRange;
						
						myProj.crit = crit;
						if(crit)
						{
							myProj.myStats.damage = weapons[currentWeapon].myStats.damage * weapons[currentWeapon].myStats.critAmount;
						}
						
						Vector3 rot = proj.transform.rotation.eulerAngles;
		               	// When facing right the z angle is mirrored, and the left-facing branch
		               	// turns the shot 180 degrees instead.
		               	rot.z = -rot.z;
					
						proj.transform.rotation = Quaternion.Euler (rot);
						myProj.Fired();
					}
					
					// Counted once per trigger pull, so a five-pellet shot still costs one round.
					bulletsFired++;
				}
				else
				{
					if(firePoints.Count > 0)
						FireWeaponEffects();
					
					Vector3 myPos = firepoint.position;
					Quaternion myQuat = firepoint.rotation;
					
					float angle = 5;
					
					for (int i = 0; i < weapons[currentWeapon].myStats.projectileCount; ++i)
					{
						
						if(weapons[currentWeapon].myStats.fireMode == "burst")
						{
							myPos = firepoint.position + new Vector3(0,-.2f,0) + new Vector3(0,.2f * i,0);
						}
						
						if(weapons[currentWeapon].myStats.fireMode == "spread")
						{
							myQuat = Quaternion.Euler(firepoint.rotation.eulerAngles + new Vector3(0,0, -angle *(weapons[currentWeapon].myStats.projectileCount*.5f)) + new Vector3(0,0, angle * i));
						}

						GameObject proj = ObjectPool.instance.GetAnObject(weapons[currentWeapon].projectile, 3, myPos, myQuat);
						proj.SetActive(true);
						
						Projectile myProj = proj.GetComponent<Projectile>();
						myProj.team = team;
						myProj.myStats.damage = weapons[currentWeapon].myStats.damage;
						myProj.myStats.speed = weapons[currentWeapon].myStats.projectileSpeed;
						myProj.myStats.range = weapons[currentWeapon].myStats.range;
						myProj.passThrough = weapons[currentWeapon].myStats.passTrhough;
						myProj.explosiveRange = weapons[currentWeapon].myStats.explosiveRange;
						
						myProj.crit = crit;
						if(crit)
						{
							myProj.myStats.damage = weapons[currentWeapon].myStats.damage * weapons[currentWeapon].myStats.critAmount;
						}
						
						proj.transform.Rotate(0,0,180);
						myProj.Fired();
					}
					
					bulletsFired++;
				}
			}
			else
			{
				// Non-projectile weapons hit myTarget directly, a plain hit as in the base class, and
				// spend one ammo like a shot.
				soundManager.PlayUnitSound(UnitSoundManager.UnitSoundType.weapon);
				
				myAnim.SetTrigger("Attack");
				myTarget.TakeDamage(weapons[currentWeapon].myStats.damage, false, false);
				bulletsFired++;
			}
		}
		
		// When neither branch ran, bulletsFired stays 0, so nothing is removed.
		PlayerInfo.instance.RemoveInventoryItem(weapons[currentWeapon].myStats.ammoID, bulletsFired, false, false);
		
		UpdateAmmoAmmount();
	}
	
	public override void SwitchWeapon()
	{
		base.SwitchWeapon();
		
		UpdateAmmoAmmount();
	}
	
	public override void ThrowGrenade()
	{
		// The gun arm is shown for the throw, and DoGrenadeThrow puts the knife arm back
		// afterwards when the current weapon is empty.
		rearArm.gameObject.SetActive(true);
		knifeRearArm.SetActive(false);
		
		base.ThrowGrenade();
		UpdateGrenadeAmmount();
	}
	
	public override IEnumerator DoGrenadeThrow()
	{
		// The half-second wait lets the throw animation lead before the grenade spawns.
		yield return new WaitForSeconds(0.5f);
		
		if(!lookingLeft)
		{
			//create and launch grenade
			GameObject proj = Instantiate(grenade,firepoint.position,firepoint.rotation);
			Vector3 rot = proj.transform.rotation.eulerAngles;
		    rot.z = -rot.z;
			proj.GetComponent<Grenade>().myStats.SetWeaponStats(myGrenade.myStats);
			
			proj.transform.rotation = Quaternion.Euler (rot);
			// The grenade is pushed forward at projectileSpeed and upward at half of that, e.g.
			// speed 400 gives a force of (400, 200).
			proj.GetComponent<Rigidbody2D>().AddForce(new Vector3(myGrenade.myStats.projectileSpeed,myGrenade.myStats.projectileSpeed * .5f,0));
		}
		else
		{
			//create and launch grenade
			GameObject proj = Instantiate(grenade,firepoint.position,firepoint.rotation);
			// Facing left, the grenade is turned 180 degrees about y and the horizontal force is
			// negated.
			proj.transform.Rotate(0,180,0);
			proj.GetComponent<Grenade>().myStats.SetWeaponStats(myGrenade.myStats);
			proj.GetComponent<Rigidbody2D>().AddForce(new Vector3(-myGrenade.myStats.projectileSpeed,myGrenade.myStats.projectileSpeed * .5f,0));
		
		}
		
		if(PlayerInfo.instance.inventory[weapons[currentWeapon].myStats.ammoID] == 0)
		{
			rearArm.gameObject.SetActive(false);
			knifeRearArm.SetActive(true);
		}
	}
	
	public virtual void UpdateAmmoAmmount()
	{
		// An empty stock switches the arms to the knife sprites, and any ammo brings back the
		// weapon sprite and gun rear arm.
		if(PlayerInfo.instance.inventory[weapons[currentWeapon].myStats.ammoID] == 0)
		{
			frintarm.sprite = knifeHandFront;
			rearArm.gameObject.SetActive(false);
			knifeRearArm.SetActive(true);
		}
		else
		{
			weaponRenderer.sprite = weapons[currentWeapon].weapon;
			rearArm.sprite = gunRear;
			rearArm.gameObject.SetActive(true);
			knifeRearArm.SetActive(false);
		}	
		
		// This ends up true when any equipped weapon, the current one included, has stock left.
		bool hasOtherAmmo = false;
		foreach(Weapon w in weapons)
		{
			if(PlayerInfo.instance.inventory[w.myStats.ammoID] > 0)
				hasOtherAmmo = true;
		}
		
		UIManager.instance.SetAmmoCount(PlayerInfo.instance.inventory[weapons[currentWeapon].myStats.ammoID], hasOtherAmmo);
		// The total shown is the bag-scaled cap, rounded up the same way as in AddAmmo.
		UIManager.instance.SetAmmoTotal(Mathf.CeilToInt(weapons[currentWeapon].myStats.maxAmmo * myBag.ammoMultiplier));
	}
	
	public virtual void UpdateGrenadeAmmount()
	{
		UIManager.instance.SetGrenadeCount(PlayerInfo.instance.grenades);
		UIManager.instance.SetGrenadeTotal(myBag.grenadeCount);
	}
	
	public virtual void AddCoin(int amt)
	{
		PlayerInfo.instance.AddGold(amt);
	}

	void LateUpdate()
	{
		if(isDead)
			return;
			
		// After game over the player is sent right and every other input is skipped; moveDirection
		// is not reset, so the walk goes on each frame.
		if(UIManager.instance.gameOver)
		{
			moveDirection.x = 1;
			return;
		}
	
		//Set my target
		if(canMelee)
		{
			currentTarget = myTargetManager.GetClosestTarget(lookingLeft);
			
			// Aim tracking pauses while jumpNumer is 2, and a target within 0.5 units horizontally
			// leaves the weapon angle as it was.
			if(currentTarget && jumpNumer != 2)
			{
				if( Mathf.Abs(transform.position.x - currentTarget.transform.position.x) > 0.5f)
				{
					if(currentTarget.targetPoint)
						WeaponTrack(currentTarget.targetPoint.position);
					else
						WeaponTrack(currentTarget.transform.position);
				}
			}
			else if(!currentTarget && jumpNumer != 2)
			{
				WeaponTrack(defaultLookPos.position);
			}
			
		}
		
		// Movement is rebuilt from scratch every frame, and right is checked after left, so
		// holding both moves right.
		moveDirection = Vector2.zero;
	
		if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || movedLeft)
		{
			moveDirection.x = -1;
		}
	
		if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || movedRight)
		{
			moveDirection.x = 1;
		}
		
		if(Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.C))
		{
			DoubleJump();
			Jump();
		}
		
		if(Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.K))
		{
			if(canMelee)
			{
				Stop();
				MeleeAttack();
			}
		}
		
		if(Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.J))
		{
			ThrowGrenade();
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			SwitchWeapon();
		}
		
		if(Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.L))
		{
			Attack();
		}

		if(Input.GetKeyDown(KeyCode.R))
		{
			LoadAtCheckPoint();
		}
		
		if(Input.GetKeyDown(KeyCode.U))
		{
			// Deals 10000 damage, enough to run the death path through TakeDamage.
			TakeDamage(10000,false);
		}
		
		
		movedLeft = false;
		movedRight = false;
	}
	
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		
		// Movement is applied in the physics step from the direction LateUpdate collected, and
		// only while canMelee is set.
		if(canMelee)
			Move(moveDirection);
		
		//move camera
		CameraFollow.instance.Follow();
	}
	
	private void WeaponTrack(Vector3 lookPos)
	{
		// When facing right the x of the aim direction is mirrored, so one angle formula serves
		// both facings of the sprite.
		Vector3 dir = (lookPos - weapon.position).normalized;
		
		if(!lookingLeft)
			dir.x = -dir.x;
		
		float angle = Mathf.Atan2(dir.y, dir.x)  * Mathf.Rad2Deg;
		Quaternion q;
	    q = new Quaternion();
	    q.eulerAngles = new Vector3(0, 0, angle - 180);
		
		// The weapon turns only part of the way each frame, e.g. with rotSpeed 10 at 60 frames a
		// second it closes about a sixth of the gap.
		weapon.rotation = Quaternion.Lerp(weapon.rotation,q,Time.deltaTime * rotSpeed);
	}
	
	public override void MeleeAttack()
	{
		// The weapon is turned toward the default look point before the base swing runs.
		WeaponTrack(defaultLookPos.position);
		
		base.MeleeAttack();
	}

	public virtual void PlayPickUpEffect(int effect)
	{
		// PickUpAmmo passes indices 1 to 7, so the list needs at least eight entries for those to
		// play.
		pickUpEffects[effect].Play();
	}
	
	/// <summary>
	/// Refills to full health, in myStats and in PlayerInfo.currentHealth.
	/// </summary>
	public void TakeHealthPack()
	{
		if(healthPack <= 0)
			return;
		
		healthPack--;
		
		myStats.health = myStats.maxHealth;
		PlayerInfo.instance.currentHealth = myStats.health;
		// The bar is set to 1, a full fraction, because health now equals maxHealth.
		UIManager.instance.SetHealth(1);
		
		UIManager.instance.SetHealthPacks(healthPack);
	}
	
	public void GetWeapons()
	{
		// Inventory keys are sorted by substring: Bag sets myBag, and Wep keys become the knife,
		// the grenade or a ranged weapon, so the weapons list order follows the dictionary's
		// enumeration.
		foreach(KeyValuePair<string, int> equip in PlayerInfo.instance.inventory)
		{
			if(equip.Key.Contains("Bag"))
			{
				myBag = Resources.Load("Bag/" + equip.Key) as BagInfo;
			}
			
			if(equip.Key.Contains("Wep"))
			{
				if(equip.Key.Contains("Knife"))
				{
					WeaponInfo w = Resources.Load("Weapons/" + equip.Key) as WeaponInfo;
					
					Weapon prefabWeapon = w.myPrefab.GetComponent<Weapon>();
					// The stats are written onto the prefab's component itself, and Start later
					// instantiates copies that carry them.
					prefabWeapon.myStats.SetWeaponStats(w.myStats);
					
					meleeWeapon = prefabWeapon;
					
					if(PlayerInfo.instance.inventory.ContainsKey(prefabWeapon.myStats.ammoID))
					{	
						prefabWeapon.currentAmmoCount = PlayerInfo.instance.inventory[prefabWeapon.myStats.ammoID];
					}
					else
					{
						prefabWeapon.currentAmmoCount = 0;
					}
				}
				else
				if(equip.Key.Contains("Grenade"))
				{
					myGrenade = Resources.Load("Weapons/" + equip.Key) as WeaponInfo;
				}
				else
				{
					WeaponInfo w = Resources.Load("Weapons/" + equip.Key) as WeaponInfo;
					
					Weapon prefabWeapon = w.myPrefab.GetComponent<Weapon>();
					prefabWeapon.myStats.SetWeaponStats(w.myStats);
				
					weapons.Add(prefabWeapon);
					
					if(PlayerInfo.instance.inventory.ContainsKey(prefabWeapon.myStats.ammoID))
					{	
						prefabWeapon.currentAmmoCount = PlayerInfo.instance.inventory[prefabWeapon.myStats.ammoID];
					}
					else
					{
						prefabWeapon.currentAmmoCount = 0;
					}
				}
			}
		}
	}
}
