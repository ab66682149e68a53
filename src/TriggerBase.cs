/*
 * Fires DoAction once, the first time a collider tagged Player enters this 2D trigger. Subclasses
 * override DoAction.
 */
using UnityEngine;

public class TriggerBase : MonoBehaviour {

	public bool triggered = false;

	protected virtual void Start()
    {

    }
	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (triggered) 
		{
			return;
		}
		if (other.tag == "Player") 
		{
			triggered = true;
			DoAction ();
		}
	}

	protected virtual void DoAction()
	{
		
	}
}
