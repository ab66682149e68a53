using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shows popup text for for aquired loot
/// </summary>
public class TextPopup : MonoBehaviour {
	//The text we are showing
	public Text text;
	//The transform we are moving
	public RectTransform myTransform;
	private float parentWidth;
	private float parentHeight;
	//The start position of our text
	public Vector3 startPos = Vector3.zero;
	private float hightOffset;
	private float widthOffset;
	//How fast our text moves
	public float speed;
	//Whether we are scaling our text
	public bool scale;
	//How far we are scaling or moving our text
	public float amt;

	public AnimationCurve scaleCurve;
	public AnimationCurve moveCurve;
	public AnimationCurve fadeCurve;
	public CanvasGroup canGroup;
	//How far away do we want our text to move from the origin
	public float moveDis = 3;
	//How long our text lives
	public float lifeTime;
	public List<GameObject> healthOrbs = new List <GameObject>();
	/// <summary>
	/// Shows message at the current position and starts the rise, scale and fade. Moving it last in
	/// sibling order draws it above its siblings.
	/// </summary>
	public void SetUp(string message)
	{
		text.text = message;

		myTransform.localScale = new Vector3 (1, 1, 1);
		startPos = this.transform.position;
		StartCoroutine (DoMovement ());
        transform.SetAsLastSibling();
	}

	/// <summary>
	/// Runs for lifeTime seconds, sampling each curve at a 0..1 fraction of the lifetime; e.g.
	/// lifeTime 2 at 0.5 seconds samples 0.25. A lifeTime of zero or less skips the loop entirely.
	/// </summary>
	IEnumerator DoMovement()
	{
		float timer = 0;
		while(timer < lifeTime)
		{
			float s = scaleCurve.Evaluate (timer / lifeTime);
            this.transform.localScale = new Vector3(s, s, s);
            canGroup.alpha = fadeCurve.Evaluate (timer / lifeTime);
            this.transform.position = startPos + new Vector3(0, moveCurve.Evaluate (timer / lifeTime) *moveDis, 0);
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}

	}

	/// <summary>
	/// Converts a world position to anchored UI space: screen pixels become a 0..1 fraction, which
	/// is scaled by the parent size and then shifted back by one parent size. E.g. a fraction of
	/// 0.5 with a width of 800 gives -400.
	/// </summary>
	void SetPosiition(Transform start)
	{
		Vector3 pos = Camera.main.WorldToScreenPoint(start.position);
		pos.x +=  widthOffset;
		pos.y +=  hightOffset;

		pos.x = pos.x / Screen.width;
		pos.y = pos.y / Screen.height;
		pos.x = pos.x * parentWidth - parentWidth;
		pos.y = pos.y * parentHeight - parentHeight;

		myTransform.anchoredPosition = new Vector2 (pos.x,pos.y);

		// Zero the local z so the text stays on the canvas plane.
		Vector3 zspot = myTransform.localPosition;
		zspot.z = 0;
		myTransform.localPosition = zspot;
	}

	/// <summary>
	/// Remove ourselves from the pool so we can be reused
	/// </summary>
	public void Done(){
		// Hands the object back to the shared pool instead of destroying it.
		ObjectPool.instance.ReturnAnObject (this.gameObject);
	}
}
