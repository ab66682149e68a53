/*
 * Moves an ad drop in a straight line from a start to an end point over 3 to 3.75 seconds with
 * iTween. It then spawns dropItem a quarter unit above where it landed, hands over its rewards and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdDropItem : MonoBehaviour {

	public Vector3 startPos;
	public Vector3 endPos;
	public GameObject dropItem;
	public List<RewardItem> rewards = new List<RewardItem>();

	public void Setup(Vector3 startp, Vector3 endp)
	{
		transform.position = startp;
		startPos = startp;
		endPos = endp;
		Hashtable hash = new Hashtable ();
		hash.Add ("position", endPos);
		hash.Add ("time", Random.Range (3.0f, 3.75f));
		hash.Add ("easetype", "linear");
		// iTween calls ReachedPosition by name on this object.
		hash.Add ("oncompletetarget", gameObject);
		hash.Add ("oncomplete", "ReachedPosition");
		iTween.MoveTo (this.gameObject, hash);
	}

	public void ReachedPosition()
	{
		GameObject go = Instantiate (dropItem, transform.position + new Vector3 (0, 0.25f, 0), Quaternion.identity);

		for(int i = 0; i < rewards.Count; i++)
		{
			go.GetComponent<DestructibleAdContainer> ().rewards.Add (rewards[i]);
		}
		Destroy (this.gameObject);		
	}
}
