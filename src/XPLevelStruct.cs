/// <summary>
/// One row of the XP worksheet: the XP a level needs, its health and its level-up message.
/// </summary>
[System.Serializable]
public struct XPLevelStruct
{
	public int level;
	public int xpNeeded;
	public string message;
	public int health;
}
