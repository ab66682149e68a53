/*
 * Opens and closes a shop panel, playing the button sound each time.
 */
using UnityEngine;

public class UIDakeShop : MonoBehaviour {

	public static UIDakeShop instance;

	public GameObject menu;

	public void Awake () {
		instance = this;
	}

	public void OnClickBack () {
		menu.SetActive(false);
		MenuSoundManager.instance.PlaySound("ui_button");
	}

	public void OnClickShow () {
		menu.SetActive(true);
		MenuSoundManager.instance.PlaySound("ui_button");
	}
}
