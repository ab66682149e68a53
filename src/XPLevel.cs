/*
 * A serializable row describing one level: its number, the amount needed, health, and an optional
 * level-up message that defaults to empty.
 */
using UnityEngine;

[System.Serializable]
public class XPLevel
{
	public int level;
	public int amountNeeded;
	public int health;
	public string levelUpMessage = string.Empty;
}
