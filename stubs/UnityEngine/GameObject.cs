// Stand-in for UnityEngine.GameObject: components, activation, tags and layers, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keep;     // DontDestroyOnLoad (on roots)
		internal bool isAsset;  // registered as an asset: not part of any scene
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
			Transform tr = rect ? new RectTransform() : new Transform();
			tr.gameObject = this;
			this.components.Add(tr);
			Engine.Register(this);
			if (components != null)
				foreach (var t in components)
					if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		internal GameObject(string name, Transform tr)
		{
			this.name = name;
			tr.gameObject = this;
			components.Add(tr);
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted here and null becomes "Untagged"; Unity throws for a tag not
		/// defined in the Tag Manager.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transform; t != null; t = t.parentValue)
					if (!t.gameObject.activeSelfValue || t.gameObject.isAsset) return false;
				return true;
			}
		}

		public bool CompareTag(string t) { return tagValue == t; }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Engine.RefreshHierarchy(this);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(transform)) return transform;
				transform.ReplaceWith((Transform)Engine.Create(type));
				return transform;
			}
			var c = (Component)Engine.Create(type);
			Attach(c);
			Engine.Refresh(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			Engine.allComponents.Add(c);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return Walk(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return Walk(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parentValue)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		// this object and its descendants, depth first (inactive ones skipped with their subtrees unless asked)
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var g in child.gameObject.Walk(includeInactive)) yield return g;
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var c in components.ToArray())
			{
				if (c.destroyed) continue;
				if (Engine.Send(c, methodName, value, true)) any = true;
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		/// <summary>
		/// The options are ignored here, so no error is logged when nothing receives the message;
		/// Unity logs one when RequireReceiver is given.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			foreach (var g in Walk(false).ToArray()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		// ---- finding ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				// check the path upwards
				Transform t = go.transform; bool ok = true;
				for (int i = parts.Length - 1; i >= 0; i--, t = t.parentValue)
					if (t == null || t.gameObject.name != parts[i]) { ok = false; break; }
				if (ok && name.StartsWith("/") && t != null) ok = false;
				if (ok) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag with no match, defined or not, gives an empty array here; Unity throws for a tag
		/// that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tagValue == tag).ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
