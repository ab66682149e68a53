// Stand-in for UnityEngine.Camera: an orthographic camera looking along +z without rotation, mapping world points to the Screen.
namespace UnityEngine
{
	/// <summary>
	/// Camera.main is the first enabled camera on an active object tagged "MainCamera", else the first
	/// enabled camera, else null. Projection is orthographic only: orthographicSize is half the view
	/// height in world units and aspect is Screen.width / Screen.height.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var cam in FindObjectsOfType<Camera>())
				{
					if (!cam.isActiveAndEnabled) continue;
					if (cam.CompareTag("MainCamera")) return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}

		/// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			float x = ((position.x - eye.x) / halfW + 1f) * 0.5f * Screen.width;
			float y = ((position.y - eye.y) / halfH + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, position.z - eye.z);
		}
	}
}
