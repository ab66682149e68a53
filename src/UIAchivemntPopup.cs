/*
 * Shows a title and amount in a canvas group that fades in over about 0.25 s (alpha rises 4 per
 * second), stays three seconds, then fades out. The instance is set in Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class UIAchivemntPopup : MonoBehaviour {

	public static UIAchivemntPopup instance;

	public Text title;
	public Text amount;
	public CanvasGroup can;

	public bool showing = false;

	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public void ShowMessage(string amt, string tit){
		title.text = tit;
		amount.text = amt;
		// A call made while a popup is showing only replaces the text, and the running fade keeps
		// its timing.
		if (!showing) {
			StartCoroutine (ShowingItem ());
		}
	}

	IEnumerator ShowingItem(){
		showing = true;
		while (can.alpha < 1) {
			can.alpha +=Time.deltaTime *4;
			yield return new WaitForEndOfFrame();
		}
		can.alpha = 1;

		yield return new WaitForSeconds (3);

		while (can.alpha > 0) {
			can.alpha -=Time.deltaTime *4;
			yield return new WaitForEndOfFrame();
		}
		can.alpha = 0;
		showing = false;
	}
}
