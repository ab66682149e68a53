/*
 * Pulses this object's scale forever: each cycle punches scale by 0.2 per axis through iTween,
 * then waits delay seconds.
 */
using UnityEngine;
using System.Collections;

public class Bounce : MonoBehaviour {

	public float delay = 2.0f;
	// Use this for initialization
	public void Start () {
		StartCoroutine (DoBounce ());
	}

	IEnumerator DoBounce(){
		while (true) 
		{	
			Hashtable h = new Hashtable ();
			h.Add ("amount", new Vector3 (0.2f, 0.2f, 0.2f));
			// A random 1.5 to 1.75 second punch is shorter than the default 2 second delay, so
			// punches don't overlap.
			h.Add ("time", Random.Range (1.5f, 1.75f));
			h.Add ("easetype", "easeOutBack");
			iTween.PunchScale (this.gameObject, h);
			yield return new WaitForSeconds (delay);
		}
	}
}
