/*
 * Holds one leaderboard's stat id, submission key, category and running total.
 */
using UnityEngine;


[System.Serializable]
public class LeaderBoardInfo
{
	public enum LeaderboardType{
		kills,
		missions,
		gold
	}

	public LeaderboardType myType;
	public string id;
	public string key;
	public int currentAmount;

}
