// Stand-in for UnityEngine.Physics2D and RaycastHit2D: ray and circle queries over the enabled colliders on active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;

		public Transform transform { get { return collider != null ? collider.transform : null; } }

		/// <summary>True when something was hit.</summary>
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	/// <summary>
	/// Queries test every enabled Collider2D on an active object (triggers too, as the engine does by
	/// default) whose gameObject.layer is in layerMask, using the simple shapes of Colliders2D.cs.
	/// A ray that starts inside a collider hits it at distance 0.
	/// </summary>
	public static class Physics2D
	{
		public const int AllLayers = -1;
		public const int DefaultRaycastLayers = ~(1 << 2);

		static IEnumerable<Collider2D> Candidates(int layerMask)
		{
			foreach (var col in Object.FindObjectsOfType<Collider2D>())
				if (col.isActiveAndEnabled && (layerMask & (1 << col.gameObject.layer)) != 0)
					yield return col;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var best = new RaycastHit2D();
			float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			if (len <= 0f) return best;
			var dir = new Vector2(direction.x / len, direction.y / len);
			float bestDistance = float.PositiveInfinity;
			foreach (var col in Candidates(layerMask))
			{
				if (!col.Cast(origin, dir, distance, out float d, out Vector2 n) || d >= bestDistance) continue;
				bestDistance = d;
				best = new RaycastHit2D { collider = col, distance = d, normal = n, point = new Vector2(origin.x + dir.x * d, origin.y + dir.y * d) };
			}
			return best;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<Collider2D>();
			foreach (var col in Candidates(layerMask))
				if (col.Overlaps(point, radius)) hits.Add(col);
			return hits.ToArray();
		}
	}
}
