/*
 * Spawns pooled floating text popups over world positions on this canvas. Each PopUpType entry
 * pairs a PopUpTypes value with a prefab. Start creates a pool of 20 for each prefab. ShowText
 * takes objects from those pools and places them over world positions.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PopUpType{
	public UICombatText.PopUpTypes myType;
	public GameObject popupObj;
}

public class UICombatText : MonoBehaviour {
	
	public static UICombatText instance;

	public List<PopUpType> textTypes = new List<PopUpType>();

	public float hightOffset;
	public float widthOffset;
	
	public float parentWidth;
	public float parentHeight;
	
	public enum PopUpTypes{
		damage, critDamage, gold, playerDamage, dake, ammo
	}

	public void Awake () {
		instance = this;
	}

	public void Start () {
		widthOffset = Screen.width * 0.5f;
		hightOffset = Screen.height * 0.5f;
		
		parentWidth = gameObject.GetComponent<RectTransform>().rect.width;
		parentHeight = gameObject.GetComponent<RectTransform>().rect.height;

		foreach(PopUpType type in textTypes){
			ObjectPool.instance.CreateNewPool(type.popupObj, 20);
		}
	}

	public void ShowText (PopUpTypes popType, Vector3 pos, string message) {
		foreach(PopUpType type in textTypes){
			// Every entry with a matching type spawns a popup, so duplicate entries produce
			// several popups for one call.
			if(type.myType == popType){
				GameObject g = ObjectPool.instance.GetAnObject(type.popupObj, 3);
				g.SetActive(true);
				g.transform.SetParent(transform);
				g.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				SetPosiition(g.GetComponent<RectTransform>(), pos);
				g.GetComponent<TextPopup>().SetUp(message);
			}
		}
	}

	/// <summary>
	/// Above 1000 the value is shortened: 1234 becomes "1.23k". Exactly 1000 is not above 1
	/// thousand, so it takes the other branch; 999.2 rounds up to "1000".
	/// </summary>
	public string SetNumber (float amt) {
		string number = string.Empty;
		float thousands = amt / 1000;
		if (thousands > 1f) {
			number = System.Math.Round(thousands, 2).ToString() + "k";
		}
		else {
			number = Mathf.CeilToInt(amt).ToString();
		}

		return number;
	}

	/// <summary>
	/// Shifts screen coordinates by half the screen size, divides by the screen size, then scales
	/// to the parent and subtracts the parent size. A point at the screen centre maps to an
	/// anchored position of 0, and the left edge maps to minus half the parent width. Screen size
	/// is the value cached in Start.
	/// </summary>
	private void SetPosiition(RectTransform trans, Vector3 pos) {
		Vector3 screenPos = CameraFollow.instance.myCam.WorldToScreenPoint(pos);
		screenPos.x += widthOffset;
		screenPos.y += hightOffset;
		
		screenPos.x = screenPos.x / Screen.width;
		screenPos.y = screenPos.y / Screen.height;
		
		screenPos.x = screenPos.x * parentWidth - parentWidth;
		screenPos.y = screenPos.y * parentHeight - parentHeight;
		
		trans.anchoredPosition = new Vector2(screenPos.x, screenPos.y);
		Vector3 position = trans.localPosition;
		position.z = 0;
		
		trans.localPosition = position;
	}
}
