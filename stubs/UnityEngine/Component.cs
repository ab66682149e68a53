// Stand-in for UnityEngine.Component and Behaviour: the parts attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		// lifecycle state (default zero values are right for objects made without a constructor)
		internal bool awoken, started, enabledCalled;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go?.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public bool CompareTag(string t) { return go.CompareTag(t); }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
	}

	public class Behaviour : Component
	{
		internal bool disabled;   // stored inverted so an object made without a constructor starts enabled

		public bool enabled
		{
			get { return !disabled; }
			set
			{
				if (disabled == !value) return;
				disabled = !value;
				if (go != null && !destroyed) Engine.Refresh(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabled && go != null && go.activeInHierarchy; } }
	}
}
