/*
 * When collected, it shows "+amount" dake text two units above the pickup and adds the amount to
 * PlayerInfo through AddDake.
 */
using UnityEngine;

public class PickUpDake : PickUp
{
	public override void Collected(DestructablePlayerCharacter player)
	{
		UICombatText.instance.ShowText (UICombatText.PopUpTypes.dake, transform.position + new Vector3 (0, 2.0f, 0), "+" + UICombatText.instance.SetNumber (amount));
		PlayerInfo.instance.AddDake (amount);
	}
}
