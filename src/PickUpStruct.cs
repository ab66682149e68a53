/// <summary>
/// One row of the Pickups worksheet: the amount a pickup with this ID gives.
/// </summary>
[System.Serializable]
public struct PickUpStruct
{
	public string ID;
	public int Amount;
}
