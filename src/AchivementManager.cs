/*
 * Keeps one persistent list of achievements and routes game events to them by ID. SetUp copies
 * saved counts from PlayerInfo.playerStats into matching achievements and turns on
 * CheckAchivements, so events before SetUp are ignored. SaveAchivements writes the counts back
 * into the same dictionary. ZombieKilled, CompletedMission and GotGold each feed the same amount
 * to five IDs of one tier series. Progress goes to GPGManager only while the player is signed in.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchivementManager : MonoBehaviour {

	public static AchivementManager instance;
	public bool setup;

	public List<Achivement> achivements = new List<Achivement>();

	public void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Every achievement whose ID matches gets the amount; an ID with no match does nothing.
	/// </summary>
	public void CheckAchivements(string id, int amt)
	{
		if (!setup)
			return;

		foreach(Achivement item in achivements)
		{
			if (id == item.ID)
				item.CheckItem (amt);
		}
	}

	public void SetUp()
	{
		// Stats keys without a matching achievement are skipped; achievements absent from the
		// stats keep their current values.
		foreach(KeyValuePair<string, int> kvp in PlayerInfo.instance.playerStats)
		{
			foreach(Achivement item in achivements)
			{
				if (kvp.Key == item.ID)
					item.SetItem (kvp.Value);
			}
		}
		setup = true;
	}

	/// <summary>
	/// Adds a key for achievements not yet in the stats, so the next SetUp finds them.
	/// </summary>
	public void SaveAchivements()
	{
		foreach(Achivement item in achivements)
		{
			if (PlayerInfo.instance.playerStats.ContainsKey (item.ID))
				PlayerInfo.instance.playerStats [item.ID] = item.curAmount;
			else
				PlayerInfo.instance.playerStats.Add (item.ID, item.curAmount);
		}
	}

	public void SendData(string id, float amt)
	{
		if (PlayerInfo.instance.signedIn) {
			GPGManager.instance.AddAchivementProgress (id, amt);
		}
	}

	/// <summary>
	/// Enemy types without a case here add nothing.
	/// </summary>
	public void ZombieKilled(DestructableAICharacter.EnemyType enemyType)
	{
		switch (enemyType) 
		{
		case DestructableAICharacter.EnemyType.common:
			CheckAchivements ("COMMON APPRENTICE", 1);
			CheckAchivements ("COMMON HUNTER", 1);
			CheckAchivements ("COMMON KILLER", 1);
			CheckAchivements ("COMMON SLAYER", 1);
			CheckAchivements ("COMMON MASTER", 1);
			break;
		case DestructableAICharacter.EnemyType.hulking:
			CheckAchivements ("HULK APPRENTICE", 1);
			CheckAchivements ("HULK HUNTER", 1);
			CheckAchivements ("HULK KILLER", 1);
			CheckAchivements ("HULK SLAYER", 1);
			CheckAchivements ("HULK MASTER", 1);
			break;
		case DestructableAICharacter.EnemyType.cleaver:
			CheckAchivements ("CLEAVER APPRENTICE", 1);
			CheckAchivements ("CLEAVER HUNTER", 1);
			CheckAchivements ("CLEAVER KILLER", 1);
			CheckAchivements ("CLEAVER SLAYER", 1);
			CheckAchivements ("CLEAVER MASTER", 1);
			break;
		case DestructableAICharacter.EnemyType.condor:
				CheckAchivements ("CONDOR APPRENTICE", 1);
				CheckAchivements ("CONDOR HUNTER", 1);
				CheckAchivements ("CONDOR KILLER", 1);
				CheckAchivements ("CONDOR SLAYER", 1);
				CheckAchivements ("CONDOR MASTER", 1);
			break;
		case DestructableAICharacter.EnemyType.darter:
				CheckAchivements ("DARTER APPRENTICE", 1);
				CheckAchivements ("DARTER HUNTER", 1);
				CheckAchivements ("DARTER KILLER", 1);
				CheckAchivements ("DARTER SLAYER", 1);
				CheckAchivements ("DARTER MASTER", 1);
			break;
		}
	}

	public void CompletedMission()
	{
		CheckAchivements ("BATTLE TESTED", 1);
		CheckAchivements ("BATTLE PROVEN", 1);
		CheckAchivements ("BATTLE HARDENED", 1);
		CheckAchivements ("BATTLE EXPERT", 1);
		CheckAchivements ("BATTLE MASTER", 1);
	}

	/// <summary>
	/// The gold amount counts toward all five at once, e.g. picking up 50 gold adds 50 to each.
	/// </summary>
	public void GotGold(int amt)
	{
		CheckAchivements ("PENNY PINCHER", amt);
		CheckAchivements ("COIN COLLECTOR", amt);
		CheckAchivements ("FILLED THE SACK", amt);
		CheckAchivements ("ENOUGH FOR A BAR", amt);
		CheckAchivements ("CASE OF CASH", amt);
	}
}
