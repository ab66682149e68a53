/*
 * Sound settings for a unit: clip choices, volume, chance and playback limits.
 */
using UnityEngine;

[System.Serializable]
public class UnitSoundEffect
{	
	public AudioClip[] effect;
	public float volume;
	public float chance;
	public bool timeDelayed;
	public int limit = 4;
}
