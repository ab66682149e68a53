/*
 * Downloads game balance tables from a spreadsheet web service and writes the values into objects
 * in the scene. Start and OnclickPullStats each launch one GetData coroutine per worksheet name.
 * Each coroutine fetches a JSON array of row objects and uses a switch on the sheet name to pass
 * it to a Got* method. That method parses the rows into a dictionary keyed by ID, then copies the
 * stats onto every assigned GameObject whose component id matches. Five of those methods set a
 * received flag and call ShowIcon, which shows a UI image once all five are set; SendData posts a
 * name and a number to a statistics worksheet.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;

/* 

Google URLs change every time we make a deployment they don't provide permanent URls

When you open a spreadsheet you will see its URL in the browser.

Your SPREADSHEET ID is the value after slash "d/" and has no slashes in it.

Now go to the Tools -> Script editor and paste the data connector script.


Deploy the code as web application

Open the deployment screen Publish -> Deploy as web app. Fill in the options and press Deploy. You will receive tke new deployment URL from Google that needs to use in the Unity DataConnection class

The psychical location of spreadsheet script is Tools -> Script Editor...

If you need to change code, don't modify the currently deployed web app, instead create a new version! Test your new version of Google App and then update Web App URL in this script.

*/

public class UnityDataConnector : MonoBehaviour
{
	/// <summary>
	/// Start sets this, so other code such as a UI button handler can reach the connector without a
	/// scene reference.
	/// </summary>
	public static UnityDataConnector instance;

	public string webServiceUrl = string.Empty;	
	public string spreadsheetId = string.Empty;	
	public string password = string.Empty;

	public GameObject dataDestinationObject = null; // assign this object, any object that has the script that can receive messages SaveData and LoadData

	public float maxWaitTime = 10f; // maximal wait time for the connection in seconds

	public bool debugMode = false;
	public string statisticsWorksheetName = "Statistics";
	
	/// <summary>
	/// Read and written only by Connect, which uses it as a one-shot latch.
	/// </summary>
	bool updating = false;
	string currentStatus = "Offline";
	
	/// <summary>
	/// Holds the last parsed table. GetData assigns it and passes it to a Got* method with no yield
	/// in between, so another download finishing in a later frame cannot replace it before it is
	/// applied.
	/// </summary>
	JsonData[] ssObjects;
	
	/// <summary>
	/// Gates both SaveDataOnTheCloud and SendData. Start sets it to false, and nothing here sets it
	/// to true.
	/// </summary>
	bool saveToGS = false;

	//Connect
	public GameObject[] weapons;
	public GameObject[] pickups;
	public GameObject[] containers;
	public GameObject[] enemies;
	public GameObject[] playerCharacters;

	public GameObject statsPulled;

	/// <summary>
	/// Each flag is set by its Got* method after that table has been applied. ShowIcon checks all
	/// five together.
	/// </summary>
	public bool wepOn = false;
	public bool pickOn = false;
	public bool containOn = false;
	public bool enemOn = false;
	public bool pcOn = false;

	public bool allRecived = false;

	/// <summary>
	/// GetData only applies a response when the sheet name exactly matches one of its switch cases:
	/// "Weapons", "Pickups", "DestructableItems", "Enemies", "Characters" or "XP". Any other value
	/// downloads the sheet but discards the result.
	/// </summary>
	public string worksheetWeapons = string.Empty;
	public string worksheetPickups = string.Empty;
	public string worksheetContainers = string.Empty;
	public string worksheetEnemies = string.Empty;
	public string worksheetPlayerCharacter = string.Empty;
	public string worksheetXP = string.Empty;

	/// <summary>
	/// The ID column is the key. A later row with the same ID replaces an earlier one.
	/// </summary>
	public Dictionary<string, WeaponStruct> weaponStructs = new Dictionary<string, WeaponStruct>();
	public Dictionary<string, PickUpStruct> pickupStructs = new Dictionary<string, PickUpStruct>();
	public Dictionary<string, DestructableStruct> destructableStructs = new Dictionary<string, DestructableStruct>();
	public Dictionary<string, EnemyStruct> enemyStructs = new Dictionary<string, EnemyStruct>();
	public Dictionary<string, PlayerStruct> playerStructs = new Dictionary<string, PlayerStruct>();
	public Dictionary<string, XPLevelStruct> xpStructs = new Dictionary<string, XPLevelStruct>();
	private static Dictionary<string, int> lm;


