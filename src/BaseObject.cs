/*
 * Base component that gives scene objects a team number and an id, with empty Awake and Start that
 * subclasses override.
 */
using UnityEngine;

public class BaseObject : MonoBehaviour {

    public int team;
    public string id;

    public virtual void Awake()
    {
        
    }

    public virtual void Start()
    {
        
	}
}
