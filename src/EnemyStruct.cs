/// <summary>
/// One row of the Enemies worksheet: an enemy's health, movement and sight, and its weapon's ID.
/// </summary>
[System.Serializable]
public struct EnemyStruct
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
