/*
 * Spawns a level's zombies a second after Start, choosing each kind by weighted chance and placing
 * it on a ground or air spawn point. When level data exists, Start replaces the Inspector zombie
 * list with the assets named in it and caps the count at the number of ground points. SpawnZombies
 * keeps pools of free point indices so each point holds at most one zombie, and copies each kind's
 * stats onto the spawned character. Afterwards it destroys every spawn point object and empties
 * both lists, so a second call has no points left to use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour {

    public static EnemySpawner instnace;

    public LevelInfo info;

    public List<Transform> spawnPoints = new List<Transform>();
    public List<Transform> airPoint = new List<Transform>();
    public List<CharacterInfo> zombies = new List<CharacterInfo>();

    public int numberOfZombies = 3;

    public void Awake()
    {
        instnace = this;
    }
    // Use this for initialization
    public void Start ()
    {
        if(GameManager.instance.levelInfo)
        {
           numberOfZombies = GameManager.instance.levelInfo.zombieNumbers;

            zombies.Clear();
            for (int i = 0; i < GameManager.instance.levelInfo.zombieIds.Count; i++)
            {
                zombies.Add(Resources.Load("Zombies/" + GameManager.instance.levelInfo.zombieIds[i]) as CharacterInfo);
            }
        }

        // Each draw uses at most one ground point, so this cap keeps ground draws from running out
        // of free positions.
        numberOfZombies = Mathf.Min(numberOfZombies, spawnPoints.Count);

	    StartCoroutine(SpawnDelay())	;
	}

    IEnumerator SpawnDelay()
    {
        yield return new WaitForSeconds(1f);
        SpawnZombies();
    } 

    public void SpawnZombies()
    {
        List<int> availablePositions = new List<int>();

        for(int i= 0; i < spawnPoints.Count; i++)
        {
            availablePositions.Add(i);
        }

        List<int> availableAirPostions = new List<int>();

        for (int i = 0; i < airPoint.Count; i++)
        {
            availableAirPostions.Add(i);
        }

        List<int> availableZombies = new List<int>();

        List<float> availbaleChances = new List<float>();
        // Running totals build a cumulative table. Example: chances 2, 1, 1 give entries 2, 3, 4
        // and totalProb 4.
        float totalProb = 0;

        for (int i = 0; i < zombies.Count; i++)
        {
            availableZombies.Add(i);
            // chances must have at least as many entries as zombies; with no level info every kind
            // weighs the same.
            totalProb += GameManager.instance.levelInfo ? GameManager.instance.levelInfo.chances[i] : 1f;
            availbaleChances.Add(totalProb);
        }


        int numZom = numberOfZombies;


        while(numZom > 0)
        {
            numZom--;

            // Float Random.Range includes both ends. The first cumulative entry at or above the
            // draw picks the kind, so with 2, 3, 4 a draw of 2.5 picks index 1.
            float random = Random.Range(0, totalProb);

            
            for(int i = 0; i < availbaleChances.Count; i++)
            {
                if (random <= availbaleChances[i]){

                    int r = i;

                    if(zombies[r].myStats.characterType == Stats.CharacterType.ground)
                    {
                        int ra = Random.Range(0, availablePositions.Count);
                        GameObject z = Instantiate(zombies[r].myPrefab, spawnPoints[availablePositions[ra]].position, Quaternion.identity);
                        DestructableAICharacter dac = z.GetComponent<DestructableAICharacter>();
                        dac.myStats.SetStats(zombies[r].myStats);
                        availablePositions.RemoveAt(ra);
                        
                        
                    }
                    else
                    {
                        // Air zombies are not counted by the cap; once every airPoint is taken, an
                        // air draw spawns nothing.
                        if (availableAirPostions.Count == 0)
                            break;
                        int ra = Random.Range(0, availableAirPostions.Count);
                        GameObject z = Instantiate(zombies[r].myPrefab, airPoint[availableAirPostions[ra]].position, Quaternion.identity);
                        DestructableAICharacter dac = z.GetComponent<DestructableAICharacter>();
                        dac.myStats.SetStats(zombies[r].myStats);
                        availableAirPostions.RemoveAt(ra);
                    }

                    break;
                }
                

            }




        }

        // Spawn point objects are removed once the wave is placed.
        foreach(Transform t in spawnPoints)
        {
            Destroy(t.gameObject);
        }

        foreach(Transform ai in airPoint)
        {
            Destroy(ai.gameObject);
        }

        spawnPoints.Clear();
        airPoint.Clear();
    }

}
