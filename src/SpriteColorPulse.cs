/*
 * Makes a UI Image swing between baseColor and targetColor while pulsing is true. StartPulse sets
 * the target and starts the swing, and EndPulse stops it on a given color.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteColorPulse : MonoBehaviour {

	public Image image;
	public Color baseColor;
	public Color targetColor;
	float curTime;
	public bool pulsing = false;
	public float intervalSpeed = 1f;
	// Use this for initialization
	void Start () {
		baseColor = image.color;
	}
	public void StartPulse(Color color){
		targetColor = color;
		pulsing = true;
	}
	public void EndPulse(Color color){
		baseColor = color;
		image.color = baseColor;
		pulsing = false;
	}
	// Update is called once per frame
	void Update () {
	
		if (pulsing) {
			curTime+= Time.deltaTime;

			// perc goes 1 → 0 → 1 every 2π/intervalSpeed seconds; at curTime 0 it is 1, so the
			// image shows targetColor.
			float perc = ((Mathf.Cos(curTime * intervalSpeed) + 1)*0.5f);
			
			Vector4 blended = Vector4.Lerp(new Vector4(baseColor.r,baseColor.g,baseColor.b,baseColor.a),new Vector4(targetColor.r,targetColor.g,targetColor.b,targetColor.a),perc);
			
			image.color = new Color(blended.x,blended.y,blended.z,blended.w);
		}
	}
}
