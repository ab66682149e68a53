/*
 * Spawns XP pickups from object pools when experience is awarded. Start creates a pool of 25
 * normal pickups, plus 25 boosted ones if the player has a buff. AddXPItem scales the amount by
 * difficulty and splits it over four pickups.
 */
using UnityEngine;

public class XPManager : MonoBehaviour {

    public static XPManager instance;
    public GameObject xpItem;
    public GameObject xpBoosted;

    public void Awake()
    {
        instance = this;
    }



    public void Start()
    {
        if (PlayerInfo.instance.HasBuff())
        {
            ObjectPool.instance.CreateNewPool(xpBoosted, 25);
        }
        ObjectPool.instance.CreateNewPool(xpItem, 25);
    }

    /// <summary>
    /// Difficulty 0 gives no XP and spawns nothing. 1 gives 60% rounded up, 3 gives 150% rounded up
    /// and 4 triples it. 2, and any other value, leaves the amount as it is.
    /// </summary>
    public void AddXPItem(int amt, int difficulty, Vector3 pos)
    {
        int amtToMake = 4;
        int perItem = 0;
        int remainder = 0;
        switch (difficulty)
        {
            case 0:
                amt = 0;
                return;
            case 1:
                amt =  Mathf.CeilToInt(amt * 0.6f);
                break;
            case 2:
                amt  = amt;
                break;
            case 3:
                amt = Mathf.CeilToInt(amt * 1.5f);
                break;
            case 4:
                amt = Mathf.CeilToInt(amt * 3);
                break;
        }

        // Each of the four pickups gets the floored share and the first also gets the remainder.
        // For example, 10 XP at difficulty 3 becomes 15, split 6, 3, 3, 3. All four pickups are
        // still spawned when the amount is below four, so 3 XP at difficulty 2 gives 3, 0, 0, 0.
        perItem = Mathf.FloorToInt((float)amt / amtToMake);
        remainder = amt - (perItem * amtToMake);
        string s = string.Empty;
        for (int i = 0; i < amtToMake; i++)
        {
            GameObject obj = ObjectPool.instance.GetAnObject(xpItem, 10, pos, Quaternion.identity);
            obj.SetActive(true);
            obj.GetComponent<PickUp>().StartUp(pos);
            obj.GetComponent<PickUpXP>().amount = perItem;
            if (i == 0)
            {
                obj.GetComponent<PickUpXP>().amount += remainder;
                s = s + " " + obj.GetComponent<PickUpXP>().amount.ToString() + ", ";

            }
            else
            {
                s = s + " " + obj.GetComponent<PickUpXP>().amount.ToString() + ", ";
            }

            // With a buff, each normal pickup is matched by a boosted one carrying the same
            // amount, including the remainder on the first.
            if (PlayerInfo.instance.HasBuff())
            {
                GameObject boosted = ObjectPool.instance.GetAnObject(xpBoosted, 10, pos, Quaternion.identity);
                boosted.SetActive(true);
                boosted.GetComponent<PickUp>().StartUp(pos);
                boosted.GetComponent<PickUpXP>().amount = perItem;
                if (i == 0)
                {
                    boosted.GetComponent<PickUpXP>().amount += remainder;
                }
            }
        }
    }
}
