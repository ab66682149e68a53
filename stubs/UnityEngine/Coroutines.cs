// Stand-in for UnityEngine's yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		// what it waits for
		internal int waitKind;          // 0 next frame, 1 scaled time, 2 unscaled time, 3 end of frame, 4 fixed update, 5 other routine
		internal float waitUntil;
		internal Coroutine waitingOn;
		internal int readyFrame;        // not resumed again in the frame it yielded
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
}
