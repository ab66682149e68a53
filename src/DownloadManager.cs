/*
 * Waits one second, fades a tap prompt in over about one second of frames, then loads the Splash
 * scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class DownloadManager : MonoBehaviour 
{
    public CanvasGroup tap;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(LoadSplash());
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
     IEnumerator LoadSplash()
    {
        yield return new WaitForSeconds(1);
        // Alpha gains each frame's duration, so it reaches 1 after roughly one second of frames.
        while (tap.alpha < 1)
        {
            tap.alpha += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Application.LoadLevel("Splash");
    }
}
