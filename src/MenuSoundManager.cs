/*
 * Plays menu sound effects by id on one persistent AudioSource, picking a random clip from the
 * matching entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSoundManager : MonoBehaviour 
{
	public static MenuSoundManager instance;
	public AudioSource mySource;
	public List<MenuSoundEffect> effectsList = new List<MenuSoundEffect>();
	public Dictionary<string, MenuSoundEffect> sounds = new Dictionary<string, MenuSoundEffect>();

	public void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		foreach(MenuSoundEffect s in effectsList)
		{
			// Duplicate soundId values in effectsList make Add throw.
			sounds.Add(s.soundId, s);
		}
	}

	public void PlaySound(string id)
	{
		if(sounds.ContainsKey(id))
		{
			// Volume is the entry's volume times the saved SFX setting, which defaults to 1; an
			// entry with an empty clip array throws here.
			mySource.PlayOneShot(sounds[id].soundEffect[Random.Range(0, sounds[id].soundEffect.Length)], sounds[id].Volume * PlayerPrefs.GetFloat("SFX", 1));
		}
	}
}
