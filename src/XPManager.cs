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

    public void AddXPItem(int amt, int difficulty, Vector3 pos)
    {
        int amtToMake = 4;
        int dif = 0;
        int val = 0;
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

        dif = Mathf.FloorToInt((float)amt / amtToMake);
        val = amt - (dif * amtToMake);
        string s = string.Empty;
        for (int i = 0; i < amtToMake; i++)
        {
            GameObject obj = ObjectPool.instance.GetAnObject(xpItem, 10, pos, Quaternion.identity);
            obj.SetActive(true);
            obj.GetComponent<PickUp>().StartUp(pos);
            obj.GetComponent<PickUpXP>().amount = dif;
            if (i == 0)
            {
                obj.GetComponent<PickUpXP>().amount += val;
                s = s + " " + obj.GetComponent<PickUpXP>().amount.ToString() + ", ";

            }
            else
            {
                s = s + " " + obj.GetComponent<PickUpXP>().amount.ToString() + ", ";
            }

            if (PlayerInfo.instance.HasBuff())
            {
                GameObject obj2 = ObjectPool.instance.GetAnObject(xpBoosted, 10, pos, Quaternion.identity);
                obj2.SetActive(true);
                obj2.GetComponent<PickUp>().StartUp(pos);
                obj2.GetComponent<PickUpXP>().amount = dif;
                if (i == 0)
                {
                    obj2.GetComponent<PickUpXP>().amount += val;
                }
            }
        }
    }
}
