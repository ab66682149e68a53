// Stand-in for UnityEngine.AudioClip and AudioSource: they hold and report what would be heard; nothing is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A named clip of a length in seconds. Tests make one with new AudioClip("shot", 0.5f) or AudioClip.Create.</summary>
	public class AudioClip : Object
	{
		[SerializeField] float m_Length;

		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; m_Length = length; }

		public float length { get { return m_Length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip(name, frequency > 0 ? (float)lengthSamples / frequency : 0f);
		}
	}

	/// <summary>
	/// Play plays clip (until Stop when looping, else for clip.length seconds); PlayOneShot plays a clip
	/// once beside it for its length. isPlaying is true while either is playing, counted in unscaled
	/// frame time (Time.unscaledTime, as sound ignores timeScale); a sound is playing at least during
	/// the frame it starts in, so a clip of length 0 ends when the next frame begins. Disabling the
	/// source stops it. playedClips lists every clip started, in order, for tests.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		[SerializeField] float m_Volume = 1f;

		[NonSerialized] bool clipOn;
		[NonSerialized] float clipStart, clipEnd;
		[NonSerialized] float oneShotStart, oneShotEnd = -1f;
		[NonSerialized] List<AudioClip> played;

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Math.Clamp(value, 0f, 1f); }
		}

		public bool isPlaying
		{
			get
			{
				float now = Time.unscaledTime;
				bool main = clipOn && (loop || now < clipEnd || now == clipStart);
				bool shot = oneShotEnd >= 0f && (now < oneShotEnd || now == oneShotStart);
				return main || shot;
			}
		}

		public List<AudioClip> playedClips { get { return played ??= new List<AudioClip>(); } }

		public void Play()
		{
			clipOn = clip != null;
			if (!clipOn) return;
			clipStart = Time.unscaledTime;
			clipEnd = clipStart + clip.length;
			playedClips.Add(clip);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			float now = Time.unscaledTime;
			if (oneShotEnd < 0f || !(now < oneShotEnd || now == oneShotStart)) oneShotStart = now;
			oneShotEnd = Math.Max(oneShotEnd, now + clip.length);
			playedClips.Add(clip);
		}

		public void Stop()
		{
			clipOn = false;
			oneShotEnd = -1f;
		}

		void OnEnable() { if (playOnAwake && clip != null && !isPlaying) Play(); }
		void OnDisable() { Stop(); }
	}
}
