/*
 * A restock slot for health, grenades or one gun's ammo. SetUp reads the current and maximum
 * amounts from PlayerInfo, works out the gold cost of topping up, and sets the label colour and
 * the visibility of the buy button, max icon, coin icon and cost text. A purchase charges
 * totalCost in gold, refills to maximum, then calls UILevelReadyMenu.ResetUPItems. SetUp must
 * therefore run before any purchase, because it sets totalCost and ammoID.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIResupplyItem : MonoBehaviour {

    public enum SupplyType { health, grenade, ammo }
    public SupplyType supplyType;

    public Color empty;
    public Color full;
    public Color needs;

    public Text cost;
    public Text amount;

    public Image icon;


    public int curItem;
    public int maxItem;
    public int totalCost = 1;

    public string gunID;
    public string ammoID;
    public GameObject buyButton;
    public GameObject maxIcon;

    public GameObject coinIcon;

    public void SetUp()
    {

        switch (supplyType)
        {
            case SupplyType.health:
                amount.text = Mathf.CeilToInt(PlayerInfo.instance.currentHealth).ToString() + "/" + Mathf.CeilToInt(PlayerInfo.instance.maxHealth).ToString();
                // The cost is a tenth of the missing health, rounded up. For example, with max 100
                // and current 37.5, the missing 62.5 gives 6.25, which costs 7.
                totalCost = Mathf.CeilToInt((PlayerInfo.instance.maxHealth - PlayerInfo.instance.currentHealth) * 0.1f);
                curItem = Mathf.CeilToInt(PlayerInfo.instance.currentHealth);
                maxItem = Mathf.CeilToInt(PlayerInfo.instance.maxHealth);
                cost.text = totalCost.ToString();
                break;
            case SupplyType.grenade:
                amount.text = PlayerInfo.instance.grenades.ToString() + "/" + PlayerInfo.instance.myBag.grenadeCount.ToString();
                // Each missing grenade costs 10. For example, a bag holding 5 with 2 carried costs
                // 30.
                totalCost = (PlayerInfo.instance.myBag.grenadeCount - PlayerInfo.instance.grenades) *10;
                curItem = PlayerInfo.instance.grenades;
                maxItem = PlayerInfo.instance.myBag.grenadeCount;
                cost.text = totalCost.ToString();
                break;
            case SupplyType.ammo:

                // gunID names an asset under Resources/Weapons. If no asset is found, w is null
                // and the next line throws.
                WeaponInfo w = Resources.Load("Weapons/" + gunID) as WeaponInfo;

                icon.sprite = Resources.Load<Sprite>("AmmoIcons/" + w.myStats.ammoID);


                // If the inventory has no entry for this ammo, the count is treated as zero.
                if (PlayerInfo.instance.inventory.ContainsKey(w.myStats.ammoID) )
                {
                    curItem = PlayerInfo.instance.inventory[w.myStats.ammoID];
                }
                else
                {
                    curItem = 0;
                }
                maxItem = Mathf.CeilToInt(w.myStats.maxAmmo* PlayerInfo.instance.myBag.ammoMultiplier);
                // The missing rounds are priced per pack and rounded down. For example, maxAmmo
                // 120 with a multiplier of 1.5 gives 180; with 30 carried, ammoCount 30 and
                // ammoCost 20, the cost is 150 / 30 * 20 = 100.
                totalCost = Mathf.FloorToInt((maxItem - curItem)/(float)w.myStats.ammoCount * w.myStats.ammoCost);
                amount.text = curItem.ToString() + "/" + maxItem.ToString();
                cost.text = totalCost.ToString();
                ammoID = w.myStats.ammoID;
                break;
        }

        // Zero is checked before the maximum, so a slot whose maximum is also 0 shows as empty
        // with its buy button.
        if (curItem == 0)
        {
            this.amount.color = empty;
            buyButton.SetActive(true);
            maxIcon.SetActive(false);
            coinIcon.SetActive(true);
            cost.gameObject.SetActive(true);
        }
        else if (curItem == maxItem)
        {
            this.amount.color = full;
            buyButton.SetActive(false);
            maxIcon.SetActive(true);
            coinIcon.SetActive(false);
            cost.gameObject.SetActive(false);
        }
        else
        {
            this.amount.color = needs;
            buyButton.SetActive(true);
            maxIcon.SetActive(false);
            coinIcon.SetActive(true);
            cost.gameObject.SetActive(true);
        }
    }

    public void OnClickPurchase()
    {
        MenuSoundManager.instance.PlaySound("ui_button");
        if (PlayerInfo.instance.MakePurchaseGold(totalCost))
        {
                SuccessPurcahse();
                UILevelReadyMenu.instance.ResetUPItems();
        }
    }
    
    public void SuccessPurcahse()
    {
        switch (supplyType)
        {
            case SupplyType.health:
                PlayerInfo.instance.AddHealth(PlayerInfo.instance.maxHealth);
                break;
            case SupplyType.grenade:
                PlayerInfo.instance.grenades = PlayerInfo.instance.myBag.grenadeCount;
                break;
            case SupplyType.ammo:
             
                // Uses the ammoID stored by the last SetUp call.
                PlayerInfo.instance.AddInventoryItem(ammoID, maxItem, maxItem , true);
                break;
        }
    }
}
