// Stand-in for UnityEngine.Rect, LayerMask, AnimationCurve/Keyframe.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		float xv, yv, w, h;
		public Rect(float x, float y, float width, float height) { xv = x; yv = y; w = width; h = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

		public static Rect zero { get { return new Rect(0, 0, 0, 0); } }
		public float x { get { return xv; } set { xv = value; } }
		public float y { get { return yv; } set { yv = value; } }
		public float width { get { return w; } set { w = value; } }
		public float height { get { return h; } set { h = value; } }
		public Vector2 position { get { return new Vector2(xv, yv); } set { xv = value.x; yv = value.y; } }
		public Vector2 size { get { return new Vector2(w, h); } set { w = value.x; h = value.y; } }
		public Vector2 center { get { return new Vector2(xv + w / 2f, yv + h / 2f); } set { xv = value.x - w / 2f; yv = value.y - h / 2f; } }
		/// <summary>
		/// Gives the smaller of x and x + width, so a rect with a negative width still spans a
		/// normal range here. Unity's xMin returns x and its xMax returns x + width as they stand,
		/// so Unity's Contains rejects points in such a rect that this stub accepts.
		/// </summary>
		public float xMin { get { return Math.Min(xv, xv + w); } set { float m = xMax; xv = value; w = m - xv; } }
		public float yMin { get { return Math.Min(yv, yv + h); } set { float m = yMax; yv = value; h = m - yv; } }
		public float xMax { get { return Math.Max(xv, xv + w); } set { w = value - xv; } }
		public float yMax { get { return Math.Max(yv, yv + h); } set { h = value - yv; } }

		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains((Vector2)p); }

		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }
		public bool Equals(Rect o) { return xv == o.xv && yv == o.yv && w == o.w && h == o.h; }
		public override bool Equals(object o) { return o is Rect r && Equals(r); }
		public override int GetHashCode() { return xv.GetHashCode() ^ (w.GetHashCode() << 2) ^ (yv.GetHashCode() >> 2) ^ (h.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", xv, yv, w, h); }
	}

	[Serializable]
	public struct LayerMask
	{
		int mask;
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static string[] names = new string[32];

		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

		internal static void Reset()
		{
			names = new string[32];
			Array.Copy(builtIn, names, builtIn.Length);
		}
		internal static void Define(int layer, string name) { if (names[0] == null) Reset(); names[layer] = name; }

		public static string LayerToName(int layer)
		{
			if (names[0] == null) Reset();
			return layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
		}
		public static int NameToLayer(string layerName)
		{
			if (names[0] == null) Reset();
			return Array.IndexOf(names, layerName);
		}
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	// evaluated by straight lines between the keys (tangents are held but not used)
	[Serializable]
	public class AnimationCurve
	{
		/// <summary>
		/// This is a public array field here, so writing one element changes the curve at once.
		/// Unity's keys property returns a copy, so an element edit there has no effect until the
		/// array is assigned back.
		/// </summary>
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (p, q) => p.time.CompareTo(q.time));
		}

		public int length { get { return keys.Length; } }

		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			int i = 1;
			while (keys[i].time < t) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			return b.time <= a.time ? b.value : a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
		}
	}
}
