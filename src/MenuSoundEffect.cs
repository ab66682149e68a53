/*
 * Named menu sound with alternative clips and one shared volume.
 */
using UnityEngine;

[System.Serializable]
public class MenuSoundEffect 
{
	public string soundId;
	public AudioClip[] soundEffect;
	public float Volume;
}
