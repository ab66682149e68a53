using UnityEngine;

/// <summary>
/// Spins by rotate degrees per second on each axis, independent of frame rate.
/// </summary>
public class RotateObject : MonoBehaviour {

	public Vector3 rotate;

	// Update is called once per frame
	void Update () {
		transform.Rotate (rotate * Time.deltaTime);
	}
}
