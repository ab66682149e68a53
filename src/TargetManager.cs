/*
 * Uses a 2D trigger to keep a list of Destructables from other teams that are in range, and
 * answers queries for the nearest visible one or all within a distance. A hit counts when the
 * entering collider or its parent has a Destructable. For non-player units, the first enemy that
 * enters wakes the owning unit through StartUp, and the last to leave puts it to sleep through
 * ShutDown. ShutDown saves the owner's transform in tran and detaches this object before disabling
 * the owner, so the trigger keeps working. StartUp reattaches it under tran and starts the AI
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetManager : MonoBehaviour {

    public Destructable myDest;
    public DestructableAICharacter ai;
    public Transform tran;
    public bool player;
	public List<Destructable> targets = new List<Destructable>();
 
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		Destructable dest = other.gameObject.GetComponent<Destructable> ();
		
        if(dest)
        {
            // Only enemies are tracked, and the Contains check keeps each one in the list once
            // even if several of its colliders enter.
            if (dest.team != myDest.team && !targets.Contains(dest))
            {
                targets.Add(dest);
                if (!player)
                {
                    // Runs again for each new enemy even if the unit is already awake, so
                    // AIStartUp is called on each entry.
                    StartUp();
                }
            }
        }
        else
        {
            // Falls back to the parent for colliders on child objects of a unit.
            if(other.transform.parent)
            {
                dest = other.transform.parent.GetComponent<Destructable>();

                if (dest && dest.team != myDest.team && !targets.Contains(dest))
                {
                    targets.Add(dest);
                    if (!player)
                    {
                        StartUp();
                    }
                }
            }
        }
	}

    private void OnTriggerExit2D(Collider2D other)
    {
        Destructable dest = other.gameObject.GetComponent<Destructable>();

        if (dest)
        {
            if (dest.team != myDest.team && targets.Contains(dest))
            {
                targets.Remove(dest);
                // Sleeps only once no target is left in range.
                if (!player && targets.Count == 0)
                {
                    ShutDown();
                }
            }
        }
        else
        {
            if (other.transform.parent)
            {
                dest = other.transform.parent.GetComponent<Destructable>();

                if (dest && dest.team != myDest.team && targets.Contains(dest))
                {
                    targets.Remove(dest);
                    if (!player && targets.Count == 0)
                    {
                        ShutDown();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the nearest living, targetable enemy strictly on the chosen side that CanSee
    /// reaches, or null. The starting distance of 100 means targets 100 units or farther are never
    /// picked, and a target with the same x is picked on neither side. The raycast only runs for a
    /// candidate closer than the best so far.
    /// </summary>
    public Destructable GetClosestTarget(bool left)
    {
        float closestDist = 100;
        Destructable target = null;
        foreach (Destructable dest in targets)
        {
            // The bare dest check skips entries whose objects have been destroyed but are still in
            // the list.
            if (dest && !dest.isDead && dest.targetable)
            {
                if (left)
                {
                    if (dest.transform.position.x < transform.position.x)
                    {
                        float dist = Vector2.Distance(transform.position, dest.transform.position);

                        if (closestDist > dist)
                        {
                            if (CanSee(dest.transform))
                            {
                                closestDist = dist;
                                target = dest;
                            }
                        }
                    }
                    // Skips the right-side block, which is only for the case where left is false.
                    continue;
                }
                if (!left)
                {
                    if (dest.transform.position.x > transform.position.x)
                    {
                        float dist = Vector2.Distance(transform.position, dest.transform.position);

                        if (closestDist > dist)
                        {
                            if (CanSee(dest.transform))
                            {
                                closestDist = dist;
                                target = dest;
                            }
                        }
                    }
                }
            }
                
        }

        return target;
    } 

    /// <summary>
    /// Same search as the directional overload, but targets on either side count.
    /// </summary>
    public Destructable GetClosestTarget()
    {
        float closestDist = 100;
        Destructable target = null;
        foreach (Destructable dest in targets)
        {
            if (!dest.isDead && dest.targetable)
            {
                    float dist = Vector2.Distance(transform.position, dest.transform.position);

                    if (closestDist > dist)
                    {
                        if (CanSee(dest.transform))
                        {
                            closestDist = dist;
                            target = dest;
                        }
                    }
            }
        }

        return target;
    }

    /// <summary>
    /// Casts from one unit above this object toward one unit above the target, over exactly the
    /// distance between them, against groundLayer only. Any ground hit means no line of sight. From
    /// (0,0) to (3,4) the ray starts at (0,1), points along (3,4) and is 5 long.
    /// </summary>
    public bool CanSee(Transform tar)
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position + Vector3.up, (tar.position + Vector3.up) - (transform.position + Vector3.up), Vector3.Distance(tar.position + Vector3.up, transform.position + Vector3.up), groundLayer);

        if(hit)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Builds a new list of living targets closer than range, strictly. Targetability and line of
    /// sight are not checked here.
    /// </summary>
    public List<Destructable> GetTargetsInRange(float range)
    {
        List<Destructable> targeted = new List<Destructable>();

        foreach(Destructable dest in targets)
        {
            if (!dest.isDead)
            {
                float dist = Vector2.Distance(transform.position, dest.transform.position);

                if (range > dist)
                {
                    targeted.Add(dest);
                }
            }
        }

        return targeted;
    }

    /// <summary>
    /// Layers that block line of sight in CanSee.
    /// </summary>
    public LayerMask groundLayer;

    /// <summary>
    /// The owner's transform is saved before detaching so StartUp can reparent under it later.
    /// Detaching first keeps this trigger active once its former parent is disabled.
    /// </summary>
    public void ShutDown()
    {
        if (!myDest)
            return;

        tran = myDest.transform;

        transform.SetParent(null);

        myDest.gameObject.SetActive(false);
    }

    public void StartUp()
    {
        if (!myDest)
            return;

        myDest.gameObject.SetActive(true);

        transform.SetParent(tran);
        ai = myDest.gameObject.GetComponent<DestructableAICharacter>();
        ai.AIStartUp();
    }
}
