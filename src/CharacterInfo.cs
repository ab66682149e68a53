/*
 * Asset bundling a character's name, stats and the prefab spawned for it.
 */
using UnityEngine;

public class CharacterInfo : ScriptableObject {

    public string characterName;

    public Stats myStats;

    public GameObject myPrefab;
}
