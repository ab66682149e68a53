using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Panel announcing a new player level with that level's message. In play it opens as soon as the
/// level is gained; on the salvage screen it opens for each level the XP bar crosses, and the
/// salvage animation waits until OK is pressed.
/// </summary>
public class UILevelUpPanel : MonoBehaviour {

	public static UILevelUpPanel instance;

	public GameObject panel;

	public Text level;
	public Text message;

	public int shownLevel;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Shows the level the player has just reached.
	/// </summary>
	public void DoLevelUp () {
		ShowLevel(PlayerInfo.instance.level);
	}

	/// <summary>
	/// Shows the given level; the salvage screen passes each level as its bar crosses it.
	/// </summary>
	public void OnClickLevelUp (int newLevel) {
		ShowLevel(newLevel);
	}

	void ShowLevel (int newLevel) {
		shownLevel = newLevel;
		level.text = newLevel.ToString();

		// levels is indexed by level number; a level without an entry has no message.
		if(newLevel >= 0 && newLevel < PlayerInfo.instance.levels.Count)
			message.text = PlayerInfo.instance.levels[newLevel].levelUpMessage;
		else
			message.text = string.Empty;

		panel.SetActive(true);

		Hashtable h = new Hashtable();
		h.Add("scale", new Vector3(0.0f, 0.0f, 0.0f));
		h.Add("time", 0.5f);
		h.Add("easetype", "easeOutBack");
		iTween.ScaleFrom(panel, h);
	}

	/// <summary>
	/// Closes the panel and lets a waiting salvage screen carry on with its XP animation.
	/// </summary>
	public void OnClickOK () {
		panel.SetActive(false);

		if(UIEndGameSalvage.instance)
			UIEndGameSalvage.instance.OnClickOKLevelUp();
		else
			MenuSoundManager.instance.PlaySound("ui_button");
	}
}
