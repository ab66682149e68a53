/*
 * Serializable bundle of a projectile's speed, damage, range and blockade damage.
 */
using UnityEngine;

[System.Serializable]
public class ProjectileStats
{
    public float speed;
    public float damage;
    public float range;
    public float blockadeDamage;
}
