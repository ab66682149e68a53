/*
 * Holds inactive copies of one prefab in objectsReady and hands them out from the front of the
 * list. GetAnObject makes one new copy whenever the list is empty. If the front entry has been
 * destroyed, CleanPool strips all destroyed entries and the loop tries again. ReturnAnObject
 * reparents the instance under the pool, appends it and deactivates it, and new copies are stored
 * the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool : MonoBehaviour 
{

	public GameObject objectToPool;

	public List<GameObject> objectsReady = new List<GameObject> ();

	public Pool(GameObject theObject)
	{
		objectToPool = theObject;
		CreateMoreObjects (10);
	}

	public void Init(GameObject theObject)
	{
		objectToPool = theObject;
		objectsReady = new List<GameObject> ();
		CreateMoreObjects (10);
	}
	public void Init(GameObject theObject,int numToMake)
	{
		objectToPool = theObject;
		objectsReady = new List<GameObject> ();
		CreateMoreObjects (numToMake);
	}

	/// <summary>
	/// Example: with [destroyed, A], the first pass finds the front entry false through Unity's
	/// destroyed-object check. CleanPool leaves [A], and the next pass returns A.
	/// </summary>
	public GameObject GetAnObject()
	{
		GameObject thisObject = null;
		while (thisObject == null) 
		{
			while (objectsReady.Count <= 0) 
			{
				CreateMoreObjects (1);
			}
			if (objectsReady [0]) 
			{
				var next = objectsReady [0];
				objectsReady.RemoveAt (0);
				return next;
			} 
			else 
			{
				CleanPool ();
				continue;
			}
		}
		return thisObject;
	}

	public void ReturnAnObject(GameObject theObject)
	{
		theObject.transform.SetParent (transform);
		if (theObject) 
		{
			objectsReady.Add (theObject);
			theObject.SetActive (false);	
		} 
	}

	void CreateMoreObjects(int amount)
	{
		if (!objectToPool)
			return;

		while (amount > 0) 
		{
			amount--;
			GameObject copy = Instantiate (objectToPool);
			copy.name = objectToPool.name;
			ReturnAnObject (copy);
		}

	}

	void CleanPool()
	{
		for(int i  = objectsReady.Count-1; i >= 0; i--)
		{
			if (objectsReady [i] == null) 
			{
				objectsReady.RemoveAt (i);
			}
		}
	}

	public void DestroyObjectsInPool()
	{
		for (int i = objectsReady.Count - 1; i >= 0; i--) 
		{
			if (objectsReady [i] != null) 
			{
				Destroy (objectsReady [i]);
			}
		}

	}
}
