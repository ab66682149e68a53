/*
 * When the player first enters, this shows the effect, hides the icon and tells UIManager a
 * checkpoint was reached.
 */
using UnityEngine;

public class CheckPointTrigger : TriggerBase 
{
	public GameObject effect;
	public GameObject icon;
	protected override void DoAction ()
	{
		effect.SetActive (true);
		icon.SetActive (false);
		UIManager.instance.ReachedCheckPoint ();
	}
}
