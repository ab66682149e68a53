using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The life panel: shows the player's lives and counts down to the next one while open.
/// </summary>
public class UILifeRegen : MonoBehaviour {

	public static UILifeRegen instance;

	public GameObject panel;

	public Text lives;
	public Text timer;

	/// <summary>
	/// Shown instead of the timer when every life is there.
	/// </summary>
	public GameObject fullLives;

	/// <summary>
	/// Seconds left to the next life, counted down between refreshes.
	/// </summary>
	public float secondsToNextLife;

	private float refreshTimer;

	void Awake () {
		instance = this;
	}

	public void SetUp () {
		panel.SetActive(true);
		Refresh();
	}

	/// <summary>
	/// Lets PlayerInfo give back the lives that have charged, then shows the count and the wait.
	/// </summary>
	public void Refresh () {
		secondsToNextLife = PlayerInfo.instance.CheckLives();
		refreshTimer = 1f;
		ShowValues();
	}

	void ShowValues () {
		bool full = PlayerInfo.instance.lives >= 3;

		lives.text = PlayerInfo.instance.lives.ToString();

		if(fullLives)
			fullLives.SetActive(full);
		timer.gameObject.SetActive(!full);

		// Shown as minutes and seconds, rounded up: 125.2 s shows 2:06.
		int seconds = Mathf.Max(0, Mathf.CeilToInt(secondsToNextLife));
		timer.text = (seconds / 60).ToString() + ":" + (seconds % 60).ToString("00");
	}

	/// <summary>
	/// Counts down in real time, so a paused game still shows the wait, and asks PlayerInfo again
	/// every second, which also gives back a life whose wait has run out.
	/// </summary>
	void Update () {
		if(!panel.activeSelf)
			return;

		secondsToNextLife -= Time.unscaledDeltaTime;
		refreshTimer -= Time.unscaledDeltaTime;

		if(refreshTimer <= 0)
			Refresh();
		else
			ShowValues();
	}

	public void OnClickClose () {
		MenuSoundManager.instance.PlaySound("ui_back");
		panel.SetActive(false);
	}
}
