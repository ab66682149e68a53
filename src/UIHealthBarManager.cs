using UnityEngine;

/// <summary>
/// Hands out the enemies' health bars, placed under this object. The "ShowHealthBars" setting (1
/// by default, 0 from the settings menu's off toggle) decides whether they are seen.
/// </summary>
public class UIHealthBarManager : MonoBehaviour {

	public static UIHealthBarManager instance;

	/// <summary>
	/// Prefab holding a UIHealthBar.
	/// </summary>
	public GameObject healthBar;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Always returns a bar, since the character updates it on every hit; with bars turned off it
	/// is returned hidden.
	/// </summary>
	public UIHealthBar GetHealthBar (DestructableCharacter character) {
		GameObject g = Instantiate(healthBar);
		// Parented first: SetUp reads the parent's rect.
		g.transform.SetParent(transform);
		g.transform.localScale = new Vector3(1, 1, 1);

		UIHealthBar bar = g.GetComponent<UIHealthBar>();
		bar.SetUp(character);

		if(PlayerPrefs.GetInt("ShowHealthBars", 1) == 0)
			g.SetActive(false);

		return bar;
	}
}
