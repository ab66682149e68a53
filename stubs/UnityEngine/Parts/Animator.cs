// Stand-in for UnityEngine.Animator: holds the parameters the game sets and logs its triggers; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Parameters are kept by name (unset ones read as false/0). A trigger stays set until
	/// ResetTrigger, since no state machine consumes it; triggers lists every SetTrigger call in order.
	/// </summary>
	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, bool> bools;
		[NonSerialized] Dictionary<string, int> ints;
		[NonSerialized] HashSet<string> setTriggers;
		[NonSerialized] List<string> triggerLog;

		public List<string> triggers { get { return triggerLog ??= new List<string>(); } }

		public void SetTrigger(string name)
		{
			(setTriggers ??= new HashSet<string>()).Add(name);
			triggers.Add(name);
		}

		public void ResetTrigger(string name) { setTriggers?.Remove(name); }
		public bool IsTriggerSet(string name) { return setTriggers != null && setTriggers.Contains(name); }

		public void SetBool(string name, bool value) { (bools ??= new Dictionary<string, bool>())[name] = value; }
		public bool GetBool(string name) { return bools != null && bools.TryGetValue(name, out var v) && v; }

		public void SetInteger(string name, int value) { (ints ??= new Dictionary<string, int>())[name] = value; }
		public int GetInteger(string name) { return ints != null && ints.TryGetValue(name, out var v) ? v : 0; }
	}
}
