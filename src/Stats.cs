/*
 * Serializable set of character values grouped for movement, spawning and zombie combat.
 * CharacterType separates ground characters from air ones.
 */
using UnityEngine;

[System.Serializable]
public class Stats
{
    public string characterName;
    public enum CharacterType
    {
        ground,air
    }
    public CharacterType characterType;
    // LEVEL & XP
    public int level;
    public int xp;
    // Coins
    public int gold;
    // Difficulty & Health
    public int difficulty;
    public float health;
    public float maxHealth;
    // Player Stats
    public float speed;
    public float jumpForce;
    public float doubleJumpForce;
    public float meleeDamage;
    // Zombie Spawning
    public float spawnTime;
    // Zombie Mechanics
    public float sightRange;
    public float attackRange;
    public float damage;

    /// <summary>
    /// Copies every field from newStats one by one, so this object keeps its identity and anything
    /// holding a reference to it sees the new values. TriggerSpawn uses this to give a spawned
    /// character its template's stats.
    /// </summary>
    public void SetStats(Stats newStats)
    {
        characterName = newStats.characterName;
        level = newStats.level;
        xp = newStats.xp;
        gold = newStats.gold;
        difficulty = newStats.difficulty;
        health = newStats.health;
        maxHealth = newStats.maxHealth;
        speed = newStats.speed;
        jumpForce = newStats.jumpForce;
        doubleJumpForce = newStats.doubleJumpForce;
        meleeDamage = newStats.meleeDamage;
        spawnTime = newStats.spawnTime;
        sightRange = newStats.sightRange;
        attackRange = newStats.attackRange;
        damage = newStats.damage;
        characterType = newStats.characterType;
    }
}
