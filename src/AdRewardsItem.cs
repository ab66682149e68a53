/*
 * Fills one prize row in the ad offer menu with a RewardItem's icon, name and amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdRewardsItem : MonoBehaviour 
{
	public Image icon;
	public Text title, amount;

	public void SetUp(RewardItem item)
	{
		icon.sprite = item.itemIcon;
		title.text = item.itemName;
		amount.text = item.amount.ToString();
	}
}
