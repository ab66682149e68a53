/*
 * Drives whole stages through the host's frame loop and checks what each player action or game
 * rule produces. Play resets the world, builds a named scene with an optional profile edit and
 * steps two frames. The tests then press keys, touch colliders through StageScene, advance time
 * with Host.Tick or Host.Run, and read scene objects back with Active and Sleepers.
 * PlayerInfo.instance and the leaderboard and achievement singletons persist for the whole test,
 * so counts asserted late in a test include everything earlier in it. Each test ends with
 * NoErrors, which fails if the host caught an exception at any point in the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Playing a stage: each job started from what starts it in a stage, and the rules they rest on.</summary>
public class StageTests
{
	/// <summary>
	/// World.Fresh runs before the build so objects and singletons left by an earlier test are
	/// gone. The profile callback is handed to StageScene.Build and is where tests set inventory
	/// and counters. The default scene is Level_1_Stage_1.
	/// </summary>
	static Stage Play(string scene = "Level_1_Stage_1", Action<PlayerInfo> profile = null)
	{
		World.Fresh();
		Stage s = StageScene.Build(scene, profile);
		Host.Tick(2);
		return s;
	}

	/// <summary>
	/// Holds the key for exactly one Host.Tick and then releases it. Tests that need a key held
	/// across frames, such as walking with D, call Host.PressKey and Host.ReleaseKey themselves.
	/// </summary>
	static void Press(KeyCode k)
	{
		Host.PressKey(k);
		Host.Tick();
		Host.ReleaseKey(k);
	}

	/// <summary>The enemies the spawner placed: asleep, each left its sight behind to wake it.</summary>
	static List<DestructableAICharacter> Sleepers()
	{
		// Player target managers are skipped. The cast assumes the myDest of every other target
		// manager is an AI character; any other owner would raise InvalidCastException here.
		return Object.FindObjectsOfType<TargetManager>().Where(t => !t.player).Select(t => (DestructableAICharacter)t.myDest).ToList();
	}

	/// <summary>
	/// Unity's FindObjectsOfType returns only active objects, so sleeping enemies never show up
	/// here. Sleepers reaches them through their sight objects, which stay active.
	/// </summary>
	static List<T> Active<T>() where T : Object
	{
		return Object.FindObjectsOfType<T>().ToList();
	}

	/// <summary>
	/// Diffs the projectiles before and after one L press, and Single requires exactly one new
	/// projectile. Bursts and shotgun pellets need the inline before/Except pattern used in the
	/// shooting test.
	/// </summary>
	static Projectile Fire(Stage s)
	{
		var before = Active<Projectile>();
		Press(KeyCode.L);
		return Active<Projectile>().Except(before).Single();
	}

	static void NoErrors()
	{
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void StageLoad_ReadsLevelAndPlacesEnemiesCratesAndAmbushes()
	{
		// Level_1_Stage_3 is read at build time: camera bounds of 240 by 4, and two or three
		// ambushes whose trigger points lie between x 10 and 215.
		Stage s = Play("Level_1_Stage_3");
		Assert.Equal("Level_1_Stage_3", s.game.levelInfo.id);
		Assert.Equal(240f, s.cam.maxX);
		Assert.Equal(4f, s.cam.maxY);
		Assert.InRange(s.ambush.ambushInfos.Count, 2, 3);
		Assert.All(s.ambush.ambushInfos, a => Assert.InRange(a.ambushStartPoint, 10f, 215f));

		// After 3.5 s the spawner has used up its points: seven sleepers, all inactive. Each one's
		// kind is checked from its type and max health: a bird is a Condor at height 6, 150 max
		// health is a Hulk, and anything else is a Common at ground height 0.5.
		Host.Run(3.5f);
		List<DestructableAICharacter> zombies = Sleepers();
		Assert.Equal(7, zombies.Count);
		Assert.Empty(s.spawner.spawnPoints);
		foreach (var z in zombies)
		{
			Assert.False(z.gameObject.activeSelf);
			bool air = z is DestructableAICharacterBird;
			Assert.Equal(air ? "Condor" : z.myStats.maxHealth == 150 ? "Hulk" : "Common", z.myStats.characterName);
			Assert.Equal(air ? 6f : 0.5f, z.transform.position.y);
		}
		// No two enemies share a spot. There are four weapon crates and six distinct
		// plain-container positions.
		Assert.Equal(7, zombies.Select(z => z.transform.position).Distinct().Count());
		Assert.Equal(4, Active<DestructableWeaponContainer>().Count);
		Assert.Equal(6, Active<DestructableContainer>().Select(c => c.transform.position).Distinct().Count());

		// The planned total is summed first because triggered ambushes leave ambushInfos. Moving
		// the player to x 230 passes every trigger point, since all are at 215 or less. Within 3 s
		// each ambush fires, and its zombies appear 1.5 to 5.5 units to either side of the player
		// with their AI already started.
		int planned = s.ambush.ambushInfos.Sum(a => a.numberOfZombies);
		s.player.transform.position = new Vector3(230, 0.5f, 0);
		Host.Run(3);
		Assert.Empty(s.ambush.ambushInfos);
		var ambushed = Active<DestructableAICharacter>().Where(z => z.ambush).ToList();
		Assert.Equal(planned, ambushed.Count);
		Assert.All(ambushed, z => Assert.InRange(Mathf.Abs(z.transform.position.x - 230), 1.5f, 5.5f));
		Assert.All(ambushed, z => Assert.True(z.hasAIStarted));
		NoErrors();
	}

	[Fact]
	public void Moving_KeysAndButtonsMoveAndJumpAndTheCameraFollows()
	{
		Stage s = Play("Level_0_Stage_1");
		DestructablePlayerCharacter p = s.player;
		// A V press from standing gives upward velocity on the next frame. Hit on the ground lands
		// the player again before walking starts.
		Press(KeyCode.V);
		Host.Tick();
		Assert.True(p.rigidBody.velocity.y > 0);
		StageScene.Hit(p, s.ground);
		Host.PressKey(KeyCode.D);
		// With D held for three frames the x velocity is 5. Facing right sets lookingLeft false
		// and flips the body's x scale to -1.
		Host.Tick(3);
		Assert.Equal(5f, p.rigidBody.velocity.x);
		Assert.False(p.lookingLeft);
		Assert.Equal(-1f, p.body.localScale.x);

		// V is released for a frame between the two presses so the second one is a new press. The
		// first jump counts 1; the second counts 2 and fires the DoubleJump trigger. Touching the
		// ground resets jumpNumer to 0.
		Host.PressKey(KeyCode.V);
		Host.Tick();
		Assert.Equal(1, p.jumpNumer);
		Assert.True(p.rigidBody.velocity.y > 0);
		Host.ReleaseKey(KeyCode.V);
		Host.Tick();
		Press(KeyCode.V);
		Assert.Equal(2, p.jumpNumer);
		Assert.Contains("DoubleJump", p.myAnim.triggers);
		StageScene.Hit(p, s.ground);
		Assert.Equal(0, p.jumpNumer);
		Host.ReleaseKey(KeyCode.D);

		// The on-screen left button is driven by pointer events with null event data. It gives -5
		// and faces left. After release, velocity returns to 0 and the state to idle within three
		// frames.
		s.left.OnPointerDown(null);
		Host.Tick(3);
		Assert.Equal(-5f, p.rigidBody.velocity.x);
		Assert.True(p.lookingLeft);
		s.left.OnPointerUp(null);
		Host.Tick(3);
		Assert.Equal(0f, p.rigidBody.velocity.x);
		Assert.Equal(DestructableCharacter.State.idle, p.curState);

		// The player is placed far past the stage end, at (500, 2). After 12 s the camera x
		// settles between 119.9 and 120 and y between 1.9 and 2. The background layer tracks half
		// the camera's x, so a camera at 120 puts it at 60.
		p.transform.position = new Vector3(500, 2, 0);
		Host.Run(12);
		Assert.InRange(s.cam.transform.position.x, 119.9f, 120f);
		Assert.InRange(s.cam.transform.position.y, 1.9f, 2f);
		Assert.Equal(0.5f * s.cam.transform.position.x, s.layer.transform.position.x, 3);
		NoErrors();
	}

	[Fact]
	public void Shooting_BurstSpreadAmmoSwitchAndKnifeFallback()
	{
		// The starting pistol is swapped for Wep_Pistol_2 with 20 rounds, and a shotgun is added
		// with a single shell.
		Stage s = Play(profile: pi =>
		{
			pi.inventory.Remove("Wep_Pistol_0");
			pi.inventory["Wep_Pistol_2"] = 1;
			pi.inventory["Ammo_Pistol"] = 20;
			pi.inventory["Wep_Shotgun_0"] = 1;
			pi.inventory["Ammo_Shotgun"] = 1;
		});
		DestructablePlayerCharacter p = s.player;
		var before = Active<Projectile>();
		// One L press with Wep_Pistol_2 makes two projectiles 0.2 apart vertically. Each does 18
		// damage, or 36 on a crit. Only one round is spent (20 to 19), and the HUD shows the new
		// count.
		Press(KeyCode.L);
		var burst = Active<Projectile>().Except(before).ToList();
		Assert.Equal(2, burst.Count);
		Assert.Equal(0.2f, Mathf.Abs(burst[0].transform.position.y - burst[1].transform.position.y), 3);
		Assert.All(burst, b => Assert.Equal(b.crit ? 36f : 18f, b.myStats.damage));
		Assert.Equal(19, PlayerInfo.instance.inventory["Ammo_Pistol"]);
		Assert.Equal("19", s.hud.ammoCount.text);
		Vector3 from = burst[0].transform.position;
		// Five frames later the first bullet has left its spawn point and its dis value is above
		// zero.
		Host.Tick(5);
		Assert.True(burst[0].dis > 0 && burst[0].transform.position != from);

		// Alpha1 selects weapons[1], the shotgun. The held sprite and HUD icon come from that
		// weapon entry, and the ammo text shows its one shell.
		Press(KeyCode.Alpha1);
		Assert.Same(p.weapons[1].weapon, p.weaponRenderer.sprite);
		Assert.Same(p.weapons[1].weaponHud, s.hud.weaponIcon.sprite);
		Assert.Equal("1", s.hud.ammoCount.text);
		Host.Run(1);
		before = Active<Projectile>();
		Press(KeyCode.L);
		var pellets = Active<Projectile>().Except(before).ToList();
		Assert.Equal(5, pellets.Count);
		float first = pellets[0].transform.eulerAngles.z;
		// Pellet angles are taken relative to the first pellet, rounded, sorted and shifted so the
		// largest is 0, giving five pellets 5° apart across a 20° fan. DeltaAngle keeps the wrap
		// at 0/360 from breaking this: 358° against 3° gives 5, not -355.
		var spread = pellets.Select(b => Mathf.Round(Mathf.DeltaAngle(first, b.transform.eulerAngles.z))).OrderBy(a => a).ToList();
		Assert.Equal(new float[] { -20, -15, -10, -5, 0 }, spread.Select(a => a - spread.Max()).ToArray());
		// Firing uses up the last shell, and the switch-weapon hint appears.
		Assert.Equal(0, PlayerInfo.instance.inventory["Ammo_Shotgun"]);
		Assert.True(s.hud.switchWeaponHint.activeSelf);

		Host.Run(1);
		// Pressing L with the shotgun empty falls back to the knife. canMelee is false while the
		// swing runs, the knife sprite is on the front arm, the rear knife arm is shown, and the
		// shell count stays 0.
		Press(KeyCode.L);
		Assert.False(p.canMelee);
		Assert.Same(p.knifeHandFront, p.frintarm.sprite);
		Assert.True(p.knifeRearArm.activeSelf);
		Assert.Equal(0, PlayerInfo.instance.inventory["Ammo_Shotgun"]);
		NoErrors();
	}

	[Fact]
	public void KnifeAndGrenades_HitTheFacingSideAndTheOtherTeamInRange()
	{
		Stage s = Play(profile: pi => pi.grenades = 2);
		DestructablePlayerCharacter p = s.player;
		// Common zombies are placed one unit ahead of the player and one behind. Both are touched
		// into the player's target manager, so both are in reach.
		var front = StageScene.Spawn("Zombie_Common", new Vector3(1, 0.5f, 0));
		var behind = StageScene.Spawn("Zombie_Common", new Vector3(-1, 0.5f, 0));
		Host.Tick();
		StageScene.Touch(p.myTargetManager, front.myCollider);
		StageScene.Touch(p.myTargetManager, behind.myCollider);
		// The knife lands only on the side the player faces. The front zombie drops from 30 to 5,
		// a 25-point cut, and dies with a horizontal slice; the one behind keeps 30.
		Press(KeyCode.K);
		Host.Run(0.5f);
		Assert.Equal(5f, front.myStats.health);
		Assert.Equal(30f, behind.myStats.health);
		Assert.Equal(DestructableCharacter.DeathType.horizontalSlice, front.deathType);

		// One hulk stands 1.5 units away and another at x 9.
		var hulk = StageScene.Spawn("Zombie_Hulking", new Vector3(1.5f, 0.5f, 0));
		var far = StageScene.Spawn("Zombie_Hulking", new Vector3(9, 0.5f, 0));
		// J throws a grenade and the count drops from 2 to 1, on the HUD too. The grenade has not
		// gone off after 1 s but has by 3 s. The near hulk drops from 150 to 90, while the far
		// hulk and the thrower keep full health.
		Press(KeyCode.J);
		Assert.Equal(1, PlayerInfo.instance.grenades);
		Assert.Equal("1", s.hud.grenadeCount.text);
		Host.Run(1);
		Assert.True(p.knifeRearArm.activeSelf);
		Grenade g = Active<Grenade>().Single();
		Assert.False(g.hasExploded);
		Host.Run(2);
		Assert.True(g.hasExploded);
		Assert.Equal(90f, hulk.myStats.health);
		Assert.Equal(150f, far.myStats.health);
		Assert.Equal(100f, p.myStats.health);

		Host.Run(1);
		// The second grenade is touched against the hulk 0.6 s after the throw and explodes on
		// contact without waiting out its timer. It takes the same 60 as the first blast (90 to
		// 30) and leaves no grenades.
		Press(KeyCode.J);
		Host.Run(0.6f);
		Grenade second = Active<Grenade>().Single(x => x != g);
		StageScene.Hit(second, hulk.myCollider);
		Assert.True(second.hasExploded);
		Assert.Equal(30f, hulk.myStats.health);
		Assert.Equal(0, PlayerInfo.instance.grenades);
		NoErrors();
	}

	[Fact]
	public void Enemies_SleepWakePursueAttackAndDropOnDeath()
	{
		Stage s = Play(profile: pi => pi.inventory["Ammo_Pistol"] = 20);
		DestructablePlayerCharacter p = s.player;
		// Setting chanceToDrop past chanceToDropMax makes this kill drop a token. The leftmost
		// sleeper is picked, and its sight is found through myDest.
		s.tokens.chanceToDrop = s.tokens.chanceToDropMax + 1;
		Host.Run(1.5f);
		DestructableAICharacter z = Sleepers().OrderBy(x => x.transform.position.x).First();
		TargetManager sight = Object.FindObjectsOfType<TargetManager>().Single(t => t.myDest == z);
		Assert.False(z.gameObject.activeSelf);
		Assert.True(z.rigidBody.isKinematic);

		// The player enters the sight from 4 units to the left, which wakes the enemy. A crate on
		// the player's team entering and then leaving the sight does not put the enemy back to
		// sleep. The health bar appears with the kind's name.
		p.transform.position = z.transform.position - new Vector3(4, 0, 0);
		StageScene.Touch(sight, p.myCollider);
		Assert.True(z.gameObject.activeSelf);
		var ally = (Object.Instantiate(s.prefabs["Crate_Gold"], p.transform.position, Quaternion.identity) as GameObject).GetComponent<DestructableContainer>();
		ally.team = p.team;
		StageScene.Touch(sight, ally.myCollider);
		sight.gameObject.SendMessage("OnTriggerExit2D", ally.myCollider);
		Assert.True(z.gameObject.activeSelf);
		Assert.True(z.myHealthbar.gameObject.activeSelf);
		Assert.Equal("Common", z.myHealthbar.zName.text);
		// Two frames later the enemy pursues at 1.5 to the left, toward the player.
		Host.Tick(2);
		Assert.Equal(DestructableAICharacter.AIState.pursue, z.curAIState);
		Assert.Equal(-1.5f, z.rigidBody.velocity.x);

		// With the zombie 1.5 units to the right for 0.5 s, its attack takes 10 from the player:
		// 100 to 90, and the HUD bar fills to 0.9 with its damaged flag set.
		z.transform.position = p.transform.position + new Vector3(1.5f, 0, 0);
		Host.Run(0.5f);
		Assert.Equal(90f, p.myStats.health);
		Assert.Equal(0.9f, s.hud.healthBar.fillAmount, 3);
		Assert.True(s.hud.damaged);

		// A crit chance of -1 rules out crits and damage is set to 12, so the hit is exact: 30 to
		// 18. A "12" popup appears and three health bar segments stay lit.
		p.weapons[0].myStats.critChance = -1;
		p.weapons[0].myStats.damage = 12;
		Projectile b = Fire(s);
		StageScene.Touch(b, z.myCollider);
		Assert.Equal(18f, z.myStats.health);
		Assert.Contains(Active<TextPopup>(), t => t.text.text == "12");
		Assert.Equal(3, z.myHealthbar.hbars.Count(h => h.gameObject.activeSelf));
		// Health is set to 5 so the next shot kills. Death hides the bar and drops four XP orbs
		// worth 10 in total, one token and three or four coins of 2 each, and the kill leaderboard
		// reaches 1.
		z.myStats.health = 5;
		Host.Run(0.5f);
		StageScene.Touch(Fire(s), z.myCollider);
		Assert.True(z.isDead);
		Assert.False(z.myHealthbar.gameObject.activeSelf);
		var orbs = Active<PickUpXP>();
		Assert.Equal(4, orbs.Count);
		Assert.Equal(10, orbs.Sum(o => o.amount));
		Assert.Single(Active<PickUpToken>());
		var coins = Active<PickUpCoin>();
		Assert.InRange(coins.Count, 3, 4);
		Assert.All(coins, c => Assert.Equal(2, c.amount));
		Assert.Equal(1, LeaderboardManager.instance.leaderboards.Single(l => l.id == "LB_Kills").currentAmount);
		// Three seconds later the object has been destroyed. Unity's overloaded == makes a
		// destroyed object compare equal to null.
		Host.Run(3);
		Assert.True(z == null);
		NoErrors();
	}

	[Fact]
	public void Bird_PatrolsAndBombsFromAbove()
	{
		Stage s = Play("Level_1_Stage_3");
		// The condor spawns at height 6 just right of the player. Once it sees the player it
		// patrols between two waypoints within three frames and has already dropped one bomb: a
		// Grenade on team 1 with 12 damage.
		var bird = (DestructableAICharacterBird)StageScene.Spawn("Zombie_Condor", new Vector3(0.3f, 6, 0));
		Host.Tick();
		StageScene.Touch(bird.myTargetManager, s.player.myCollider);
		Host.Tick(3);
		Assert.Equal(DestructableAICharacter.AIState.patrol, bird.curAIState);
		Assert.Equal(2, bird.waypoints.Count);
		Assert.NotEqual(Vector2.zero, bird.rigidBody.velocity);
		Grenade bomb = Active<Grenade>().Single();
		Assert.Equal(1, bomb.team);
		Assert.Equal(12f, bomb.myStats.damage);
		NoErrors();
	}

	[Fact]
	public void Crates_WeaponCrateDropsMissingAmmoFromTheBudgetAdCrateItsRewards()
	{
		// Pistol ammo starts at 60, which is full for the default bag, as the AddAmmo test shows.
		// The shotgun is owned with no shells.
		Stage s = Play("Level_0_Stage_1", pi =>
		{
			pi.inventory["Ammo_Pistol"] = 60;
			pi.inventory["Wep_Shotgun_0"] = 1;
			pi.inventory["Ammo_Shotgun"] = 0;
		});
		Host.Run(3.5f);
		DestructableWeaponContainer crate = Active<DestructableWeaponContainer>().First();
		s.player.transform.position = crate.transform.position - new Vector3(1, 0, 0);
		StageScene.Touch(s.player.myTargetManager, crate.myCollider);
		// Knifing the first crate drops 15 shotgun shells, the type that is missing. The stage's
		// ammo budget, totalAmmo, records those 15.
		Press(KeyCode.K);
		Host.Run(0.5f);
		Assert.True(crate.isDead);
		PickUpAmmo drop = Active<PickUpAmmo>().Single();
		Assert.Equal("Ammo_Shotgun", drop.id);
		Assert.Equal(15, drop.amount);
		Assert.Equal(15f, s.boxes.totalAmmo);

		// The bag scales the cap: with Bag_2 a pistol holding 70 still lacks 20 of 90.
		PlayerInfo.instance.myBag = Resources.Load("Bag/Bag_2") as BagInfo;
		PlayerInfo.instance.inventory["Ammo_Pistol"] = 70;
		PlayerInfo.instance.inventory["Ammo_Shotgun"] = 36;
		crate = Active<DestructableWeaponContainer>().First(c => !c.isDead);
		s.player.transform.position = crate.transform.position - new Vector3(1, 0, 0);
		StageScene.Touch(s.player.myTargetManager, crate.myCollider);
		Press(KeyCode.K);
		Host.Run(0.5f);
		// Pistol ammo is 20 short of Bag_2's cap, yet the crate drops 15 rounds.
		Assert.Equal(15, Active<PickUpAmmo>().Single(a => a.id == "Ammo_Pistol").amount);

		// The ad crate is given 12 gold, paid out through the Coin prefab, and 20 XP. The shot
		// kills it. The gold is split over three to six coins of ceil(12 / n) each: five coins of
		// 3 or four of 3. The XP totals 20.
		var ad = (Object.Instantiate(s.prefabs["Crate_Ad"], new Vector3(20, 0.5f, 0), Quaternion.identity) as GameObject).GetComponent<DestructibleAdContainer>();
		ad.rewards.Add(new RewardItem { item = "gold", dropItem = s.prefabs["Coin"], amount = 12 });
		ad.rewards.Add(new RewardItem { item = "xp", amount = 20 });
		Host.Tick();
		StageScene.Touch(Fire(s), ad.myCollider);
		Assert.True(ad.isDead);
		var coins = Active<PickUpCoin>();
		Assert.InRange(coins.Count, 3, 6);
		Assert.All(coins, c => Assert.Equal(Mathf.CeilToInt(12f / coins.Count), c.amount));
		Assert.Equal(20, Active<PickUpXP>().Sum(x => x.amount));
		NoErrors();
	}

	[Fact]
	public void Pickups_CollectedOnTouchAndCreditedOnArrival()
	{
		// Owning Wep_Pistol_2 lets pistol ammo count. The money icon is shown first so the one
		// UIMovementItem that must outlast the drops is known.
		Stage s = Play(profile: pi => pi.inventory["Wep_Pistol_2"] = 1);
		DestructablePlayerCharacter p = s.player;
		Vector3 at = p.transform.position + Vector3.right;
		s.flights.ShowMoneyIcon(p.transform);
		UIMovementItem money = Active<UIMovementItem>().Single();
		var drops = new[] { StageScene.Drop(s, "Coin", 7, at), StageScene.Drop(s, "Ammo_Pistol", 10, at),
			StageScene.Drop(s, "Ammo_Grenade", 1, at), StageScene.Drop(s, "HealthPack", 1, at),
			StageScene.Drop(s, "XP", 30, at), StageScene.Drop(s, "Token", 1, at), StageScene.Drop(s, "Dake", 5, at) };
		// Seven drops sit one unit right of the player. Touching one marks it collected at once.
		// Dake is credited immediately, 200 + 5 = 205, but gold stays 0 until its icon arrives.
		foreach (PickUp d in drops) StageScene.Touch(d, p.myCollider);
		Assert.All(drops, d => Assert.True(d.collected));
		Assert.Equal(205, PlayerInfo.instance.dake);
		Assert.Equal(0, PlayerInfo.instance.gold);
		// After 0.2 s there are seven movement items, the money icon among them.
		Host.Run(0.2f);
		Assert.Equal(7, Active<UIMovementItem>().Count);

		// By 2.5 s only the money icon is left. A collected drop's overlay stays off until StartUp
		// turns it back on.
		Host.Run(2.3f);
		Assert.Equal(new[] { money }, Active<UIMovementItem>());
		Assert.False(drops[0].overlay.enabled);
		drops[0].StartUp(at);
		Assert.True(drops[0].overlay.enabled);
		// Every credit is applied on arrival: 7 gold, also counted by the salvage, leaderboard and
		// achievement; 10 pistol rounds; one grenade; one health pack; 30 XP; one token. The coin
		// text updates a second later.
		Assert.Equal(7, PlayerInfo.instance.gold);
		Assert.Equal(7, s.salvage.coinsCollected);
		Assert.Equal(7, LeaderboardManager.instance.leaderboards.Single(l => l.id == "LB_Gold").currentAmount);
		Assert.Equal(7, AchivementManager.instance.achivements.Single(a => a.ID == "PENNY PINCHER").curAmount);
		Assert.Equal(10, PlayerInfo.instance.inventory["Ammo_Pistol"]);
		Assert.Equal("10", s.hud.ammoCount.text);
		Assert.Equal(1, PlayerInfo.instance.grenades);
		Assert.Equal(1, p.healthPack);
		Assert.Equal("1", s.hud.healthPacks.text);
		Assert.Equal(30, PlayerInfo.instance.xp);
		Assert.Equal(1, s.salvage.tokensColleted);
		Host.Run(1);
		Assert.Equal("7", s.salvage.coinText.text);
		NoErrors();
	}

	[Fact]
	public void XPAndLevelUp_ThresholdRaisesLevelHealsAndShowsPanelAndIcon()
	{
		// 90 XP plus a 20-point orb gives 110, which crosses into level 2. Max health becomes 110
		// and both the profile and the character heal to it. The level-up panel shows level 2 and
		// that level's message, and the XP icon shows level 2 with its bar at 0.05.
		Stage s = Play(profile: pi => pi.xp = 90);
		StageScene.Touch(StageScene.Drop(s, "XP", 20, s.player.transform.position), s.player.myCollider);
		Host.Run(2.5f);
		Assert.Equal(2, PlayerInfo.instance.level);
		Assert.Equal(110f, PlayerInfo.instance.maxHealth);
		Assert.Equal(110f, PlayerInfo.instance.currentHealth);
		Assert.Equal(110f, s.player.myStats.health);
		Assert.True(s.levelUp.panel.activeSelf);
		Assert.Equal("2", s.levelUp.level.text);
		Assert.Equal(PlayerInfo.instance.levels[2].levelUpMessage, s.levelUp.message.text);
		Assert.Equal("2", s.xpIcon.level.text);
		Assert.Equal(0.05f, s.xpIcon.xpBar.fillAmount, 3);
		NoErrors();
	}

	[Fact]
	public void Rules_DamageWithBlockadesAndCrits()
	{
		Stage s = Play(profile: pi => pi.inventory["Ammo_Pistol"] = 20);
		DestructablePlayerCharacter p = s.player;
		// A hulk stands one unit ahead, with a blockade crate of 1000 health at 1.2.
		var z = StageScene.Spawn("Zombie_Hulking", new Vector3(1, 0.5f, 0));
		var wall = (Object.Instantiate(s.prefabs["Crate_Gold"], new Vector3(1.2f, 0.5f, 0), Quaternion.identity) as GameObject).GetComponent<DestructableContainer>();
		wall.blockade = true;
		wall.myStats.health = 1000;
		Host.Tick();

		// A crit chance of 100 forces a crit of 20 damage: 150 to 130. After a 0.5 s pause, a
		// chance of -1 gives a plain shot, which takes the blockade from 1000 to 996.
		p.weapons[0].myStats.critChance = 100;
		Projectile crit = Fire(s);
		Assert.True(crit.crit);
		Assert.Equal(20f, crit.myStats.damage);
		StageScene.Touch(crit, z.myCollider);
		Assert.Equal(130f, z.myStats.health);
		Host.Run(0.5f);
		p.weapons[0].myStats.critChance = -1;
		Projectile plain = Fire(s);
		StageScene.Touch(plain, wall.myCollider);
		Assert.Equal(996f, wall.myStats.health);

		// With both in knife reach, one swing takes 25 from the hulk (130 to 105) and 10 from the
		// blockade (996 to 986).
		StageScene.Touch(p.myTargetManager, z.myCollider);
		StageScene.Touch(p.myTargetManager, wall.myCollider);
		Press(KeyCode.K);
		Host.Run(0.5f);
		Assert.Equal(105f, z.myStats.health);
		Assert.Equal(986f, wall.myStats.health);
		// A swing while falling doubles the 25 to 50 (105 to 55) and leaves a vertical-slice death
		// type.
		p.falling = true;
		Press(KeyCode.K);
		Host.Run(0.6f);
		Assert.Equal(55f, z.myStats.health);
		Assert.Equal(DestructableCharacter.DeathType.verticleSlice, z.deathType);

		// A melee-typed weapon with myTarget set hits that target for 10 (55 to 45) on L and still
		// spends a round. Three presses take the rounds from 20 to 17.
		p.weapons[0].type = Weapon.WeaponType.melee;
		p.myTarget = z;
		Press(KeyCode.L);
		Assert.Equal(45f, z.myStats.health);
		Assert.Equal(17, PlayerInfo.instance.inventory["Ammo_Pistol"]);
		NoErrors();
	}

	[Fact]
	public void Rules_PierceCountsAndExplosiveShots()
	{
		Stage s = Play(profile: pi => { pi.inventory["Wep_Shotgun_0"] = 1; pi.inventory["Ammo_Shotgun"] = 5; pi.inventory["Ammo_Pistol"] = 5; });
		DestructablePlayerCharacter p = s.player;
		var a = StageScene.Spawn("Zombie_Hulking", new Vector3(2, 0.5f, 0));
		var b = StageScene.Spawn("Zombie_Hulking", new Vector3(3, 0.5f, 0));
		var c = StageScene.Spawn("Zombie_Hulking", new Vector3(9, 0.5f, 0));
		Host.Tick();
		// The pistol bullet turns off its collider after its first zombie.
		Projectile pistol = Fire(s);
		StageScene.Touch(pistol, a.myCollider);
		Assert.False(pistol.col.enabled);

		Press(KeyCode.Alpha1);
		Host.Run(1);
		var before = Active<Projectile>();
		Press(KeyCode.L);
		var pellets = Active<Projectile>().Except(before).ToList();
		Projectile pellet = pellets[0];
		// A shotgun pellet stays live after the first zombie and after touching its own shooter,
		// and turns off at the second zombie. A pellet touching the ground turns off at once.
		StageScene.Touch(pellet, a.myCollider);
		StageScene.Touch(pellet, p.myCollider);
		Assert.True(pellet.col.enabled);
		StageScene.Touch(pellet, b.myCollider);
		Assert.False(pellet.col.enabled);
		StageScene.Touch(pellets[1], s.ground);
		Assert.False(pellets[1].col.enabled);

		// The shotgun is swapped to the Rocket prefab with explosive range 3 and is placed at x
		// 2.5. The zombies at 2 and 3 are each 0.5 away and lose 8. The one at 9 is 6.5 away and
		// the player is outside too, so both keep full health. ha and hb are read first because
		// earlier pellets already hurt a and b.
		p.weapons[1].projectile = s.prefabs["Rocket"];
		p.weapons[1].myStats.explosiveRange = 3;
		p.weapons[1].myStats.critChance = -1;
		Host.Run(1);
		before = Active<Projectile>();
		Press(KeyCode.L);
		Projectile rocket = Active<Projectile>().Except(before).First();
		rocket.transform.position = new Vector3(2.5f, 0.5f, 0);
		float ha = a.myStats.health, hb = b.myStats.health;
		StageScene.Touch(rocket, a.myCollider);
		Assert.Equal(ha - 8, a.myStats.health);
		Assert.Equal(hb - 8, b.myStats.health);
		Assert.Equal(150f, c.myStats.health);
		Assert.Equal(100f, p.myStats.health);
		NoErrors();
	}

	[Fact]
	public void Rules_WeightedDrops()
	{
		// The weights {1, 0} put everything on the first kind, so every sleeper is a Common.
		Stage s = Play("Level_1_Stage_2", pi => pi.inventory["Ammo_Pistol"] = 59);
		s.game.levelInfo.chances = new List<float> { 1, 0 };
		Host.Run(1.5f);
		Assert.All(Sleepers(), z => Assert.Equal("Common", z.myStats.characterName));

		// At 59 pistol rounds, one under the cap, the crate drops pistol ammo. At 60 a second
		// DropItem adds no ammo pickup.
		var crate = (Object.Instantiate(s.prefabs["Crate_Ammo"], Vector3.zero, Quaternion.identity) as GameObject).GetComponent<DestructableWeaponContainer>();
		crate.DropItem();
		Assert.Equal("Ammo_Pistol", Active<PickUpAmmo>().Single().id);
		PlayerInfo.instance.inventory["Ammo_Pistol"] = 60;
		crate.DropItem();
		Assert.Single(Active<PickUpAmmo>());

		// A chance of 0 yields no token in 50 draws. A chance of 1 yields 70 to 130 in 600 draws,
		// and each one is a PickUpToken in the scene.
		s.tokens.chanceToDrop = 0;
		for (int i = 0; i < 50; i++) s.tokens.DropToken(Vector3.zero);
		Assert.Equal(0, s.tokens.total);
		s.tokens.chanceToDrop = 1;
		for (int i = 0; i < 600; i++) s.tokens.DropToken(Vector3.zero);
		Assert.InRange(s.tokens.total, 70, 130);
		Assert.Equal(s.tokens.total, Active<PickUpToken>().Count);
		NoErrors();
	}

	[Fact]
	public void Rules_Spawner_AirDrawsPastTheAirPointsSpawnNothing_NoLevelInfoWeighsKindsTheSame()
	{
		Stage s = Play("Level_1_Stage_3");
		// With all the weight on the third, air kind, only three sleepers appear, all at height 6,
		// where normal weights give seven.
		s.game.levelInfo.chances = new List<float> { 0, 0, 1 };
		Host.Run(1.5f);
		Assert.Equal(3, Sleepers().Count);
		Assert.All(Sleepers(), z => Assert.Equal(6f, z.transform.position.y));
		NoErrors();

		s = Play("Level_1_Stage_2");
		// A null levelInfo weighs the kinds equally and places six sleepers on Level_1_Stage_2.
		s.game.levelInfo = null;
		Host.Run(1.5f);
		Assert.Equal(6, Sleepers().Count);
		NoErrors();
	}

	[Fact]
	public void Rules_AmmoBudgetAndBagCaps()
	{
		Stage s = Play("Level_0_Stage_1", pi => pi.inventory["Ammo_Pistol"] = 55);
		// At 55 pistol rounds, asking for 10 returns 10 and asking for 50 returns 20. totalAmmo
		// stays 0, so asking does not spend the budget.
		Assert.Equal(10, s.boxes.GetAmmoAmount(10));
		Assert.Equal(20, s.boxes.GetAmmoAmount(50));
		Assert.Equal(0f, s.boxes.totalAmmo);

		DestructablePlayerCharacter p = s.player;
		// The default bag caps pistol ammo at 60, so 55 + 10 stops at 60. With Bag_2 adding 50
		// stops at 90. Adding 9 grenades ends at 5, and four single health packs end at 3.
		p.AddAmmo("Ammo_Pistol", 10);
		Assert.Equal(60, PlayerInfo.instance.inventory["Ammo_Pistol"]);
		p.myBag = Resources.Load("Bag/Bag_2") as BagInfo;
		p.AddAmmo("Ammo_Pistol", 50);
		Assert.Equal(90, PlayerInfo.instance.inventory["Ammo_Pistol"]);
		p.AddGrenade(9);
		Assert.Equal(5, PlayerInfo.instance.grenades);
		for (int i = 0; i < 4; i++) p.AddHealthPack(1);
		Assert.Equal(3, p.healthPack);
		NoErrors();
	}

	[Fact]
	public void Rules_XPThresholdsAndLevelCap()
	{
		Stage s = Play();
		PlayerInfo pi = PlayerInfo.instance;
		// 99 XP stays at level 1. Adding 301 more (400 in total) raises only one level, to 2. A
		// following AddXP(0) raises it to 3, where max health is 120.
		pi.AddXP(99);
		Assert.Equal(1, pi.level);
		pi.AddXP(301);
		Assert.Equal(2, pi.level);
		pi.AddXP(0);
		Assert.Equal(3, pi.level);
		Assert.Equal(120f, s.player.myStats.maxHealth);

		// At levelCap, adding 500 changes neither XP nor level, and the bar shows full.
		pi.level = pi.levelCap;
		int xp = pi.xp;
		pi.AddXP(500);
		Assert.Equal(xp, pi.xp);
		Assert.Equal(pi.levelCap, pi.level);
		Assert.Equal(1f, s.xpIcon.xpBar.fillAmount);
		NoErrors();
	}
}
