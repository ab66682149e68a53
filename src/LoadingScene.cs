using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits in the LoadingScene and loads the scene that the menus stored in PlayerPrefs "SceneToLoad".
/// </summary>
public class LoadingScene : MonoBehaviour {

	void Start () {
		SceneManager.LoadScene(PlayerPrefs.GetString("SceneToLoad", "MainMenu"));
	}
}
