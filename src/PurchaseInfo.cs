/*
 * Asset describing one purchasable entry: identifier, key, display name, icon, description, price
 * as a number and as a string, and item, amount and currency fields.
 */
using UnityEngine;

public class PurchaseInfo : ScriptableObject {

    public string id;

    /// <summary>
    /// The new keyword hides the name property inherited from UnityEngine.Object.
    /// </summary>
    public new string name;
    public string key;
   
    public Sprite icon;
    
    public string description;
    
    public float cost;

    public string costString;

    public string item;
    public int amount;
    public string currency;


}
