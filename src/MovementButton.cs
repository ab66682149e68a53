/*
 * Touch button that holds left or right movement on UIManager while a pointer is on it. Pressing
 * it, or sliding onto it, lights the sprite and starts the hold; sliding onto it also stops the
 * paired opposite button, so dragging a finger across switches direction. Leaving or releasing
 * stops the hold. While held, Update repeats the hold call every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MovementButton : MonoBehaviour, IPointerEnterHandler,IPointerDownHandler,IPointerExitHandler, IPointerUpHandler {

    public UIManager myManager;

    public bool leftMovement;
    /// <summary>
    /// Set by StartButton and cleared by StopButton; Update uses it to repeat the hold call each
    /// frame.
    /// </summary>
    private bool down;

    public MovementButton otherButton;

    public Sprite bOn;
    public Sprite bOff;

    public Image image;

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Enter " + this.gameObject.name);
        // Stopping the other button first keeps both directions from being held at once when a
        // finger slides between them.
        otherButton.StopButton();
        StartButton();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        StartButton();
    }

    public void OnPointerExit(PointerEventData eventData)
    {

        StopButton();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        StopButton();
    }

    public void StartButton()
    {
        image.sprite = bOn;
        if (leftMovement)
        {
            myManager.OnHoldLeft();
        }
        else
        {
            myManager.OnHoldRight();
        }
        down = true;
    }

    public void StopButton()
    {
        image.sprite = bOff;
        if (leftMovement)
        {
            myManager.OnStopHoldLeft();
        }
        else
        {
            myManager.OnStopHoldRight();
        }
        down = false;
    }

    public void Update()
    {
        if(down)
        {
            if (leftMovement)
            {
                myManager.OnHoldLeft();
            }
            else
            {
                myManager.OnHoldRight();
            }
        }
    }
}
