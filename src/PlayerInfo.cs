/*
 * Keeps one player profile alive across scenes: level and XP, health, lives that regenerate over
 * time, two currencies, a timed buff and an item inventory. Start loads the XP level table from
 * Resources; once StartUp is called, DoneStartUP picks a reset, a first-run path that waits
 * briefly for sign-in and may download a stored profile, or a normal load from the PlayerPrefs key
 * DATA. Gameplay methods change the fields and call SavePlayerData, which serialises them through
 * PlayerData with LitJson into DATA and, for full saves while signed in, posts the same JSON
 * wrapped in an Item object to the remote store. The loaders read PlayerData's field names back as
 * JSON keys, so the two must stay in step. PlayerStat separately mirrors weapon ammo, grenades and
 * health to their own PlayerPrefs keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using LitJson;
using System.Text;
using UnityEngine.Analytics;
using OneSignalPush.MiniJSON;
using System.Linq;
/// <summary>
/// Lives on a GameObject kept through scene loads; other code reaches it through the static
/// instance.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; any later copy destroys its own GameObject, so this stays the one
	/// live profile.
	/// </summary>
	public static PlayerInfo instance;
	//data
	//player date
	public string playerName;	
	public int xp;

	//life
	public int fbLife = 0;

	//currency
	public int gold = 0;

	public int dake = 0;
	public int grenades = 0;
	//Items
	public Dictionary <string, int> inventory = new Dictionary<string, int>();
	//player stats
	public Dictionary <string, int> playerStats = new Dictionary<string, int>();
	//current level
	public int level  = 1;
	/// <summary>
	/// Seconds per regenerated life; CheckLives, CheckLivesSeconds and PlayerDied all compare
	/// elapsed seconds against it.
	/// </summary>
	public float lifeChargetime = 1800; //30 mins


	public int currentLevel = 0;
	public int currentStage;
	public int lives = 3;
	/// <summary>
	/// Start of the current regeneration period; CheckLives advances it by lifeChargetime for each
	/// life restored, so leftover time carries over to the next life.
	/// </summary>
	public DateTime lastLifeLost;
	/// <summary>
	/// A buff is active while this lies in the future; AddBuff extends it and SaveDefaultStats sets
	/// it an hour in the past.
	/// </summary>
	public DateTime buffEnds;

	public float buffMulti;
	public float currentHealth = 100f;
	public float maxHealth = 100f;
	public GameObject loadingBar;

	public Image bar;

    /// <summary>
    /// Indexed by level number: entry n holds the total XP needed to reach level n. GetXPData fills
    /// indexes 1 to 30, so the list must already hold at least 31 entries, and the XP math also
    /// reads index level + 1.
    /// </summary>
    public List<XPLevel> levels = new List<XPLevel>();

    /// <summary>
    /// The player id is appended directly to this string to form both the download and the upload
    /// URL.
    /// </summary>
    public string dbURL = "https://playerdata.example/prod";
	public string apiKey = "YOUR_API_KEY";

	public BagInfo myBag;


	public int maxLifeSlots = 4;
	public int levelCap = 20;


	/// <summary>
	/// Used as the record key on the remote store for both download and upload.
	/// </summary>
	public string playerId;
	/// <summary>
	/// Filled by the IdsAvailable callback; ScheduleNextLifeNotifcation targets this id.
	/// </summary>
	string OneSignalUserId;
	string OneSignalUserToken;



	public bool needsToDownload = false;
	/// <summary>
	/// FirstTime waits on this; LoadPlayerData and getPlayerDataFromDB set it true once there is
	/// nothing more to wait for.
	/// </summary>
	public bool downloadComplete  = false; 

    public bool signedIn = false;

    public string playerNamePlay;

    /// <summary>
    /// Set by PlayerDied when both the regular lives and the bonus life are used up.
    /// </summary>
    public bool needDeathinfo;

    /// <summary>
    /// Gates the pause and quit saves, so field defaults are not written over the stored profile
    /// before loading has finished.
    /// </summary>
    public bool doneLoading;

    public bool testNew;

    //analytics
    public DateTime firstPlay;
    public DateTime rightNow;

	/// <summary>
	/// testNew wipes all PlayerPrefs before the singleton check, so it takes effect even on a
	/// duplicate that is about to be destroyed.
	/// </summary>
	public void Awake()
	{
        if (testNew)
        {
            PlayerPrefs.DeleteAll();
        }
        doneLoading = false;
        

        if (instance)
		{
			if(instance != this )
			{
				Destroy(gameObject);
			}
		}else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		
	}
    /// <summary>
    /// Registers the notification handler and the id callback, loads the XP table and prunes stale
    /// FbReqUsers entries; profile loading waits until StartUp is called.
    /// </summary>
    public void Start()
    {
        OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
        OneSignal.GetIdsAvailable(IdsAvailable);
        GetXPData();

        SetFBReqUsers();
    }
    /// <summary>
    /// Each asset XP/1 to XP/30 must exist, and its level string must parse as an int.
    /// </summary>
    void GetXPData()
    {
        for (int i = 1; i <31; i++)
        {
            XPInfo data = Resources.Load("XP/" + i) as XPInfo;


            levels[i].level = int.Parse(data.level);
            levels[i].levelUpMessage = data.message;
            levels[i].health = data.health;
            levels[i].amountNeeded = data.xpNeeded;
        }
       
    }

    /// <summary>
    /// Maps a key to a date string; UpdateFBReqUsers drops entries older than one day.
    /// </summary>
    public Dictionary<string, string> FbReqUsers = new Dictionary<string, string>();
    void SetFBReqUsers()
    {
        // Only loads when the key exists, so a fresh install keeps the empty dictionary.
        if (PlayerPrefs.HasKey("FBREQUSERS"))
        {


            FbReqUsers = JsonToDictionary(PlayerPrefs.GetString("FBREQUSERS", string.Empty));
            UpdateFBReqUsers();
        }
    }
    /// <summary>
    /// Keeps entries whose stored time plus one day is still after now and writes the survivors
    /// back: one stored 20 hours ago stays, one stored 25 hours ago is dropped. Each value must
    /// parse with DateTime.Parse.
    /// </summary>
    public void UpdateFBReqUsers()
    {
        Dictionary<string, string> tempDic = new Dictionary<string, string>();


        foreach (var kp in FbReqUsers)
        {
            DateTime dat = DateTime.Parse(kp.Value);
            if (dat.AddDays(1) > DateTime.Now)
            {
                tempDic.Add(kp.Key, kp.Value);
            }
        }
        PlayerPrefs.SetString("FBREQUSERS", MyDictionaryToJson(tempDic));
        FbReqUsers = tempDic;

        Debug.Log("----------FBREQUSERS-----------");
        Debug.Log(PlayerPrefs.GetString("FBREQUSERS", string.Empty));
        foreach (var kp in FbReqUsers)
        {
            Debug.Log(kp.Key + "==>" + kp.Value);
        }
    }
    /// <summary>
    /// Emits {"k": "v", ...} with keys and values as given; an empty dictionary yields {}, which
    /// JsonToDictionary reads back as empty.
    /// </summary>
    string MyDictionaryToJson(Dictionary<string, string> dict)
    {
        var entries = dict.Select(d =>
            string.Format("\"{0}\": \"{1}\"", d.Key, d.Value));
        return "{" + string.Join(",", entries.ToArray()) + "}";
    }
    /// <summary>
    /// Null or empty input gives an empty dictionary; each JSON value is stored through ToString,
    /// so a flat object is expected.
    /// </summary>
    private Dictionary<string, string> JsonToDictionary(string data)
    {
        Dictionary<string, string> retV = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(data))
        {
            JsonData parsedJson = JsonMapper.ToObject(data);
            foreach (DictionaryEntry de in (IDictionary)parsedJson)
            {
                retV.Add(de.Key.ToString(), de.Value.ToString());
            }
        }
        return retV;
    }
    public void StartUp()
    {
        StartCoroutine(DoStartUP());
    }
    /// <summary>
    /// Defers DoneStartUP by one second of scaled game time.
    /// </summary>
    IEnumerator DoStartUP()
    {     
        yield return new WaitForSeconds(1);
        DoneStartUP();
    }
    /// <summary>
    /// Picks one of three paths from PlayerPrefs flags: Reset at 1 (ignored when testNew) rebuilds
    /// default stats, FirstTime still at 0 runs the FirstTime coroutine, and otherwise the saved
    /// profile is loaded and daily analytics are sent.
    /// </summary>
    public void DoneStartUP()
    {
        
        if (PlayerPrefs.GetInt("Reset", 0) == 1 && !testNew)
        {
            PlayerPrefs.SetInt("Reset", 0);
            Debug.Log("RESET +++++ + + ++");
            // SaveDefaultStats writes DATA first, so the LoadPlayerData after it reads those
            // defaults back.
            SaveDefaultStats();
            LoadPlayerData();
            SetBag();
            PlayerPrefs.SetInt("FirstTime", 1);
            doneLoading = true;
        }
        else if (PlayerPrefs.GetInt("FirstTime", 0) == 0)
        {
            Debug.Log("YES first time");
            PlayerPrefs.SetInt("Reset", 0);
            PlayerPrefs.SetInt("FirstTime", 1);
            StartCoroutine(FirstTime());
        }
        else
        {
            Debug.Log("Not first time");
            // Falls back to now when FirstPlayDay was never written.
            firstPlay = DateTime.Parse(PlayerPrefs.GetString("FirstPlayDay", DateTime.Now.ToString()));
            LoadPlayerData();
            SetBag();
            doneLoading = true;
            AnalyticsManager.instance.SendDailyActivity(firstPlay);
            AnalyticsManager.instance.StartedTheGame();

            // A death recorded as pending in PlayerPrefs is applied now, after the profile has
            // loaded.
            if(PlayerPrefs.GetInt("NeedsDeath", 0) == 1)
            {
                PlayerPrefs.SetInt("NeedsDeath", 0);
                instance.PlayerDied();            
            }
        }
        
    }

    /// <summary>
    /// Gives sign-in up to about six seconds of frame time, then loads. With no local DATA, a
    /// signed-in player triggers the download, and the loop below waits until downloadComplete is
    /// set.
    /// </summary>
    IEnumerator FirstTime()
    {

        float timer = 0;
        
        while (!signedIn && timer < 6)
        {
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (signedIn)
        {
            Debug.Log("is signed in as   " + GPGManager.instance.gName);
        }
        // Cleared before loading so the wait below cannot end on a stale true.
        downloadComplete = false;
        LoadPlayerData();
        while (!downloadComplete)
        {
            yield return new WaitForSeconds(0.1f);
        }
        

        // DATA now present means a profile was stored, such as the one getPlayerDataFromDB saves
        // locally after a successful download.
        if (PlayerPrefs.HasKey("DATA"))
        {
            // The downloaded profile holds no first play day: this device's starts now.
            firstPlay = System.DateTime.Now;
            PlayerPrefs.SetString("FirstPlayDay", firstPlay.ToString());
        }else
        {
            SaveDefaultStats();
        }  
            
        // Loads again so the fields come from DATA, whichever branch wrote it.
        LoadPlayerData();
        SetBag();
        doneLoading = true;

        AnalyticsManager.instance.SendDailyActivity(firstPlay);
    }

    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        Debug.LogWarning("RECIEVED NOTIFICATION MOFO********");
    }
    void IdsAvailable(string userID, string token)
    {
        OneSignalUserId = userID; OneSignalUserToken = token;
    }
    /// <summary>
    /// Takes the first inventory key containing "Bag", in enumeration order, and loads the BagInfo
    /// of that name from Resources/Bag; with no such key, myBag keeps its old value.
    /// </summary>
    public void SetBag()
	{
		foreach (KeyValuePair<string, int> pair in instance.inventory)
		{
			if(pair.Key.Contains("Bag"))
			{
				myBag = Resources.Load("Bag/" + pair.Key) as BagInfo;
				break;
			}
		}
	}
	/// <summary>
	/// Saves on pause only after loading has finished and not while a reset is pending, so a
	/// reset's defaults are not overwritten; it is a full save, which also posts remotely when
	/// signed in.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
        if (doneLoading)
        {
            if(PlayerPrefs.GetInt("Reset",0)== 1)
            {
                return;
            }
            if (pauseStatus)
            {

                SavePlayerData(true);
            }
        }
	}
	public void OnApplicationQuit()
	{
        // Same conditions as the pause save.
        if (doneLoading)
        {
            if (PlayerPrefs.GetInt("Reset", 0) == 1)
            {
                return;
            }
            SavePlayerData(true);
        }
	}



	/// <summary>
	/// Clamped to 0..maxHealth: 90 plus 25 with a maximum of 100 gives 100.
	/// </summary>
	public void AddHealth(float amt)
	{
		currentHealth += amt;

		currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);



	}

	public void RemoveHealth(float amt)
	{


		// Same clamp, so removing more than remains stops at 0.
		currentHealth -=  amt;

		currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
	}



    /// <summary>
    /// Below levelCap, adds XP and moves up at most one level per call, when total xp reaches
    /// levels[level + 1].amountNeeded; the new level sets both max and current health from its
    /// table entry. The bar value is progress between the current and next thresholds: thresholds
    /// 100 and 250 with xp 175 give 0.5.
    /// </summary>
    public void AddXP(int amount)
    {
        if (level < levelCap)
        {
            xp += amount;

            if (UIXPIcon.instance)
            {
                UIXPIcon.instance.SetXP((xp - levels[level].amountNeeded) / ((float)levels[level + 1].amountNeeded - (float)levels[level].amountNeeded));


            }
            if (xp >= levels[level + 1].amountNeeded)
            {
                level = level + 1;
                // UILevelUpPanel and UIManager are used without a null check, so a level-up needs
                // both present.
                UILevelUpPanel.instance.DoLevelUp();
                maxHealth = levels[level].health;
                currentHealth = levels[level].health;
                UIManager.instance.playerController.SetHealth();

                if (UIXPIcon.instance)
                {
                    UIXPIcon.instance.level.text = level.ToString();
                    UIXPIcon.instance.SetXP((xp - levels[level].amountNeeded) / ((float)levels[level + 1].amountNeeded - (float)levels[level].amountNeeded));
                }
            }
        }
        else
        {
            if (UIXPIcon.instance)
            {
                UIXPIcon.instance.SetXP(1);
            }
        }

    }


    public float GetHealthPercent()
	{
		// Stays within 0..1 as long as health goes through the clamped add and remove methods.
		return  currentHealth/ maxHealth;
	}
    /// <summary>
    /// Same progress formula as AddXP; at or above levelCap it reports a full bar.
    /// </summary>
    public float GetXPPercent()
    {
        if (level >= levelCap)
        {
            
            return 1;
        }
        else
        {
            return (xp - levels[level].amountNeeded) / ((float)levels[level + 1].amountNeeded - (float)levels[level].amountNeeded);

        }
    }
    /// <summary>
    /// Shows the XP earned in this level over the span to the next: thresholds 100 and 250 with xp
    /// 175 give "75/150".
    /// </summary>
    public string GetXPNumber()
    {
        if (level >= levelCap)
        {
            
            return "max level";
        }
        else
        {
            return (Mathf.RoundToInt((float)(xp - levels[level].amountNeeded))).ToString() + "/" + (Mathf.RoundToInt(((float)levels[level + 1].amountNeeded - (float)levels[level].amountNeeded))).ToString();

        }
    }
    //money
    public void AddGold(int amt)
    {
        // Gold changes are not saved here; they persist with the next SavePlayerData call.
        gold += amt;
        if (UIMoney.instance)
        {
            UIMoney.instance.UpdateCurrency();
        }
        if (WeaponInfoMenu.instance)
        {
            WeaponInfoMenu.instance.CheckWeapons();
        }
    }
    public void AddDake(int amt)
    {
        // Dake changes are saved fully right away, unlike gold.
        dake += amt;
        SavePlayerData(true);
        UIMoney.instance.UpdateCurrency();
        if (WeaponInfoMenu.instance)
        {
            WeaponInfoMenu.instance.CheckWeapons();
        }
    }
    public bool MakePurchaseGold(int amt)
    {
        

        // Returns false and leaves gold unchanged when short; a successful spend saves locally
        // only.
        if (gold >= amt)
        {
            gold -= amt;
            SavePlayerData(false);
            UIMoney.instance.UpdateCurrency();
            MenuSoundManager.instance.PlaySound("ui_store");
            return true;
        }else
        {
            MenuSoundManager.instance.PlaySound("ui_back");
            return false;
        }
    }
    public bool MakePurchaseDake(int amt)
    {


        if (dake >= amt)
        {
            dake -= amt;
            SavePlayerData(true);
            UIMoney.instance.UpdateCurrency();
            MenuSoundManager.instance.PlaySound("ui_store");
            return true;
           
        }
        else
        {
            // On failure the warning goes through the main menu when it is present, otherwise
            // through the game manager.
            if(MainMenuController.instance)
            {
                MainMenuController.instance.ShowDakeWarning();
            }else if (GameManager.instance)
            {
                GameManager.instance.ShowDakeWarning();
            }
           
            MenuSoundManager.instance.PlaySound("ui_back");

            return false;
        }
    }
    //stuff
    public int GetDifficulty(int zombieLevel)
    {


        // Difficulty bands relative to the player level. At level 10: zombie level 7 or less is 0,
        // 8-9 is 1, 10 is 2, 11-12 is 3, above 12 is 4.
        if(zombieLevel <= level-3)
        {        
            return 0; 
        }else if (zombieLevel <= level - 1)
        {           
            return 1;
        }else if (zombieLevel <= level)
        {
            
            return 2;
        }else if (zombieLevel <= level + 2)
        {
            
            return 3;
        }else
        {            
        return 4;

        }

    }




	public void AddLife(bool addFBLife = false)
	{
		// Does nothing at the 3-life maximum; addFBLife sets the bonus life to 1 rather than
		// adding one.
		if(lives >= 3)
		{
			return;
		}
		lives++;
		if(addFBLife)
		{
            fbLife = 1;
		}
		// Runs regeneration so lastLifeLost fits the new count before the save.
		CheckLives();
		SavePlayerData(true);

	}
	/// <summary>
	/// Spends a regular life, or the bonus life once regular lives are gone, then restores health.
	/// When both reach zero the counters refill to 3 lives and no bonus, and currentStage drops by
	/// one with a floor of 1. Example: lives 1 and fbLife 0 drops to lives 0 and triggers the
	/// refill in the same call.
	/// </summary>
	public void PlayerDied()
	{
        CheckLives();
        // Losing a life from a full set starts the regeneration clock now.
        if (lives == 3)
        {
            lastLifeLost = System.DateTime.Now;
        }
        else
        {
            if (CheckLivesSeconds() > lifeChargetime)
            {
                Debug.Log("Passed ");
                lastLifeLost = System.DateTime.Now;
            }
        }

        if(lives <= 0 && fbLife >= 0)
        {
            fbLife -= 1;
        }else
        {


            lives -= 1;

        }
        CheckLives();
        currentHealth = maxHealth;
        if (GameManager.instance)
        {
            AnalyticsManager.instance.SendLostLife(GameManager.instance.levelInfo.stage, GameManager.instance.levelInfo.level);

        }
        else
        {
            AnalyticsManager.instance.SendDied(0, 0);

        }

        if (lives <= 0 && fbLife <= 0)
        {
            
            lives = 3;
            fbLife = 0;
            PlayerPrefs.SetInt("NeedsAnimation", 1);
           
            // Stored before the decrement, so it holds the stage the player was on.
            PlayerPrefs.SetInt("OldStage", currentStage);
            currentStage -= 1;
           
            if (currentStage <= 1)
            {
                currentStage = 1;
            }
            needDeathinfo = true;




            if (GameManager.instance)
            {
                AnalyticsManager.instance.SendDied(GameManager.instance.levelInfo.stage, GameManager.instance.levelInfo.level);

            }
            else
            {
                AnalyticsManager.instance.SendDied(0, 0);

            }
        }
        SavePlayerData(true);
	}
	public float CheckLives()
	{
		// A life comes back for each whole lifeChargetime since lastLifeLost, up to 3; the rest
		// of the time counts toward the next one. Returns the seconds to the next life, 0 when full.
		while (lives < 3 && CheckLivesSeconds() >= lifeChargetime)
		{
			// Example: lives 1, lifeChargetime 1800 and 4000 s since lastLifeLost; the first pass
			// gives 2 lives with 2200 s elapsed, the second gives 3 lives and the loop stops.
			lives++;
			lastLifeLost = lastLifeLost.AddSeconds(lifeChargetime);
		}
		return lives >= 3 ? 0 : lifeChargetime - CheckLivesSeconds();
	}

    public float CheckLivesSeconds()
    {
        // Returns 1 at full lives instead of elapsed time, since no life is recharging.
        if(lives >= 3)
        {
            return  1; 
        }
        else
        {
            return (float)(System.DateTime.Now - lastLifeLost).TotalSeconds;
        }
    }

    //INVENTORY
    public void AddInventoryItem(string id, int amt, bool saveData = true)
    {
        // Adds to an existing count or creates the entry; saves locally unless saveData is false.
        if (inventory.ContainsKey(id))
        {
            inventory[id] += amt;
        }
        else
        {
            inventory.Add(id, amt);
        }


        if(saveData)
        {
            SavePlayerData(false);
        }
    }

    public void AddInventoryItem(string id, int amt, int limit, bool saveData = true)
    {
        if (inventory.ContainsKey(id))
        {
            inventory[id] += amt;

        }
        else
        {
            inventory.Add(id, amt);
        }
        
        // Caps after adding: holding 8, adding 5 with a limit of 10 leaves 10.
        inventory[id] = Mathf.Min(limit, inventory[id]);


        if (saveData)
        {
            SavePlayerData(false);
        }
    }

    /// <summary>
    /// Unknown ids are ignored. Counts may go below zero unless remove is true, which deletes the
    /// key at zero or below: holding 2 and removing 3 with remove true drops the entry.
    /// </summary>
    public void RemoveInventoryItem(string id, int amt, bool needsSave, bool remove = false)
    {
        if (inventory.ContainsKey(id))
        {
            inventory[id] -= amt;
            if (remove && inventory[id] <= 0)
            {

                inventory.Remove(id);
            }
        }

        if (needsSave)
        {
            SavePlayerData(false);
        }
    }
    

    /// <summary>
    /// Extends from now if the buff has lapsed, else from its current end: 2 days left plus 3 gives
    /// 5 days from now.
    /// </summary>
    public void AddBuff(int days)
    {
        if (buffEnds < System.DateTime.Now)
        {
            buffEnds = System.DateTime.Now;
        }

        Debug.Log(buffEnds);
        Debug.Log(days);
        buffEnds = buffEnds.Add(new TimeSpan(days, 0, 0, 0));
        Debug.Log(buffEnds);

     
        SavePlayerData(true);
    }
    public bool HasBuff()
    {
        return buffEnds > System.DateTime.Now;
    }
    public float RemainingBuff()
    {
        // Seconds elapsed since buffEnds, so the value is negative while the buff runs: one hour
        // left gives -3600.
        return (float)(System.DateTime.Now - buffEnds).TotalSeconds;
    }
   

    /// <summary>
    /// Sets the profile fields to starting values, records now as the first play day, then saves
    /// locally. The starting items are added with Dictionary.Add, so the inventory must not already
    /// hold those keys.
    /// </summary>
    public void SaveDefaultStats()
	{
        firstPlay = System.DateTime.Now;
        PlayerPrefs.SetString("FirstPlayDay", firstPlay.ToString());

        playerName = "Max";

          if(GPGManager.instance && signedIn)
        {
          playerName =  GPGManager.instance.gName;

        }
        if (playerName == string.Empty) playerName = "Max";
		level = 1;
		xp = 0;

		lives = 3;
		lastLifeLost = DateTime.Now;

		// An hour in the past, so HasBuff is false from the start.
		buffEnds = DateTime.Now.Subtract(new TimeSpan(1, 0, 0));

		gold = 0;
		dake = 200;
		currentLevel = 0;
		currentStage = 1;

		currentHealth = 100;
		maxHealth = 100;


        grenades = 0;
        inventory.Add("Wep_Pistol_0", 1);
        inventory.Add("Ammo_Pistol", 0);
        inventory.Add("Bag_1", 1);
        inventory.Add("Wep_Knife_0", 1);
        inventory.Add("Wep_Grenade_0", 1);

		SavePlayerData(false);


	}
    

	/// <summary>
	/// With DATA in PlayerPrefs, decodes it through NotMuchHere and loads it. Otherwise a signed-in
	/// player starts the remote download, and anyone else gets downloadComplete set at once, so
	/// FirstTime can go on with defaults.
	/// </summary>
	public void LoadPlayerData()
	{

		string json =   (Resources.Load("PlayerInfo") as TextAsset).ToString();


		if(PlayerPrefs.HasKey("DATA"))
		{
			json = NotMuchHere.instance.Decrypt(PlayerPrefs.GetString("DATA"));
		
			JsonData parsedJson = JsonMapper.ToObject(json);
			LoadFromLocalString(parsedJson);

        }
        else
        {
            if (signedIn)
            {
                StartCoroutine(getPlayerDataFromDB(playerId));

            }else
            {
                downloadComplete = true;
            }
        }
	}
	/// <summary>
	/// Required fields are read directly; FBLife, the tutorial flags and BuffEnds are optional, so
	/// saves without them still load. Tutorial flags are copied back into PlayerPrefs, the reverse
	/// of SavePlayerData.
	/// </summary>
	void LoadFromLocalString(JsonData data)
	{

       

        playerName = (string)data["PlayerName"];
        // When playerNamePlay is empty and differs from the stored name, the stored name is
        // replaced by the sign-in name or "Max".
        if (playerName != playerNamePlay && string.IsNullOrEmpty(playerNamePlay))
        {
            if (signedIn)
            {
                playerName = GPGManager.instance.gName;
            }else
            {
                playerName = "Max";
            }
        }
		
		level = (int)data["Level"];
		xp = (int)data["XP"];
		
		lives = (int)data["Lives"];  
        if(data.Keys.Contains("FBLife"))
        {
            fbLife = (int)data["FBLife"];
        }

        gold = (int)data["Gold"];
		dake = (int)data["Dake"];

		currentLevel = (int)data["CurrentLevel"];
		currentStage = (int)data["CurrentStage"];
		
		lastLifeLost = DateTime.Parse((string)data["LastLifeTime"]);
		
		// PlayerData stores health as double, so the JSON value is read as double before narrowing
		// to float.
		currentHealth = (float)((double)data["CurrentHealth"]);
		maxHealth = (float)((double)data["MaxHealth"]);

		grenades = (int)data["Grenades"];

        if(data.Keys.Contains("Tutorial"))
        {
            PlayerPrefs.SetInt("BootCampComplete", (int)data["Tutorial"]); 
        }
        if (data.Keys.Contains("Shotgun"))
        {
            PlayerPrefs.SetInt("Tutorial_Shotgun", (int)data["Shotgun"]);
        }
        if (data.Keys.Contains("DeathMessage"))
        {
            PlayerPrefs.SetInt("ShownDeathFirst", (int)data["DeathMessage"]);
        }
        if (data.Keys.Contains("BuffEnds"))
        {
            buffEnds = DateTime.Parse((string)data["BuffEnds"]);

        }else
        {
            buffEnds = DateTime.Now.Subtract(new TimeSpan(1, 0, 0));
        }

        // Inventory and stats are rebuilt from scratch, so no entry from the previous profile
        // remains.
        inventory.Clear();
		int itemCount = data["InventoryItems"].Count;
		for (int i = 0; i < itemCount; i++) {
			inventory.Add(  (string)data["InventoryItems"][i]["ID"],(int)data["InventoryItems"][i]["Amount"]);
		}

		playerStats.Clear();
		int statCount = data["StatItem"].Count;
		for (int i = 0; i < statCount; i++) {
			playerStats.Add(  (string)data["StatItem"][i]["ID"],(int)data["StatItem"][i]["Amount"]);
		}



        AchivementManager.instance.SetUp();
        LeaderboardManager.instance.SetUp();
    }

  
	/// <summary>
	/// Reads the same keys as LoadFromLocalString, nested under Item as in the uploaded body.
	/// CurrentHealth, MaxHealth and Grenades are not read here, so they keep their current values.
	/// </summary>
	void LoadFromDBString(JsonData data)
	{
		playerName = (string)data["Item"]["PlayerName"];
		
		
		level = (int)data["Item"]["Level"];
		xp = (int)data["Item"]["XP"];
		
		lives = (int)data["Item"]["Lives"];

        if (data["Item"].Keys.Contains("FBLife"))
        {
            fbLife = (int)data["Item"]["FBLife"];
        }
        gold = (int)data["Item"]["Gold"];
		dake = (int)data["Item"]["Dake"];

		currentLevel = (int)data["Item"]["CurrentLevel"];
		currentStage = (int)data["Item"]["CurrentStage"];

        if (data["Item"].Keys.Contains("Tutorial"))
        {
            PlayerPrefs.SetInt("BootCampComplete", (int)data["Item"]["Tutorial"]);
        }
        if (data["Item"].Keys.Contains("Shotgun"))
        {
            PlayerPrefs.SetInt("Tutorial_Shotgun", (int)data["Item"]["Shotgun"]);
        }
        if (data["Item"].Keys.Contains("DeathMessage"))
        {
            PlayerPrefs.SetInt("ShownDeathFirst", (int)data["Item"]["DeathMessage"]);
        }
        lastLifeLost = DateTime.Parse((string)data["Item"]["LastLifeTime"]);

        if (data["Item"].Keys.Contains("BuffEnds"))
        {
            buffEnds = DateTime.Parse((string)data["Item"]["BuffEnds"]);

        }
        else
        {
            buffEnds = DateTime.Now.Subtract(new TimeSpan(1, 0, 0));
        }

        inventory.Clear();
		int itemCount = data["Item"]["InventoryItems"].Count;
		for (int i = 0; i < itemCount; i++) {
			inventory.Add(  (string)data["Item"]["InventoryItems"][i]["ID"],(int)data["Item"]["InventoryItems"][i]["Amount"]);
		}

		playerStats.Clear();
		int statCount = data["Item"]["StatItem"].Count;
		for (int i = 0; i < statCount; i++) {
			playerStats.Add(  (string)data["Item"]["StatItem"][i]["ID"],(int)data["Item"]["StatItem"][i]["Amount"]);
		}

        AchivementManager.instance.SetUp();
        LeaderboardManager.instance.SetUp();

    }

    /// <summary>
    /// Requests the record for id, waiting at most 20 seconds of frame time and filling the bar as
    /// timer / 20, so 5 s shows 0.25. A non-empty answer whose Item lacks EMPTY is loaded and saved
    /// locally; downloadComplete is set on every outcome, so the FirstTime wait ends.
    /// </summary>
    IEnumerator getPlayerDataFromDB(string id)
	{
		needsToDownload = true;
		yield return new WaitForSeconds(1);
		needsToDownload = true;
		string url = dbURL + id;
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("x-api-key", apiKey);
        headers.Add("Content-Type", "application/json");
		// Init the request
		
		WWW www = new WWW(url, null, headers);

        float timer = 0;
        loadingBar.SetActive(true);

        bar.fillAmount = 0;

		while (!www.isDone && timer < 20 )
		{
			// We are waiting...
			Debug.Log ("waiting");
            timer += Time.deltaTime;

            bar.fillAmount = timer / 20f;

            yield return new WaitForEndOfFrame();        
		}
		Debug.Log ("Done");
        Debug.Log("DOWNLOAD + " + www.isDone);
        // Snaps the bar to full whether or not the request finished.
        timer = 20;
        bar.fillAmount = timer / 20f;

        if (www.isDone)
		{

		
			if (www.error == null) {
				Debug.Log("NO ERROR");

				Debug.Log("WWW Ok!: " + www.text);
				if(www.text == "{}")
				{
					//didnt find data or bad connection

				}else
				{
					
				JsonData parsedJson = JsonMapper.ToObject(www.text);
				Debug.Log("!!!!!!!"+parsedJson.ToString());
                        // An "EMPTY" key in the record's Item is treated as having no stored profile.
                        if (parsedJson["Item"].Keys.Contains("EMPTY"))
                        {
                            Debug.Log("EMPTY");

                        }else
                        {
                            LoadFromDBString(parsedJson);
                            // A local-only save, so DATA exists for the FirstTime check and the
                            // downloaded profile is not posted back.
                            SavePlayerData();
                        }
				
				}
				downloadComplete = true;
			} else {
                
				Debug.Log("WWW Error: "+ www.error);
				downloadComplete = true;
			}
		}
		else
		{
			downloadComplete = true;
		}
	}

	/// <summary>
	/// Snapshots the fields into PlayerData, writes pretty-printed JSON through NotMuchHere.Encrypt
	/// into DATA and flushes PlayerPrefs; only fullSave while signed in also posts the JSON wrapped
	/// as {"Item": ...}. Dake changes, lives, buffs and pause or quit save fully, while gold
	/// purchases and inventory changes save locally.
	/// </summary>
	public void SavePlayerData(bool fullSave = false)
	{
		PlayerData data = new PlayerData();

		data.PlayerName = playerName;
		
		

		// An empty name is replaced only in the saved copy; the field itself keeps the empty
		// string.
		if (data.PlayerName == string.Empty) {
			if(signedIn)
			{
				        data.PlayerName =  GPGManager.instance.gName;
                    
			}else
			{
				 data.PlayerName = "Max";
			}          
			
		}
		
		
		data.Level = level;
		data.XP = xp;
		
		data.Lives = lives;
        data.FBLife = fbLife;
        data.Gold = gold;
		data.Dake = dake;

		data.CurrentLevel = currentLevel;
		data.CurrentStage = currentStage;
		
		data.LastLifeTime = lastLifeLost.ToString();
		data.BuffEnds = buffEnds.ToString();
		
		data.CurrentHealth = currentHealth;
		data.MaxHealth = maxHealth;
		
		data.Grenades = grenades;

        // Tutorial flags live in PlayerPrefs and are copied in so they travel with the profile.
        data.Tutorial = PlayerPrefs.GetInt("BootCampComplete", 0);
        data.Shotgun= PlayerPrefs.GetInt("Tutorial_Shotgun", 0);
        data.DeathMessage = PlayerPrefs.GetInt("ShownDeathFirst", 0);
        data.InventoryItems = new PlayerInventoryItemData[inventory.Count];
		int itemIndex = 0;
		foreach (KeyValuePair<string, int> pair in inventory)
		{
			data.InventoryItems[itemIndex] = new PlayerInventoryItemData();
			
			
			data.InventoryItems[itemIndex].ID = pair.Key;
			data.InventoryItems[itemIndex].Amount = pair.Value;
			itemIndex++;
        }
       
        // Achievement and leaderboard saves run on every profile save, local or full.
        AchivementManager.instance.SaveAchivements();

        LeaderboardManager.instance.SaveAchivements();
    data.StatItem = new PlayerStatItemData[playerStats.Count];
        int statIndex = 0;
        foreach (KeyValuePair<string, int> pair in playerStats)
        {
            data.StatItem[statIndex] = new PlayerStatItemData();


            data.StatItem[statIndex].ID = pair.Key;
            data.StatItem [statIndex].Amount = pair.Value;
            statIndex++;
        }




		StringBuilder stringBuilder = new StringBuilder();
		JsonWriter jsonWriter = new JsonWriter( stringBuilder );
		jsonWriter.PrettyPrint = true;
		jsonWriter.IndentValue = 2;
		JsonMapper.ToJson( data, jsonWriter );

		
		PlayerPrefs.SetString("DATA", NotMuchHere.instance.Encrypt(stringBuilder.ToString()));
		
		
		// Same JSON as stored locally, wrapped to match the Item shape that LoadFromDBString
		// expects.
		string cloudBody = ("{\"Item\":" +	stringBuilder.ToString()  + "}");
		
		
		PlayerPrefs.Save();

		if(fullSave && signedIn  )
		{
			SavePlayerInfo(playerId, cloudBody);
			

		}	

	}
	/// <summary>
	/// ///save player info
	/// </summary>
	void SavePlayerInfo(string id, string data)
	{
		// The ASCII bytes of the JSON become the request body sent to dbURL + id.
		byte[] formData  =  System.Text.Encoding.ASCII.GetBytes (data.ToCharArray ());
		
		string newURL = dbURL + id;
		
		StartCoroutine (POST (newURL, formData));
		
	}
	/// <summary>
	/// First requests a second URL and waits up to 3 seconds for it, then sends the body with the
	/// API key; passing a body makes WWW issue a POST. IS_SAVED records the outcome.
	/// </summary>
	IEnumerator POST(string url, byte[] body) {


        Debug.Log("Wake");
		WWW wakeIt = new WWW("http://gamesite.example/");

		float timer = 3;
		while(!wakeIt.isDone && timer > 0)
		{
			timer -= Time.deltaTime;

			yield return new WaitForEndOfFrame(); 
		}
        Debug.Log("wake over");

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("x-api-key", apiKey);
        headers.Add("Content-Type", "application/json");
        WWW www = new WWW(url, body, headers);
        yield return www; 
        if (www.error == null) { 
			Debug.Log ("WWW Ok!: " + www.text);

			//used to tell if needs to add to the database or just update the spots
			PlayerPrefs.SetInt("IS_SAVED", 1);
		} else {
			Debug.Log ("WWW Error: " + www.error);
			//used to tell if needs to add to the database or just update the spots
			PlayerPrefs.SetInt("IS_SAVED", 0);
		}

        Debug.Log("Sent Data");
       
		PlayerPrefs.Save();
	}


    /// <summary>
    /// scheduleAfter is in minutes: 30 schedules delivery half an hour from now in UTC. It targets
    /// the id stored by IdsAvailable, so that callback must have run first.
    /// </summary>
    public void ScheduleNextLifeNotifcation(int scheduleAfter)
    {
        var notification = new Dictionary<string, object>();
        notification["contents"] = new Dictionary<string, string>() {
	{ "en", "You have regenerated 1 life. Use it to end the lives of the undead in Apocalypse Max!" }
};

        notification["include_player_ids"] = new List<string>() { OneSignalUserId };
        notification["send_after"] = System.DateTime.Now.ToUniversalTime().AddMinutes(scheduleAfter).ToString("U");

        OneSignal.PostNotification(notification, (responseSuccess) => {
            Debug.Log("Notification posted successful!" + Json.Serialize(responseSuccess));
        }, (responseFailure) => {
            Debug.Log("Notification failed to post:\n" + Json.Serialize(responseFailure));
        });
    }
	
}



//storage
[System.Serializable]
public class PlayerData
{
	/// <summary>
	/// These field names are the JSON keys the loaders read, so renaming one stops existing saves
	/// from loading.
	/// </summary>
	public string PlayerName;
	
	public int Level;
	public int XP;
	public int Lives;
    public int FBLife;
    public int Gold;
	public int Dake;
	
	public int CurrentLevel; 
	public int CurrentStage;

	public string LastLifeTime;

	/// <summary>
	/// Double rather than float, to match how both loaders read health back.
	/// </summary>
	public double CurrentHealth; 
	public double MaxHealth;

	public int Grenades;
	public string BuffEnds;
	

    public int Tutorial;
    public int Shotgun;
    public int DeathMessage;

    public PlayerInventoryItemData[] InventoryItems;
    public PlayerStatItemData[] StatItem;
}
[System.Serializable]
public class PlayerInventoryItemData
{
	/// <summary>
	/// Serialised as ID and Amount, the keys both loaders read.
	/// </summary>
	public string ID;
	public int Amount;
}
[System.Serializable]
public class PlayerStatItemData
{
	public string ID;
	public int Amount;
}

public class PlayerInventory : MonoBehaviour
{
}
public class PlayerStat : MonoBehaviour
{
	/// <summary>
	/// Its weapons, grenade count and stats are read and written directly.
	/// </summary>
	public DestructablePlayerCharacter player; 
	/// <summary>
	/// Reads each weapon's ammo by ammoID and the grenade count from PlayerPrefs; firstLoad gives
	/// full health instead of the saved value.
	/// </summary>
	public void LoadStats(bool firstLoad)
	{
		foreach(Weapon wep in player.weapons)
		{
			// A missing key gives 0 ammo.
			wep.currentAmmoCount = PlayerPrefs.GetInt("Ammo_" +wep.myStats.ammoID, 0);
		}
		
		player.grenadeCount = PlayerPrefs.GetInt("Grenade_",0);
		if(!firstLoad)
		{
			player.myStats.health   = PlayerPrefs.GetFloat("Health",0);
		}else
		{
			player.myStats.health   = player.myStats.maxHealth;
		}
		
	}
	/// <summary>
	/// Mirrors LoadStats with the same keys, so the two must change together.
	/// </summary>
	public void SaveStats()
	{
		foreach(Weapon wep in player.weapons)
		{
			PlayerPrefs.SetInt("Ammo_" +wep.myStats.ammoID, wep.currentAmmoCount);
		}
		
		PlayerPrefs.SetInt("Grenade_",player.grenadeCount);
		PlayerPrefs.SetFloat("Health",player.myStats.health   );
	}
	
	
}
