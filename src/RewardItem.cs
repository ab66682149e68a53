/*
 * Describes one reward: item, prefab, name, icon, chance and amount.
 */
using UnityEngine;

[System.Serializable]
public class RewardItem
{
	public string item;
	public GameObject dropItem;
	public string itemName;
	public Sprite itemIcon;
	public float chance;
	public int amount;        
}
