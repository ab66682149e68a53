/*
 * On the player's first entry, tells UIManager to end the level.
 */
using UnityEngine;

public class TriggerExit : TriggerBase
{
	protected override void DoAction ()
	{
		UIManager.instance.EndLevel ();
	}
}
