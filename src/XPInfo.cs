/*
 * Asset data for one XP level: its label, message, XP needed and health.
 */
using UnityEngine;

public class XPInfo : ScriptableObject {
    public string level;
    public string message;
    public int xpNeeded;
    public int health;
}
