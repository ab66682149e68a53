/*
 * Plays scene music from a persistent AudioSource, looking up settings by scene name. Awake
 * indexes scenes by name and starts a random clip for the loaded scene. On each scene load,
 * LoadedScene fades to a new random clip only when the new scene's list lacks the current clip, so
 * a shared track keeps playing across scenes. Update holds the volume at the scene's level times
 * the saved Music setting, except while a fade coroutine has set fading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MusicSelection
{
	public string sceneName;
	/// <summary>
	/// When true, leaving this scene for one without an entry stops the music.
	/// </summary>
	public bool onlyThis = false;
	public List<AudioClip> possibleAudio = new List<AudioClip>();
	public float volume = 1;
	public bool loop = true;
}

public class MusicManager : MonoBehaviour 
{
	public static MusicManager instance;
	public AudioSource audioSource;
	public List <MusicSelection> scenes = new List<MusicSelection>();
	public Dictionary<string, MusicSelection> scenesAndMusic = new Dictionary<string, MusicSelection>();
	public string currentSceneName;
	public bool fading;

	public void Awake()
	{
		instance = this;
		currentSceneName = Application.loadedLevelName;
		DontDestroyOnLoad(gameObject);
		
		foreach (MusicSelection m in scenes)
		{
			scenesAndMusic.Add(m.sceneName, m);
		}
		
		StartAudio();
	}
	
	void Update()
	{
		// Reading PlayerPrefs each frame applies a settings change at once; this is skipped during
		// fades so the fades can lower the volume.
		if (scenesAndMusic.ContainsKey(currentSceneName))
		{
			if (!fading)
				audioSource.volume = scenesAndMusic[currentSceneName].volume * PlayerPrefs.GetFloat("Music", 1);
		}
	}

	public void PlayClip(AudioClip clip)
	{
		audioSource.Stop();
		// Uses the current scene's entry, so that scene must be listed or the lookup throws.
		audioSource.volume = scenesAndMusic[currentSceneName].volume * PlayerPrefs.GetFloat("Music", 1);
		audioSource.loop = scenesAndMusic[currentSceneName].loop;
		audioSource.clip = clip;
		audioSource.Play();
	}
	
	void StartAudio()
	{
		audioSource.clip = GetNewSound();
		if (audioSource.clip != null)
		{
			audioSource.loop = scenesAndMusic[currentSceneName].loop;
			audioSource.volume = scenesAndMusic[currentSceneName].volume * PlayerPrefs.GetFloat("Music", 1);
			audioSource.Play();
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		LoadedScene(currentSceneName, Application.loadedLevelName);
	}
	
	public void LoadedScene(string lastScene, string newScene)
	{
		// The lastScene argument is replaced by currentSceneName, so the value passed in has no
		// effect.
		lastScene = currentSceneName;

		if (scenesAndMusic.ContainsKey(newScene))
		{
			if (!scenesAndMusic[newScene].possibleAudio.Contains(audioSource.clip))
			{
				currentSceneName = newScene;
				// currentSceneName changes only here, so after a move to an unlisted scene, later
				// lookups still use the previous scene's entry.
				StartCoroutine(FadeOutToNew());
			}
		}
		else
		{
			if (scenesAndMusic[lastScene].onlyThis)
			{
				audioSource.Stop();
			}
		}
	}

	IEnumerator FadeOutToNew()
	{
		fading = true;
		// Volume drops by one unit per second of frame time, so a track at volume 1 fades out in
		// about a second.
		while(audioSource.volume > 0)
		{
			audioSource.volume -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		audioSource.Stop();
		audioSource.loop = scenesAndMusic[currentSceneName].loop;
		audioSource.volume = scenesAndMusic[currentSceneName].volume * PlayerPrefs.GetFloat("Music", 1);
		
		audioSource.clip = GetNewSound();
		
		if(audioSource.clip != null)
		{
			audioSource.Play();
		}

		fading = false;
	}

	public void FadeOutToNewClip(AudioClip clip)
	{
		StartCoroutine(FadeOutToANewClip(clip));
	}

	IEnumerator FadeOutToANewClip(AudioClip clip)
	{
		fading = true;
		while(audioSource.volume > 0)
		{
			audioSource.volume -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		audioSource.Stop();
		audioSource.loop = scenesAndMusic[currentSceneName].loop;
		audioSource.volume = scenesAndMusic[currentSceneName].volume * PlayerPrefs.GetFloat("Music", 1);
		
		audioSource.clip = clip;
		
		audioSource.Play();
		
		fading = false;
	}

	public void FadeOutToNothing()
	{
		StartCoroutine(FadeOutToStop());
	}

	IEnumerator FadeOutToStop()
	{
		fading = true;
		while(audioSource.volume > 0)
		{
			audioSource.volume -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		audioSource.Stop();
		fading = false;
	}

	AudioClip GetNewSound()
	{
		if (scenesAndMusic.ContainsKey(currentSceneName))
			return scenesAndMusic[currentSceneName].possibleAudio[Random.Range(0, scenesAndMusic[currentSceneName].possibleAudio.Count)];
		return null;
	}
}
