/*
 * Shows one salvaged token's icon, its name and the amount gained, prefixed with a plus sign.
 */
using UnityEngine.UI;
using UnityEngine;

public class UISalvageItem : MonoBehaviour {

	public Image icon;
	public Text itemName;
	public Text amount;

	public void SetUp( TokenInfo token, int number)
	{
		icon.sprite = token.icon;
		itemName.text = token.name;
		amount.text = "+" + number.ToString();
	}
}
