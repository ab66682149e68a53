// Stand-in for UnityEngine.Rigidbody2D (and RigidbodyConstraints2D, ForceMode2D): holds the body's state; no motion is simulated.
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezeRotation = 4,
		FreezePosition = FreezePositionX | FreezePositionY,
		FreezeAll = FreezePosition | FreezeRotation,
	}

	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1,
	}

	/// <summary>
	/// Nothing moves the object: velocity and the rest are only held (position is the transform's).
	/// AddForce changes velocity: Force by force / mass * Time.fixedDeltaTime (one physics step of
	/// it), Impulse by force / mass.
	/// A kinematic body takes no force, and a frozen axis keeps its velocity.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public bool isKinematic;
		public RigidbodyConstraints2D constraints;
		public float mass = 1f;

		/// <summary>The body's place is its transform's (x, y); setting it moves the transform (z kept).</summary>
		public Vector2 position
		{
			get { return transform.position; }
			set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
		}

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (isKinematic || mass <= 0f) return;
			float scale = mode == ForceMode2D.Impulse ? 1f / mass : Time.fixedDeltaTime / mass;
			Vector2 v = velocity;
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) == 0) v.x += force.x * scale;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) == 0) v.y += force.y * scale;
			velocity = v;
		}
	}
}
