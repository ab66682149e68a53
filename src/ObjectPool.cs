/*
 * Keeps one Pool per prefab name, each under a child object named "Pool_For_" plus that name, and
 * hands out or takes back instances through it. CheckOnPool creates a pool lazily the first time a
 * name is seen, so numberToCreate only matters on that first call. GetAnObject variants return the
 * instance still inactive, while GetAParticle variants activate it and can play its root
 * ParticleSystem. Pool copies take the prefab's exact name, which lets a returned instance find
 * its pool again. ClearPool destroys the ready instances, empties the dictionary and destroys each
 * pool parent found by its recorded name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ObjectPool : MonoBehaviour 
{
	public static ObjectPool instance;
	public Dictionary<string,Pool> pools = new Dictionary<string, Pool> ();
	List<string> parentGameobjectNames;

	/// <summary>
	/// A second ObjectPool destroys its own GameObject and leaves the first instance and its pools
	/// untouched.
	/// </summary>
	void Awake()
	{
		if(instance != null)
		{
			Debug.LogWarning("Only one manager can be initialized at a time. Self destructing!");
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			parentGameobjectNames = new List<string> ();
		} 
	}

	public void CreateNewPool(GameObject theObject,int numberToCreate)
	{
		if ((theObject) )
		{
			CheckOnPool (theObject,numberToCreate);
		} 

	}

	/// <summary>
	/// Positions and rotations are left as they were when the instance was returned. The error is
	/// logged only if the pool yields null.
	/// </summary>
	public GameObject GetAnObject(GameObject theObject,int numberToCreate)
	{
		if ((theObject) )
		{
			CheckOnPool (theObject,numberToCreate);
			var pooled = pools [theObject.name].GetAnObject ();
			if (pooled != null) {
				return pooled;
			} 
			Debug.LogError ("FUCK ME " + theObject.name + " is NULL");
			return null;
		} 
		else 
		{
			Debug.Log ("Obj Null");
			return null;
		}

	}
	public GameObject GetAnObject(GameObject theObject,int numberToCreate,Vector3 position)
	{
		if ((theObject) )
		{
			CheckOnPool (theObject,numberToCreate);
			var pooled = pools [theObject.name].GetAnObject ();
			if (pooled != null) {
				pooled.transform.position = position;
				return pooled;
			} 
			Debug.LogError ("FUCK ME " + theObject.name + " is NULL");
			return null;
		} 
		else 
		{
			Debug.Log ("Obj Null");
			return null;
		}

	}

	public GameObject GetAnObject(GameObject theObject,int numberToCreate,Vector3 position,Quaternion rotation)
	{
		if ((theObject) )
		{
			CheckOnPool (theObject,numberToCreate);
			var pooled = pools [theObject.name].GetAnObject ();
			if (pooled != null) {
				pooled.transform.position = position;
				pooled.transform.rotation = rotation;
				return pooled;
			} 
			Debug.LogError ("FUCK ME " + theObject.name + " is NULL");
			return null;
		} 
		else 
		{
			Debug.Log ("Obj Null");
			return null;
		}

	}

	/// <summary>
	/// SetActive happens before Play, because a ParticleSystem on an inactive object does not play.
	/// With playOnPull false, the caller starts the effect.
	/// </summary>
	public GameObject GetAParticle(GameObject theObject,int numberToCreate,bool playOnPull = true)
	{
		if ((theObject) )
		{
			CheckOnPool (theObject,numberToCreate);
			var pooled = pools [theObject.name].GetAnObject ();
			if (pooled != null) {
				pooled.SetActive (true);
				if (playOnPull) {
					if (pooled.GetComponent<ParticleSystem> ()) {
						pooled.GetComponent<ParticleSystem> ().Play ();
					}
				}
				return pooled;
			} 
			Debug.LogError ("FUCK ME " + theObject.name + " is NULL");
			return null;
		} 
		else 
		{
			Debug.Log ("Obj Null");
			return null;
		}

	}
	public GameObject GetAParticle(GameObject theObject,int numberToCreate,Vector3 position,bool playOnPull = true)
	{
		if ((theObject) )
		{
			CheckOnPool (theObject,numberToCreate);
			var pooled = pools [theObject.name].GetAnObject ();
			if (pooled != null) {
				pooled.transform.position = position;
				pooled.SetActive (true);
				if (playOnPull) {
					if (pooled.GetComponent<ParticleSystem> ()) {
						pooled.GetComponent<ParticleSystem> ().Play ();
					}
				}
				return pooled;
			} 
			return null;
		} 
		else 
		{
			Debug.Log ("Obj Null");
			return null;
		}
	}
	public GameObject GetAParticle(GameObject theObject,int numberToCreate,Vector3 position,Quaternion rotation,bool playOnPull = true)
	{
		if ((theObject) )
		{
			CheckOnPool (theObject,numberToCreate);
			var pooled = pools [theObject.name].GetAnObject ();
			if (pooled != null) {
				pooled.transform.position = position;
				pooled.transform.rotation = rotation;
				pooled.SetActive (true);
				if (playOnPull) {
					if (pooled.GetComponent<ParticleSystem> ()) {
						pooled.GetComponent<ParticleSystem> ().Play ();
					}
				}
				return pooled;
			} 
			Debug.LogError ("FUCK ME " + theObject.name + " is NULL");
			return null;
		} 
		else 
		{
			Debug.Log ("Obj Null");
			return null;
		}
	}

	/// <summary>
	/// If no pool exists yet for the object's name, one is made with a single copy cloned from the
	/// object being returned.
	/// </summary>
	public void ReturnAnObject(GameObject theObject)
	{
		if (theObject )
		{
			CheckOnPool (theObject,1);
			pools[theObject.name].ReturnAnObject (theObject);
		}

	}

	/// <summary>
	/// The coroutine runs on this manager, so the delayed return still happens even if the object
	/// itself is deactivated in the meantime.
	/// </summary>
	public void ReturnAnObject(GameObject theObject,float delay)
	{
		if (theObject )
		{
			StartCoroutine(ReturnAnObjectOverTime(theObject,delay));
		} 

	}
	IEnumerator ReturnAnObjectOverTime(GameObject theObject,float delay)
	{
		yield return new WaitForSeconds (delay);
		ReturnAnObject (theObject);
	}
	public void ReturnAParticle(GameObject theObject)
	{
		if (theObject)
		{
			CheckOnPool (theObject,1);
			if (theObject.GetComponent<ParticleSystem> ()) {
				theObject.GetComponent<ParticleSystem> ().Stop ();
			}
			pools [theObject.name].ReturnAnObject(theObject);
		} 

	}

	public void ReturnAParticle(GameObject theObject,float delay)
	{
		if (theObject )
		{
			StartCoroutine(ReturnAParticleOverTime(theObject,delay));
		} 

	}

	/// <summary>
	/// Emission stops at once, on the root and on every child system, while particles already
	/// emitted stay visible during the delay. After the delay the object goes back to its pool.
	/// </summary>
	public void StopAndReturnAParticle(GameObject theObject,float delay)
	{
		if (theObject )
		{
			if (theObject.GetComponent<ParticleSystem> ()) {
				theObject.GetComponent<ParticleSystem> ().Stop ();
			}
			foreach(var part in theObject.transform.GetComponentsInChildren<ParticleSystem>())
			{
				part.Stop();
			}
			StartCoroutine (ReturnAParticleOverTime (theObject, delay));
		} 
	}

	IEnumerator ReturnAParticleOverTime(GameObject theObject,float delay)
	{
		yield return new WaitForSeconds (delay);
		ReturnAParticle (theObject);
	}

	public void CreateAParticle(GameObject theObject,int numberToCreate,bool play)
	{
		if (theObject)
		{
			CheckOnPool (theObject,numberToCreate);
		} 
	}
	public void ClearPool()
	{
		foreach(var pool in pools)
		{
			pool.Value.DestroyObjectsInPool ();

		}
		pools.Clear();
		foreach (string name in parentGameobjectNames) 
		{
			Destroy (GameObject.Find (name));
		}
	}
	/// <summary>
	/// Pools are keyed by name only, so two different prefabs that share a name share one pool.
	/// </summary>
	void CheckOnPool(GameObject obj,int numToMake)
	{
		if(!pools.ContainsKey(obj.name))
		{
			CreatePool(obj,numToMake);
		}
	}

	/// <summary>
	/// The parent's name is recorded so ClearPool can find and destroy it. Init fills the new pool
	/// with numToMake inactive copies.
	/// </summary>
	void CreatePool(GameObject theObject,int numToMake)
	{
		var parent = new GameObject ("Pool_For_" + theObject.name);
		parent.transform.SetParent (transform);
		parentGameobjectNames.Add(parent.name);
		var pool = parent.AddComponent<Pool>();
		pool.Init(theObject,numToMake);
		pools.Add(theObject.name,pool);
	}
}
