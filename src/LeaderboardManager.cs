/*
 * Keeps persistent leaderboard totals. SetUp loads them from PlayerInfo.playerStats by id and
 * SaveAchivements writes them back. AddScore adds a score to every leaderboard of a category and
 * submits each new total to GPGManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardManager : MonoBehaviour {

	public static LeaderboardManager instance;
	public bool setup;


	public List<LeaderBoardInfo> leaderboards = new List<LeaderBoardInfo>();

	public void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void SetUp()
	{
		foreach(KeyValuePair<string, int> kvp in PlayerInfo.instance.playerStats)
		{
			foreach(LeaderBoardInfo item in leaderboards)
			{
				if (kvp.Key == item.id)
					item.currentAmount = kvp.Value;
			}
		}
		setup = true;
	}

	public void SaveAchivements()
	{
		foreach(LeaderBoardInfo item in leaderboards)
		{
			if (PlayerInfo.instance.playerStats.ContainsKey (item.id))
				PlayerInfo.instance.playerStats [item.id] = item.currentAmount;
			else
				PlayerInfo.instance.playerStats.Add (item.id, item.currentAmount);
		}
	}

	public void AddScore(LeaderBoardInfo.LeaderboardType theType, int score)
	{
		foreach(LeaderBoardInfo item in leaderboards)
		{
			if (item.myType == theType) {
				item.currentAmount += score;
				// The running total is sent, not the increment; e.g. a total of 40 plus 5 submits
				// 45.
				GPGManager.instance.AddLeaderBoardScore (item.key,item.currentAmount);
					
			}
		}
	}
}
