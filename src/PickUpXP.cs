/*
 * An XP orb that pops out with a random impulse on spawn, is pulled toward the player like a coin,
 * and on collection sends its amount, position and boosted flag to the XP display.
 */
using UnityEngine;

public class PickUpXP : PickUp
{
	public Transform target;
	public bool boosted;
	public float force = 10.0f;

	public override void Collected(DestructablePlayerCharacter player)
	{
		UIMovement.instance.ShowXp (amount, transform.position,boosted);
	}

	public override void Start()
	{
		base.Start ();
		// These are integer Random.Range calls, whose maximum is exclusive, so each axis gets a
		// whole number from −5 to 4.
		rigBody.AddForce (new Vector2(Random.Range(-5,5),Random.Range(-5,5)),ForceMode2D.Impulse);
	}

	public void Update()
	{
		if(!target)
		{
			target = UIManager.instance.playerController.transform;
		}
		else
		{
			rigBody.AddForce((target.position - transform.position)*force*Mathf.Max(0,4.0f - Vector3.Distance(target.position,transform.position)));
		}
	}
}
