/*
 * Blends a SpriteRenderer's color between baseColor and targetColor on a cosine cycle while
 * pulsing is true. startPulse starts the cycle in Start, using whatever targetColor is already set
 * on the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteRendererColorPulse : MonoBehaviour {

	public SpriteRenderer image;

	public Color baseColor;
	public Color targetColor;

	public float curTime;
	public bool pulsing = false;
	public bool startPulse = false;
	public float intervalSpeed = 1f;
	// Use this for initialization
	void Start () {
		// baseColor is taken from the renderer first, so the cycle blends from its starting color.
		baseColor = image.color;
		if (startPulse) {
			pulsing = true;
		}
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
			// curTime is never reset, so a restarted pulse picks up mid-cycle.
			curTime+= Time.deltaTime;
			
			float perc = ((Mathf.Cos(curTime * intervalSpeed) + 1)*0.5f);
			
			Vector4 blended = Vector4.Lerp(new Vector4(baseColor.r,baseColor.g,baseColor.b,baseColor.a),new Vector4(targetColor.r,targetColor.g,targetColor.b,targetColor.a),perc);
			
			image.color = new Color(blended.x,blended.y,blended.z,blended.w);
		}
	}
}
