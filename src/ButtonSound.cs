/*
 * Gives UI buttons two click handlers that play the forward or back menu sound through the shared
 * MenuSoundManager.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {

    public void OnClickSound()
    {
        MenuSoundManager.instance.PlaySound("ui_button");
    }

    public void OnClickBackSound()
    {
        MenuSoundManager.instance.PlaySound("ui_back");
    }
}
