/// <summary>
/// One row of the DestructableItems worksheet: a container's health.
/// </summary>
[System.Serializable]
public struct DestructableStruct
{
	public string ID;
	public float Health;
	public float MaxHealth;
}
