// Stand-in for UnityEngine.ParticleSystem: Play and Stop (with child systems) set isPlaying; nothing is emitted.
namespace UnityEngine
{
	/// <summary>
	/// Plays until Stop (looping, as a new system does). With playOnAwake (default true) it starts
	/// when its object becomes active; deactivating stops it.
	/// </summary>
	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		[System.NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { SetPlaying(true, withChildren); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { SetPlaying(false, withChildren); }

		void SetPlaying(bool on, bool withChildren)
		{
			playing = on;
			if (!withChildren) return;
			foreach (var child in GetComponentsInChildren<ParticleSystem>(true))
				child.playing = on;
		}

		void OnEnable() { if (playOnAwake) playing = true; }
		void OnDisable() { playing = false; }
	}
}
