// Stand-in for Unity's Instantiate: clones a hierarchy and copies serialized component state deep, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot, Transform parent, bool worldSpace)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = (Object)Engine.Create(original.GetType());
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject) { Engine.Call(copy, "Awake"); Engine.Call(copy, "OnEnable"); }
				return copy;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneStructure(src, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
			clone.name = src.name + "(Clone)";
			Transform t = clone.transform;
			if (parent != null)
			{
				t.SetParent(parent, false);
				if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
				else if (worldSpace) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
			}
			else if (pos.HasValue) { t.lp = pos.Value; t.lr = rot.Value; }
			else { t.lp = src.transform.position; t.lr = src.transform.rotation; }
			Engine.RefreshHierarchy(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneStructure(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var tr = (Transform)Engine.Create(src.transform.GetType());
			tr.CopyFrom(src.transform);
			var g = new GameObject(src.name, tr);
			g.tag = src.tag; g.layer = src.layer; g.activeSelfValue = src.activeSelfValue;
			map[src] = g; map[src.transform] = tr;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)Engine.Create(c.GetType());
				if (c is Behaviour b) ((Behaviour)cc).disabled = b.disabled;
				g.Attach(cc);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (var child in src.transform.children)
			{
				if (child.gameObject.destroyed) continue;
				var cg = CloneStructure(child.gameObject, map, pairs);
				cg.transform.parentValue = tr;
				tr.children.Add(cg.transform);
			}
			return g;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
		}

		// Unity serializes public and [SerializeField] fields; for the engine's own stand-ins all their fields are their state
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (IsEngineBase(t)) continue;
				bool engineType = t.Assembly == engineAssembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (!Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		// As the engine's serializer leaves them: a game object's serialized strings, arrays, lists and [Serializable] classes are never null
		internal static void FillSerialized(object o, int depth = 0)
		{
			for (Type t = o.GetType(); t != null && t.Assembly != engineAssembly && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType) || f.FieldType.IsValueType) continue;
					if (f.FieldType == typeof(string)) f.SetValue(o, string.Empty);
					else if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType || depth < 7)
					{
						object v = Engine.Create(f.FieldType);
						f.SetValue(o, v);
						if (!f.FieldType.IsGenericType) FillSerialized(v, depth + 1);
					}
				}
			}
		}

		internal static bool Serializable(Type t)
		{
			// Decimal counts as serializable here and is copied, though Unity's serializer does
			// not store decimal fields.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			// A list of lists or an array of lists passes here and is copied, unlike Unity, whose
			// serializer skips nested collections.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return !t.IsGenericType;
			if (t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
			if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null string, array, list or class field stays null in the clone, where Unity's
			// serializer gives an empty or new default value.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 10) return null;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList list && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in list) nl.Add(CopyValue(x, map, depth + 1));
				return nl;
			}
			if (!Serializable(t)) return null;
			// The copy has the value's own runtime type, so a derived object stays derived; Unity
			// rebuilds a plain serialized field as its declared type.
			object copy = Engine.Create(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
