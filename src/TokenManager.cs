/*
 * Spawns pooled token pickups at a rate set by the current level. Start reads the level's values,
 * so DropToken needs GameManager's level info to be ready first.
 */
using UnityEngine;

public class TokenManager : MonoBehaviour {

    public static TokenManager instance;
    public GameObject tokenObj;
    public int total;
    public float chanceToDrop;
    public float chanceToDropMax;

    public void Awake()
    {
        instance = this;
    }

    public void Start()
    {
       chanceToDrop = GameManager.instance.levelInfo.tokenDrops;
        chanceToDropMax = GameManager.instance.levelInfo.zombieNumbers;
    }

    

    /// <summary>
    /// Draws a number from 0 to chanceToDropMax and drops a token when it is below chanceToDrop.
    /// With tokenDrops 3 and zombieNumbers 30, about one call in ten drops a token. total counts
    /// the tokens spawned.
    /// </summary>
    public void DropToken(Vector3 position)
    {
        if (Random.Range(0f, chanceToDropMax) < chanceToDrop)
        {
            GameObject g = ObjectPool.instance.GetAnObject(tokenObj, 10, position, Quaternion.identity);
            g.SetActive(true);
            g.GetComponent<PickUp>().StartUp(position);
            total++;
        }
    }
}
