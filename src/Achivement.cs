/*
 * Tracks one achievement's count. CheckItem adds to it, reports percent progress through
 * AchivementManager, and grants the reward once on reaching the target. SetItem restores a saved
 * count without reporting.
 */
using UnityEngine;

[System.Serializable]
public class Achivement {

	public string ID;
	public string key;
	public string title;

	public int target;
	public int curAmount;
	public int dakeReward;

	public bool earned;

	public void CheckItem(int amt)
	{
		// The count keeps growing after earning, so saved totals stay exact.
		curAmount += amt;

		if (earned == true)
			return;

		if (curAmount >= target)
		{
			AchivementManager.instance.SendData (key, 100);
			AnalyticsManager.instance.CompletedAchivement (ID);
			UIAchivemntPopup.instance.ShowMessage (dakeReward.ToString(), ID);
			earned = true;
			PlayerInfo.instance.AddDake (dakeReward);
		} else {
			// Example: 30 of 120 sends 25.
			AchivementManager.instance.SendData (key, (float)curAmount / target * 100);
		}
	}

	public void SetItem(int amt)
	{
		curAmount = amt;
		if (curAmount >= target) {
			earned = true;
		} else {
			earned = false;
		}
	}
}

public class AchivementKills : Achivement
{
	
}
