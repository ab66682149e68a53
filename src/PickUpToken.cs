/*
 * On collection, it plays pick-up effect 0 and passes the amount and current position to the token
 * display.
 */
using UnityEngine;

public class PickUpToken : PickUp
{
	public override void Collected(DestructablePlayerCharacter player)
	{
		player.PlayPickUpEffect (0);
		UIMovement.instance.ShowToken (amount, transform.position);
	}
}
