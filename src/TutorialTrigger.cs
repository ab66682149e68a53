/*
 * On the player's first entry, notifies TutorialManager and stops and freezes the player
 * controller.
 */
using UnityEngine;

public class TutorialTrigger : TriggerBase 
{
	protected override void DoAction ()
	{
		TutorialManager.instance.ReachedCheckPoint ();
		UIManager.instance.playerController.Stop ();
		UIManager.instance.playerController.freeze = true;
	}
}
