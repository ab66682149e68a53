/*
 * Runs the tutorial's checkpoint pop-ups. ReachedCheckPoint shows the image for the current
 * checkpoint over a background, hides the player UI and moves the counter on. OnClickStart hides
 * the pop-up, brings back the player UI, shows the board for the checkpoint just passed and
 * unfreezes the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {

    public static TutorialManager instance;
    public CanvasFade message;
    public CanvasFade bg;
    public CanvasFade playerUI;
    public Image tutorialImage;
    public int currentCheckPoint;

    public List<Sprite> tutorialImages = new List<Sprite>();
    public List<GameObject> tutorialBoard = new List<GameObject>();

    public void Awake()
    {
        instance = this;
    }

    public void OnClickStart()
    {
        message.FadeOut(0);
        bg.FadeOut(0);
        playerUI.FadeIn(0.3f);
        // currentCheckPoint has already been increased by ReachedCheckPoint, so after the first
        // checkpoint this shows tutorialBoard[0]. Before any checkpoint no board is shown.
        if (currentCheckPoint - 1 >= 0)
        {
            tutorialBoard[currentCheckPoint-1].SetActive(true);
            iTween.ScaleFrom(tutorialBoard[currentCheckPoint - 1], new Vector3(0, 0, 0), 1f);
        }
        UIManager.instance.playerController.freeze = false;
    }

    public void ReachedCheckPoint()
    {
        // Both lists are indexed by checkpoint, so each needs an entry for every checkpoint
        // reached.
        tutorialImage.sprite = tutorialImages[currentCheckPoint];
        message.FadeIn(0.3f);
        bg.FadeIn(0.3f);
        playerUI.FadeOut(0);
        currentCheckPoint++;
    }

}
