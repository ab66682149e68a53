/*
 * Asset describing one level stage, read by the managers and spawners. It holds the zombie count,
 * the zombie kind ids with matching weights, crate counts and the gold crate prefab id, the ammo
 * budget, the camera end point, the orthographic size, the vertical limits and the zoom flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelInfo : ScriptableObject {

    public string id;

    public string levelName;
    public string discription;
    public int level;
    public int stage;

    public int nextLevel;
    public int nextStage;

    public float cameraEndPoint;

    public string levelRanges;
    public int levelScoreNumber;
    public int zombieNumbers;
    public List<string> zombieIds = new List<string>();
    /// <summary>
    /// Weights parallel to zombieIds. EnemySpawner reads them by zombie index and adds them into a
    /// cumulative table.
    /// </summary>
    public List<float> chances = new List<float>();

    public string goldBoxID;
    public int goldBoxNumber;

    public int tokenboxNumber;
    public int tokenDrops;
    public int maxTokenDrops;

    public int ambushMin;
    public int ambushMax;

    public int ambushZMin;
    public int ambushZMax;

    public int weaponBoxCount;

    public int totalAmmo;

    public float ADChance;
    public float GoldFromAds;
    public float GoldChance;
    public float AmmoFromAds;
    public float AmmoChance;
    public float DakeFromAds;
    public float DakeChance;
    public float XP;
    public float XPChance;

    public float size;
    public float yMin;
    public float yMax;
    /// <summary>
    /// Camera zooming is enabled only when this is 1.
    /// </summary>
    public int zoom;
    
}
