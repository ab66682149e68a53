/*
 * Plays the death sequence as a timed coroutine. It enables the animation, waits 0.1 s, scales in
 * the zombified graphic, waits 1 s, then shows the one-time info panels and slides the death menu
 * up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDeathMenu : MonoBehaviour {

	public static UIDeathMenu instance;

	public GameObject zombiefied;
	public GameObject deathMenu;
	public GameObject animation;

	public GameObject fbButton;

	public GameObject deathInfo;
	public GameObject deathFirstInfo;

	public void Awake () {
		instance = this;
	}

	public void DoDeath () {
		// The fb button is offered only when no fbLife remains.
		if(PlayerInfo.instance.fbLife <= 0){
			fbButton.SetActive(true);
		}else{
			fbButton.SetActive(false);	
		}

		StartCoroutine(DeathAnimation());
	}

	private IEnumerator DeathAnimation () {
		animation.SetActive(true);

		yield return new WaitForSeconds(0.1f);

		zombiefied.SetActive(true);
		Hashtable h = new Hashtable();
		h.Add("scale", new Vector3(0.0f, 0.0f, 0.0f));
		h.Add("time", Random.Range(0.5f, 0.75f));
		h.Add("easetype", "easeOutBack");
		iTween.ScaleFrom(zombiefied, h);

		yield return new WaitForSeconds(1.0f);

		// The PlayerPrefs flag makes the first-death panel appear only once across sessions.
		if(PlayerPrefs.GetInt("ShownDeathFirst", 0) == 0){
			deathFirstInfo.SetActive(true);
			PlayerPrefs.SetInt("ShownDeathFirst", 1);
		}

		// A one-shot flag: it is cleared here, so the replay label reads "Continue" and deathInfo
		// shows only on the next death after something sets the flag.
		if(PlayerInfo.instance.needDeathinfo){
			GameManager.instance.replay.text = "Continue";
			PlayerInfo.instance.needDeathinfo = false;
			deathInfo.SetActive(true);
		}
		deathMenu.SetActive(true);
		h = new Hashtable();
		// MoveFrom starts the menu 10 units below this object and eases it into place.
		h.Add("position", transform.position - (Vector3.up * 10.0f));
		h.Add("time", Random.Range(1.25f, 1.5f));
		h.Add("easetype", "easeOutBack");
		iTween.MoveFrom(deathMenu, h);
	}
}
