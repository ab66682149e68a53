/*
 * On collection, it plays pick-up effect 8 and passes the amount and this transform to the
 * health-pack display.
 */
using UnityEngine;

public class PickUpHealthPack : PickUp
{
	public override void Collected(DestructablePlayerCharacter player)
	{
		player.PlayPickUpEffect (8);
		UIMovement.instance.ShowHealthPack (amount, transform);
	}

}
