/*
 * Asset data describing a collectable token, including its drop chance and level needs.
 */
using UnityEngine;

public class TokenInfo : ScriptableObject {

    public string id;
    public string name;
    public string description;
    public Sprite icon;
    public float chance;
    public int minLevel;
    public int stageToHave;
}
