/// <summary>
/// One row of the Characters worksheet: a player character's health, movement and sight, and its
/// weapon's ID.
/// </summary>
[System.Serializable]
public struct PlayerStruct
{
	public string ID;
	public float Health;
	public float MaxHealth;
	public float Speed;
	public float JumpForce;
	public float DoubleJumpForce;
	public float SightRange;
	public string Weapon;
}