	/// <summary>
	/// Starts all six downloads in the same frame, so they run side by side and are applied in the
	/// order their responses arrive. DontDestroyOnLoad keeps the connector, and the tables it has
	/// gathered, across scene loads.
	/// </summary>
	void Start ()
	{
		instance = this;
		
		DontDestroyOnLoad (gameObject);
		updating = false;
		
			currentStatus = "Offline";
			saveToGS = false;

		StartCoroutine (GetData (worksheetWeapons));
		StartCoroutine (GetData (worksheetPickups));
		StartCoroutine (GetData (worksheetContainers));
		StartCoroutine (GetData (worksheetEnemies));
		StartCoroutine (GetData (worksheetPlayerCharacter));
		StartCoroutine (GetData (worksheetXP));
    }

    /// <summary>
    /// Repeats the six downloads so that edited spreadsheet values can be applied again at runtime.
    /// The received flags are not reset here, so ShowIcon keeps the icon state from the earlier
    /// pull.
    /// </summary>
    public void OnclickPullStats()
    {
		StartCoroutine(GetData(worksheetWeapons));
		StartCoroutine(GetData(worksheetPickups));
		StartCoroutine(GetData(worksheetContainers));
		StartCoroutine(GetData(worksheetEnemies));
		StartCoroutine(GetData(worksheetPlayerCharacter));
		StartCoroutine(GetData(worksheetXP));
	}

	/// <summary>
	/// Sets allRecived and enables the image only when weapons, pickups, containers, enemies and
	/// player characters have all arrived. The XP table is not part of this check.
	/// </summary>
	void ShowIcon()
    {
		if (wepOn && pickOn && containOn && enemOn && pcOn)
		{
			allRecived = true;
			// Looks up the icon by object name each time it is needed; if no object has that name,
			// the image step is skipped.
			GameObject statsPulled = GameObject.Find("GoogleStatPulled");
            if (statsPulled)
            {
				statsPulled.GetComponent<Image>().enabled = true;

			}
		}
	}

	/// <summary>
	/// Sets updating to true on the first call and returns early on every call after that.
	/// </summary>
	void Connect()
	{
		if (updating)
				return;
			updating = true;
	}

	//WEAPONS

