/*
 * Keeps lists of particle prefabs for each effect kind and plays a random one from the object pool
 * at a given position. Awake builds the lookup by type; the first Effects entry for a type wins
 * and later duplicates are ignored. Start asks the pool for each prefab with a count of 5.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Effects
{
    public EffectManager.EffectType effectType;
    public List<GameObject> effects = new List<GameObject>();
}

public class EffectManager : MonoBehaviour {

    public static EffectManager instance;

    public enum EffectType
    {
        Slash,
        Blood,
        Break,
        Crit
    }

    public List<Effects> effects = new List<Effects>();
    public Dictionary<EffectType, Effects> effectChoices = new Dictionary<EffectType, Effects>();

    public void Awake()
    {
        instance = this;

        foreach (Effects e in effects)
        {
            if (!effectChoices.ContainsKey(e.effectType))
                effectChoices.Add(e.effectType, e);
        }
    }

    public void Start()
    {
        foreach (Effects e in effects)
        {
            foreach(GameObject go in e.effects)
            {
                ObjectPool.instance.GetAnObject(go, 5);
            }
        }
    }

    public void PlayParticle(EffectType eType,Vector3 pos)
    {
       // Picks uniformly among the prefabs listed for the type. A type with no entry in
       // effectChoices makes the dictionary indexer throw KeyNotFoundException.
       GameObject ep = effectChoices[eType].effects[Random.Range(0, effectChoices[eType].effects.Count)];
       ObjectPool.instance.GetAnObject(ep, 3, pos).SetActive(true);
    } 
}
