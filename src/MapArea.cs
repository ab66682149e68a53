/*
 * Animates one area of the world map. The area scales in from zero over one second. It then either
 * shows the player's position icon and plays the trail frames, or steps the star sprite up to the
 * given count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapArea : MonoBehaviour {

	public Image starHolder;
	public Image trail;
	public Image positionIcon;
	public List<Sprite> stars = new List<Sprite>();
	public List<Sprite> trails = new List<Sprite>();

	public void SetUp(int starNum,bool newest)
	{
		StartCoroutine (DoSetUp (starNum,newest));
	}

	IEnumerator DoSetUp(int starNum,bool newest)
	{
		Hashtable hash = new Hashtable();
		hash.Add("scale",new Vector3(0,0,0));

		hash.Add("time", 1f);
		hash.Add("easetype", "easeOutBack");
		iTween.ScaleFrom(this.gameObject, hash);

		yield return new WaitForSeconds (1);
		Items (starNum, newest);
	}

	void Items(int starNum, bool newest)
	{  if (trail != null) {
			trail.gameObject.SetActive (true);
		}
		if (newest) {
			// positionIcon has no null check, so it must be set on any area that can be the
			// newest.
			positionIcon.gameObject.SetActive (true);	
			StartCoroutine (DoTrail ());
		}
		else
		{
			StartCoroutine (SetStar (starNum));
		}
	}

	IEnumerator SetStar(int starNum)
	{
		if (starHolder == null) {
			yield break;
		}
		// Shows stars[0] through stars[starNum] inclusive, half a second apart, so stars needs
		// starNum + 1 entries. A starNum of 0 shows only stars[0].
		for (int i = 0; i <= starNum; i++) 
		{
			starHolder.sprite = stars [i];
			yield return new WaitForSeconds(0.5f);
		}
	}

	IEnumerator DoTrail()
	{ if (trail == null) {
			yield break;
		}
		for (int i = 0; i < trails.Count; i++) {
			trail.sprite = trails [i];
			yield return new WaitForSeconds(0.2f);
		}
	}
}
