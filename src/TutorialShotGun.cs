/*
 * When Tutorial_Shotgun is 1, steps through the shotgun tutorial's buttons and panels one pair at
 * a time. Completing it stores 2 and sets NeedsSwitchTutorial for the weapon-switch tutorial.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialShotGun : MonoBehaviour {

	public GameObject tutorialPanel;
	public int currnetItem;
	public List<GameObject> buttons = new List<GameObject>();
	public List<GameObject> panels = new List<GameObject> ();

	void Awake()
	{
		if (PlayerPrefs.GetInt ("Tutorial_Shotgun", 0) == 1) 
		{
			tutorialPanel.SetActive (true);
			ShowItems ();
		}

	}

	public void CompleteTutorial()
	{
		PlayerPrefs.SetInt ("Tutorial_Shotgun", 2);
		PlayerPrefs.SetInt	("NeedsSwitchTutorial", 1);
		buttons [currnetItem].SetActive (false);
		panels [currnetItem].SetActive (false);
		tutorialPanel.SetActive (false);
	}

	public void Advance()
	{
		buttons [currnetItem].SetActive (false);
		panels [currnetItem].SetActive (false);
		// buttons and panels must both have an entry at the new index.
		currnetItem++;
		ShowItems ();
	}

	void ShowItems()
	{
		buttons [currnetItem].SetActive (true);
		panels [currnetItem].SetActive (true);
	}
}
