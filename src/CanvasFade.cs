/*
 * Fades a CanvasGroup in or out over time after an optional delay. Input is switched off before a
 * fade-out starts and switched back on only once a fade-in has finished.
 */
using UnityEngine;
using System.Collections;

public class CanvasFade : MonoBehaviour {

    public CanvasGroup myGroup;
    public float speed = 3;
    public void FadeOut(float delay = 0)
    {
        StartCoroutine(DoFadeOut(delay));
    }

    IEnumerator DoFadeOut(float delay = 0)
    {
        
        yield return new WaitForSeconds(delay);
        myGroup.blocksRaycasts = false;
        myGroup.interactable = false; 
        while (myGroup.alpha > 0)
        {
            // Alpha changes by deltaTime × speed each frame, so with speed 3 a full fade takes
            // about a third of a second. Neither fade stops the other, so running both at once
            // leaves two coroutines changing alpha.
            myGroup.alpha -= Time.deltaTime * speed;
            yield return new WaitForEndOfFrame();
        }
        myGroup.alpha = 0;
    }

    public void FadeIn(float delay = 0)
    {
        StartCoroutine(DoFadeIn(delay));
    }

    IEnumerator DoFadeIn(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        while (myGroup.alpha < 1)
        {
            myGroup.alpha += Time.deltaTime * speed;
            yield return new WaitForEndOfFrame();
        }
        myGroup.alpha = 1;
        myGroup.blocksRaycasts = true;
        myGroup.interactable = true;
    }
}
