using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the remaining boost time as HH:MM:SS while a buff is active.
/// </summary>
public class UIBoostIcon : MonoBehaviour {

	public static UIBoostIcon instance;

	public Text buffText;

	public GameObject icon;

	public void Awake () {
		instance = this;
	}

	public void FixedUpdate() {
		if (PlayerInfo.instance.HasBuff()) {
			// Abs guards against a negative remainder; e.g. 3725 s gives 01:02:05.
			float h = Mathf.Abs(PlayerInfo.instance.RemainingBuff());
			float f = Mathf.Floor(h / 3600f);
			h -= f * 3600f;
			float f2 = Mathf.Floor(h / 60f);
			h -= f2 * 60f;
			float f3 = h;
			buffText.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.FloorToInt(f), Mathf.FloorToInt(f2), Mathf.FloorToInt(f3));
			icon.SetActive(true);
		}
		else
			icon.SetActive(false);
	}
}
