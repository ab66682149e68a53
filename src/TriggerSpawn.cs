/*
 * Spawns characters when the player first enters. Unless overide is set, Start replaces
 * characterInfos with the level's zombie types loaded from Resources and spawns random ones. With
 * overide, the inspector list is spawned one per spawn point, in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerSpawn : TriggerBase 
{
	public bool overide = false;
	public List<Transform> spawnPoints = new List<Transform> ();
	public List<GameObject> characters = new List<GameObject>();
	public List<CharacterInfo> characterInfos = new List<CharacterInfo> ();
	protected override void Start ()
	{
		if (!overide) 
		{

			characterInfos.Clear ();
			foreach (string id in GameManager.instance.levelInfo.zombieIds) 
			{
				characterInfos.Add (Resources.Load ("Zombies/" + id)as CharacterInfo);
			}

		}
	}
	protected override void DoAction ()
	{ 
		if (overide) 
		{
			// spawnPoints needs at least as many entries as characterInfos.
			for (int i = 0; i < characterInfos.Count; i++) 
			{
				GameObject go = Instantiate (characterInfos [i].myPrefab, spawnPoints [i].position, Quaternion.identity);
				DestructableAICharacter controller = go.GetComponent<DestructableAICharacter> ();
				controller.myStats.SetStats (characterInfos [i].myStats);
			}
		} 
		else 
		{
			for (int i = 0; i < spawnPoints.Count; i++) 
			{
				// Random.Range with ints excludes the upper bound, so t runs from 0 to Count − 1.
				// Three spawn points with two types give three characters, each type picked
				// independently.
				int t = Random.Range (0, characterInfos.Count);
				GameObject go = Instantiate (characterInfos [t].myPrefab, spawnPoints [i].position, Quaternion.identity);
				DestructableAICharacter controller = go.GetComponent<DestructableAICharacter> ();
				controller.myStats.SetStats (characterInfos [t].myStats);
			}
		}
	}
}
