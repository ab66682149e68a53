/*
 * xUnit tests that drive the menu and shop components through their button handlers, in a world
 * that MenusScene.Build makes fresh for each test. The profile is set in Build's callback, before
 * the menu objects wake. The tests then check the profile, PlayerPrefs, the texts and active
 * objects, and the scenes loaded. The first group follows each job from its buttons. The Rule_
 * tests fix the numbers those jobs rest on: caps per bag, stage locking, life recharge and
 * refusals. An empty Host.Exceptions at the end means no handler threw along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Menus and shop: each job from its buttons, then the rules they rest on.</summary>
public class MenusTests
{
	static PlayerInfo P { get { return PlayerInfo.instance; } }

	/// <summary>
	/// TryGetValue leaves n at 0 when the id is absent, so an item never held reads as 0.
	/// </summary>
	static int Held(string id)
	{
		int n;
		P.inventory.TryGetValue(id, out n);
		return n;
	}

	[Fact]
	public void MainMenu_PlayOpensTheStageOrTheLivesWarning()
	{
		MenusScene s = MenusScene.Build(p => { p.currentLevel = 1; p.currentStage = 2; });
		Assert.True(s.main.googlePlayOff.activeSelf);
		Assert.False(s.main.googlePlayOn.activeSelf);

		s.main.playerName.text = "Zed";
		s.main.OnChange();
		Assert.Equal("Zed", P.playerName);
		s.main.OnClickAlvavo();
		Assert.Contains("OpenURL: http://studio.example/", Host.Log);

		// With lives left, Play fills the ready menu for the saved level 1 and stage 2 instead of
		// loading a scene.
		s.main.OnClickPlay();
		Assert.True(s.ready.menu.activeSelf);
		Assert.Equal("Level_1_Stage_2", s.ready.sceneToLoad);
		Assert.Equal("Stage 2", s.ready.stageText.text);

		s.ready.OnClickBack();
		// The ready menu is closed first, so the assert after this second Play shows that Play
		// reopened nothing when no lives are left.
		P.lives = 0;
		s.main.OnClickPlay();
		Assert.True(s.main.livesWarning.activeSelf);
		Assert.False(s.ready.menu.activeSelf);
		s.main.ShowCoinWarning();
		Assert.True(s.main.coinWarning.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MainMenu_ReturningFromAStageReopensTheMapAtThatLevel()
	{
		// The flag is set in the callback so that it is already there when the main menu wakes.
		// After the map opens at level 1, the flag is left at -1.
		MenusScene s = MenusScene.Build(p => { p.currentLevel = 1; PlayerPrefs.SetInt("ReturnedFromStage", 1); });
		Assert.True(s.map.mapMenu.activeSelf);
		Assert.True(s.map.stageSelect.activeSelf);
		Assert.Same(s.map.levelNames[1], s.map.levelName.sprite);
		Assert.Equal(-1, PlayerPrefs.GetInt("ReturnedFromStage"));
	}

	[Fact]
	public void Map_AreasStagesAndLevelZero()
	{
		MenusScene s = MenusScene.Build(p => { p.currentLevel = 1; p.currentStage = 3; });
		s.main.OnClickMap();
		Host.Run(1.5f);
		Assert.True(s.map.mapMenu.activeSelf);
		// At level 1, areas 0 and 1 are shown and area 2 is hidden. Only the current level's area
		// shows the position icon.
		Assert.Equal(new[] { true, true, false }, s.map.mapAreas.Select(a => a.gameObject.activeSelf));
		Assert.Equal(new[] { false, true, false }, s.map.mapAreas.Select(a => a.positionIcon.gameObject.activeSelf));

		s.map.OnClickLevel(1);
		Assert.True(s.map.stageSelect.activeSelf);
		// At level 1 stage 3, stages 1 to 3 are open and stages 4 and 5 are locked.
		Assert.Equal(new[] { false, false, false, true, true }, s.map.levelButtons.Select(b => b.lockIcon.activeSelf));

		s.map.levelButtons[4].OnClickSelect();
		Assert.False(s.ready.menu.activeSelf);
		s.map.levelButtons[1].OnClickSelect();
		Assert.True(s.ready.menu.activeSelf);
		Assert.Equal("Level_1_Stage_2", s.ready.sceneToLoad);
		Assert.Equal(new[] { 2, 1 }, new[] { s.ready.stage, s.ready.level });

		// Level 0 has no stage select. Clicking it goes straight through LoadingScene to
		// Level_0_Stage_1, as recorded by the handlers that Build registers.
		s.map.OnClickLevel(0);
		Host.RunUntil(() => s.loaded.Count == 2, 1);
		Assert.Equal(new[] { "LoadingScene", "Level_0_Stage_1" }, s.loaded);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LevelReady_ResupplyBoughtAndStageStarted()
	{
		MenusScene s = MenusScene.Build(p =>
		{
			p.currentLevel = 1; p.currentStage = 2; p.gold = 100;
			p.currentHealth = 63; p.grenades = 1; p.inventory["Ammo_Pistol"] = 10;
		});
		s.main.OnClickPlay();
		// With 100 gold, health at 63 is priced 4 and one grenade is priced 20. There is only one
		// ammo row, because Ammo_Pistol is the only ammo held.
		Assert.Equal(new[] { "4", "20" }, s.ready.resupplyItems.Select(r => r.cost.text));
		UIResupplyItem pistol = Assert.Single(s.ready.ammoItems);
		Assert.Equal("10/60", pistol.amount.text);
		Assert.Equal("12", pistol.cost.text);

		// Filling the last 50 of 60 rounds costs 12, so gold goes from 100 to 88. The money panel
		// shows 88 after the same call.
		pistol.OnClickPurchase();
		Assert.Equal(88, P.gold);
		Assert.Equal(60, Held("Ammo_Pistol"));
		Assert.True(pistol.maxIcon.activeSelf);
		Assert.Equal("88", s.money.gold.text);

		s.ready.resupplyItems[0].OnClickPurchase();
		Assert.Equal(100f, P.currentHealth);
		Assert.Equal("100/100", s.ready.resupplyItems[0].amount.text);

		// Start saves the scene name under SceneToLoad and loads LoadingScene. The LoadingScene
		// object made there then loads the stage.
		s.ready.OnClickStart();
		Host.RunUntil(() => s.loaded.Count == 2, 1);
		Assert.Equal("Level_1_Stage_2", PlayerPrefs.GetString("SceneToLoad"));
		Assert.Equal(new[] { "LoadingScene", "Level_1_Stage_2" }, s.loaded);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Lives_ComeBackAndShowInTheLifePanel()
	{
		// After 1.5 charge periods with 1 life, one life is credited when the panel opens. The
		// timer shows the half period still to run.
		MenusScene s = MenusScene.Build(p => { p.lives = 1; p.lastLifeLost = DateTime.Now.AddSeconds(-1.5 * p.lifeChargetime); });
		s.main.OnClickAddLife();
		Assert.True(s.lifePanel.panel.activeSelf);
		Assert.Equal(2, P.lives);
		Assert.Equal("2", s.lifePanel.lives.text);
		Assert.Equal("15:00", s.lifePanel.timer.text);

		s.main.OnClickNotification();
		var note = Assert.Single(OneSignal.Notifications);
		Assert.Equal(new List<string> { OneSignal.PlayerId }, note["include_player_ids"]);

		// With the panel closed, charged lives are still credited before Play, a stage or a death reads them.
		s.lifePanel.OnClickClose();
		P.lives = 0;
		// 1.2 periods charge one life, so lives go from 0 to 1 before Play checks them and no
		// warning appears.
		P.lastLifeLost = DateTime.Now.AddSeconds(-1.2 * P.lifeChargetime);
		s.main.OnClickPlay();
		Assert.False(s.main.livesWarning.activeSelf);
		Assert.True(s.ready.menu.activeSelf);
		s.ready.OnClickBack();
		P.lives = 0;
		P.lastLifeLost = DateTime.Now.AddSeconds(-1.2 * P.lifeChargetime);
		s.map.OnClickLevel(1);
		s.map.levelButtons[0].OnClickSelect();
		Assert.False(s.map.livesWarning.activeSelf);
		Assert.True(s.ready.menu.activeSelf);
		P.lives = 1;
		// 1 life plus two charged periods, less the one just lost, leaves 2.
		P.lastLifeLost = DateTime.Now.AddSeconds(-2.5 * P.lifeChargetime);
		P.PlayerDied();
		Assert.Equal(2, P.lives);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Settings_SavedShownAndTestButtons()
	{
		MenusScene s = MenusScene.Build();
		s.settings.soundFX.value = 0.25f;
		s.settings.SetSoundFX();
		s.settings.gameMusic.value = 0.5f;
		s.settings.SetMusic();
		s.settings.OnToogleDifficulty(2);
		s.settings.OnToggleHealthBars(0);
		// The slider is moved to 1 without saving, so the 0.25 read after ShowMenu proves the menu
		// reloads the saved value.
		s.settings.soundFX.value = 1;
		s.settings.ShowMenu();
		Assert.True(s.settings.optionsmenu.activeSelf);
		Assert.Equal(new[] { 0.25f, 0.5f }, new[] { s.settings.soundFX.value, s.settings.gameMusic.value });
		Assert.True(s.settings.diffToggles[2].isOn);
		Assert.True(s.settings.hbar[0].isOn);

		// The test buttons give 20 pistol rounds, 300 gold, 500 dake, one fbLife, and level 2
		// stage 10.
		s.settings.AddPistolAmmo();
		s.settings.OnClickAddCoins();
		s.settings.OnClickAddDake();
		s.settings.OnClickFBlife();
		s.settings.OnClickLevels();
		Assert.Equal(20, Held("Ammo_Pistol"));
		Assert.Equal("300", s.money.gold.text);
		Assert.Equal("500", s.money.dake.text);
		Assert.Equal(1, P.fbLife);
		Assert.Equal(new[] { 2, 10 }, new[] { P.currentLevel, P.currentStage });
		// Assert.Throws needs the exact type, so OnClickCrash must throw a plain Exception.
		Assert.Throws<Exception>(() => s.settings.OnClickCrash());

		// Raising the level sets xp to level 2's threshold and max health to level 2's health,
		// then reloads MainMenu.
		s.settings.OnClickIncreaseLevel();
		Assert.Equal(2, P.level);
		Assert.Equal(P.levels[2].amountNeeded, P.xp);
		Assert.Equal(P.levels[2].health, P.maxHealth);
		Assert.True(Host.RunUntil(() => s.loaded.Contains("MainMenu"), 1));
	}

	[Fact]
	public void WeaponShop_UpgradeAndAmmoForSavedCoins()
	{
		// Coins are saved in PlayerPrefs before the menus wake, and the weapon shop reads its
		// balance from there.
		MenusScene s = MenusScene.Build(p => PlayerPrefs.SetInt("Coins", 500));
		s.weapons.OpenShop();
		Assert.Equal("500", s.weapons.coinText.text);
		Assert.False(s.weapons.storeIcons[0].activeSelf);

		// Weapon 0 is at level 0, so the next upgrade is pistols[1], which costs 150 × 2 = 300.
		s.weapons.OnClickWeapon(0);
		Assert.Same(s.weapons.pistols[1].GetComponent<Weapon>().myStats, s.weapons.currentSelectedWeapon);
		Assert.Equal("300", s.weapons.cost.text);
		// 500 − 300 leaves 200 coins. The level is saved as 1, and the next upgrade, pistols[2],
		// costs 150 × 3 = 450.
		s.weapons.OnClickBuy();
		Assert.Equal(1, PlayerPrefs.GetInt("Weapon_0_Level"));
		Assert.Equal("200", s.weapons.coinText.text);
		Assert.Equal("450", s.weapons.cost.text);

		s.weapons.OnClickToggleShop();
		Assert.True(s.weapons.ammoInfoPanel.activeSelf);
		// In ammo mode, Buy adds the gun's 30 rounds under "Ammo_" + "Ammo_Gun" and takes its
		// ammoCost: 200 − 40 = 160.
		s.weapons.OnClickBuy();
		Assert.Equal(30, PlayerPrefs.GetInt("Ammo_Ammo_Gun"));
		Assert.Equal("Current Ammo: 30", s.weapons.ammoCount.text);
		Assert.Equal(160, PlayerPrefs.GetInt("Coins"));

		// The first Back leaves ammo selection and closes the panel. Only the second Back closes
		// the shop.
		s.weapons.OnClickBackShop();
		Assert.False(s.weapons.panel.activeSelf);
		Assert.False(s.weapons.onAmmoSelection);
		s.weapons.OnClickBackShop();
		Assert.False(s.weapons.shopPanel.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void DakeShop_CoinsBoostPartsAndTooDear()
	{
		// The dake shop opens on the first list's three items, with Coins selected.
		MenusScene s = MenusScene.Build(p => p.dake = 100);
		s.weapons.OnClickBuyDake();
		Assert.True(s.dakeShop.menu.activeSelf);
		Assert.Equal(3, s.shop.currentitems.Count);
		Assert.Equal("Coins", s.shop.item.itemType.text);

		s.shop.OnClickPurchaseItem();
		Assert.Equal(new[] { 90, 250 }, new[] { P.dake, P.gold });

		// Day Boost costs 50 of the 90 dake left, leaving 40, and sets a buff ending about 24
		// hours ahead.
		s.shop.currentitems[1].GetComponent<UIPurchaseSelection>().OnClickSelect();
		s.shop.OnClickPurchaseItem();
		Assert.Equal(40, P.dake);
		Assert.True(P.HasBuff());
		Assert.InRange((P.buffEnds - DateTime.Now).TotalHours, 23.9, 24);

		// Parts cost 20 dake, leaving 20, and give 3 Token_Pistol. The salvage menu appears about
		// a second later.
		s.shop.SelectedNewItem(2);
		s.shop.OnClickPurchaseItem();
		Assert.Equal(20, P.dake);
		Assert.Equal(3, Held("Token_Pistol"));
		Host.Run(1.1f);
		Assert.True(s.salvage.menuItem.activeSelf);

		// Day Boost at 50 is more than the 20 dake held, so it is refused and the main menu's dake
		// warning shows.
		s.shop.SelectedNewItem(1);
		s.shop.OnClickPurchaseItem();
		Assert.Equal(20, P.dake);
		Assert.True(s.main.dakeWarning.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void InAppPurchase_RefusedUnpaidGrantedWhenPaid()
	{
		MenusScene s = MenusScene.Build();
		// Category 1 holds dake_500. Its key is not "none", so its currency is USD and the
		// purchase goes through the store. The unpaid purchase is declined and the 200 dake stay.
		s.shop.OnClickSelectCatagory(1);
		s.shop.OnClickPurchaseItem();
		Assert.Equal(200, P.dake);
		Assert.Equal(new[] { "dake_500" }, StandInStore.Declined);

		// Once paid, the same click completes the purchase: 200 + 500 = 700.
		StandInStore.Pay("dake_500");
		s.shop.OnClickPurchaseItem();
		Assert.Equal(700, P.dake);
		Assert.Equal("700", s.money.dake.text);
		Assert.Equal(new[] { "dake_500" }, StandInStore.Completed);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AmmoMenu_PackAndMaxBoughtWithGold()
	{
		MenusScene s = MenusScene.Build(p => { p.gold = 100; p.inventory["Ammo_Pistol"] = 30; p.inventory["Wep_Shotgun_0"] = 1; });
		// A shotgun pack that fills the whole capacity: no pack button, the max priced.
		(Resources.Load("Weapons/Wep_Shotgun_0") as WeaponInfo).myStats.ammoCount = 24;
		s.ammo.SetUP();
		// There is one row for each ammo type in use: row 0 is the pistol, row 1 the shotgun.
		Assert.Equal(2, s.ammo.objects.Count);
		UIAmmoAmount shotgun = s.ammo.objects[1].GetComponent<UIAmmoAmount>();
		// A 24-round pack would fill the empty 0/24 shotgun, so only the max button is offered.
		Assert.False(shotgun.packBuy.activeSelf);
		Assert.Equal("10", shotgun.maxCost.text);
		Assert.Equal("0/24", shotgun.currentAmmo.text);
		UIAmmoAmount pistol = s.ammo.objects[0].GetComponent<UIAmmoAmount>();
		Assert.Equal("30/60", pistol.currentAmmo.text);
		Assert.Equal("ADD (+20)", pistol.addAmount.text);
		Assert.True(pistol.packBuy.activeSelf);
		Assert.Equal("7", pistol.maxCost.text);

		// The pack costs 5 (100 → 95) and brings the pistol to 50/60. A further 20 would pass the
		// cap, so the pack button hides.
		pistol.OnClickBuyPack();
		Assert.Equal(95, P.gold);
		pistol = s.ammo.objects[0].GetComponent<UIAmmoAmount>();
		Assert.Equal("50/60", pistol.currentAmmo.text);
		Assert.False(pistol.packBuy.activeSelf);

		// The last 10 rounds cost 2 (95 → 93), and the max button hides once the pistol is full.
		pistol.OnClickBuyMax();
		Assert.Equal(93, P.gold);
		Assert.Equal(60, Held("Ammo_Pistol"));
		Assert.False(s.ammo.objects[0].GetComponent<UIAmmoAmount>().maxBuy.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BagMenu_BuyingSwapsTheBag()
	{
		MenusScene s = MenusScene.Build(p => { p.level = 3; p.gold = 600; });
		s.bag.SetUp();
		Assert.Equal("Satchel", s.bag.curBagUI.textBagName.text);
		Assert.Equal("Backpack", s.bag.nextBagUI.textBagName.text);
		Assert.Equal("500", s.bag.cost.text);
		Assert.True(s.bag.buy.activeSelf);

		// Bag_1 is replaced by Bag_2, which becomes the equipped bag: 600 − 500 = 100 gold. The
		// buy button is then hidden.
		s.bag.OnClickBuy();
		Assert.Equal(100, P.gold);
		Assert.Equal(new[] { 0, 1 }, new[] { Held("Bag_1"), Held("Bag_2") });
		Assert.Equal("Bag_2", P.myBag.bagID);
		Assert.Equal("Backpack", s.bag.curBagUI.textBagName.text);
		Assert.False(s.bag.buy.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Grenade_BoughtUpToTheBagsCapacity()
	{
		MenusScene s = MenusScene.Build(p => { p.gold = 250; p.grenades = 1; });
		s.grenade.SetUp();
		Assert.Equal("1/3", s.grenade.currentCount.text);
		// Two buys take the grenades from 1 to the cap of 3 and the gold from 250 to 50, so each
		// grenade costs 100.
		s.grenade.OnClickBuy();
		s.grenade.OnClickBuy();
		Assert.Equal(new[] { 3, 50 }, new[] { P.grenades, P.gold });
		Assert.Equal("3/3", s.grenade.currentCount.text);
		Assert.True(s.grenade.max.activeSelf);
		Assert.False(s.grenade.buyObj.activeSelf);
	}

	[Fact]
	public void Boost_CountsDownAndDoublesXPOrbs()
	{
		MenusScene s = MenusScene.Build(p => p.buffEnds = DateTime.Now.AddHours(2));
		MenusScene.Wired<ObjectPool>("ObjectPool");
		XPManager xp = MenusScene.Wired<XPManager>("XPManager", m =>
		{
			m.xpItem = MenusScene.Prefab<PickUpXP>("XP").gameObject;
			PickUpXP boosted = MenusScene.Prefab<PickUpXP>("XPBoosted");
			boosted.boosted = true;
			m.xpBoosted = boosted.gameObject;
		});
		// The buff ends 2 hours ahead, so after three ticks the icon shows just under two hours.
		Host.Tick(3);
		Assert.True(s.boost.icon.activeSelf);
		Assert.Equal("01:59:59", s.boost.buffText.text);

		xp.AddXPItem(10, 2, Vector3.zero);
		PickUpXP[] orbs = UnityEngine.Object.FindObjectsOfType<PickUpXP>();
		// With the buff, 10 XP in 2 orbs gives 8 orbs in all, 4 of them boosted, with amounts
		// summing to 20.
		Assert.Equal(new[] { 8, 4, 20 }, new[] { orbs.Length, orbs.Count(o => o.boosted), orbs.Sum(o => o.amount) });

		P.buffEnds = DateTime.Now.AddSeconds(-1);
		// The old orbs are hidden so that the count below sees only orbs from the second call,
		// made after the buff ended.
		foreach (PickUpXP o in orbs) o.gameObject.SetActive(false);
		xp.AddXPItem(10, 2, Vector3.zero);
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<PickUpXP>().Length);
		Host.Tick(3);
		Assert.False(s.boost.icon.activeSelf);
	}

	// Rules the jobs rest on.

	[Fact]
	public void Rule_RefillPricesAndCapsScaleWithTheBag()
	{
		MenusScene s = MenusScene.Build(p =>
		{
			// Bag_2 is equipped before the menus wake, so every cap below is Bag_2's.
			p.inventory.Remove("Bag_1"); p.inventory["Bag_2"] = 1; p.SetBag();
			p.grenades = 2; p.inventory["Ammo_Pistol"] = 30;
		});
		s.main.OnClickPlay();
		// Bag_2 holds 5 grenades and 90 rounds. Refilling 3 grenades costs 30, and 60 rounds cost
		// 15.
		Assert.Equal("2/5", s.ready.resupplyItems[1].amount.text);
		Assert.Equal("30", s.ready.resupplyItems[1].cost.text);
		Assert.Equal("30/90", s.ready.ammoItems[0].amount.text);
		Assert.Equal("15", s.ready.ammoItems[0].cost.text);

		s.ammo.SetUP();
		UIAmmoAmount row = s.ammo.objects[0].GetComponent<UIAmmoAmount>();
		// The ammo menu's max row agrees with the ready menu: +60 rounds for 15.
		Assert.Equal("MAX (+60)", row.maxAmmo.text);
		Assert.Equal("15", row.maxCost.text);
	}

	[Fact]
	public void Rule_StageButtons_PassedLevelUnlockedAndLostStagesRelock()
	{
		MenusScene s = MenusScene.Build(p => { p.currentLevel = 2; p.currentStage = 1; });
		s.map.OnClickLevel(1);
		// At level 2, level 1 is passed, so all five of its stages are open.
		Assert.All(s.map.levelButtons, b => Assert.False(b.lockIcon.activeSelf));

		P.currentLevel = 1; P.currentStage = 4; P.lives = 1;
		P.PlayerDied();
		// Losing the last life at stage 4 steps back to stage 3 and leaves 3 lives.
		Assert.Equal(new[] { 3, 3 }, new[] { P.currentStage, P.lives });
		s.map.OnClickLevel(1);
		// The map shows the animComver cover for the relocked stage and clears NeedsAnimation. The
		// cover hides after about a second.
		Assert.True(s.map.animComver.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("NeedsAnimation"));
		Assert.Equal(new[] { false, false, false, true, true }, s.map.levelButtons.Select(b => b.lockIcon.activeSelf));
		Host.Run(1.1f);
		Assert.False(s.map.animComver.activeSelf);

		P.lives = 0;
		// An open stage with no lives shows the map's lives warning instead of the ready menu.
		s.map.levelButtons[0].OnClickSelect();
		Assert.True(s.map.livesWarning.activeSelf);
		Assert.False(s.ready.menu.activeSelf);
	}

	[Fact]
	public void Rule_LivesComeBackEachChargePeriodUpToThree()
	{
		PlayerInfo p = MenusScene.Boot();
		float charge = p.lifeChargetime;
		p.lives = 1;
		p.lastLifeLost = DateTime.Now.AddSeconds(-charge / 2);
		// CheckLives returns the seconds until the next life, allowing 5 seconds of slack. Half a
		// period gives no life and leaves half to run.
		Assert.InRange(p.CheckLives(), charge / 2 - 5, charge / 2);
		Assert.Equal(1, p.lives);

		p.lastLifeLost = DateTime.Now.AddSeconds(-charge);
		Assert.InRange(p.CheckLives(), charge - 5, charge);
		Assert.Equal(2, p.lives);

		p.lives = 0;
		// 2.5 periods from 0 lives give 2 lives, with half a period still to go.
		p.lastLifeLost = DateTime.Now.AddSeconds(-2.5 * charge);
		Assert.InRange(p.CheckLives(), charge / 2 - 5, charge / 2);
		Assert.Equal(2, p.lives);

		p.lastLifeLost = DateTime.Now.AddSeconds(-10 * charge);
		// Ten periods reach the cap of 3, and 0 seconds are returned.
		Assert.Equal(0, p.CheckLives());
		Assert.Equal(3, p.lives);
	}

	[Fact]
	public void Rule_PurchasesRefusedForWantOfGoldOrLevel()
	{
		MenusScene s = MenusScene.Build(p => { p.gold = 3; p.currentHealth = 50; p.level = 2; });
		s.main.OnClickPlay();
		// 3 gold is too little for the health refill or a grenade, so health, gold and grenades
		// stay as they were.
		s.ready.resupplyItems[0].OnClickPurchase();
		Assert.Equal(50f, P.currentHealth);
		s.grenade.SetUp();
		s.grenade.OnClickBuy();
		Assert.Equal(new[] { 3, 0 }, new[] { P.gold, P.grenades });

		s.bag.SetUp();
		// At level 2 the bag is refused for level (lowLevel). At level 3 with 3 gold it is refused
		// for gold (notEnough).
		Assert.True(s.bag.lowLevel.activeSelf);
		Assert.False(s.bag.buy.activeSelf);
		P.level = 3;
		s.bag.SetUp();
		Assert.True(s.bag.notEnough.activeSelf);
		Assert.False(s.bag.buy.activeSelf);

		P.inventory["Token_Pistol"] = 2; P.gold = 600; P.level = 1;
		// With 2 tokens and 600 gold, the weapon button stays hidden at level 1 and shows at level
		// 2, along with the store icon.
		s.weapons.CheckWeapons();
		Assert.False(s.weapons.weaponButtons[0].activeSelf);
		P.level = 2;
		s.weapons.CheckWeapons();
		Assert.True(s.weapons.weaponButtons[0].activeSelf);
		Assert.True(s.weapons.storeIcons[0].activeSelf);
	}
}
