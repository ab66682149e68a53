/*
 * Pulses the scale between minSize and maxSize times the starting scale, measured on the y axis.
 * Each frame it grows or shrinks by speed times deltaTime of the current scale, so it can
 * overshoot a bound by one step before upFirst flips direction. For example, speed 1 at 60 fps
 * changes the scale by about 1.7% per frame. Clearing canScale freezes the current scale.
 */
using UnityEngine;

public class ScalePulse : MonoBehaviour 
{
	public float speed = 1;
	public float minSize = 0.8f;
	public float maxSize = 1.2f;
	Vector3 startScale;
	public bool upFirst = true;

	public bool canScale = true;
	void Start ()
	{
		startScale = transform.localScale;
	}

	void Update () 
	{
		if (!canScale)
			return;
		if (upFirst) 
		{
			if (transform.localScale.y <= startScale.y * maxSize) 
			{
				transform.localScale += transform.localScale * speed * Time.deltaTime;
			} 
			else 
			{
				upFirst = false;
			}
		} 
		else if (transform.localScale.y >= startScale.y * minSize) 
		{
			transform.localScale -= transform.localScale * speed * Time.deltaTime;
		} 
		else 
		{
			upFirst = true;
		}
	}

}
