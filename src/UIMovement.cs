/*
 * Animates rewards collected in the world as UI icons that fly across an overlay canvas to a HUD
 * target, then credits the reward when they land. Most Show methods start a coroutine that waits
 * 0.1 s, takes a pooled icon, stores the amount on its UIMovementItem, and places the icon over
 * the world start point with GetPosition. The coroutine then starts an iTween move whose
 * oncomplete callback names one of the Arrived methods. Those callbacks read the stored count,
 * pass it to the player or salvage systems, and hand the icon back to ObjectPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class UIMovement : MonoBehaviour {
	
	public static UIMovement instance; // singleton pattern
	
	public bool moving; 
	public GameObject coinObj;
	public Transform coinStartLocation;
	public Transform coinEndLocation;

	public Transform ammoEndLocation;
	public Transform healthpackLocation;
	public Transform grenadeEndLocation;
	public Transform tokenEndpoint;
	public Transform xpEndPoint;
	public Transform itemCanvas;
	public RectTransform canvas;
	public GameObject moneyIcon;
	int numberReturned;

	public GameObject pistolAmmo;
	public GameObject assaultAmmo;
	public GameObject pulseAmmo;
	public GameObject shotGunAmmo;
	public GameObject smgAmmo;
	public GameObject launcherAmmo;
	public GameObject grenadeAmmo;
	public GameObject healthPack;
	public GameObject token;
	public GameObject xp;
	public GameObject xpBoosted;


	/// <summary>
	/// Half the screen size in pixels. GetPosition recomputes these values on every call, so they
	/// follow any change in resolution.
	/// </summary>
	public float hightOffset = 0;
	public float widthOffset = 0;

	public RectTransform parentRect;

	/// <summary>
	/// Size of the canvas that icons are placed on. Start reads it from canvas, but GetPosition
	/// overwrites it from itemCanvas before each use.
	/// </summary>
	public float parentWidth = 0;
	public float parentHeight = 0;


	void Awake()
	{
		// this sets the singleton
		instance = this;
	}
	
	// Use this for initialization
	void Start () {

		widthOffset = Screen.width *0.5f;
		hightOffset = Screen.height *0.5f;
		
		parentWidth  = canvas.GetComponent<RectTransform>().rect.width;
		parentHeight =canvas.GetComponent<RectTransform>().rect.height;
		// The coroutines request icons by passing these same prefabs to GetAnObject, so every pool
		// is created here first, with 10 objects per prefab.
		ObjectPool.instance.CreateNewPool( pistolAmmo, 10 );
		ObjectPool.instance.CreateNewPool( assaultAmmo, 10 );
		ObjectPool.instance.CreateNewPool( pulseAmmo, 10 );
		ObjectPool.instance.CreateNewPool( shotGunAmmo, 10 );
		ObjectPool.instance.CreateNewPool( smgAmmo, 10 );
		ObjectPool.instance.CreateNewPool( launcherAmmo, 10 );
		ObjectPool.instance.CreateNewPool( grenadeAmmo, 10 );
		ObjectPool.instance.CreateNewPool( healthPack, 10 );
		ObjectPool.instance.CreateNewPool( xp, 10 );
		ObjectPool.instance.CreateNewPool( token, 10 );
		ObjectPool.instance.CreateNewPool( xpBoosted, 10 );
		ObjectPool.instance.CreateNewPool( coinObj, 10 );

	}


	public void ShowCoins( int numberNeeded, Transform start )
	{
		// The coroutine is started before coinStartLocation is assigned. This order works because
		// DoCoins waits 0.1 s before it reads the field. Every Transform-based Show method writes
		// this one field, so a coroutine uses whichever start was assigned most recently before
		// its wait ended.
		StartCoroutine( DoCoins( numberNeeded ) );
		coinStartLocation = start;

	}

	public void ShowAmmoPistol( int numberNeeded, Transform start )
	{
		StartCoroutine( DoAmmo( numberNeeded, pistolAmmo ) );
		coinStartLocation = start;

	}
	public void ShowAmmoSMG( int numberNeeded, Transform start )
	{
		StartCoroutine( DoAmmo( numberNeeded, smgAmmo ) );
		coinStartLocation = start;

	}
	public void ShowAmmoLauncher( int numberNeeded, Transform start )
	{
		StartCoroutine( DoAmmo( numberNeeded, launcherAmmo ) );
		coinStartLocation = start;

	}
	public void ShowAmmoPulse( int numberNeeded, Transform start )
	{
		StartCoroutine( DoAmmo( numberNeeded, pulseAmmo ) );
		coinStartLocation = start;

	}
	public void ShowAmmoAssault( int numberNeeded, Transform start )
	{
		StartCoroutine( DoAmmo( numberNeeded, assaultAmmo ) );
		coinStartLocation = start;

	}
	public void ShowAmmoShotgun( int numberNeeded, Transform start )
	{
		StartCoroutine( DoAmmo( numberNeeded, shotGunAmmo ) );
		coinStartLocation = start;

	}
	public void ShowAmmoGrenade( int numberNeeded, Transform start )
	{
		StartCoroutine( DoGrenade( numberNeeded, grenadeAmmo ) );
		coinStartLocation = start;

	}
	public void ShowHealthPack( int numberNeeded, Transform start )
	{
		StartCoroutine( DoHealthPack( numberNeeded, healthPack ) );
		coinStartLocation = start;

	}
	/// <summary>
	/// The start point is passed by value here, so XP and token icons do not depend on the shared
	/// coinStartLocation field.
	/// </summary>
	public void ShowXp( int numberNeeded,Vector3 start, bool boosted )
	{
		StartCoroutine( DoXp( numberNeeded,start, boosted ) );


	}
	public void ShowToken( int numberNeeded,Vector3 start )
	{
		StartCoroutine( DoToken( numberNeeded,start ) );


	}

	/// <summary>
	/// Picks the boosted or the normal XP icon, flies it from the world point sPos to xpEndPoint,
	/// and credits XP through XPArrived.
	/// </summary>
	IEnumerator DoXp( int numberNeeded,Vector3 sPos, bool boosted )
	{
		yield return new WaitForSeconds (0.1f);

		moving = true;
		numberReturned = numberNeeded;

		GameObject g =null;

		if( boosted)
		{
			g = ObjectPool.instance.GetAnObject( xpBoosted, 10 );
		}
		else
		{
			g = ObjectPool.instance.GetAnObject( xp, 10 );
		}

		g.SetActive( true );

		// The amount rides on the icon itself, so the Arrived callback can credit it even when
		// several icons are in flight at once.
		g.GetComponent<UIMovementItem>().count = numberNeeded;
		g.transform.SetParent( itemCanvas );
		// SetParent keeps the icon's world transform by default, which changes its local scale
		// under the new parent, so the scale is reset to 1 here.
		g.transform.localScale = new Vector3( 1,1,1 );

		
		// The icon is positioned only after one fixed-update wait, and the tween starts after a
		// second wait, so the move begins from the repositioned spot.
		yield return new WaitForFixedUpdate ();
		
		GetPosition(g.GetComponent<RectTransform>(), sPos);
		
		yield return new WaitForFixedUpdate ();
		//Start the tween
		Hashtable hash = new Hashtable();
		hash.Add ("position",xpEndPoint.position);
		// Each icon gets a random duration between 0.85 and 1.5 s, so icons launched together
		// arrive at different moments.
		hash.Add ("time", Random.Range(0.85f, 1.5f));

		// iTween calls the method named by oncomplete on this GameObject and passes the icon as
		// its argument, so renaming XPArrived would silently break the crediting.
		hash.Add ("oncompletetarget", gameObject);
		hash.Add ("oncomplete", "XPArrived");
		hash.Add ("oncompleteparams", g);
		// easeInBack pulls the icon back slightly before it accelerates toward the target.
		hash.Add("easetype","easeInBack");
		
		
		iTween.MoveTo(g,hash);


	}

	/// <summary>
	/// Follows the same sequence as DoXp, but uses the token prefab, flies to tokenEndpoint and
	/// finishes in TokenArrived.
	/// </summary>
	IEnumerator DoToken( int numberNeeded,Vector3 sPos )
	{
		yield return new WaitForSeconds (0.1f);

		moving = true;
		numberReturned = numberNeeded;
		
		
		GameObject g = ObjectPool.instance.GetAnObject( token, 10 );
		g.SetActive( true );

		
		g.GetComponent<UIMovementItem>().count = numberNeeded;
		g.transform.SetParent( itemCanvas );
		g.transform.localScale = new Vector3( 1,1,1 );

		
		yield return new WaitForFixedUpdate ();
		
		GetPosition(g.GetComponent<RectTransform>(), sPos);
		
		yield return new WaitForFixedUpdate ();
		//Start the tween
		Hashtable hash = new Hashtable();
		hash.Add ("position",tokenEndpoint.position);
		hash.Add ("time", Random.Range(0.85f, 1.5f));

		hash.Add ("oncompletetarget", gameObject);
		hash.Add ("oncomplete", "TokenArrived");
		hash.Add ("oncompleteparams", g);
		hash.Add("easetype","easeInBack");
		
		
		iTween.MoveTo(g,hash);


	}

	IEnumerator DoCoins( int numberNeeded )
	{

		yield return new WaitForSeconds (0.1f);

		moving = true;
		numberReturned = numberNeeded;

		
		GameObject g = ObjectPool.instance.GetAnObject( coinObj, 10 );
		g.SetActive( true );
		
		g.GetComponent<UIMovementItem>().count = numberNeeded;
		g.transform.SetParent( itemCanvas );
		g.transform.localScale = new Vector3( 1,1,1 );

		
		yield return new WaitForFixedUpdate ();
		// If no start Transform is set, the coin keeps its current position and tweens from there.
		if( coinStartLocation )
		{
			GetPosition(g.GetComponent<RectTransform>(), coinStartLocation.position);
		}

		yield return new WaitForFixedUpdate ();
		//Start the tween
		Hashtable hash = new Hashtable();
		hash.Add ("position",coinEndLocation.position);
		// Coins use a shorter random duration of 0.5 to 0.75 s and no easetype, so iTween's
		// default easing applies.
		hash.Add ("time", Random.Range(0.5f, 0.75f));

		hash.Add ("oncompletetarget", gameObject);
		hash.Add ("oncomplete", "CoinArrived");
		hash.Add ("oncompleteparams", g);
		
		
		iTween.MoveTo(g,hash);

					
		}

	/// <summary>
	/// The ammo prefab comes from the calling Show method. The icon starts at coinStartLocation and
	/// is credited in AmmoArrived.
	/// </summary>
	IEnumerator DoAmmo( int numberNeeded, GameObject ammoObj  )
	{

		yield return new WaitForSeconds (0.1f);

		moving = true;
		numberReturned = numberNeeded;

		
		GameObject g = ObjectPool.instance.GetAnObject( ammoObj, 10 );
		g.SetActive( true );
		
		g.GetComponent<UIMovementItem>().count = numberNeeded;
		g.transform.SetParent( itemCanvas );
		g.transform.localScale = new Vector3( 1,1,1 );

		
		yield return new WaitForFixedUpdate ();
		
		GetPosition(g.GetComponent<RectTransform>(), coinStartLocation.position);
		
		yield return new WaitForFixedUpdate ();
		//Start the tween
		Hashtable hash = new Hashtable();
		hash.Add ("position",ammoEndLocation.position);
		hash.Add ("time", Random.Range(0.5f, 0.75f));

		hash.Add ("oncompletetarget", gameObject);
		hash.Add ("oncomplete", "AmmoArrived");
		hash.Add ("oncompleteparams", g);
		
		
		iTween.MoveTo(g,hash);

					
		}

	/// <summary>
	/// Follows the same sequence as DoAmmo, but flies to healthpackLocation and finishes in
	/// HealthArrived.
	/// </summary>
	IEnumerator DoHealthPack( int numberNeeded, GameObject healthObj  )
	{

		yield return new WaitForSeconds (0.1f);

		moving = true;
		numberReturned = numberNeeded;

		
		GameObject g = ObjectPool.instance.GetAnObject( healthObj, 10 );
		g.SetActive( true );
		
		g.GetComponent<UIMovementItem>().count = numberNeeded;
		g.transform.SetParent( itemCanvas );
		g.transform.localScale = new Vector3( 1,1,1 );

		
		yield return new WaitForFixedUpdate ();
		
		GetPosition(g.GetComponent<RectTransform>(), coinStartLocation.position);
		
		yield return new WaitForFixedUpdate ();
		//Start the tween
		Hashtable hash = new Hashtable();
		hash.Add ("position",healthpackLocation.position);
		hash.Add ("time", Random.Range(0.5f, 0.75f));

		hash.Add ("oncompletetarget", gameObject);
		hash.Add ("oncomplete", "HealthArrived");
		hash.Add ("oncompleteparams", g);
		
		
		iTween.MoveTo(g,hash);

					
		}


		/// <summary>
		/// Follows the same sequence as DoAmmo, but flies to grenadeEndLocation and finishes in
		/// GrenadeArrived.
		/// </summary>
		IEnumerator DoGrenade( int numberNeeded, GameObject ammoObj  )
	{

		yield return new WaitForSeconds (0.1f);

		moving = true;
		numberReturned = numberNeeded;

		
		GameObject g = ObjectPool.instance.GetAnObject( ammoObj, 10 );
		g.SetActive( true );
		
		g.GetComponent<UIMovementItem>().count = numberNeeded;
		g.transform.SetParent( itemCanvas );
		g.transform.localScale = new Vector3( 1,1,1 );

		
		yield return new WaitForFixedUpdate ();
		
		GetPosition(g.GetComponent<RectTransform>(), coinStartLocation.position);
		
		yield return new WaitForFixedUpdate ();
		//Start the tween
		Hashtable hash = new Hashtable();
		hash.Add ("position",grenadeEndLocation.position);
		hash.Add ("time", Random.Range(0.5f, 0.75f));

		hash.Add ("oncompletetarget", gameObject);
		hash.Add ("oncomplete", "GrenadeArrived");
		hash.Add ("oncompleteparams", g);
		
		
		iTween.MoveTo(g,hash);

					
		}

	/// <summary>
	/// Runs at once, without the 0.1 s delay or the fixed-update waits, and sets no count. The icon
	/// moves 2 world units left and 2 up from the point where it was placed.
	/// </summary>
	public void ShowMoneyIcon( Transform start  )
	{
		moving = true;
		
		GameObject g = ObjectPool.instance.GetAnObject( moneyIcon, 10 );
		g.SetActive( true );
		
		g.transform.SetParent( itemCanvas );
		g.transform.localScale = new Vector3( 1,1,1 );

		
		GetPosition(g.GetComponent<RectTransform>(), start.position);
		
		//Start the tween
		Hashtable hash = new Hashtable();
		hash.Add ("position",g.transform.position +new Vector3( -2,2,0 ));
		hash.Add ("time", Random.Range(0.5f, 0.75f));

		hash.Add ("oncompletetarget", gameObject);
		hash.Add ("oncomplete", "MoneyComplete");
		hash.Add ("oncompleteparams", g);
		
		
		iTween.MoveTo(g,hash);
		
					
		}

	/// <summary>
	/// Named as the oncomplete callback of ShowMoneyIcon's tween. It takes no action.
	/// </summary>
	public void MoneyComplete( GameObject money )
	{

	}

	/// <summary>
	/// The landed amount is passed to the player controller, achievements, the gold leaderboard and
	/// the salvage counter. Only after that is the icon returned to the pool.
	/// </summary>
	void CoinArrived( GameObject g )
	{
		int amt = g.GetComponent<UIMovementItem>().count;
		UIManager.instance.playerController.AddCoin( amt );
		AchivementManager.instance.GotGold( amt );
		LeaderboardManager.instance.AddScore( LeaderBoardInfo.LeaderboardType.gold, amt );
		UISalvage.instance.AddCoins( amt );
		ObjectPool.instance.ReturnAnObject( g );
	}

	void AmmoArrived( GameObject g )
	{
		// DoAmmo never sets id, so the ammo type comes from the id the pooled prefab already
		// carries.
		UIMovementItem item = g.GetComponent<UIMovementItem>();
		UIManager.instance.playerController.AddAmmo( item.id, item.count );
		ObjectPool.instance.ReturnAnObject( g );
	}

	void GrenadeArrived( GameObject g )
	{
		UIManager.instance.playerController.AddGrenade( g.GetComponent<UIMovementItem>().count );
		ObjectPool.instance.ReturnAnObject( g );
	}

	void HealthArrived( GameObject g )
	{
		UIManager.instance.playerController.AddHealthPack( g.GetComponent<UIMovementItem>().count );
		ObjectPool.instance.ReturnAnObject( g );
	}

	void XPArrived( GameObject g )
	{
		PlayerInfo.instance.AddXP( g.GetComponent<UIMovementItem>().count );
		ObjectPool.instance.ReturnAnObject( g );
	}

	void TokenArrived( GameObject g )
	{
		UISalvage.instance.AddTokens( g.GetComponent<UIMovementItem>().count );
		ObjectPool.instance.ReturnAnObject( g );
	}
	
	/// <summary>
	/// Places a canvas item over a world point. The point is first converted to screen pixels, then
	/// mapped to an offset from the canvas centre: x becomes (sx / Screen.width - 0.5) *
	/// parentWidth, and y is mapped the same way. For example, with a 1920x1080 screen and an
	/// 800x450 canvas, screen point (0, 0) gives (0.5 * 800 - 800, 0.5 * 450 - 450) = (-400, -225),
	/// and the screen centre gives (0, 0).
	/// </summary>
	public void GetPosition(RectTransform t, Vector3 start){
		
		
		Vector3 screenPosition = CameraFollow.instance.myCam.WorldToScreenPoint(start);
		
		widthOffset = Screen.width *0.5f;
		hightOffset = Screen.height *0.5f;
		
		parentWidth  = itemCanvas.GetComponent<RectTransform>().rect.width;
		parentHeight =itemCanvas.GetComponent<RectTransform>().rect.height;
		
		screenPosition.x += widthOffset;
		screenPosition.y +=hightOffset;
		
		
		screenPosition.x = screenPosition.x/Screen.width;
		screenPosition.y = screenPosition.y/Screen.height;
		
		screenPosition.x = screenPosition.x * parentWidth - parentWidth ;
		screenPosition.y = screenPosition.y * parentHeight -parentHeight;
		
		t.anchoredPosition = new Vector2(screenPosition.x, screenPosition.y);
		
		// anchoredPosition only sets x and y, so z is zeroed separately to keep the icon on the
		// canvas plane.
		Vector3 p = t.localPosition;
		p.z = 0;
		t.localPosition = p;
		
				
	}

}
