// Stand-in for UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D and Collision2D: simple shapes for the Physics2D queries.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Shapes sit at transform.position + offset (scaled by transform.lossyScale) and ignore rotation.
	/// Contacts are not simulated: the host delivers them with SendMessage (see Collision2D).
	/// </summary>
	public abstract class Collider2D : Behaviour
	{
		/// <summary>
		/// Unity's Collider2D also has members such as bounds, attachedRigidbody, sharedMaterial
		/// and OverlapPoint, which this class lacks.
		/// </summary>
		public bool isTrigger;
		public Vector2 offset;

		internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }

		internal Vector2 Center
		{
			get
			{
				Vector3 p = transform.position, s = transform.lossyScale;
				return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
			}
		}

		/// <summary>Whether the shape overlaps the circle.</summary>
		internal abstract bool Overlaps(Vector2 center, float radius);

		/// <summary>Nearest hit of the ray (unit direction) within maxDistance; a start inside hits at 0 with normal -direction.</summary>
		internal abstract bool Cast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override bool Overlaps(Vector2 c, float r)
		{
			Vector2 o = Center, s = Scale;
			float hx = size.x * s.x * 0.5f, hy = size.y * s.y * 0.5f;
			float dx = c.x - Math.Clamp(c.x, o.x - hx, o.x + hx), dy = c.y - Math.Clamp(c.y, o.y - hy, o.y + hy);
			return dx * dx + dy * dy <= r * r;
		}

		internal override bool Cast(Vector2 p, Vector2 d, float max, out float distance, out Vector2 normal)
		{
			Vector2 o = Center, s = Scale;
			float[] lo = { o.x - size.x * s.x * 0.5f, o.y - size.y * s.y * 0.5f };
			float[] hi = { o.x + size.x * s.x * 0.5f, o.y + size.y * s.y * 0.5f };
			float[] pa = { p.x, p.y }, da = { d.x, d.y };
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			distance = 0f;
			normal = new Vector2(-d.x, -d.y);
			for (int a = 0; a < 2; a++)
			{
				if (Math.Abs(da[a]) < 1e-9f)
				{
					if (pa[a] < lo[a] || pa[a] > hi[a]) return false;
					continue;
				}
				float t1 = (lo[a] - pa[a]) / da[a], t2 = (hi[a] - pa[a]) / da[a];
				if (Math.Min(t1, t2) > tMin) { tMin = Math.Min(t1, t2); axis = a; }
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			if (tMin > tMax || tMax < 0f) return false;
			if (tMin <= 0f) return true;
			if (tMin > max) return false;
			distance = tMin;
			normal = axis == 0 ? new Vector2(-Math.Sign(d.x), 0f) : new Vector2(0f, -Math.Sign(d.y));
			return true;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		float WorldRadius { get { Vector2 s = Scale; return radius * Math.Max(s.x, s.y); } }

		internal override bool Overlaps(Vector2 c, float r)
		{
			Vector2 o = Center;
			float dx = c.x - o.x, dy = c.y - o.y, rr = WorldRadius + r;
			return dx * dx + dy * dy <= rr * rr;
		}

		internal override bool Cast(Vector2 p, Vector2 d, float max, out float distance, out Vector2 normal)
		{
			Vector2 o = Center;
			float r = WorldRadius, mx = p.x - o.x, my = p.y - o.y;
			float b = mx * d.x + my * d.y, c = mx * mx + my * my - r * r;
			distance = 0f;
			normal = new Vector2(-d.x, -d.y);
			if (c <= 0f) return true;
			float disc = b * b - c;
			if (b > 0f || disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t > max) return false;
			distance = t;
			float nx = mx + d.x * t, ny = my + d.y * t, len = (float)Math.Sqrt(nx * nx + ny * ny);
			if (len > 0f) normal = new Vector2(nx / len, ny / len);
			return true;
		}
	}

	/// <summary>The outline is points (local, default a unit square), tested as a polygon.</summary>
	public class PolygonCollider2D : Collider2D
	{
		/// <summary>
		/// Unity's PolygonCollider2D can hold several paths (pathCount, GetPath, SetPath); this one
		/// has only the single outline points.
		/// </summary>
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		Vector2[] World()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			var w = new Vector2[points.Length];
			for (int i = 0; i < w.Length; i++)
				w[i] = new Vector2(p.x + (points[i].x + offset.x) * s.x, p.y + (points[i].y + offset.y) * s.y);
			return w;
		}

		static bool Inside(Vector2[] w, Vector2 q)
		{
			bool inside = false;
			for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
				if ((w[i].y > q.y) != (w[j].y > q.y) && q.x < (w[j].x - w[i].x) * (q.y - w[i].y) / (w[j].y - w[i].y) + w[i].x)
					inside = !inside;
			return inside;
		}

		internal override bool Overlaps(Vector2 c, float r)
		{
			var w = World();
			if (w.Length < 3) return false;
			if (Inside(w, c)) return true;
			for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
			{
				float ex = w[i].x - w[j].x, ey = w[i].y - w[j].y, len2 = ex * ex + ey * ey;
				float t = len2 > 0f ? Math.Clamp(((c.x - w[j].x) * ex + (c.y - w[j].y) * ey) / len2, 0f, 1f) : 0f;
				float dx = c.x - (w[j].x + ex * t), dy = c.y - (w[j].y + ey * t);
				if (dx * dx + dy * dy <= r * r) return true;
			}
			return false;
		}

		internal override bool Cast(Vector2 p, Vector2 d, float max, out float distance, out Vector2 normal)
		{
			var w = World();
			distance = 0f;
			normal = new Vector2(-d.x, -d.y);
			if (w.Length < 3) return false;
			if (Inside(w, p)) return true;
			float best = float.PositiveInfinity;
			for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
			{
				float ex = w[i].x - w[j].x, ey = w[i].y - w[j].y;
				float den = d.x * ey - d.y * ex;
				if (Math.Abs(den) < 1e-9f) continue;
				float qx = w[j].x - p.x, qy = w[j].y - p.y;
				float t = (qx * ey - qy * ex) / den, u = (qx * d.y - qy * d.x) / den;
				if (t < 0f || u < 0f || u > 1f || t >= best) continue;
				best = t;
				float len = (float)Math.Sqrt(ex * ex + ey * ey);
				normal = new Vector2(ey / len, -ex / len);
				if (normal.x * d.x + normal.y * d.y > 0f) normal = new Vector2(-normal.x, -normal.y);
			}
			if (best > max) return false;
			distance = best;
			return true;
		}
	}

	/// <summary>
	/// A contact as OnCollisionEnter2D receives it, about the other object. The host makes one and
	/// delivers it: go.SendMessage("OnCollisionEnter2D", new Collision2D(otherCollider)).
	/// </summary>
	public class Collision2D
	{
		public Collision2D(Collider2D other, Vector2 relativeVelocity = default)
		{
			collider = other;
			gameObject = other != null ? other.gameObject : null;
			this.relativeVelocity = relativeVelocity;
		}

		public Collision2D(GameObject other, Vector2 relativeVelocity = default)
		{
			gameObject = other;
			collider = other != null ? other.GetComponent<Collider2D>() : null;
			this.relativeVelocity = relativeVelocity;
		}

		/// <summary>
		/// Unity's Collision2D also reports contacts, otherCollider and rigidbody, which this class
		/// lacks.
		/// </summary>
		public Collider2D collider { get; }
		public GameObject gameObject { get; }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
		public Vector2 relativeVelocity { get; }
	}
}
