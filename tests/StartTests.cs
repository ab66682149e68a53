using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	/// <summary>The boot scene as the example starts it, run until Splash has loaded the next scene.</summary>
	static string Boot(float seconds = 30)
	{
		Host.RegisterScene("Splash", BootScene.Build);
		SceneManager.LoadScene("Splash");
		Host.RunUntil(() => SceneManager.GetActiveScene().name != "Splash", seconds);
		return SceneManager.GetActiveScene().name;
	}

	static JsonData SavedProfile()
	{
		return JsonMapper.ToObject(NotMuchHere.instance.Decrypt(PlayerPrefs.GetString("DATA")));
	}

	[Fact]
	public void J1_FirstStart_WritesTheDefaultProfileAndLoadsBootCamp()
	{
		World.Fresh();
		Assert.Equal("Level_0_Stage_1", Boot());
		JsonData data = SavedProfile();
		Assert.Equal("Max", (string)data["PlayerName"]);
		Assert.Equal(1, (int)data["Level"]);
		Assert.Equal(3, (int)data["Lives"]);
		Assert.Equal(200, (int)data["Dake"]);
		string[] items = Enumerable.Range(0, data["InventoryItems"].Count).Select(i => (string)data["InventoryItems"][i]["ID"]).ToArray();
		Assert.Contains("Wep_Pistol_0", items);
		Assert.Contains("Wep_Knife_0", items);
		Assert.Contains("Wep_Grenade_0", items);
		Assert.Contains("Bag_1", items);
		Assert.Equal("Bag_1", PlayerInfo.instance.myBag.name);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J7_XPTable_ReadFromTheThirtyLevelAssets()
	{
		World.Fresh();
		PlayerInfo player = World.Make<PlayerInfo>();
		for (int i = 0; i <= 30; i++)
		{
			player.levels.Add(new XPLevel());
		}
		Host.Tick();
		XPInfo top = Resources.Load("XP/30") as XPInfo;
		Assert.Equal(30, player.levels[30].level);
		Assert.Equal(top.xpNeeded, player.levels[30].amountNeeded);
		Assert.Equal(top.health, player.levels[30].health);
		Assert.Equal(top.message, player.levels[30].levelUpMessage);
		Assert.True(player.levels[2].amountNeeded > player.levels[1].amountNeeded);
	}
}
