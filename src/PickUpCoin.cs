/*
 * A coin pickup that, when collected, plays pick-up effect 0, passes the amount and this transform
 * to the UI coin display, and shows "+amount" gold text two units above itself.
 */
using UnityEngine;

public class PickUpCoin : PickUp 
{
	public Transform target;
	public bool boosted;
	public float force = 10.0f;
	public override void Collected(DestructablePlayerCharacter player)
	{
		player.PlayPickUpEffect (0);
		UIMovement.instance.ShowCoins (amount, transform);
		UICombatText.instance.ShowText (UICombatText.PopUpTypes.gold,transform.position+new Vector3 (0, 2.0f, 0), "+" + UICombatText.instance.SetNumber (amount));
	}

	public void Update()
	{
		if (!target) 
		{
			target = UIManager.instance.playerController.transform;
		} 
		else 
		{
			// The pull is the offset times force times max(0, 4 − distance). For example, at
			// distance 1 the factor is 3, and at distance 4 or more there is no pull at all.
			rigBody.AddForce((target.position - transform.position)*force*Mathf.Max(0,4.0f - Vector3.Distance(target.position,transform.position)));
		}
	}

}