	public void GotWeaponStats(JsonData[] ssObjects)
	{
		// A cell is read only when its column key is present, so a missing column leaves that
		// field at its default value.
		for (int i=0; i<ssObjects.Length; i++)
		{
			WeaponStruct _weapon = new WeaponStruct();

			if (ssObjects[i].Keys.Contains("ID"))
			{
				_weapon.ID = ssObjects[i]["ID"].ToString();
			}

			if (ssObjects[i].Keys.Contains("FireRate"))
			{
				// float.Parse and int.Parse throw on text that is not a number. Nothing inside
				// this method catches that, so one bad cell stops the rest of the table from being
				// processed.
				_weapon.FireRate = float.Parse(ssObjects[i]["FireRate"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Damage"))
			{
				_weapon.Damage = float.Parse(ssObjects[i]["Damage"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Ammo_ID"))
			{
				_weapon.Ammo_ID = ssObjects[i]["Ammo_ID"].ToString();
			}

			if (ssObjects[i].Keys.Contains("ProjectileSpeed"))
			{
				_weapon.ProjectileSpeed = float.Parse(ssObjects[i]["ProjectileSpeed"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Range"))
			{
				_weapon.Range = float.Parse(ssObjects[i]["Range"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Delay"))
			{
				_weapon.Delay = float.Parse(ssObjects[i]["Delay"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Cost"))
			{
				_weapon.Cost = int.Parse(ssObjects[i]["Cost"].ToString());
			}

			if (ssObjects[i].Keys.Contains("AnimationSpeed"))
			{
				_weapon.AnimationSpeed = float.Parse(ssObjects[i]["AnimationSpeed"].ToString());
			}

			if (ssObjects[i].Keys.Contains("StatRate"))
			{
				_weapon.StatRate = int.Parse(ssObjects[i]["StatRate"].ToString());
			}
			if (ssObjects[i].Keys.Contains("StatPower"))
			{
				_weapon.StatPower = int.Parse(ssObjects[i]["StatPower"].ToString());
			}
		
			if (ssObjects[i].Keys.Contains("AmmoCount"))
			{
				_weapon.AmmoCount = int.Parse(ssObjects[i]["AmmoCount"].ToString());
			}
			if (ssObjects[i].Keys.Contains("AmmoCost"))
			{
				_weapon.AmmoCost = int.Parse(ssObjects[i]["AmmoCost"].ToString());
			}

			weaponStructs[_weapon.ID] = _weapon;

		}
		// Objects without a Weapon component, or whose id has no row in the sheet, keep their
		// current stats unchanged.
		foreach (GameObject w in weapons)
		{

			Weapon wep = w.GetComponent<Weapon>();
			if (wep)
			{
				WeaponStruct _wep = new WeaponStruct();

				if (weaponStructs.ContainsKey(wep.id))
				{
					_wep = weaponStructs[wep.id];
					wep.myStats.fireInterval = _wep.FireRate;
					wep.myStats.damage = _wep.Damage;
					wep.myStats.ammoID = _wep.Ammo_ID;
					wep.myStats.projectileSpeed = _wep.ProjectileSpeed;
					wep.myStats.range = _wep.Range;
					wep.myStats.delayTime = _wep.Delay;
					wep.myStats.cost = _wep.Cost;
					wep.myStats.animationSpeed = _wep.AnimationSpeed;
					wep.myStats.iconRate = _wep.StatRate;
					wep.myStats.iconPower = _wep.StatPower;
				wep.myStats.ammoCost = _wep.AmmoCost;
				wep.myStats.ammoCount = _wep.AmmoCount;


			}
			}
		}

		// Set even when no weapon matched, because it records that the table arrived, not that
		// anything was changed.
		wepOn = true;
		ShowIcon();
	}

	//PICKUPS
	public void GotPickupStats(JsonData[] ssObjects)
	{
		for (int i = 0; i < ssObjects.Length; i++)
		{
			PickUpStruct _pickup = new PickUpStruct();

			if (ssObjects[i].Keys.Contains("ID"))
			{
				_pickup.ID = ssObjects[i]["ID"].ToString();
			}
			
			if (ssObjects[i].Keys.Contains("Amount"))
			{
				_pickup.Amount = int.Parse(ssObjects[i]["Amount"].ToString());
			}

			pickupStructs[_pickup.ID] = _pickup;

		}
		foreach (GameObject p in pickups)
		{

			PickUp pick = p.GetComponent<PickUp>();
			if (pick)
			{
				PickUpStruct _pick = new PickUpStruct();

				if (pickupStructs.ContainsKey(pick.id))
				{
					_pick = pickupStructs[pick.id];

					pick.amount = _pick.Amount;


				}
			}
		}

		pickOn = true;
		ShowIcon();
	}

	/// <summary>
	/// Each row's Level value is used directly as an index into PlayerInfo.instance.levels. For
	/// example, a row with Level 3 and XPNeeded 500 sets levels[3].amountNeeded to 500.
	/// </summary>
	public void GotXPStats(JsonData[] ssObjects)
    {
		for (int i = 0; i < ssObjects.Length; i++)
		{
			XPLevelStruct _xpLevelStruct = new XPLevelStruct();
			if (ssObjects[i].Keys.Contains("Level"))
			{
				_xpLevelStruct.level = int.Parse(ssObjects[i]["Level"].ToString());
			}

			if (ssObjects[i].Keys.Contains("XPNeeded"))
			{
				_xpLevelStruct.xpNeeded = int.Parse(ssObjects[i]["XPNeeded"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Message"))
			{
				_xpLevelStruct.message = ssObjects[i]["Message"].ToString();
			}

			if (ssObjects[i].Keys.Contains("Health"))
			{
				_xpLevelStruct.health = int.Parse(ssObjects[i]["Health"].ToString());
			}

			// The key is the level number as text, for example "3".
			xpStructs[_xpLevelStruct.level.ToString()] = _xpLevelStruct;
			PlayerInfo.instance.levels[_xpLevelStruct.level].amountNeeded = _xpLevelStruct.xpNeeded;
			PlayerInfo.instance.levels[_xpLevelStruct.level].levelUpMessage = _xpLevelStruct.message;
			PlayerInfo.instance.levels[_xpLevelStruct.level].health = _xpLevelStruct.health;
		}

	}


	//Destructables - Containers

	public void GotDestructableStats(JsonData[] ssObjects)
	{
		for (int i = 0; i < ssObjects.Length; i++)
		{
			DestructableStruct _destructable = new DestructableStruct();

			if (ssObjects[i].Keys.Contains("ID"))
			{
				_destructable.ID = ssObjects[i]["ID"].ToString();
			}

			if (ssObjects[i].Keys.Contains("Health"))
			{
				_destructable.Health = float.Parse(ssObjects[i]["Health"].ToString());
			}

			if (ssObjects[i].Keys.Contains("MaxHealth"))
			{
				_destructable.MaxHealth = float.Parse(ssObjects[i]["MaxHealth"].ToString());
			}

			// Rows with the same ID replace earlier ones in the same way as for weapons; any
			// container whose id matches receives both its health and its max health.
			destructableStructs[_destructable.ID] = _destructable;

		}
		foreach (GameObject c in containers)
		{

			Destructable cont = c.GetComponent<Destructable>();
			if (cont)
			{
				DestructableStruct _cont = new DestructableStruct();

				if (destructableStructs.ContainsKey(cont.id))
				{
					_cont = destructableStructs[cont.id];

					cont.myStats.health = _cont.Health;
					cont.myStats.maxHealth = _cont.MaxHealth;

				}
			}
		}

		containOn = true;
		ShowIcon();
	}

	public void GotEnemyStats(JsonData[] ssObjects)
	{
		for (int i = 0; i < ssObjects.Length; i++)
		{
			EnemyStruct _enemyStruct = new EnemyStruct();

			if (ssObjects[i].Keys.Contains("ID"))
			{
				_enemyStruct.ID = ssObjects[i]["ID"].ToString();
			}

			if (ssObjects[i].Keys.Contains("Health"))
			{
				_enemyStruct.Health = float.Parse(ssObjects[i]["Health"].ToString());
			}

			if (ssObjects[i].Keys.Contains("MaxHealth"))
			{
				_enemyStruct.MaxHealth = float.Parse(ssObjects[i]["MaxHealth"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Speed"))
			{
				_enemyStruct.Speed = float.Parse(ssObjects[i]["Speed"].ToString());
			}

			if (ssObjects[i].Keys.Contains("JumpForce"))
			{
				_enemyStruct.JumpForce = float.Parse(ssObjects[i]["JumpForce"].ToString());
			}

			if (ssObjects[i].Keys.Contains("DoubleJumpForce"))
			{
				_enemyStruct.DoubleJumpForce = float.Parse(ssObjects[i]["DoubleJumpForce"].ToString());
			}

			if (ssObjects[i].Keys.Contains("SightRange"))
			{
				_enemyStruct.SightRange = float.Parse(ssObjects[i]["SightRange"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Weapon"))
			{
				_enemyStruct.Weapon = ssObjects[i]["Weapon"].ToString();
			}
			
			enemyStructs[_enemyStruct.ID] = _enemyStruct;

		}

		// Only components of type DestructableAICharacter are updated. Of the sheet's columns,
		// Weapon is stored in the dictionary but not copied to the enemy.
		foreach (GameObject e in enemies)
		{
			DestructableAICharacter enem = e.GetComponent<DestructableAICharacter>();
			if (enem)
			{
				EnemyStruct _enem = new EnemyStruct();

				if (enemyStructs.ContainsKey(enem.id))
				{
					_enem = enemyStructs[enem.id];

					enem.myStats.health = _enem.Health;
					enem.myStats.maxHealth = _enem.MaxHealth;
					enem.myStats.speed = _enem.Speed;
					enem.myStats.jumpForce = _enem.JumpForce;
					enem.myStats.doubleJumpForce = _enem.DoubleJumpForce;
					enem.myStats.sightRange = _enem.SightRange;
				}
			}
		}
		enemOn = true;
		ShowIcon();
	}
	public void GotPlayerStats(JsonData[] ssObjects)
	{
		for (int i = 0; i < ssObjects.Length; i++)
		{
			PlayerStruct _playerStruct = new PlayerStruct();

			if (ssObjects[i].Keys.Contains("ID"))
			{
				_playerStruct.ID = ssObjects[i]["ID"].ToString();
			}

			if (ssObjects[i].Keys.Contains("Health"))
			{
				_playerStruct.Health = float.Parse(ssObjects[i]["Health"].ToString());
			}

			if (ssObjects[i].Keys.Contains("MaxHealth"))
			{
				_playerStruct.MaxHealth = float.Parse(ssObjects[i]["MaxHealth"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Speed"))
			{
				_playerStruct.Speed = float.Parse(ssObjects[i]["Speed"].ToString());
			}

			if (ssObjects[i].Keys.Contains("JumpForce"))
			{
				_playerStruct.JumpForce = float.Parse(ssObjects[i]["JumpForce"].ToString());
			}

			if (ssObjects[i].Keys.Contains("DoubleJumpForce"))
			{
				_playerStruct.DoubleJumpForce = float.Parse(ssObjects[i]["DoubleJumpForce"].ToString());
			}

			if (ssObjects[i].Keys.Contains("SightRange"))
			{
				_playerStruct.SightRange = float.Parse(ssObjects[i]["SightRange"].ToString());
			}

			if (ssObjects[i].Keys.Contains("Weapon"))
			{
				_playerStruct.Weapon = ssObjects[i]["Weapon"].ToString();
			}

			playerStructs[_playerStruct.ID] = _playerStruct;

		}

		// Matched the same way as enemies, but on DestructablePlayerCharacter components. The
		// Weapon column is stored in the dictionary only.
		foreach (GameObject pc in playerCharacters)
		{
			DestructablePlayerCharacter player = pc.GetComponent<DestructablePlayerCharacter>();
			if (player)
			{
				PlayerStruct _pc = new PlayerStruct();

				if (playerStructs.ContainsKey(player.id))
				{
					_pc = playerStructs[player.id];

					player.myStats.health = _pc.Health;
					player.myStats.maxHealth = _pc.MaxHealth;
					player.myStats.speed = _pc.Speed;
					player.myStats.jumpForce = _pc.JumpForce;
					player.myStats.doubleJumpForce = _pc.DoubleJumpForce;
					player.myStats.sightRange = _pc.SightRange;
				}
			}
		}
		pcOn = true;
		ShowIcon();
	}




	/// <summary>
	/// Downloads one worksheet as a JSON array of row objects and hands it to the matching Got*
	/// method. The six calls in Start run as separate coroutines at once, so tables arrive and
	/// apply in whatever order the responses finish.
	/// </summary>
	IEnumerator GetData(string sheetName)
	{

		// The sheet name is added to the URL as it stands. For example, "Weapons" produces
		// ...?ssid=<id>&sheet=Weapons&pass=<password>&action=GetData.
		string connectionString = webServiceUrl + "?ssid=" + spreadsheetId + "&sheet=" + sheetName + "&pass=" + password + "&action=GetData";
		
		WWW www = new WWW (connectionString);
		float elapsedTime = 0.0f;

		//Wait for download or until max waiting time is reached
		while (!www.isDone) 
		{
			// Adds up frame times while the request is pending. With maxWaitTime at 10 and about
			// 60 frames per second, the loop gives up after roughly 600 frames.
			elapsedTime += Time.deltaTime;
			
			if (elapsedTime >= maxWaitTime)
			{				
				Debug.Log("max");
				break;
			}
			
			yield return null;
		}
		
		//If www is  not finished or there is error message return
		if (!www.isDone || !string.IsNullOrEmpty (www.error)) 
		{
			// Covers both a timeout (the request is still not done) and a transport error. In
			// either case nothing is applied and this table's flag stays false.
			Debug.LogError ("con error");
			yield break;
		}

		string response = www.text;

		// The service returns this exact JSON string literal, including the quotes, when the
		// password is wrong.
		if (response == "\"Incorrect Password.\"")
        {
			Debug.LogError("pass");
			yield break;
        }

		try {
				// The response must be a JSON array of objects, one per row. Any parse failure
				// ends this coroutine without applying anything.
				ssObjects = JsonMapper.ToObject<JsonData[]>(response);
			} catch {
			Debug.LogError("failed");
			yield break;
		}

		// Selects a handler by the actual sheet name, so the worksheet fields must hold these
		// exact strings.
		switch (sheetName)
        {
			case "Weapons":
				GotWeaponStats(ssObjects);
				break;
			case "DestructableItems":
				GotDestructableStats(ssObjects);
				break;
			case "Pickups":
				GotPickupStats(ssObjects);
				break;
			case "Enemies":
				GotEnemyStats(ssObjects);
				break;
			case "Characters":
				GotPlayerStats(ssObjects);
				break;
			case "XP":
				GotXPStats(ssObjects);
				break;
		}

		yield break;
	}



	/// <summary>
	/// Starts the upload only when saveToGS is true; otherwise the call does nothing.
	/// </summary>
	public void SaveDataOnTheCloud(string ballName, float collisionMagnitude)
	{
		if(saveToGS)
		StartCoroutine(SendData(ballName, collisionMagnitude));		
	}
	
	/// <summary>
	/// Sends one row to the statistics worksheet through a GET query string. ballName is not
	/// escaped, so any characters it contains go into the URL unchanged.
	/// </summary>
	IEnumerator SendData(string ballName, float collisionMagnitude)
	{
		// Checked again because the flag may change between the call and the first step of the
		// coroutine.
		if(!saveToGS)
			yield break;

		//This connection string is Google Script deployed as web app, is different with different deployment
		string connectionString = webServiceUrl + "?ssid="+spreadsheetId + "&sheet=" + statisticsWorksheetName + "&pass=" + password + "&val1="+ballName +"&val2="+collisionMagnitude.ToString()+"&action=SetData";

		// When a password is set, it is replaced with *** in the logged URL.
		if(debugMode)
		Debug.Log("Connection String: " + (string.IsNullOrEmpty(password) ? connectionString : connectionString.Replace("&pass=" + password, "&pass=***")));
		
		//Post Data		
		WWW www = new WWW (connectionString);
		// Uses the same frame-time timeout as GetData.
		float elapsedTime = 0.0f;
		
		//Wait until download is done
		while (!www.isDone) 
		{
			elapsedTime += Time.deltaTime;
			
			if (elapsedTime >= maxWaitTime)
			{				
				break;
			}
			
			yield return null;
		}
		
		//If there is problem with the connection or security error
		if (!www.isDone || !string.IsNullOrEmpty (www.error)) 
		{
			// Timeouts and transport errors end the coroutine without any message.
			yield break;
		}
		
		//Check the respond, could be error message or "OK"
		string response = www.text;
		
		//Error from the server
		if(response.Contains("Incorrect Password"))
		{	
			// Both the error reply and the success reply end the coroutine in the same way; the
			// response is checked but no result is reported to the caller.
			yield break;
		}	
		//Everything is OK
		if(response.Contains("RCVD OK"))
		{			
			yield break;
		}
		
		yield break;
	}
	
}
