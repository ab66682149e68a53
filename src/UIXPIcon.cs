using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD icon with the player's level and a bar filled by the XP gained within that level.
/// </summary>
public class UIXPIcon : MonoBehaviour {

	public static UIXPIcon instance;

	public Text level;
	public Image xpBar;

	void Awake () {
		instance = this;
	}

	void Start () {
		if(!PlayerInfo.instance)
			return;
		level.text = PlayerInfo.instance.level.ToString();
		SetXP(PlayerInfo.instance.GetXPPercent());
	}

	/// <summary>
	/// amt is the 0..1 share of the current level's XP already gained.
	/// </summary>
	public void SetXP (float amt) {
		xpBar.fillAmount = Mathf.Clamp01(amt);
	}
}
