/*
 * Floating health bar that follows a character's hbarPos on the canvas. SetUp caches the screen
 * and parent sizes, sets the level and name, colours the bar by difficulty and starts a coroutine
 * that repositions the bar every fixed step. SetHealth shows as many bar segments as the health
 * fraction requires.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIHealthBar : MonoBehaviour {

	public Image[] hbars;

	public Transform myUnit;

	public Text level;
	public Text zName;
	public Image skull;

	public Color colorNothing;
	public Color colorEasy;
	public Color colorNormal;
	public Color colorHard;
	public Color colorExtreme;

	public Color colorSkullNothing;
	public Color colorSkullEasy;
	public Color colorSkullNormal;
	public Color colorSkullHard;
	public Color colorSkullExtreme;

	public Color colorNumberNothing;
	public Color colorNumberEasy;
	public Color colorNumberNormal;
	public Color colorNumberHard;
	public Color colorNumberExtreme;

	public RectTransform myTransform;
	
	public float hightOffset;
	public float widthOffset;
	
	public RectTransform parentRect;
	public float parentWidth;
	public float parentHeight;

	public void SetUp (DestructableCharacter character) {
		myUnit = character.hbarPos;
		myTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		widthOffset = Screen.width * 0.5f;
		hightOffset = Screen.height * 0.5f;
		
		parentWidth = myTransform.parent.gameObject.GetComponent<RectTransform>().rect.width;
		parentHeight = myTransform.parent.gameObject.GetComponent<RectTransform>().rect.height;

		level.text = character.myStats.level.ToString();
		zName.text = character.myStats.characterName;

		// Difficulties 0 to 4 each have a colour set. Any other value leaves the prefab colours.
		// The name and skull colours are assigned inside the loop, so they change only when hbars
		// has entries. Difficulty 4 hides the level as "??".
		switch(character.myStats.difficulty){
			case 0:
				level.color = colorNumberNothing;
				foreach(Image hbar in hbars){
					zName.color = colorNothing;
					hbar.color = colorNothing;
					skull.color = colorSkullNothing;
				}
				break;
			case 1:
				level.color = colorNumberEasy;
				foreach(Image hbar in hbars){
					zName.color = colorEasy;
					hbar.color = colorEasy;
					skull.color = colorSkullEasy;
				}
				break;
			case 2:
				level.color = colorNumberNormal;
				foreach(Image hbar in hbars){
					zName.color = colorNormal;
					hbar.color = colorNormal;
					skull.color = colorSkullNormal;
				}
				break;
			case 3:
				level.color = colorNumberHard;
				foreach(Image hbar in hbars){
					zName.color = colorHard;
					hbar.color = colorHard;
					skull.color = colorSkullHard;
				}
				break;
			case 4:
				level.color = colorNumberExtreme;
				foreach(Image hbar in hbars){
					zName.color = colorExtreme;
					hbar.color = colorExtreme;
					skull.color = colorSkullExtreme;
					level.text = "??";
				}
				break;
		}
		StartCoroutine(UpdatePosition());
	}

	public virtual void SetHealth (float amt) {
		// amt is a fraction of full health. With 5 segments, 0.41 gives CeilToInt(2.05), so 3
		// segments show. Any positive amount shows at least one segment. The Length check caps
		// values above 1.
		int barsNeeded = Mathf.CeilToInt(amt * hbars.Length);
		foreach(Image bar in hbars){
			bar.gameObject.SetActive(false);
		}
		for(int i = 0; i < barsNeeded; i++){
			if(hbars.Length > i)
				hbars[i].gameObject.SetActive(true);
		}
	}

	protected IEnumerator UpdatePosition() {
		while(true){
			SetPosiition();
			yield return new WaitForFixedUpdate();
		}
	}
	
	protected virtual void SetPosiition() {
		// Unity's null check is also true after the followed transform is destroyed, so the bar
		// removes itself, which ends the coroutine.
		if(myUnit == null) {
			Destroy(gameObject);
			return;
		}

		// Uses the same mapping as the combat text popups: a point at the screen centre lands at
		// an anchored position of 0. Screen and parent sizes are the values cached in SetUp.
		Vector3 screenPos = CameraFollow.instance.myCam.WorldToScreenPoint(myUnit.position);
		screenPos.x += widthOffset;
		screenPos.y += hightOffset;
		
		screenPos.x = screenPos.x / Screen.width;
		screenPos.y = screenPos.y / Screen.height;
		
		screenPos.x = screenPos.x * parentWidth - parentWidth;
		screenPos.y = screenPos.y * parentHeight - parentHeight;
		
		myTransform.anchoredPosition = new Vector2(screenPos.x, screenPos.y);
		Vector3 position = myTransform.localPosition;
		position.z = 0;
		
		myTransform.localPosition = position;
	}
}
