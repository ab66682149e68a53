/*
 * Builds a test stage in plain code, standing in for the scene and prefabs that the game would
 * load. Build runs Boot for the persistent managers, applies the profile callback and writes
 * SceneToLoad. It then creates the pool, GameManager, camera and ground, and runs BuildHud,
 * BuildPrefabs, BuildManagers and BuildPlayer in that order. BuildManagers and BuildPlayer read
 * prefabs that BuildPrefabs stores in Stage.prefabs. Most objects are created inactive, wired,
 * then activated, so their Awake already sees their references. Add fills null serializable fields
 * by reflection, and Touch and Hit hand physics messages to scripts directly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>What a built stage holds, for the tests to drive and read.</summary>
public class Stage
{
	public GameManager game;
	public UIManager hud;
	public DestructablePlayerCharacter player;
	public CameraFollow cam;
	public Paralax layer;
	public EnemySpawner spawner;
	public BoxSpawner boxes;
	public AmbushManager ambush;
	public TokenManager tokens;
	public UIMovement flights;
	public UISalvage salvage;
	public UILevelUpPanel levelUp;
	public UIXPIcon xpIcon;
	/// <summary>
	/// left is the only one with leftMovement set, and each button's otherButton points at the
	/// other one.
	/// </summary>
	public MovementButton left, right;
	public ShootButton shoot;
	/// <summary>
	/// The 700 by 2 box centred at (250, -1), so its top surface lies at y = 0 and it spans x from
	/// -100 to 600.
	/// </summary>
	public Collider2D ground;
	/// <summary>Prefabs by name (pickups, bullets, grenade, crates, zombies).</summary>
	public Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
}

/// <summary>
/// Builds a stage as its scene and prefabs hold it: the persistent managers the boot scene left
/// (PlayerInfo with a default profile), GameManager reading PlayerPrefs SceneToLoad, the HUD, the
/// player with its weapons, pools, spawners and camera; prefabs are registered where src loads them.
/// Nothing has started yet: the first Host.Tick runs the Starts.
/// </summary>
public static class StageScene
{
	/// <summary>
	/// Characters and the ground are put on these layers, and GroundMask is built from GroundLayer.
	/// </summary>
	public const int GroundLayer = 8, EnemyLayer = 9, PlayerLayer = 10;
	/// <summary>
	/// One bit per layer: with GroundLayer 8 the mask is 1 &lt;&lt; 8 = 256.
	/// </summary>
	public static LayerMask GroundMask { get { return 1 << GroundLayer; } }

	/// <summary>profile edits PlayerInfo after the default profile (inventory, xp...), before the stage is built.</summary>
	public static Stage Build(string scene = "Level_1_Stage_1", Action<PlayerInfo> profile = null)
	{
		// The whole boot setup is skipped when PlayerInfo.instance already reports an object, so a
		// later Build reuses the profile that is already there.
		Boot();
		// The callback runs even when Boot returned early, so its edits land on whichever
		// PlayerInfo is current.
		if (profile != null) profile(PlayerInfo.instance);
		// Written before GameManager is added below, so the value is already there when that
		// component reads it.
		PlayerPrefs.SetString("SceneToLoad", scene);
		var s = new Stage();

		// Created first and active; Drop later reaches it through ObjectPool.instance.
		Obj("ObjectPool").AddComponent<ObjectPool>();
		// Kept inactive until every panel and the replay text are assigned, and switched on
		// afterwards.
		GameObject gm = Obj("GameManager", null, false);
		s.game = Add<GameManager>(gm);
		s.game.pauseMenu = Panel("PauseMenu", gm); s.game.backGround = Panel("Background", gm);
		s.game.dakeWarning = Panel("DakeWarning", gm); s.game.adRequestDeathMenu = Panel("AdRequest", gm);
		s.game.adFailed = Panel("AdFailed", gm); s.game.adCutout = Panel("AdCutout", gm);
		s.game.adComplete = Panel("AdComplete", gm); s.game.adLoading = Panel("AdLoading", gm);
		s.game.replay = Add<Text>(Obj("Replay", gm));
		gm.SetActive(true);

		// Inactive until myCam is set, so CameraFollow never wakes up without its Camera.
		GameObject camGo = Obj("Main Camera", null, false);
		camGo.tag = "MainCamera";
		s.cam = Add<CameraFollow>(camGo);
		s.cam.myCam = Add<Camera>(camGo);
		camGo.SetActive(true);
		s.layer = Add<Paralax>(Obj("Hills"));

		GameObject ground = Obj("Ground");
		ground.tag = "Ground";
		ground.layer = GroundLayer;
		ground.transform.position = new Vector3(250, -1, 0);
		var box = Add<BoxCollider2D>(ground);
		box.size = new Vector2(700, 2);
		s.ground = box;

		// Order matters: BuildManagers and BuildPlayer index s.prefabs by key ("XP", "Token",
		// "Effect", "Grenade"), and a key that is not there yet throws KeyNotFoundException.
		BuildHud(s);
		BuildPrefabs(s);
		BuildManagers(s);
		BuildPlayer(s, new Vector3(0, 0.5f, 0));
		return s;
	}

	/// <summary>The persistent managers of the boot scene, with the default profile loaded.</summary>
	public static void Boot()
	{
		if (PlayerInfo.instance) return;
		var info = Add<PlayerInfo>(Obj("PlayerInfo"));
		for (int i = 0; i < 31; i++) info.levels.Add(new XPLevel());
		Add<NotMuchHere>(Obj("NotMuchHere"));
		var ach = Add<AchivementManager>(Obj("AchivementManager"));
		// Each achievement uses its ID as key and title too, with a target of 1,000,000.
		foreach (string id in new[] { "PENNY PINCHER", "ZOMBIE HUNTER", "BATTLE TESTED" })
			ach.achivements.Add(new Achivement { ID = id, key = id, title = id, target = 1000000 });
		// setup is set only after the lists are filled.
		ach.setup = true;
		var lb = Add<LeaderboardManager>(Obj("LeaderboardManager"));
		lb.leaderboards.Add(new LeaderBoardInfo { myType = LeaderBoardInfo.LeaderboardType.gold, id = "LB_Gold", key = "lb_gold" });
		lb.leaderboards.Add(new LeaderBoardInfo { myType = LeaderBoardInfo.LeaderboardType.kills, id = "LB_Kills", key = "lb_kills" });
		lb.leaderboards.Add(new LeaderBoardInfo { myType = LeaderBoardInfo.LeaderboardType.missions, id = "LB_Missions", key = "lb_missions" });
		lb.setup = true;
		// Its Start (sign-in and profile load) ran at boot, long before a stage.
		GameObject gpg = Obj("GPGManager", null, false);
		// Awake still runs when the object is activated, but a disabled behaviour gets no Start or
		// Update calls.
		Add<GPGManager>(gpg).enabled = false;
		gpg.SetActive(true);
		Add<AnalyticsManager>(Obj("AnalyticsManager"));
		info.SaveDefaultStats();
		info.SetBag();
		// doneLoading is set last, after the default stats are saved and the bag is set.
		info.doneLoading = true;
	}

	/// <summary>
	/// Builds the HUD, the input buttons, the money, salvage, level-up and XP widgets, and the
	/// prefabs that the combat text, health bars and item flights clone.
	/// </summary>
	static void BuildHud(Stage s)
	{
		// Only a RectTransform is added here; no Canvas component is added.
		GameObject canvas = Ui("Canvas", null);
		GameObject hudGo = Obj("HUD", canvas, false);
		s.hud = Add<UIManager>(hudGo);
		s.hud.mainMenuWarning = Panel("MainMenuWarning", hudGo);
		s.hud.damageWarning = Panel("DamageWarning", hudGo);
		s.hud.noDamageWarning = Panel("NoDamageWarning", hudGo);
		s.hud.switchWeaponHint = Panel("SwitchHint", hudGo);
		s.hud.healthBar = Add<Image>(Ui("HealthBar", hudGo));
		s.hud.weaponIcon = Add<Image>(Ui("WeaponIcon", hudGo));
		s.hud.healthPacks = Label("HealthPacks", hudGo);
		s.hud.weaponLevel = Label("WeaponLevel", hudGo);
		s.hud.ammoCount = Label("AmmoCount", hudGo);
		s.hud.ammoTotal = Label("AmmoTotal", hudGo);
		s.hud.grenadeCount = Label("GrenadeCount", hudGo);
		s.hud.grenadeTotal = Label("GrenadeTotal", hudGo);
		hudGo.SetActive(true);

		s.left = Button<MovementButton>("Left", canvas, s.hud);
		s.right = Button<MovementButton>("Right", canvas, s.hud);
		s.left.leftMovement = true;
		s.left.otherButton = s.right;
		s.right.otherButton = s.left;
		s.shoot = Add<ShootButton>(Ui("Shoot", canvas));
		s.shoot.myManager = s.hud;

		var money = Add<UIMoney>(Ui("Money", canvas));
		money.gold = Label("Gold", money.gameObject);
		money.dake = Label("Dake", money.gameObject);
		s.salvage = Add<UISalvage>(Ui("Salvage", canvas));
		// Unlike the other labels, which start empty, both salvage counters start at "0".
		s.salvage.coinText = Label("Coins", s.salvage.gameObject, "0");
		s.salvage.tokenText = Label("Tokens", s.salvage.gameObject, "0");

		GameObject lvl = Ui("LevelUp", canvas);
		s.levelUp = Add<UILevelUpPanel>(lvl);
		s.levelUp.panel = Panel("Panel", lvl);
		s.levelUp.level = Label("Level", lvl);
		s.levelUp.message = Label("Message", lvl);
		GameObject xpGo = Ui("XPIcon", canvas, false);
		s.xpIcon = Add<UIXPIcon>(xpGo);
		s.xpIcon.level = Label("Level", xpGo);
		s.xpIcon.xpBar = Add<Image>(Ui("Bar", xpGo));
		xpGo.SetActive(true);

		// Built at the root, not under the canvas, because it becomes a prefab; Asset activates
		// it.
		GameObject popup = Ui("Popup", null, false);
		var tp = Add<TextPopup>(popup);
		tp.text = Label("Text", popup);
		tp.myTransform = (RectTransform)popup.transform;
		tp.canGroup = Add<CanvasGroup>(popup);
		Asset(null, popup);
		var combat = Add<UICombatText>(Ui("CombatText", canvas, false));
		// One entry for each PopUpTypes value, and all of them share the same popup prefab.
		foreach (UICombatText.PopUpTypes t in Enum.GetValues(typeof(UICombatText.PopUpTypes)))
			combat.textTypes.Add(new PopUpType { myType = t, popupObj = popup });
		combat.gameObject.SetActive(true);

		// A root object apart from the HUD's HealthBar image of the same name; it becomes the
		// prefab that UIHealthBarManager clones.
		GameObject bar = Ui("HealthBar", null, false);
		var hb = Add<UIHealthBar>(bar);
		hb.myTransform = (RectTransform)bar.transform;
		hb.hbars = new Image[5];
		// Five bar images, named Bar0 to Bar4, fill the five slots of hbars.
		for (int i = 0; i < 5; i++) hb.hbars[i] = Add<Image>(Ui("Bar" + i, bar));
		hb.level = Label("Level", bar);
		hb.zName = Label("Name", bar);
		hb.skull = Add<Image>(Ui("Skull", bar));
		GameObject bars = Ui("HealthBars", canvas, false);
		Add<UIHealthBarManager>(bars).healthBar = Asset(null, bar);
		bars.SetActive(true);

		// The end points are children of Flights and so sit on the canvas, while the icons below
		// are separate prefabs.
		GameObject fly = Ui("Flights", canvas, false);
		s.flights = Add<UIMovement>(fly);
		s.flights.canvas = (RectTransform)canvas.transform;
		s.flights.itemCanvas = Ui("Items", fly).transform;
		s.flights.coinEndLocation = Ui("CoinEnd", fly).transform;
		s.flights.ammoEndLocation = Ui("AmmoEnd", fly).transform;
		s.flights.healthpackLocation = Ui("HealthEnd", fly).transform;
		s.flights.grenadeEndLocation = Ui("GrenadeEnd", fly).transform;
		s.flights.tokenEndpoint = Ui("TokenEnd", fly).transform;
		s.flights.xpEndPoint = Ui("XPEnd", fly).transform;
		// Two icons share the id "Gold" and two share "XP", so the id alone does not tell them
		// apart.
		s.flights.coinObj = Icon("CoinIcon", "Gold");
		s.flights.moneyIcon = Icon("MoneyIcon", "Gold");
		s.flights.pistolAmmo = Icon("PistolIcon", "Ammo_Pistol");
		s.flights.assaultAmmo = Icon("AssaultIcon", "Ammo_Assault");
		s.flights.pulseAmmo = Icon("PulseIcon", "Ammo_Pulse");
		s.flights.shotGunAmmo = Icon("ShotgunIcon", "Ammo_Shotgun");
		s.flights.smgAmmo = Icon("SMGIcon", "Ammo_SMG");
		s.flights.launcherAmmo = Icon("LauncherIcon", "Ammo_Launcher");
		s.flights.grenadeAmmo = Icon("GrenadeIcon", "Ammo_Grenade");
		s.flights.healthPack = Icon("HealthIcon", "HealthPack");
		s.flights.token = Icon("TokenIcon", "Token");
		s.flights.xp = Icon("XPIcon", "XP");
		s.flights.xpBoosted = Icon("XPBoostedIcon", "XP");
		fly.SetActive(true);
	}

	/// <summary>
	/// Pickups, bullets and grenades are built first because the rocket, the weapons, the crates
	/// and the zombies take those entries from p.
	/// </summary>
	static void BuildPrefabs(Stage s)
	{
		var p = s.prefabs;
		// The last argument is the prefab's default amount: 5 for a coin, 0 for both XP orbs.
		p["Coin"] = Pickup<PickUpCoin>("Coin", "Gold", 5);
		p["XP"] = Pickup<PickUpXP>("XPOrb", "XP", 0);
		p["XPBoosted"] = Pickup<PickUpXP>("XPOrbBoosted", "XP", 0);
		p["Token"] = Pickup<PickUpToken>("Token", "Token", 1);
		p["Dake"] = Pickup<PickUpDake>("Dake", "Dake", 5);
		p["HealthPack"] = Pickup<PickUpHealthPack>("HealthPack", "HealthPack", 1);
		foreach (string a in new[] { "Ammo_Pistol", "Ammo_Shotgun", "Ammo_Assault", "Ammo_Grenade" })
			p[a] = Pickup<PickUpAmmo>(a, a, 10);
		p["Bullet"] = Bullet("Bullet", 0);
		p["EnemyBullet"] = Bullet("EnemyBullet", 1);
		p["Grenade"] = GrenadePrefab("Grenade", 0);
		p["Bomb"] = GrenadePrefab("Bomb", 1);
		p["Effect"] = Asset(null, Part<ParticleSystem>("Effect", null).gameObject);

		p["Rocket"] = Bullet("Rocket", 0);
		// The rocket is a plain bullet prefab that is made explosive after Asset has activated it.
		p["Rocket"].GetComponent<Projectile>().explosive = true;
		foreach (string w in new[] { "Pistol_0", "Pistol_1", "Pistol_2", "Shotgun_0", "Shotgun_1", "Assault_0", "Knife_0" })
			p["Wep_" + w] = WeaponPrefab("Wep_" + w, w == "Knife_0" ? Weapon.WeaponType.melee : Weapon.WeaponType.gun, p["Bullet"]);

		// Only names starting with "DF_" are registered under "Prefab/"; Crate_Ad is reached only
		// through s.prefabs.
		p["Crate_Ammo"] = Crate<DestructableWeaponContainer>("DF_DE_Crate_RandomAmmo", p["Ammo_Pistol"], p["Ammo_Shotgun"], p["Ammo_Assault"]);
		p["Crate_Token"] = Crate<DestructableContainer>("DF_DE_Crate_Token", p["Token"]);
		p["Crate_Gold"] = Crate<DestructableContainer>("DF_DE_Crate_Gold", p["Coin"]);
		p["Crate_Ad"] = Crate<DestructibleAdContainer>("Crate_Ad", p["Ammo_Pistol"], p["Ammo_Shotgun"]);
		foreach (string z in new[] { "Zombie_Common", "Zombie_Cleaver", "Zombie_Hulking" })
			p[z] = Zombie<DestructableAICharacter>(z, s);
		p["Zombie_Condor"] = Zombie<DestructableAICharacterBird>("Zombie_Condor", s);
	}

	/// <summary>
	/// Builds the effect, XP, token, spawner and ambush managers from the prefabs, with their spawn
	/// points along the ground.
	/// </summary>
	static void BuildManagers(Stage s)
	{
		var effects = Add<EffectManager>(Obj("Effects", null, false));
		// Every EffectType maps to a list holding the single "Effect" prefab.
		foreach (EffectManager.EffectType t in Enum.GetValues(typeof(EffectManager.EffectType)))
			effects.effects.Add(new Effects { effectType = t, effects = new List<GameObject> { s.prefabs["Effect"] } });
		effects.gameObject.SetActive(true);

		var xp = Add<XPManager>(Obj("XPManager"));
		xp.xpItem = s.prefabs["XP"];
		xp.xpBoosted = s.prefabs["XPBoosted"];
		s.tokens = Add<TokenManager>(Obj("TokenManager"));
		s.tokens.tokenObj = s.prefabs["Token"];

		// Created active, so EnemySpawner's Awake runs before the spawn points are added below.
		s.spawner = Add<EnemySpawner>(Obj("EnemySpawner"));
		for (int i = 0; i < 8; i++) s.spawner.spawnPoints.Add(Obj("Spawn" + i, s.spawner.gameObject).transform);
		// Eight ground points at x = 30, 40, ... 100, half a unit above the ground's top.
		for (int i = 0; i < 8; i++) s.spawner.spawnPoints[i].position = new Vector3(30 + 10 * i, 0.5f, 0);
		for (int i = 0; i < 3; i++) s.spawner.airPoint.Add(Obj("Air" + i, s.spawner.gameObject).transform);
		// Three air points at x = 40, 60 and 80, at height 6.
		for (int i = 0; i < 3; i++) s.spawner.airPoint[i].position = new Vector3(40 + 20 * i, 6, 0);

		s.boxes = Add<BoxSpawner>(Obj("BoxSpawner"));
		for (int i = 0; i < 6; i++) s.boxes.spawnPoints.Add(Obj("Box" + i, s.boxes.gameObject).transform);
		// Six crate points at x = 25, 35, ... 75.
		for (int i = 0; i < 6; i++) s.boxes.spawnPoints[i].position = new Vector3(25 + 10 * i, 0.5f, 0);

		s.ambush = Add<AmbushManager>(Obj("AmbushManager"));
		s.ambush.groundLayer = GroundMask;
	}

	/// <summary>
	/// Builds the player inactive, wires stats, parts, arms, look and camera targets and pickup
	/// effects, and activates it last.
	/// </summary>
	static void BuildPlayer(Stage s, Vector3 at)
	{
		GameObject go = Obj("Player", null, false);
		go.tag = "Player";
		go.layer = PlayerLayer;
		go.transform.position = at;
		var pc = Add<DestructablePlayerCharacter>(go);
		pc.myStats = new Stats { characterName = "Max", health = 100, maxHealth = 100, speed = 5, jumpForce = 400, doubleJumpForce = 300 };
		pc.targetable = true;
		pc.groundLayer = GroundMask;
		// The sight trigger is named "Aim", has a radius of 8 and is flagged as the player's.
		Character(pc, go, "Aim", 8, true);
		pc.grenade = s.prefabs["Grenade"];
		// The knife renderer hangs under the arm that Character created, so Character has to run
		// first.
		pc.knifeRenderer = Add<SpriteRenderer>(Obj("Knife", pc.weapon.gameObject));
		pc.frintarm = Add<SpriteRenderer>(Obj("FrontArm", pc.body.gameObject));
		pc.rearArm = Add<SpriteRenderer>(Obj("RearArm", pc.body.gameObject));
		pc.knifeRearArm = Obj("KnifeRearArm", pc.body.gameObject);
		pc.knifeHandFront = Art("KnifeHandFront");
		pc.gunRear = Art("GunRear");
		pc.defaultLookPos = Obj("LookAt", go).transform;
		pc.defaultLookPos.localPosition = new Vector3(5, 1, 0);
		pc.camTarget = Obj("CamTarget", go).transform;
		// Nine pickup particle systems, PickUpEffect0 to PickUpEffect8, each on its own child.
		for (int i = 0; i < 9; i++) pc.pickUpEffects.Add(Part<ParticleSystem>("PickUpEffect" + i, go));
		pc.myPlayerStats = Add<PlayerStat>(go);
		pc.myPlayerStats.player = pc;
		go.SetActive(true);
		s.player = pc;
	}

	/// <summary>The parts every character has: body, arm with muzzle, animator, sound, collider and its sight trigger.</summary>
	static void Character(DestructableCharacter c, GameObject go, string sight, float sightRadius, bool player)
	{
		c.rigidBody = Add<Rigidbody2D>(go);
		c.myCollider = Add<CircleCollider2D>(go);
		// The circle collider's centre is lifted half a unit so it sits over the body; the condor
		// later sets it back to zero.
		c.myCollider.offset = new Vector2(0, 0.5f);
		c.body = Obj("Body", go).transform;
		c.weapon = Obj("Arm", c.body.gameObject).transform;
		c.weapon.localPosition = new Vector3(0, 1, 0);
		c.weaponRenderer = Add<SpriteRenderer>(c.weapon.gameObject);
		c.firepoint = Obj("Muzzle", c.weapon.gameObject).transform;
		c.firepoint.localPosition = new Vector3(0.5f, 0, 0);
		c.myAnim = Add<Animator>(c.body.gameObject);
		c.soundManager = Add<UnitSoundManager>(go);
		c.hbarPos = Obj("HealthBarPos", go).transform;
		GameObject eyes = Obj(sight, go);
		// Layer 2 is Unity's built-in Ignore Raycast layer, so raycasts skip the sight trigger.
		eyes.layer = 2;
		c.myTargetManager = Add<TargetManager>(eyes);
		c.myTargetManager.player = player;
		c.myTargetManager.groundLayer = GroundMask;
		var trigger = Add<CircleCollider2D>(eyes);
		trigger.isTrigger = true;
		trigger.radius = sightRadius;
	}

	/// <summary>
	/// Builds one zombie prefab: enemy tag and layer, team 1, an empty Stats that Spawn later
	/// fills, one weapon, and one coin as its drop.
	/// </summary>
	static GameObject Zombie<T>(string id, Stage s) where T : DestructableAICharacter
	{
		GameObject go = Obj(id, null, false);
		go.tag = "Enemy";
		go.layer = EnemyLayer;
		T z = Add<T>(go);
		z.team = 1;
		z.targetable = true;
		z.myStats = new Stats();
		z.groundLayer = GroundMask;
		z.zBlockLayer = 1 << 11;
		z.zombieType = id == "Zombie_Condor" ? DestructableAICharacter.EnemyType.condor : DestructableAICharacter.EnemyType.common;
		// The condor's sight radius is 9; every other zombie's is 6.
		Character(z, go, "Sight", id == "Zombie_Condor" ? 9 : 6, false);
		bool bird = id == "Zombie_Condor";
		GameObject claw = Obj("Claw", go);
		var w = Add<Weapon>(claw);
		// The condor fires the enemy bullet from a range of 6, while the others use melee at 1.2;
		// all of them fire once per interval of 1.
		w.type = bird ? Weapon.WeaponType.gun : Weapon.WeaponType.melee;
		w.projectile = s.prefabs["EnemyBullet"];
		w.currentAmmoCount = 1000;
		w.myStats.range = bird ? 6 : 1.2f;
		w.myStats.fireInterval = 1;
		z.weapons.Add(w);
		if (bird)
		{
			z.grenade = s.prefabs["Bomb"];
			z.myGrenade = Resources.Load("Weapons/Wep_Grenade_0") as WeaponInfo;
			// Set after Character, so it replaces the (0, 0.5) offset Character gave the collider.
			z.myCollider.offset = Vector2.zero;
		}
		z.itemToDrop.Add(s.prefabs["Coin"]);
		z.numberToDrop = 1;
		// Registered under "Prefab/" plus the id, for example "Prefab/Zombie_Common".
		return Asset("Prefab/" + id, go);
	}

	static GameObject WeaponPrefab(string name, Weapon.WeaponType type, GameObject bullet)
	{
		GameObject go = Obj(name, null, false);
		var w = Add<Weapon>(go);
		w.id = name;
		w.type = type;
		w.projectile = bullet;
		// The sprites load from "Art/" plus the name, for example "Art/Wep_Pistol_0_Arm";
		// Resources.Load returns null when the file is not there.
		w.weapon = Art(name + "_Arm");
		w.weaponHud = Art(name + "_Hud");
		return Asset("Prefab/" + name, go);
	}

	static GameObject Bullet(string name, int team)
	{
		GameObject go = Obj(name, null, false);
		var pr = Add<Projectile>(go);
		// Team 1 is the team the zombies and crates are given; player projectiles use 0.
		pr.team = team;
		pr.col = Add<BoxCollider2D>(go);
		// The 0.3 by 0.1 box is a trigger, so hits come in as trigger contacts, not collisions.
		pr.col.isTrigger = true;
		pr.col.size = new Vector2(0.3f, 0.1f);
		pr.bullet = Obj("Sprite", go);
		pr.impactPart = Part<ParticleSystem>("Impact", go);
		pr.waitTime = 0.2f;
		pr.myStats.blockadeDamage = 4;
		return Asset(null, go);
	}

	static GameObject GrenadePrefab(string name, int team)
	{
		GameObject go = Obj(name, null, false);
		var g = Add<Grenade>(go);
		g.team = team;
		g.myRig = Add<Rigidbody2D>(go);
		g.myCol = Add<CircleCollider2D>(go);
		g.myCol.radius = 0.2f;
		g.grenadeObj = Obj("Sprite", go);
		g.expPart = Part<ParticleSystem>("Explosion", go);
		return Asset(null, go);
	}

	static GameObject Crate<T>(string name, params GameObject[] drops) where T : DestructableContainer
	{
		GameObject go = Obj(name, null, false);
		T c = Add<T>(go);
		c.team = 1;
		c.targetable = true;
		// Every crate has 10 health and drops one item, picked from the given drops.
		c.myStats = new Stats { health = 10, maxHealth = 10 };
		c.myCollider = Add<BoxCollider2D>(go);
		c.myRenderer = Add<SpriteRenderer>(go);
		c.deathParticle = Part<ParticleSystem>("Burst", go);
		c.itemToDrop.AddRange(drops);
		c.numberToDrop = 1;
		return Asset(name.StartsWith("DF_") ? "Prefab/" + name : null, go);
	}

	static GameObject Pickup<T>(string name, string id, int amount) where T : PickUp
	{
		GameObject go = Obj(name, null, false);
		T p = Add<T>(go);
		p.id = id;
		p.amount = amount;
		p.trigger = Add<BoxCollider2D>(go);
		p.trigger.isTrigger = true;
		p.groundCollider = Add<CircleCollider2D>(go);
		p.rigBody = Add<Rigidbody2D>(go);
		// canGroup is filled with a SpriteRenderer here.
		p.canGroup = Add<SpriteRenderer>(go);
		p.overlay = Add<SpriteRenderer>(Obj("Overlay", go));
		p.fadeSpeed = 2;
		return Asset(null, go);
	}

	static GameObject Icon(string name, string id)
	{
		GameObject go = Ui(name, null, false);
		Add<UIMovementItem>(go).id = id;
		Add<Image>(go);
		return Asset(null, go);
	}

	static T Button<T>(string name, GameObject parent, UIManager hud) where T : MovementButton
	{
		T b = Add<T>(Ui(name, parent));
		b.myManager = hud;
		b.image = Add<Image>(b.gameObject);
		// The sprites load as "Art/" plus the name and a suffix, for example "Art/Left_On".
		b.bOn = Art(name + "_On");
		b.bOff = Art(name + "_Off");
		return b;
	}

	/// <summary>An enemy as the spawners place one (stats from its CharacterInfo); awake as an ambush's, or asleep.</summary>
	public static DestructableAICharacter Spawn(string id, Vector3 at, bool awake = true)
	{
		var info = Resources.Load("Zombies/" + id) as CharacterInfo;
		// The CharacterInfo prefab is active, so Instantiate runs its Awake before startActive and
		// the stats are set below.
		var z = (UnityEngine.Object.Instantiate(info.myPrefab, at, Quaternion.identity) as GameObject).GetComponent<DestructableAICharacter>();
		z.startActive = awake;
		z.myStats.SetStats(info.myStats);
		return z;
	}

	/// <summary>A pooled pickup dropped at a point, as enemies and crates drop them.</summary>
	public static PickUp Drop(Stage s, string prefab, int amount, Vector3 at)
	{
		// s.prefabs[prefab] throws for a key BuildPrefabs did not add.
		GameObject go = ObjectPool.instance.GetAnObject(s.prefabs[prefab], 10, at);
		go.SetActive(true);
		PickUp p = go.GetComponent<PickUp>();
		// amount is set after StartUp and replaces the prefab's default, for example a coin's 5.
		p.StartUp(at);
		p.amount = amount;
		return p;
	}

	// ---- plumbing ----

	/// <summary>A scene object; inactive ones wait for their wiring before Awake, as a scene's objects come wired.</summary>
	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		// Deactivated before parenting, so an inactive object never runs Awake under its new
		// parent.
		if (!active) go.SetActive(false);
		// worldPositionStays false keeps the default local position, so a child starts at its
		// parent's origin.
		if (parent) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static GameObject Ui(string name, GameObject parent, bool active = true)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (!active) go.SetActive(false);
		if (parent) go.transform.SetParent(parent.transform, false);
		((RectTransform)go.transform).sizeDelta = new Vector2(800, 480);
		return go;
	}

	static GameObject Panel(string name, GameObject parent)
	{
		// A panel is an inactive object with no components, which the managers switch on when
		// needed.
		return Obj(name, parent, false);
	}

	static Text Label(string name, GameObject parent, string text = "")
	{
		var t = Add<Text>(Ui(name, parent));
		t.text = text;
		return t;
	}

	static T Part<T>(string name, GameObject parent) where T : Component
	{
		return Add<T>(Obj(name, parent));
	}

	static Sprite Art(string name)
	{
		return Resources.Load<Sprite>("Art/" + name);
	}

	/// <summary>A prefab: an asset outside the scene (under path when src loads it) that Instantiate and the pools clone.</summary>
	public static GameObject Asset(string path, GameObject go)
	{
		// With no path the prefab goes to MakeAsset, and with a path to RegisterAsset.
		if (path != null) Host.RegisterAsset(path, go);
		else Host.MakeAsset(go);
		// Prefabs are built inactive and activated only here, after they have become assets.
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// AddComponent, then what the engine's serializer gives every component: serializable class
	/// fields, arrays, lists and curves are never null.
	/// </summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		// Filling starts at depth 0, the component itself.
		Fill(c, 0);
		return c;
	}

	static void Fill(object o, int depth)
	{
		// Only public instance fields are visited; private fields keep whatever the constructor
		// gave them.
		foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			// Fields that are already set, any UnityEngine.Object reference and anything below
			// depth 2 are left alone: the component is depth 0 and nested objects go down to depth
			// 2.
			if (f.GetValue(o) != null || typeof(UnityEngine.Object).IsAssignableFrom(t) || depth > 2) continue;
			object v = null;
			// Arrays get length 0 and are not filled any further.
			if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
			else if (t == typeof(AnimationCurve) || (t.IsClass && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)) v = Activator.CreateInstance(t);
			if (v == null) continue;
			f.SetValue(o, v);
			// New objects are filled in turn, one level deeper.
			if (!t.IsArray) Fill(v, depth + 1);
		}
	}

	/// <summary>A contact as the physics engine would report it, delivered to both sides' scripts.</summary>
	public static void Touch(Component receiver, Collider2D other)
	{
		// Calls OnTriggerEnter2D on every script of the receiver's object with other; no error is
		// raised when none has one.
		receiver.gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
	}

	public static void Hit(Component receiver, Collider2D other)
	{
		// other is wrapped in a Collision2D and passed to OnCollisionEnter2D on the receiver's
		// scripts, which may have no such method.
		receiver.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other), SendMessageOptions.DontRequireReceiver);
	}
}
