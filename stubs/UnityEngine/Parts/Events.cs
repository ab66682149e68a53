// Stand-in for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): runtime listeners called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners added at run time; like the engine's, they are not copied by Instantiate.</summary>
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> calls;

		public void AddListener(UnityAction call) { (calls ??= new List<UnityAction>()).Add(call); }
		public void RemoveListener(UnityAction call) { calls?.Remove(call); }
		public void RemoveAllListeners() { calls?.Clear(); }

		public void Invoke()
		{
			if (calls == null) return;
			foreach (var call in calls.ToArray()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> calls;

		public void AddListener(UnityAction<T0> call) { (calls ??= new List<UnityAction<T0>>()).Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls?.Remove(call); }
		public void RemoveAllListeners() { calls?.Clear(); }

		public void Invoke(T0 arg0)
		{
			if (calls == null) return;
			foreach (var call in calls.ToArray()) call(arg0);
		}
	}
}
