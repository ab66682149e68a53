/*
 * Shows the weapon-switch tutorial once, when NeedsSwitchTutorial is 1. It pauses the game and
 * pulses the switch icon until OnClickDone resumes play.
 */
using UnityEngine;

public class TutorialSwithWeapon : MonoBehaviour {

	public GameObject tutorialPopup;
	public ScalePulse switchIcon;
	private bool tutActive = false;

	void Start()
	{
		if (PlayerPrefs.GetInt ("NeedsSwitchTutorial", 0) == 1) 
		{
			// Storing 2 before showing keeps the tutorial from appearing on later loads.
			PlayerPrefs.SetInt	("NeedsSwitchTutorial", 2);
			Show ();
		}
	}

	void Show(){
		GameManager.instance.paused = true;
		tutActive = true;
		tutorialPopup.SetActive (true);
		switchIcon.canScale = true;
	}

	public void OnClickDone()
	{
		if (!tutActive) {
			return;
		}
		GameManager.instance.paused = false;
		tutorialPopup.SetActive (false);
		switchIcon.canScale = false;
		tutActive = false;
	}
}
