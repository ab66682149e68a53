/*
 * Places weapon, token and gold crates at random spawn points and shares out a level's ammo budget
 * among the weapon crates as they are opened. Start reads the counts, prefabs and ammo total from
 * the level data held by GameManager, then calls SpawnBoxes three seconds later. Each spawn point
 * takes at most one crate, because every placement removes its index from one pool shared by all
 * three crate kinds. GetAmmoAmount draws down totalAmmo and counts pickups, so its results depend
 * on the order in which crates are collected.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxSpawner : MonoBehaviour {

    public static BoxSpawner instance;

    public List<Transform> spawnPoints = new List<Transform>();

    public GameObject randomWeaponBox;

    public int numberOfWeaponBoxes;
    public int numberOfTokens;
    public int numberOfGold;

    public GameObject goldBox;
    public GameObject tokenBox;

    public GameObject box;

    public float totalAmmo;
    public int numberCollected;

    public void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    public void Start () {
        randomWeaponBox = Resources.Load("Prefab/DF_DE_Crate_RandomAmmo") as GameObject;
        numberOfWeaponBoxes = GameManager.instance.levelInfo.weaponBoxCount;

        numberOfGold = GameManager.instance.levelInfo.goldBoxNumber;
        goldBox = Resources.Load("Prefab/" + GameManager.instance.levelInfo.goldBoxID) as GameObject;

        totalAmmo = GameManager.instance.levelInfo.totalAmmo;

        numberOfTokens = GameManager.instance.levelInfo.tokenboxNumber;
        tokenBox =  Resources.Load("Prefab/DF_DE_Crate_Token") as GameObject;

        Invoke("SpawnBoxes", 3.0f);
	}

    public void SpawnBoxes()
    {
        // Indices into spawnPoints that are still free. Weapon crates draw first, then tokens,
        // then gold, so later kinds only get the points earlier kinds left.
        List<int> availablePositions = new List<int>();

        for (int i = 0; i < spawnPoints.Count; i++)
        {
            availablePositions.Add(i);
        }

        int n = numberOfWeaponBoxes;


        while (n > 0)
        {
            n--;

            // Random.Range with int arguments excludes the upper bound, so r is always a valid
            // index into the remaining pool.
            int r = Random.Range(0, availablePositions.Count);
            box = Instantiate(randomWeaponBox, spawnPoints[availablePositions[r]].position, Quaternion.identity);
            availablePositions.RemoveAt(r);
        }

        int nT = numberOfTokens;

        while(nT > 0)
        {
            nT--;
            int r = Random.Range(0, availablePositions.Count);
            Instantiate(tokenBox, spawnPoints[availablePositions[r]].position, Quaternion.identity);
            availablePositions.RemoveAt(r);
        }

        int nG = numberOfGold;

        while(nG > 0)
        {
            nG--;
            int r = Random.Range(0, availablePositions.Count);
            Instantiate(goldBox, spawnPoints[availablePositions[r]].position, Quaternion.identity);
            availablePositions.RemoveAt(r);
        }

    }

    public int GetAmmoAmount(int max)
    {
        if (numberCollected > numberOfWeaponBoxes)
            return max;

        // Remaining ammo is spread evenly over the crates not yet collected. Example: totalAmmo 30
        // with 4 crates and 1 collected gives avg 10.
        float avg = totalAmmo / (float)(numberOfWeaponBoxes - numberCollected);

        // A crate asking for no more than the fair share gets exactly what it asks for. Otherwise
        // it gets the share rounded up: avg 7.5 with max 10 returns 8 and leaves 22.5.
        if (max <= avg)
        {
            totalAmmo -= max;
            numberCollected++;
            return max;
        }

        totalAmmo -= Mathf.CeilToInt(avg);
        numberCollected++;
        return Mathf.CeilToInt(avg);
    }
}
