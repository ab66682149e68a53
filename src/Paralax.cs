/*
 * Background layer that registers with CameraFollow in Start. On each Move call from the camera it
 * sets its x, and also its y when vertMovement is on, to distance times the camera position; for
 * example, distance 0.5 with the camera at x 10 puts the layer at x 5.
 */
using UnityEngine;

public class Paralax : MonoBehaviour {

	public Transform cameraTransform;

	public bool vertMovement;

	public float distance = 0.5f;


	// Use this for initialization
	void Start () {
		CameraFollow.instance.paralax.Add(this);
		cameraTransform = CameraFollow.instance.transform;
	}

	public void Move()
	{
		Vector3 pos = transform.position;
		pos.x = distance  * cameraTransform.position.x;

		if(vertMovement)
		{
			pos.y = distance  * cameraTransform.position.y;
		}
		transform.position = pos;
	}
}
