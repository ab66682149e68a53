/*
 * Base collectible that can be reused from the object pool. StartUp resets its physics, colliders
 * and colour for a new life and starts an optional decay countdown that blinks it and returns it
 * to the pool. Touching a Player stops the countdown, freezes it and calls the Collected hook for
 * subclasses. It then floats, grows and fades before going back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickUp : BaseObject
{
	public bool collected;
	
	public int amount;
	
	public BoxCollider2D trigger;
	
	public CircleCollider2D groundCollider;
	
	public Rigidbody2D rigBody;
	
	public SpriteRenderer canGroup;
	
	public float fadeSpeed;
	
	public SpriteRenderer overlay;
	
	public int pickupNumber;
	
	public float decay;
	
	public override void Start()
	{	
		base.Start();
	}
	
	public void StartUp(Vector3 pos)
	{
		groundCollider.enabled = true;
		trigger.enabled = true;
		if(overlay)
			overlay.enabled = true;
		
		collected = false;
		
		
		//expand to fit
		canGroup.color = new Color(1,1,1,1);
		// Scale, velocity and constraints are reset because a pooled pickup comes back with the
		// values PickupMovement left on it.
		transform.localScale = new Vector3(1, 1, 1);
		rigBody.velocity = Vector2.zero;
		rigBody.angularVelocity = 0;
		rigBody.constraints = RigidbodyConstraints2D.None;
		rigBody.constraints = RigidbodyConstraints2D.FreezeRotation;
		
		rigBody.position = pos;
		
		if(decay > 0)
			StartCoroutine("DecayTimer");
	}
	
	protected IEnumerator DecayTimer()
	{
		float currDecay = decay;
		
		while(currDecay > 1.5f && !collected)
		{
			currDecay-= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		// In the last 1.5 seconds the alpha follows a cosine of the time left, which makes the
		// pickup blink before it disappears.
		while(currDecay > 0 && !collected)
		{
			currDecay -= Time.deltaTime;
			
			canGroup.color = new Color(1,1,1,Mathf.Cos(currDecay * 15));
			
			yield return new WaitForEndOfFrame();
		}
		
		if(!collected)
		{
			Destroyit();
		}
	}
	
	protected virtual void OnTriggerEnter2D (Collider2D other)
	{
		if(collected)
			return;		
		
		
		// Setting collected and disabling both colliders at once keeps a second trigger from
		// collecting the same pickup again.
		if(other.tag == "Player")
		{	
			StopCoroutine("DecayTimer");
			
			groundCollider.enabled = false;
			trigger.enabled = false;
			
			collected = true;
			rigBody.velocity = Vector2.zero;
			rigBody.angularVelocity = 0;
			rigBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
		
			if(overlay)
				overlay.enabled = false;
			
			Collected(other.gameObject.GetComponent<DestructablePlayerCharacter>());
			
			StartCoroutine(PickupMovement());
		}
	}
	
	public virtual void Collected(DestructablePlayerCharacter player)
	{
		
	}
	
	public IEnumerator PickupMovement()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("position",gameObject.transform.position + new Vector3(0,1,0));
		hashtable.Add("time",1.5f);
		iTween.MoveTo(gameObject, hashtable);
		
		hashtable = new Hashtable();
		hashtable.Add("scale",new Vector3(1.5f,1.5f,1.5f));
		hashtable.Add("time",1.5f);
		iTween.ScaleTo(gameObject, hashtable);
		
		while(canGroup.color.a > 0)
		{
			Color color = canGroup.color;
			// Alpha falls by fadeSpeed per second, e.g. a fadeSpeed of 2 fades it out in half a
			// second.
			color.a -= Time.deltaTime * fadeSpeed;
			
			canGroup.color = color;
			
			yield return new WaitForEndOfFrame();
		}
		
		// The five-second wait gives the iTween moves time to finish before the object returns to
		// the pool.
		yield return new WaitForSeconds(5);
		
		Destroyit();
	}
	
	public void Destroyit()
	{
		ObjectPool.instance.ReturnAnObject(gameObject);
	}
}
