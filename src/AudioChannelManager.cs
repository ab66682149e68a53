/*
 * Limits how many copies of one named clip can play at once and how soon that clip can start
 * again. CanPlay checks an optional per-name cooldown and a per-name count of live sources, and
 * when it allows a start it records the source and the start time. WatchSource then removes that
 * record once the source stops playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioChannelItem
{
	public string id;
	public AudioSource source;

	public AudioChannelItem(string i, AudioSource s)
	{
		id = i;
		source = s;
	}
}

public class AudioChannelManager : MonoBehaviour 
{
	public static AudioChannelManager instacne;
	public Dictionary<string, List<AudioChannelItem>> audioChannels = new Dictionary<string, List<AudioChannelItem>>();
	public Dictionary<string, float> audioTime = new Dictionary<string, float>();

	public float timeDelay = 1;

	public void Awake()
	{
		instacne = this;
	}

	/// <summary>
	/// With timeDelayed, a clip is refused within timeDelay seconds of its last allowed start, so
	/// with delay 1 and a last start at 10.0, a call at 10.6 fails. A false return records nothing.
	/// </summary>
	public bool CanPlay(string clipName, int limit, AudioSource source, bool timeDelayed)
	{
		bool allowed = false;

		if(timeDelayed)
		{
			if(audioTime.ContainsKey(clipName))
			{
				if(Time.time - audioTime[clipName] > timeDelay)
				{	
					allowed = true;
				}
			}
			else
			{
				allowed = true;
			}
		}
		else
		{
			allowed = true;
		}



		if(allowed)
		{
			if(audioChannels.ContainsKey(clipName))
			{
				if(audioChannels[clipName].Count >= limit)
				{
					allowed = false;
				}
				else
				{
					allowed = true;
				}
			}
			else
			{
				allowed = true;
			}
		}

		if(allowed)
		{
			AudioChannelItem item = new AudioChannelItem(clipName, source);
			if(audioChannels.ContainsKey(clipName))
			{
				audioChannels[clipName].Add(item);
			}
			else
			{
				List<AudioChannelItem> items = new List<AudioChannelItem>();
				items.Add(item);
				audioChannels.Add(clipName, items);
			}
			if(audioTime.ContainsKey(clipName))
			{
				audioTime[clipName] = Time.time;
			}
			else
			{
				audioTime.Add(clipName, Time.time);
			}
			

			StartCoroutine(WatchSource(item));
		}

		return allowed;
	}

	IEnumerator WatchSource(AudioChannelItem item)
	{
		do
		{
			// Yields once before the first isPlaying check, so a source registered just before it
			// starts playing is not removed at once.
			yield return new WaitForFixedUpdate();
		} while(item.source.isPlaying);
		
		audioChannels[item.id].Remove(item);
	}

}
