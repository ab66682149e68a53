/*
 * Builds the stage-end fixture: Build loads the scene, lets StageScene.Build make the stage and
 * player, then adds the boot scene's sound, music, audio-channel and ad managers, the settings,
 * death, life, ready and salvage menus, and the reward-ad panel. Most parts are made inactive,
 * wired field by field and only then activated, so their start-up code sees finished references.
 * Row templates are turned into assets so the menus can instantiate them. Shoot delivers a pooled
 * enemy bullet straight onto the player. Nothing starts until the caller's first Host.Tick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static StageScene;

/// <summary>
/// A stage (StageScene) with what its scene also holds for pausing, ending, dying and the reward
/// ad, plus the boot scene's sound, music and ad managers.
/// </summary>
public class StageEnd
{
	public Stage s;
	public SettingsMenu settings;
	public UIDeathMenu death;
	public UILifeRegen lifePanel;
	public UILevelReadyMenu ready;
	public UIEndGameSalvage end;
	public AdRewards ads;
	public MenuSoundManager menuSound;
	public MusicManager music;

	/// <summary>The stage is the loaded scene; nothing has started until the first Host.Tick.</summary>
	public static StageEnd Build(string scene = "Level_1_Stage_2", System.Action<PlayerInfo> profile = null)
	{
		// The scene is loaded before anything is built, so components that read the active scene
		// name, such as the music manager choosing its track, see the stage.
		SceneManager.LoadScene(scene);
		var e = new StageEnd();
		e.s = StageScene.Build(scene, profile);
		e.Sound(scene);
		e.Menus();
		e.Ads();
		return e;
	}

	public static AudioClip Clip(string name, float length = 0.5f)
	{
		return new AudioClip(name, length);
	}

	void Sound(string scene)
	{
		// Three menu effects with short clips; the menu sound manager finds them by soundId.
		GameObject ms = Obj("MenuSoundManager", null, false);
		menuSound = Add<MenuSoundManager>(ms);
		menuSound.mySource = Add<AudioSource>(ms);
		foreach (string id in new[] { "ui_button", "ui_back", "ui_crateBreak" })
			menuSound.effectsList.Add(new MenuSoundEffect { soundId = id, soundEffect = new[] { Clip(id, 0.2f) }, Volume = 0.5f });
		ms.SetActive(true);

		GameObject mm = Obj("MusicManager", null, false);
		music = Add<MusicManager>(mm);
		music.audioSource = Add<AudioSource>(mm);
		// Tracks for the main menu, this stage and the death scene, each 60 seconds at volume 0.8;
		// with the Music pref at 0.5 that gives the 0.4 the sound tests expect.
		foreach (string n in new[] { "MainMenu", scene, "Level_Dead" })
			music.scenes.Add(new MusicSelection { sceneName = n, possibleAudio = new List<AudioClip> { Clip("music_" + n, 60) }, volume = 0.8f });
		mm.SetActive(true);
		Add<AudioChannelManager>(Obj("AudioChannelManager"));
		Add<AdManager>(Obj("AdManager"));
	}

	void Menus()
	{
		GameObject st = Obj("Settings", null, false);
		settings = Add<SettingsMenu>(st);
		settings.soundFX = Add<Slider>(Obj("SFX", st));
		settings.gameMusic = Add<Slider>(Obj("Music", st));
		st.SetActive(true);
		// The stage's GameManager gets the settings menu built here.
		s.game.settings = settings;

		GameObject d = Obj("DeathMenu", null, false);
		death = Add<UIDeathMenu>(d);
		death.zombiefied = Obj("Zombiefied", d, false);
		death.deathMenu = Obj("Menu", d, false);
		death.animation = Obj("Animation", d, false);
		death.fbButton = Obj("FBButton", d, false);
		death.deathInfo = Obj("DeathInfo", d, false);
		death.deathFirstInfo = Obj("DeathFirstInfo", d, false);
		d.SetActive(true);

		GameObject l = Obj("LifePanel", null, false);
		lifePanel = Add<UILifeRegen>(l);
		lifePanel.panel = Obj("Panel", l, false);
		lifePanel.lives = Add<Text>(Obj("Lives", l));
		lifePanel.timer = Add<Text>(Obj("Timer", l));
		l.SetActive(true);

		GameObject r = Obj("ReadyMenu", null, false);
		ready = Add<UILevelReadyMenu>(r);
		ready.menu = Obj("Menu", r, false);
		ready.stageText = Add<Text>(Obj("Stage", r));
		ready.ammoHolder = Obj("Rows", r).transform;
		GameObject row = Obj("AmmoRow", null, false);
		var item = Add<UIResupplyItem>(row);
		item.cost = Add<Text>(Obj("Cost", row));
		item.amount = Add<Text>(Obj("Amount", row));
		item.icon = Add<Image>(Obj("Icon", row));
		item.buyButton = Obj("Buy", row);
		item.maxIcon = Obj("Max", row);
		item.coinIcon = Obj("Coin", row);
		// The ammo row template becomes an asset so the ready menu can instantiate one row per
		// ammo type.
		ready.ammoItem = Asset("Test/AmmoRow", row);
		r.SetActive(true);

		GameObject g = Obj("Salvage", null, false);
		end = Add<UIEndGameSalvage>(g);
		// The boot camp hands out tokens[2], the shotgun's.
		foreach (string t in new[] { "Token_Pistol", "Token_Assault", "Token_Shotgun" })
			end.tokens.Add(Resources.Load("Tokens/" + t) as TokenInfo);
		end.menuItem = Obj("Menu", g, false);
		end.itemTransform = Obj("Items", g).transform;
		GameObject tok = Obj("TokenRow", null, false);
		var ti = Add<UISalvageItem>(tok);
		ti.icon = Add<Image>(Obj("Icon", tok));
		ti.itemName = Add<Text>(Obj("Name", tok));
		ti.amount = Add<Text>(Obj("Amount", tok));
		// The token row template likewise becomes an asset for the salvage screen's rows.
		end.item = Asset("Test/TokenRow", tok);
		end.bg = Obj("Background", g, false);
		end.eclimation = Obj("Exclamation", g, false);
		end.xpSlider = Add<Slider>(Obj("XPBar", g));
		end.xpAmount = Add<Text>(Obj("XP", g));
		end.xpGained = Add<Text>(Obj("XPGained", g));
		end.boxExplosion = Add<ParticleSystem>(Obj("Burst", g));
		end.box = Obj("Crate", g);
		end.nextButyton = Obj("Next", g, false);
		g.SetActive(true);
	}

	void Ads()
	{
		GameObject a = Obj("AdRewards", null, false);
		ads = Add<AdRewards>(a);
		// Six panel children are created inactive and then looked up by name for the AdRewards
		// fields.
		foreach (string n in new[] { "AdMenu", "AdIcon", "AdFailed", "AdThanks", "AdLoading", "AdCut" })
			Obj(n, a, false);
		ads.adRequestMenu = a.transform.Find("AdMenu").gameObject;
		ads.adRequestIcon = a.transform.Find("AdIcon").gameObject;
		ads.adFailedMenu = a.transform.Find("AdFailed").gameObject;
		ads.adSuccessMenu = a.transform.Find("AdThanks").gameObject;
		ads.adLoading = a.transform.Find("AdLoading").gameObject;
		ads.adCut = a.transform.Find("AdCut").gameObject;
		ads.listTransform = Obj("List", a).transform;
		GameObject row = Obj("RewardRow", null, false);
		var ri = Add<AdRewardsItem>(row);
		ri.icon = Add<Image>(Obj("Icon", row));
		ri.title = Add<Text>(Obj("Title", row));
		ri.amount = Add<Text>(Obj("Amount", row));
		ads.adRequestItem = Asset("Test/RewardRow", row);
		GameObject drop = Obj("AdDrop", null, false);
		// The ad drop carries the Crate_Ad prefab.
		Add<AdDropItem>(drop).dropItem = s.prefabs["Crate_Ad"];
		ads.rewardDrop = Asset("Test/AdDrop", drop);
		// Index 3 is the ammo prize, as AdRewards assumes.
		foreach (string i in new[] { "xp", "gold", "dake", "ammo" })
			ads.items.Add(new RewardItem { item = i, itemName = i, dropItem = i == "gold" ? s.prefabs["Coin"] : i == "dake" ? s.prefabs["Dake"] : null });
		// The ground layer is used when placing reward drops.
		ads.groundLayer = GroundMask;
		a.SetActive(true);
	}

	/// <summary>A shot of the other team, set to deal amount, as it reaches the player.</summary>
	public void Shoot(float amount)
	{
		// The bullet is taken from the pool at the player's position; its damage is set after
		// taking it, because the pooled object may keep values from earlier use.
		GameObject go = ObjectPool.instance.GetAnObject(s.prefabs["EnemyBullet"], 3, s.player.transform.position, Quaternion.identity);
		go.SetActive(true);
		var p = go.GetComponent<Projectile>();
		p.myStats.damage = amount;
		p.Fired();
		// Touch delivers the hit directly, without waiting for physics.
		Touch(p, s.player.myCollider);
	}
}
