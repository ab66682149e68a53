/*
 * Each physics step, shows a countdown of the player's remaining buff as hh:mm:ss, or hides the
 * icon when no buff is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoostIcon : MonoBehaviour {

	public static UIBoostIcon instance;

	public Text buffText;

	public GameObject icon;

	public void Awake () {
		instance = this;
	}

	public void FixedUpdate() {
		if (PlayerInfo.instance.HasBuff()) {
			// Abs means a negative remainder is shown by its size. For example, 3725 seconds gives
			// 1 hour, then 125 left gives 2 minutes and 5 seconds, shown as "01:02:05".
			float seconds = Mathf.Abs(PlayerInfo.instance.RemainingBuff());
			float hours = Mathf.Floor(seconds / 3600f);
			seconds -= hours * 3600f;
			float minutes = Mathf.Floor(seconds / 60f);
			seconds -= minutes * 60f;
			buffText.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.FloorToInt(hours), Mathf.FloorToInt(minutes), Mathf.FloorToInt(seconds));
			icon.SetActive(true);
		}
		else
			icon.SetActive(false);
	}
}
