/*
 * Drives one stage button on the level map. SetUp applies the lock state, score text, stars and
 * sprite, then starts a coroutine that waits for Facebook scores and may show a friend's picture
 * for this stage. OnClickSelect passes the button's stage to MapController only while the button
 * is unlocked. DoLockanimation scales the lock icon in from zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Level button that opens up a scene
/// </summary>
public class LevelButton : MonoBehaviour {

    public Text levelScore;
	public Text StageText;
    public Image levelImage;
    private bool unlocked;
    public List<GameObject> stars = new List<GameObject>();
    public List<Sprite> lockedImage = new List<Sprite>();
    public List<Sprite> unlockedImage = new List<Sprite>();
	public GameObject lockIcon;
	public GameObject facebookFriend;
	public Image facebookImage;
	public int levelNum;
	public int stage = 1;
	public bool waiting;

	/// <summary>
	/// Sets up the level button
	/// </summary>
	/// <param name="num">Level Number</param>
	/// <param name="score">Score.</param>
	/// <param name="starscount">Starscount.</param>
	/// <param name="isUnlocked">If set to <c>true</c> is unlocked.</param>
	/// <param name="animationneeded">If set to <c>true</c> do and animation when the lock comes off.</param>
    public void SetUp(int num,string score,int starscount, bool isUnlocked,bool animationneeded = false)
    {
        unlocked = isUnlocked;
        levelScore.text = score;
		// num is a zero-based index into the sprite lists, while levelNum is one-based for the
		// resource name. MapController passes its level number minus one, so levelNum ends up
		// equal to that level number again.
		levelNum = num +1;
		StageText.text = "Stage " + stage.ToString ();       

        foreach (GameObject star in stars)
        {
            star.SetActive(false);
        }
		if (lockIcon) 
		{
			if (!animationneeded) {
				// With animationneeded the lock stays hidden even on a locked button, so
				// DoLockanimation can bring it back later with a scale-in.
				lockIcon.SetActive (!isUnlocked);
			} else{
				lockIcon.SetActive (false);
			}
		}
        // starscount must not exceed stars.Count, and zero leaves every star hidden.
        for (int i = 0; i < starscount; i++)
        {
            stars[i].SetActive(true);
        }

        if (isUnlocked)
        {
            levelImage.sprite = unlockedImage[num];   
        }
        else
        {
            levelImage.sprite = lockedImage[num];
        }
		facebookFriend.SetActive (false);
		// The coroutine is started by name, so this string-based StopCoroutine can cancel a wait
		// still running from an earlier SetUp.
		StopCoroutine ("WaitForScores");
		waiting = false;
		if (!waiting) 
		{
			
			StartCoroutine ("WaitForScores");

			
		}
    }

	IEnumerator WaitForScores()
	{
		waiting = true;
		while (!FBholder.instance.scoresLoaded) {
			yield return new WaitForFixedUpdate ();
		}
		yield return new WaitForFixedUpdate ();
		SetUpUser ();
	}

	public void OnClickSelect()
	{
		
		if (unlocked) 
		{
			MapController.instance.OnClickStage (stage);
		}
	}
		
	public void SetUpUser()
	{
		facebookFriend.SetActive (false);
		// Loads the level asset by path: levelNum 2 and stage 3 give Levels/Level_2_Stage_3. stage
		// comes from the inspector, not from SetUp.
		LevelInfo info = Resources.Load ("Levels/Level_" + levelNum.ToString () + "_Stage_" + stage.ToString ())as LevelInfo;
		
		Sprite friendPicture = FBholder.instance.GetIcon (info.levelScoreNumber,facebookImage,facebookFriend);
		if (friendPicture != FBholder.instance.empty) {
		
			facebookImage.sprite = friendPicture;	
			facebookFriend.SetActive (true);
		}
	}
	/// <summary>
	/// Show the lock icon off in an animation
	/// </summary>
	public void DoLockanimation()
	{
		lockIcon.SetActive (true);
		Hashtable hash = new Hashtable();
		hash.Add("scale",new Vector3(0,0,0));
		hash.Add("time", 1f);
		hash.Add("easetype", "easeInBack");
		iTween.ScaleFrom(lockIcon, hash);
	}

}
