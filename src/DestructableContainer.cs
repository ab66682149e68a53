/*
 * A breakable prop: once the base DeadCheck marks it dead, it disables its collider and sprite,
 * plays its death particle and hides the optional linked objects.
 */
using UnityEngine;

public class DestructableContainer : Destructable {

    public ParticleSystem deathParticle;
    public SpriteRenderer myRenderer;
    public BoxCollider2D myCollider;
    public GameObject otherObjects;

    public int amt = 15;

    public override void DeadCheck(bool ignorehealthpacks = false)
    {
        base.DeadCheck(ignorehealthpacks);
        if(isDead)
        {
            myCollider.enabled = false;
            myRenderer.enabled = false;

            deathParticle.Play();

            if(otherObjects)
            {
                otherObjects.SetActive(false);
            }
        }
    }
}
