// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy and position/rotation/scale composed through parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentValue == null ? lp : parentValue.TransformPoint(lp); }
			set { lp = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? lr : parentValue.rotation * lr; }
			set { lr = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentValue == null ? ls : Vector3.Scale(parentValue.lossyScale, ls); } }

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return Unscale(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		static Vector3 Unscale(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		// ---- hierarchy ----
		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == null) p = null;   // a destroyed parent counts as none
			if (ReferenceEquals(p, parentValue)) return;
			for (Transform t = p; t != null; t = t.parentValue)
				if (t == this) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			parentValue?.children.Remove(this);
			parentValue = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				ls = p == null ? ws : Unscale(ws, p.lossyScale);
			}
			if (wasActive != gameObject.activeInHierarchy) Engine.RefreshHierarchy(gameObject);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				Transform found = null;
				foreach (var c in t.children) if (c.gameObject.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (parentValue == null) return;
			var list = parentValue.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }


		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// ---- moving ----
		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space relativeTo) { position += relativeTo == Space.Self ? rotation * v : v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}

		// ---- engine side ----
		internal virtual void CopyFrom(Transform src) { lp = src.lp; lr = src.lr; ls = src.ls; }

		// AddComponent<RectTransform>() on an object with a plain Transform swaps it in place
		internal void ReplaceWith(Transform nt)
		{
			nt.gameObject = gameObject;
			nt.CopyFrom(this);
			nt.parentValue = parentValue;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(this)] = nt;
			nt.children = children;
			foreach (var c in children) c.parentValue = nt;
			children = new List<Transform>();
			parentValue = null;
			gameObject.components[0] = nt;
			destroyed = true;
		}
	}

	public enum Space { World = 0, Self = 1 }

	public class RectTransform : Transform
	{
		internal Vector2 size = new Vector2(100, 100);
		internal Vector2 pivotValue = new Vector2(0.5f, 0.5f);
		internal Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
		public Vector2 sizeDelta { get { return size; } set { size = value; } }
		public Vector2 pivot { get { return pivotValue; } set { pivotValue = value; } }
		public Vector2 anchorMin { get { return aMin; } set { aMin = value; } }
		public Vector2 anchorMax { get { return aMax; } set { aMax = value; } }

		// the rect size: sizeDelta plus the stretched share of the parent's rect (a root counts as the screen)
		public Rect rect
		{
			get
			{
				Vector2 s = size;
				if (aMin != aMax)
				{
					Vector2 ps = parentValue is RectTransform pr ? pr.rect.size : new Vector2(Screen.width, Screen.height);
					s += new Vector2(ps.x * (aMax.x - aMin.x), ps.y * (aMax.y - aMin.y));
				}
				return new Rect(-pivotValue.x * s.x, -pivotValue.y * s.y, s.x, s.y);
			}
		}


		internal override void CopyFrom(Transform src)
		{
			base.CopyFrom(src);
			if (src is RectTransform r) { size = r.size; pivotValue = r.pivotValue; aMin = r.aMin; aMax = r.aMax; }
		}
	}
}
