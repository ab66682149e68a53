/*
 * Plays the second half of a stage against the StageEnd fixture: checkpoints and reload, spawn and
 * tutorial triggers, pause and leaving, the exit with its salvage screen, death with the last-life
 * ad, reward ads, and unit, menu and music sound. Play builds a fresh world with the profile on
 * level 1 stage 2 and the last life lost now, applies the test's own change, and ticks once so
 * every component starts. Tests then touch triggers, call click handlers and advance simulated
 * time with Host.Run or RunUntil before asserting. The Rule_ facts pin the life, stage-progress
 * and sound rules, and every fact ends with NoErrors.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static StageScene;
using Object = UnityEngine.Object;

/// <summary>Playing a stage, its second half: checkpoints to stage ends, and the rules of lives and stage ends.</summary>
public class StageEndTests
{
	/// <summary>Level 1 stage 2 being played as the furthest stage, started.</summary>
	static StageEnd Play(Action<PlayerInfo> profile = null, string scene = "Level_1_Stage_2")
	{
		World.Fresh();
		var e = StageEnd.Build(scene, p =>
		{
			p.currentLevel = 1;
			p.currentStage = 2;
			p.lastLifeLost = DateTime.Now;
			// The test's change runs after the defaults, so it can override them.
			if (profile != null) profile(p);
		});
		Host.Tick();
		return e;
	}

	static CanvasFade Fade(string name, float alpha)
	{
		var f = Add<CanvasFade>(Obj(name));
		f.myGroup = Add<CanvasGroup>(f.gameObject);
		f.myGroup.alpha = alpha;
		return f;
	}

	static void NoErrors()
	{
		// Only thrown exceptions are checked here, not error lines in the log.
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CheckpointSavesAndRReloads_DamageLowersHudAndProfile_HealthPackRefills()
	{
		var e = Play();
		var pc = e.s.player;
		float max = pc.myStats.maxHealth, full = PlayerInfo.instance.currentHealth;
		var cp = Add<CheckPointTrigger>(Obj("CheckPoint"));
		cp.effect = Obj("Reached", cp.gameObject, false);
		cp.icon = Obj("Marker", cp.gameObject);
		pc.transform.position = new Vector3(12, 0.5f, 0);
		// Touching the checkpoint at x 12 shows its effect and hides its marker.
		Touch(cp, pc.myCollider);
		Assert.True(cp.effect.activeSelf);
		Assert.False(cp.icon.activeSelf);

		e.Shoot(30);
		Assert.Equal(full - 30, PlayerInfo.instance.currentHealth);
		// The HUD bar shows health over max health, here (full - 30) / max.
		Assert.Equal((full - 30) / max, e.s.hud.healthBar.fillAmount, 3);

		pc.transform.position = new Vector3(20, 0.5f, 0);
		Host.PressKey(KeyCode.R);
		Host.Tick();
		Host.ReleaseKey(KeyCode.R);
		// One frame of R from x 20 sends the player back to the checkpoint at 12 and restores the
		// health saved there.
		Assert.Equal(12, pc.transform.position.x, 1);
		Assert.Equal(full / max, e.s.hud.healthBar.fillAmount, 3);
		Assert.Equal(full, PlayerInfo.instance.currentHealth);

		e.Shoot(50);
		Touch(Drop(e.s, "HealthPack", 1, pc.transform.position), pc.myCollider);
		// The picked-up pack is counted over time, so the test waits up to five seconds for the
		// HUD to show it.
		Assert.True(Host.RunUntil(() => e.s.hud.healthPacks.text == "1", 5));
		pc.TakeHealthPack();
		// Using the pack refills to max health and uses it up.
		Assert.Equal(1f, e.s.hud.healthBar.fillAmount);
		Assert.Equal(max, PlayerInfo.instance.currentHealth);
		Assert.Equal("0", e.s.hud.healthPacks.text);
		NoErrors();
	}

	[Fact]
	public void SpawnTriggerAndTutorialBoards()
	{
		var e = Play();
		var pc = e.s.player;
		// Inactive while its two spawn points at x 15 and 16 are added.
		GameObject spawn = Obj("SpawnTrigger", null, false);
		var ts = Add<TriggerSpawn>(spawn);
		for (int i = 0; i < 2; i++)
		{
			Transform p = Obj("Point" + i, spawn).transform;
			p.position = new Vector3(15 + i, 0.5f, 0);
			ts.spawnPoints.Add(p);
		}
		spawn.SetActive(true);
		Host.Tick();
		// The trigger loads one character info per zombie id of the level.
		Assert.Equal(GameManager.instance.levelInfo.zombieIds.Count, ts.characterInfos.Count);
		int before = Object.FindObjectsOfType<DestructableAICharacter>().Length;
		var other = Add<BoxCollider2D>(Obj("Zombie"));
		other.tag = "Enemy";
		// An Enemy-tagged collider does not set off the trigger; the player does.
		Touch(ts, other);
		Assert.Equal(before, Object.FindObjectsOfType<DestructableAICharacter>().Length);
		Touch(ts, pc.myCollider);
		var all = Object.FindObjectsOfType<DestructableAICharacter>();
		// One zombie per spawn point, and the one at x 16 has real stats.
		Assert.Equal(before + 2, all.Length);
		Assert.Contains(all, z => z.transform.position.x == 16 && z.myStats.maxHealth > 0);

		var tm = Add<TutorialManager>(Obj("Tutorial"));
		tm.message = Fade("Message", 0);
		tm.bg = Fade("Shade", 0);
		tm.playerUI = Fade("PlayerUI", 1);
		tm.tutorialImage = Add<Image>(Obj("Picture"));
		for (int i = 0; i < 2; i++)
		{
			tm.tutorialImages.Add(new Sprite());
			tm.tutorialBoard.Add(Obj("Board" + i, null, false));
		}
		Touch(Add<TutorialTrigger>(Obj("TutorialTrigger")), pc.myCollider);
		// The tutorial trigger freezes the player and shows the first image.
		Assert.True(pc.freeze);
		Assert.Same(tm.tutorialImages[0], tm.tutorialImage.sprite);
		// After a second the message has faded in and the player UI out.
		Host.Run(1);
		Assert.Equal(1, tm.message.myGroup.alpha);
		Assert.Equal(0, tm.playerUI.myGroup.alpha);
		tm.OnClickStart();
		Host.Run(1.5f);
		Assert.False(pc.freeze);
		// Starting unfreezes the player, shows only the first board and swaps the fades back.
		Assert.True(tm.tutorialBoard[0].activeSelf);
		Assert.False(tm.tutorialBoard[1].activeSelf);
		Assert.Equal(0, tm.message.myGroup.alpha);
		Assert.Equal(1, tm.playerUI.myGroup.alpha);
		NoErrors();
	}

	[Fact]
	public void ShotgunTutorialThenWeaponSwitchTutorialOnce()
	{
		var e = Play();
		// Tutorial_Shotgun 1 marks the tutorial as due; completing it sets 2.
		PlayerPrefs.SetInt("Tutorial_Shotgun", 1);
		GameObject t = Obj("ShotgunTutorial", null, false);
		var sg = Add<TutorialShotGun>(t);
		sg.tutorialPanel = Obj("Panel", t, false);
		for (int i = 0; i < 2; i++)
		{
			sg.buttons.Add(Obj("Button" + i, t, false));
			sg.panels.Add(Obj("Step" + i, t, false));
		}
		t.SetActive(true);
		Assert.True(sg.tutorialPanel.activeSelf && sg.buttons[0].activeSelf && sg.panels[0].activeSelf);
		// Advance hides the current step and shows the next button and panel.
		sg.Advance();
		Assert.False(sg.panels[0].activeSelf);
		Assert.True(sg.buttons[1].activeSelf && sg.panels[1].activeSelf);
		sg.CompleteTutorial();
		Assert.False(sg.tutorialPanel.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("Tutorial_Shotgun"));

		GameObject w = Obj("SwitchTutorial", null, false);
		var sw = Add<TutorialSwithWeapon>(w);
		sw.tutorialPopup = Obj("Popup", w, false);
		sw.switchIcon = Add<ScalePulse>(Obj("SwitchIcon", w));
		w.SetActive(true);
		Host.Tick();
		Assert.True(sw.tutorialPopup.activeSelf && sw.switchIcon.canScale);
		Assert.True(e.s.game.paused);
		// The switch tutorial pauses the game and sets NeedsSwitchTutorial to 2.
		Assert.Equal(2, PlayerPrefs.GetInt("NeedsSwitchTutorial"));
		sw.OnClickDone();
		Assert.False(sw.tutorialPopup.activeSelf || sw.switchIcon.canScale);
		Assert.False(e.s.game.paused);
		NoErrors();
	}

	[Fact]
	public void PauseStopsAndResumesEverything_LeavingWarnsAndCostsALifeAfterDamage()
	{
		var e = Play();
		// Far enough that the zombie does not reach the player during the test.
		var z = Spawn("Zombie_Common", new Vector3(60, 0.5f, 0));
		GameObject shot = ObjectPool.instance.GetAnObject(e.s.prefabs["Bullet"], 3, new Vector3(2, 1, 0), Quaternion.identity);
		shot.SetActive(true);
		var pr = shot.GetComponent<Projectile>();
		pr.myStats.speed = 10;
		pr.myStats.range = 100;
		pr.Fired();
		Host.Tick();
		// Velocities are set just before pausing so the assert after resuming shows they were
		// restored.
		z.rigidBody.velocity = new Vector2(-2, 0);
		e.s.player.rigidBody.velocity = new Vector2(0, 3);
		e.s.game.TogglePause();
		Assert.True(e.s.game.pauseMenu.activeSelf && e.s.game.backGround.activeSelf);
		float x = shot.transform.position.x;
		Host.Run(0.5f);
		// While paused the bullet does not move, and the zombie is frozen and kinematic with zero
		// velocity.
		Assert.Equal(x, shot.transform.position.x);
		Assert.True(z.freeze && e.s.player.freeze && z.rigidBody.isKinematic);
		Assert.Equal(Vector2.zero, z.rigidBody.velocity);
		e.s.game.TogglePause();
		Assert.False(e.s.game.pauseMenu.activeSelf);
		Assert.Equal(-2, z.rigidBody.velocity.x);
		Assert.Equal(3, e.s.player.rigidBody.velocity.y);
		Assert.False(z.freeze || e.s.player.freeze || z.rigidBody.isKinematic);
		Host.Tick(2);
		// After resuming the bullet moves on.
		Assert.True(shot.transform.position.x > x);

		var hud = e.s.hud;
		e.s.game.OnClickPauseMainMenu();
		// Leaving without damage taken shows the no-damage warning.
		Assert.True(hud.mainMenuWarning.activeSelf && hud.noDamageWarning.activeSelf);
		Assert.False(hud.damageWarning.activeSelf);
		e.s.game.OnClickNoMainMenu();
		Assert.False(hud.mainMenuWarning.activeSelf);
		e.Shoot(10);
		e.s.game.OnClickPauseMainMenu();
		// After 10 damage the damage warning shows instead; confirming costs a life and loads
		// MainMenu.
		Assert.True(hud.damageWarning.activeSelf);
		Assert.False(hud.noDamageWarning.activeSelf);
		e.s.game.OnclickMainMenuLooseLife();
		Assert.Equal(2, PlayerInfo.instance.lives);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		NoErrors();
	}

	[Fact]
	public void ExitEndsStage_CountsMission_AdvancesProgress_SalvageScreen_NextToMap()
	{
		var e = Play();
		// 150 XP is gained and the level-up popup dismissed before the exit, so the salvage screen
		// replays the crossing.
		PlayerInfo.instance.AddXP(150);
		e.s.levelUp.OnClickOK();
		Touch(Add<TriggerExit>(Obj("Exit")), e.s.player.myCollider);
		Assert.True(e.s.hud.gameOver);
		Assert.Equal(1, PlayerInfo.instance.currentLevel);
		// Ending the furthest stage moves progress from stage 2 to 3, counts one mission on the
		// leaderboard and achievement, and queues stageComplete.
		Assert.Equal(3, PlayerInfo.instance.currentStage);
		Assert.Equal(1, LeaderboardManager.instance.leaderboards.First(b => b.myType == LeaderBoardInfo.LeaderboardType.missions).currentAmount);
		Assert.Equal(1, AchivementManager.instance.achivements.First(a => a.ID == "BATTLE TESTED").curAmount);
		Assert.Contains(AnalyticsManager.instance.toSend, a => a.id == "stageComplete");

		// The XP bar runs from the stage's start and halts at the level crossed until OK.
		Assert.True(Host.RunUntil(() => e.s.levelUp.panel.activeSelf, 6));
		Assert.Equal("2", e.s.levelUp.level.text);
		Assert.Equal("+150", e.end.xpGained.text);
		// While the level-up panel is open the bar waits short of the final value.
		Host.Run(2);
		Assert.NotEqual("50/200", e.end.xpAmount.text);
		e.s.levelUp.OnClickOK();
		Host.Run(4);
		Assert.Equal("50/200", e.end.xpAmount.text);
		// 150 XP from the stage's start ends 50 into level 2's 200, so the label reads 50/200 and
		// the slider 50 / 200 = 0.25.
		Assert.Equal(0.25f, e.end.xpSlider.value, 3);
		// The tokens wait for the crate.
		Assert.Empty(e.end.items);
		Assert.False(e.end.nextButyton.activeSelf);
		e.end.OnClickBox();
		Assert.True(Host.RunUntil(() => e.end.nextButyton.activeSelf, 3));
		Assert.NotEmpty(e.end.items);
		// One row per earned token, and each count was added to the inventory.
		Assert.Equal(e.end.tokensEarned.Count, e.end.items.Count);
		foreach (var t in e.end.tokensEarned)
			Assert.Equal(t.Value, PlayerInfo.instance.inventory[t.Key.id]);

		Host.RegisterScene("LoadingScene", () => Add<LoadingScene>(Obj("Loader")));
		e.s.game.OnClickNext();
		Host.Tick(2);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.Equal(1, PlayerPrefs.GetInt("ReturnedFromStage"));
		NoErrors();
	}

	[Fact]
	public void LastLifeOffersAnAd_WatchingRestoresTheLives()
	{
		var e = Play(p => p.lives = 1);
		e.Shoot(1000);
		Assert.True(e.s.player.isDead);
		Assert.True(e.s.game.adRequestDeathMenu.activeSelf);
		// With one life a lethal shot kills the player, offers the ad and sets NeedsDeath.
		Assert.Equal(1, PlayerPrefs.GetInt("NeedsDeath"));
		e.s.game.OnClickViewAd();
		Assert.True(Host.RunUntil(() => e.s.game.adComplete.activeSelf, 6));
		// Watching the ad gives back three lives, keeps the stage and clears NeedsDeath; exactly
		// one ad was shown.
		Assert.Equal(3, PlayerInfo.instance.lives);
		Assert.Equal(2, PlayerInfo.instance.currentStage);
		Assert.Equal(0, PlayerPrefs.GetInt("NeedsDeath"));
		Assert.Single(Advertisement.Shown);
		NoErrors();
	}

	[Fact]
	public void DeathMenu_ThenRespawnReplaysTheStage()
	{
		var e = Play(p => p.lives = 3);
		e.Shoot(1000);
		Assert.False(e.s.game.adRequestDeathMenu.activeSelf);
		// With three lives no ad is offered and one life is lost.
		Assert.Equal(2, PlayerInfo.instance.lives);
		Assert.True(Host.RunUntil(() => e.death.deathMenu.activeSelf, 3));
		Assert.True(e.death.zombiefied.activeSelf && e.death.fbButton.activeSelf);
		Assert.True(Host.RunUntil(() => !e.music.fading, 3));
		// Once the fade ends the death track plays.
		Assert.Equal("music_Level_Dead", e.music.audioSource.clip.name);
		e.s.game.OnClickReSpawn();
		Assert.True(e.ready.menu.activeSelf);
		Assert.Equal("Level_1_Stage_2", e.ready.sceneToLoad);
		// Respawn opens the ready menu for the same scene with one ammo row.
		Assert.Single(e.ready.ammoItems);
		NoErrors();
	}

	[Fact]
	public void TransmissionIcon_WatchingDropsTheRewardsNearThePlayerInAnAdCrate()
	{
		var e = Play();
		Assert.True(Host.RunUntil(() => e.ads.adRequestIcon.activeSelf, 100));
		Assert.Equal(2, e.ads.winners.Count);
		// Two prizes are drawn, and index 3, the ammo prize worth 30, is among them.
		Assert.Contains(3, e.ads.winners);
		Assert.Equal(2, e.ads.listTransform.childCount);
		Assert.Equal(30, e.ads.items[3].amount);
		e.ads.OnClickRequest();
		// Opening the request menu freezes the player.
		Assert.True(e.ads.adRequestMenu.activeSelf && e.s.player.freeze);
		e.ads.OnClickWatch();
		DestructibleAdContainer crate = null;
		Assert.True(Host.RunUntil(() => (crate = Object.FindObjectOfType<DestructibleAdContainer>()) != null, 8));
		Vector3 p = e.s.player.transform.position;
		Assert.Equal(p.x, crate.transform.position.x, 2);
		// The crate appears at the player's x and 0.25 above the player, holding the drawn prizes
		// in order.
		Assert.Equal(p.y + 0.25f, crate.transform.position.y, 2);
		Assert.Equal(e.ads.winners.Select(i => e.ads.items[i]), crate.rewards);
		Assert.True(e.ads.adSuccessMenu.activeSelf);
		e.ads.OnClickClose();
		Assert.False(e.s.player.freeze);
		NoErrors();

		// Full ammo: no ammo prize, one drawn prize.
		e = Play(pi => pi.inventory["Ammo_Pistol"] = 60);
		Assert.True(Host.RunUntil(() => e.ads.adRequestIcon.activeSelf, 100));
		Assert.NotEqual(3, Assert.Single(e.ads.winners));
		NoErrors();
	}

	[Fact]
	public void UnitSoundsByChanceAndChannel_MenuSoundsById_MusicFollowsTheSceneAndFades()
	{
		var e = Play();
		var sm = e.s.player.soundManager;
		sm.source_Steps = Add<AudioSource>(Obj("Steps"));
		sm.step = new UnitSoundEffect { effect = new[] { StageEnd.Clip("step") }, volume = 0.5f, chance = 10, limit = 1 };
		var feet = Add<FootStepManager>(Obj("Feet"));
		feet.soundManager = sm;
		feet.FootStep();
		feet.FootStep();
		// Two steps in a row play one clip; the second is held back.
		Assert.Single(sm.source_Steps.playedClips);
		Assert.Equal(1f, sm.source_Steps.volume, 3);
		Host.Run(0.6f);
		// After 0.6 seconds the step plays again.
		feet.FootStep();
		Assert.Equal(2, sm.source_Steps.playedClips.Count);
		sm.step.limit = 100;
		sm.step.chance = 0;
		for (int i = 0; i < 20; i++) feet.FootStep();
		// Chance 0 plays nothing even with limit 100.
		Assert.Equal(2, sm.source_Steps.playedClips.Count);
		sm.step.chance = 5;
		for (int i = 0; i < 20; i++) feet.FootStep();
		// Chance 5 plays some of the 20 steps; the wide range allows for the randomness.
		Assert.InRange(sm.source_Steps.playedClips.Count, 5, 19);

		Add<ButtonSound>(Obj("Button")).OnClickSound();
		e.menuSound.PlaySound("no_such_sound");
		// A button plays ui_button, and an unknown id plays nothing.
		Assert.Equal(new[] { "ui_button" }, e.menuSound.mySource.playedClips.Select(c => c.name));

		AudioSource music = e.music.audioSource;
		Assert.Equal("music_Level_1_Stage_2", music.clip.name);
		Assert.True(music.isPlaying);
		PlayerPrefs.SetFloat("Music", 0.5f);
		Host.Tick();
		// The Music pref 0.5 times the track's 0.8 gives volume 0.4 after a frame.
		Assert.Equal(0.4f, music.volume, 3);
		SceneManager.LoadScene("MainMenu");
		Host.Run(0.2f);
		// Loading MainMenu first fades the stage track down without switching it.
		Assert.True(e.music.fading && music.volume < 0.4f);
		Assert.Equal("music_Level_1_Stage_2", music.clip.name);
		Assert.True(Host.RunUntil(() => !e.music.fading, 2));
		Assert.Equal("music_MainMenu", music.clip.name);
		// When the fade ends the main menu track plays at 0.4 again.
		Assert.Equal(0.4f, music.volume, 3);
		NoErrors();
	}

	// ---- rules the jobs rest on ----

	[Fact]
	public void Rule_DecliningTheLastLifeAd_LosesAllLives_StageStepsBack_RespawnGoesToMenu()
	{
		var e = Play(p => p.lives = 1);
		e.Shoot(1000);
		e.s.game.OnClickNoVideo();
		Assert.Equal(3, PlayerInfo.instance.lives);
		Assert.Equal(1, PlayerInfo.instance.currentStage);
		// Declining the ad resets lives to 3, steps the stage back from 2 to 1 and keeps 2 in
		// OldStage.
		Assert.Equal(2, PlayerPrefs.GetInt("OldStage"));
		Assert.Equal(1, PlayerPrefs.GetInt("NeedsAnimation"));
		// NeedsAnimation is set and NeedsDeath cleared.
		Assert.Equal(0, PlayerPrefs.GetInt("NeedsDeath"));
		Assert.True(Host.RunUntil(() => e.death.deathMenu.activeSelf, 3));
		Assert.True(e.death.deathInfo.activeSelf);
		Assert.Equal("Continue", e.s.game.replay.text);
		e.s.game.OnClickReSpawn();
		Assert.Equal("MainMenu", PlayerPrefs.GetString("SceneToLoad"));
		// The replay button reads Continue, and respawn goes through LoadingScene toward MainMenu.
		Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
		NoErrors();
	}

	[Fact]
	public void Rule_BonusLifeAsTheLastLife_OffersTheAd_AndAFailedAdEndsInDeath()
	{
		// No lives but one bonus life: the bonus counts as the last life, so the ad is offered.
		var e = Play(p => { p.lives = 0; p.fbLife = 1; });
		Advertisement.Ready = false;
		e.Shoot(1000);
		Assert.True(e.s.game.adRequestDeathMenu.activeSelf);
		e.s.game.OnClickViewAd();
		Assert.True(Host.RunUntil(() => e.s.game.adFailed.activeSelf, 6));
		e.s.game.OnClickContinueFromFailed();
		Assert.Equal(0, PlayerInfo.instance.fbLife);
		Assert.Equal(3, PlayerInfo.instance.lives);
		// A failed ad then continue uses up the bonus life, resets lives to 3 and steps the stage
		// back to 1.
		Assert.Equal(1, PlayerInfo.instance.currentStage);
		Assert.True(Host.RunUntil(() => e.death.deathMenu.activeSelf, 3));
		NoErrors();
	}

	[Fact]
	public void Rule_SkippedRewardAd_DropsNothing()
	{
		var e = Play();
		Advertisement.Result = ShowResult.Skipped;
		e.ads.OnClickRequest();
		e.ads.OnClickWatch();
		Assert.True(Host.RunUntil(() => e.ads.adCut.activeSelf, 6));
		Host.Run(5);
		// A skipped ad shows the cut panel and, even five seconds later, drops nothing.
		Assert.Null(Object.FindObjectOfType<AdDropItem>());
		Assert.Null(Object.FindObjectOfType<DestructibleAdContainer>());
		// The player stays frozen until the panel is closed.
		Assert.True(e.s.player.freeze);
		e.ads.OnClickClose();
		Assert.False(e.s.player.freeze);
		NoErrors();
	}

	[Fact]
	public void Rule_Respawn_ReplaysTheFurthestStage_OrOpensTheLifePanelWithoutLives()
	{
		var e = Play(p => p.currentStage = 1);
		e.s.game.OnClickReSpawn();
		// Respawn replays the furthest stage, here stage 1, not the scene being played.
		Assert.Equal("Level_1_Stage_1", e.ready.sceneToLoad);
		Assert.Equal(1, e.ready.stage);
		e.ready.menu.SetActive(false);
		PlayerInfo.instance.lives = 0;
		PlayerInfo.instance.fbLife = 0;
		PlayerInfo.instance.lastLifeLost = DateTime.Now;
		e.s.game.OnClickReSpawn();
		Assert.False(e.ready.menu.activeSelf);
		Assert.True(e.lifePanel.panel.activeSelf);
		Assert.Equal("0", e.lifePanel.lives.text);
		// With no lives or bonus life the life panel opens with a full 30:00 wait, the last life
		// having just been lost.
		Assert.Equal("30:00", e.lifePanel.timer.text);
		NoErrors();
	}

	[Fact]
	public void Rule_Lives_RegenStartsFromFull_BonusLifeGoesFirst_StageNeverBelowOne()
	{
		World.Fresh();
		StageScene.Boot();
		Host.Tick();
		var info = PlayerInfo.instance;
		// A last loss long ago; dying from full lives must start the regen timer afresh.
		info.lastLifeLost = DateTime.MinValue;
		info.PlayerDied();
		Assert.Equal(2, info.lives);
		// The remaining time is within five of the full charge time.
		Assert.InRange(info.CheckLives(), info.lifeChargetime - 5, info.lifeChargetime);

		info.lives = 0;
		info.fbLife = 1;
		info.currentStage = 1;
		info.PlayerDied();
		Assert.Equal(0, info.fbLife);
		// The bonus life is lost first, then lives reset to 3.
		Assert.Equal(3, info.lives);
		Assert.Equal(1, info.currentStage);
		// The stage stays at 1 and the death info is flagged.
		Assert.True(info.needDeathinfo);
		NoErrors();
	}

	[Fact]
	public void Rule_EndingAnEarlierStage_LeavesProgress_AndCountsOnce()
	{
		var e = Play(p => p.currentStage = 3);
		var exit = Add<TriggerExit>(Obj("Exit"));
		Touch(exit, e.s.player.myCollider);
		// A second end call must not count the mission again.
		e.s.hud.EndLevel();
		// Ending stage 2 while stage 3 is furthest leaves progress at 3.
		Assert.Equal(3, PlayerInfo.instance.currentStage);
		Assert.Equal(1, AchivementManager.instance.achivements.First(a => a.ID == "BATTLE TESTED").curAmount);
		NoErrors();
	}

	[Fact]
	public void Rule_BootCampEnd_GivesTheShotgunTokenOnce_AndQueuesItsTutorial()
	{
		var e = Play(p => { p.currentLevel = 0; p.currentStage = 1; }, "Level_0_Stage_1");
		Touch(Add<TriggerExit>(Obj("Exit")), e.s.player.myCollider);
		Assert.Equal(1, PlayerInfo.instance.currentLevel);
		Assert.Equal(1, PlayerInfo.instance.currentStage);
		// Ending the boot camp moves to level 1 stage 1 and gives one shotgun token.
		Assert.Equal(1, PlayerInfo.instance.inventory["Token_Shotgun"]);
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_Shotgun"));
		// The shotgun tutorial is queued and the exclamation shown.
		Assert.True(e.end.eclimation.activeSelf);
		// The screen shows it straight after the crate, with no XP gained.
		e.end.OnClickBox();
		Assert.True(Host.RunUntil(() => e.end.nextButyton.activeSelf, 6));
		// The crate yields the single token row, and no ad icon or ad appears.
		Assert.Single(e.end.items);
		Assert.Empty(Advertisement.Shown);
		Assert.False(e.ads.adRequestIcon.activeSelf);
		NoErrors();
	}

	[Fact]
	public void Rule_DelayedUnitSound_WaitsOutTheDelay_UnlessTheLimitIsIgnored()
	{
		var e = Play();
		var sm = e.s.player.soundManager;
		sm.source_Voice = Add<AudioSource>(Obj("Voice"));
		sm.jump = new UnitSoundEffect { effect = new[] { StageEnd.Clip("jump", 0.1f) }, volume = 1, chance = 10, timeDelayed = true };
		sm.PlayUnitSound(UnitSoundManager.UnitSoundType.jump);
		Host.Run(0.5f);
		// Half a second after the first jump, the delay still blocks a second clip.
		sm.PlayUnitSound(UnitSoundManager.UnitSoundType.jump);
		Assert.Single(sm.source_Voice.playedClips);
		Host.Run(0.6f);
		sm.PlayUnitSound(UnitSoundManager.UnitSoundType.jump);
		// After 0.6 more seconds the jump plays again.
		Assert.Equal(2, sm.source_Voice.playedClips.Count);
		sm.ignoreSoundLimit = true;
		sm.PlayUnitSound(UnitSoundManager.UnitSoundType.jump);
		// With ignoreSoundLimit the jump plays at once.
		Assert.Equal(3, sm.source_Voice.playedClips.Count);
		NoErrors();
	}
}
