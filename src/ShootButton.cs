/*
 * Makes the shoot button fire repeatedly. It calls OnHoldShoot at once when pressed and then every
 * frame while down is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShootButton : MonoBehaviour, IPointerDownHandler, IPointerExitHandler {

    public UIManager myManager;
    bool down;

    public void OnPointerDown(PointerEventData eventData)
    {
        myManager.OnHoldShoot();
        down = true;
    }

    /// <summary>
    /// Only leaving the button clears down, and that stops the per-frame shooting in Update.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        
        down =false;

    }

    public void Update()
    {
        if (down)
        {
            myManager.OnHoldShoot();
        }
    }
}
