using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus tests' world: the boot scene run to the main menu (default profile), then the main
/// menu scene's objects wired as the scene wires them. Every UI reference a component holds gets its
/// own object (GameObjects start hidden); lists, prefabs and data are set by the builder.
/// </summary>
public class MenusScene
{
	public MainMenuController main;
	public MapController map;
	public UILevelReadyMenu ready;
	public UILifeRegen lifePanel;
	public SettingsMenu settings;
	public WeaponInfoMenu weapons;
	public UIBagMenu bag;
	public UIPurchaseMenu shop;
	public UIDakeShop dakeShop;
	public UIEndGameSalvage salvage;
	public UIAmmoMenu ammo;
	public UIGrenade grenade;
	public UIBoostIcon boost;
	public UIMoney money;
	public PurchaseManager store;
	public List<string> loaded = new List<string>();

	/// <summary>Boots the game to "MainMenu" with the default profile, Splash's way.</summary>
	public static PlayerInfo Boot()
	{
		World.Fresh();
		// A fresh app start: the store controller is static in PurchaseManager.
		typeof(PurchaseManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		PlayerPrefs.SetInt("BootCampComplete", 1);
		Host.RegisterScene("MainMenu", () => { });
		BootScene.Build();
		// The boot scene's music list, an entry for each scene these tests pass through.
		foreach (string n in new[] { "", "Splash", "MainMenu", "LoadingScene", "Level_0_Stage_1", "Level_1_Stage_2" })
			MusicManager.instance.scenesAndMusic[n] = new MusicSelection { sceneName = n, possibleAudio = { new AudioClip(n + "Music", 60) } };
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "MainMenu", 20));
		return PlayerInfo.instance;
	}

	/// <summary>Boots, lets the test set the profile, then builds the main menu scene. Scene loads
	/// are recorded in loaded.</summary>
	public static MenusScene Build(Action<PlayerInfo> profile = null)
	{
		PlayerInfo p = Boot();
		if (profile != null) profile(p);
		MenusScene s = new MenusScene();
		Host.RegisterScene("LoadingScene", () => { s.loaded.Add("LoadingScene"); World.Make<LoadingScene>(); });
		foreach (string n in new[] { "MainMenu", "Level_0_Stage_1", "Level_1_Stage_2" })
		{
			string name = n;
			Host.RegisterScene(name, () => s.loaded.Add(name));
		}
		s.money = Wired<UIMoney>("Money");
		Wired<FBholder>("FBholder");
		Wired<UIWeaponUpgrade>("WeaponUpgrade");
		s.bag = Wired<UIBagMenu>("BagMenu");
		s.main = Wired<MainMenuController>("MainMenu");
		s.map = Wired<MapController>("Map", m =>
		{
			for (int i = 0; i < 3; i++)
			{
				m.mapAreas.Add(Wired<MapArea>("Area" + i, a => { a.stars.Add(new Sprite()); a.positionIcon.gameObject.SetActive(false); }));
				m.mapAreas[i].gameObject.SetActive(false);
				m.levelNames.Add(new Sprite { name = "Level" + i });
			}
			for (int i = 0; i < 5; i++)
			{
				m.levelButtons.Add(Wired<LevelButton>("Stage" + (i + 1), b =>
				{
					b.stage = i + 1;
					for (int k = 0; k < 3; k++)
					{
						b.lockedImage.Add(new Sprite { name = "locked" });
						b.unlockedImage.Add(new Sprite { name = "unlocked" });
					}
				}));
			}
		});
		s.ready = Wired<UILevelReadyMenu>("LevelReady", r =>
		{
			r.resupplyItems.Add(Wired<UIResupplyItem>("Health"));
			r.resupplyItems.Add(Wired<UIResupplyItem>("Grenades", g => g.supplyType = UIResupplyItem.SupplyType.grenade));
			r.ammoItem = Prefab<UIResupplyItem>("AmmoRow").gameObject;
		});
		s.lifePanel = Wired<UILifeRegen>("LifeRegen");
		s.settings = Wired<SettingsMenu>("Settings", m =>
		{
			m.diffToggles = new[] { Wired<Toggle>("Easy"), Wired<Toggle>("Normal"), Wired<Toggle>("Hard") };
			m.hbar = new[] { Wired<Toggle>("BarsOff"), Wired<Toggle>("BarsOn") };
		});
		s.weapons = Wired<WeaponInfoMenu>("WeaponShop", w =>
		{
			w.pistols = Guns(3, 150);
			w.rifles = Guns(3, 300);
			for (int i = 0; i < 6; i++)
			{
				w.ammoInfoIcons.Add(new Sprite());
				w.ammoIcon.Add(new Sprite());
			}
			for (int i = 0; i < 4; i++)
			{
				w.powerIcons.Add(Wired<Image>("Power" + i));
				w.rofIcons.Add(Wired<Image>("Rate" + i));
			}
			w.weaponNames = new List<string> { "Pistol", "Shotgun" };
			w.weaponButtons = new List<GameObject> { new GameObject("PistolUp"), new GameObject("ShotgunUp") };
			w.storeIcons.Add(new GameObject("StoreIcon"));
			w.alreadyUp.AddComponent<Image>();
		});
		s.shop = Wired<UIPurchaseMenu>("PurchaseMenu", m =>
		{
			m.listItem = Prefab<UIPurchaseSelection>("PurchaseRow").gameObject;
			m.lists.Add(new PurchaseList { purchase = { Item("Coins", 10, 250), Item("Day Boost", 50, 1), Item("Parts", 20, 3) } });
			m.lists.Add(new PurchaseList { purchase = { Item("Dake", 0, 500, "dake_500") } });
			m.catButtons = new List<Image> { Wired<Image>("CatDake"), Wired<Image>("CatMoney") };
		});
		s.dakeShop = Wired<UIDakeShop>("DakeShop");
		s.salvage = Wired<UIEndGameSalvage>("Salvage", e =>
		{
			e.item = Prefab<UISalvageItem>("SalvageRow").gameObject;
			e.tokens.Add(Resources.Load("Tokens/Token_Pistol") as TokenInfo);
		});
		s.store = Wired<PurchaseManager>("Store", m => m.purchaseInfo.Add(s.shop.lists[1].purchase[0]));
		s.ammo = Wired<UIAmmoMenu>("AmmoMenu", a =>
		{
			UIAmmoAmount row = Prefab<UIAmmoAmount>("AmmoAmount");
			row.packBuy.SetActive(true);
			row.maxBuy.SetActive(true);
			a.ammoObject = row.gameObject;
		});
		s.grenade = Wired<UIGrenade>("GrenadeMenu");
		s.boost = Wired<UIBoostIcon>("BoostIcon");
		Host.Tick();
		return s;
	}

	/// <summary>Weapon prefabs of the shop's levels 0..n-1, the upgrade to level i costing cost * (i + 1).</summary>
	static List<GameObject> Guns(int n, int cost)
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < n; i++)
		{
			Weapon w = Prefab<Weapon>("Gun" + i);
			w.myStats.cost = cost * (i + 1);
			w.myStats.ammoID = "Ammo_Gun";
			w.myStats.ammoCount = 30;
			w.myStats.ammoCost = 40;
			w.myStats.iconPower = i + 1;
			list.Add(w.gameObject);
		}
		return list;
	}

	static PurchaseInfo Item(string item, float cost, int amount, string key = "none")
	{
		PurchaseInfo p = ScriptableObject.CreateInstance<PurchaseInfo>();
		p.item = item;
		p.name = item;
		p.cost = cost;
		p.amount = amount;
		p.key = key;
		p.currency = key == "none" ? "Dake" : "USD";
		return p;
	}

	/// <summary>A scene object: its references filled, then wired, then woken.</summary>
	public static T Wired<T>(string name, Action<T> wire = null) where T : Component
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		T c = g.AddComponent<T>();
		Fill(c);
		if (wire != null) wire(c);
		g.SetActive(true);
		return c;
	}

	/// <summary>A prefab asset (no lifecycle) with its references inside its own hierarchy.</summary>
	public static T Prefab<T>(string name) where T : Component
	{
		GameObject g = Host.MakeAsset(new GameObject(name));
		T c = g.AddComponent<T>();
		Fill(c);
		return c;
	}

	/// <summary>Gives each unset reference to a GameObject, Transform, engine or UI component, bag or
	/// item panel an object of its own under the component's object.</summary>
	static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			if (f.GetValue(c) is UnityEngine.Object o && o) continue;
			GameObject g;
			if (t == typeof(GameObject) || t == typeof(Transform))
			{
				g = new GameObject(f.Name);
				g.SetActive(t == typeof(Transform));
				f.SetValue(c, t == typeof(Transform) ? (object)g.transform : g);
			}
			else if (t == typeof(UIBagInfo) || t == typeof(UIPurchaseItem) || typeof(Component).IsAssignableFrom(t) && (t.Namespace ?? "").StartsWith("UnityEngine"))
			{
				g = new GameObject(f.Name);
				Component part = g.AddComponent(t);
				Fill(part);
				f.SetValue(c, part);
			}
			else continue;
			g.transform.SetParent(c.transform);
		}
	}
}
