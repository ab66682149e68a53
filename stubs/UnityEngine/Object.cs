// Stand-in for UnityEngine.Object: names, null-when-destroyed, Destroy, DontDestroyOnLoad, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal bool destroyQueued;
		static int nextId;
		int id;

		internal string nameValue;
		// a component's name is its GameObject's
		public string name
		{
			get { return this is Component c && c.go != null ? c.go.name : nameValue; }
			set { if (this is Component c && c.go != null) c.go.name = value; else nameValue = value; }
		}

		/// <summary>
		/// Ids here are positive and given on first call, counting up from 1; in Unity, objects
		/// created at run time get negative instance IDs.
		/// </summary>
		public int GetInstanceID()
		{
			if (id == 0) id = ++nextId;
			return id;
		}

		static bool IsDead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsDead(a), bn = IsDead(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsDead(o); }
		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			return other is Object o && this == o;
		}
		public override int GetHashCode() { return GetInstanceID(); }
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsDead(obj)) return;
			Engine.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsDead(obj)) Engine.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored here; in Unity it is what permits destroying an asset,
		/// which otherwise gives an error.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsDead(go)) return;
			// A child object's root is marked here, while Unity warns that DontDestroyOnLoad only
			// works for root GameObjects or components on them.
			go.transform.root.gameObject.keep = true;
		}

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (var go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { list.Add(go); continue; }
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) list.Add(c);
			}
			return list.ToArray();
		}

		// ---- Instantiate ----
		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null, null, false); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, null, null, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, null, null, parent, instantiateInWorldSpace); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation, null, true); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, position, rotation, parent, true); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
	}
}
