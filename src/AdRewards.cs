/*
 * Offers an optional rewarded ad during a level and delivers its prizes. The ShowTransmission
 * coroutine fills item chances and amounts from the level settings, watches the player's ammo,
 * then appends chosen item indexes to winners before showing the offer icon. Clicking through
 * pauses play, and WatchAd runs a short web request before AdManager shows the ad. AddSuccess
 * spawns a drop above the player carrying every winner, while ADFailed and ADClosed show their
 * menus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class AdRewards : MonoBehaviour 
{
	public static AdRewards instance;
	public GameObject adRequestMenu, adRequestIcon, adRequestItem, adFailedMenu, adSuccessMenu, adLoading, adCut;
	/// <summary>
	/// Index into items of the latest pick; winners keeps every pick and may hold the same index
	/// twice.
	/// </summary>
	public int winningItem = 0;
	public List<RewardItem> items = new List<RewardItem>();
	public List<int> winners = new List<int>();
	public List<GameObject> listItems = new List<GameObject>();
	public Transform listTransform;
	public GameObject rewardDrop;
	public LayerMask groundLayer;

	void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		// Level 0 gets no offer and no picks.
		if(GameManager.instance.levelInfo.level != 0)
		{
			StartCoroutine(ShowTransmission());
		}
	}
	
	/// <summary>
	/// Waits 25 to 44 seconds, polls ammo need every 2 seconds for up to 15 to 44 seconds, then
	/// adds the ammo prize when ammo is low, and one weighted random prize.
	/// </summary>
	IEnumerator ShowTransmission()
	{
		SetUpRewards();
		float timer = Random.Range(15, 45);
		bool needsAmmo = false, needsGold = false;
		yield return new WaitForSeconds(Random.Range(25, 45));

		while(timer > 0 && (!needsAmmo && !needsGold))
		{
			foreach(RewardItem i in items)
			{
				if(i.chance > 0)
				{
					if(i.item == "ammo")
					{
						int ammoNeeded = 0;
						int capa = 0;
						if(DestructablePlayerCharacter.player)
						{
							foreach(Weapon w in DestructablePlayerCharacter.player.weapons)
							{
								// Missing ammo is the scaled capacity minus the inventory for the
								// weapon's ammo ID; maxAmmo 100, multiplier 1.5 and 20 held add
								// 130 needed and 150 capacity.
								ammoNeeded += (int)((w.myStats.maxAmmo * PlayerInfo.instance.myBag.ammoMultiplier) - PlayerInfo.instance.inventory[w.myStats.ammoID]);
								capa += (int)(w.myStats.maxAmmo * PlayerInfo.instance.myBag.ammoMultiplier);
							}

							// Ammo counts as needed only when more than 90% is missing; 130/150 is
							// about 0.87, so that example fails and polling continues.
							if((float)ammoNeeded / (float)capa > .9f)
							{
								needsAmmo = true;
							}
						}
					}
				}
			}

			timer -= 2;
			yield return new WaitForSeconds(2);
		}

		if(needsAmmo)
		{
			foreach(RewardItem r in items)
			{
				if(r.item == "ammo")
				{
					// The ammo prize is stored as index 3, the same index the weighted draw below
					// leaves out.
					winningItem = 3;
					winners.Add(3);
				}
			}
		}

		float totalChance = 0;
		List<float> chance = new List<float>();
		List<int> possible = new List<int>();
		int ammoIndex = 3;

		// Builds running totals of positive chances; chances 2, 0, 5 at indexes 0 to 2 give totals
		// 2 and 7 with possible 0 and 2.
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].chance > 0 && i != ammoIndex)
			{
				totalChance += items[i].chance;
				chance.Add(totalChance);
				possible.Add(i);
			}
		}
		
		// The first running total above ran wins, so ran 4.5 picks index 2, and setting i to the
		// count ends the loop. A zero total leaves the lists empty and adds nothing.
		float ran = Random.Range(0, totalChance);
		for(int i = 0; i < chance.Count; i++)
		{
			if(chance[i] > ran)
			{
				winners.Add(possible[i]);
				winningItem = possible[i];
				i = chance.Count;
			}
		}

		if(!UIManager.instance.gameOver)
			ShowIcon();
	}

	public void ShowIcon()
	{
		ShowReward();
        adRequestIcon.SetActive(true);
	}

	public void OnClickRequest()
	{
		adRequestIcon.SetActive(false);
		adRequestMenu.SetActive(true);
		GameManager.instance.StopEverything();
	}

	public void OnClickClose()
	{
		adRequestIcon.SetActive(false);
		adRequestMenu.SetActive(false);
		adCut.SetActive(false);
		adFailedMenu.SetActive(false);
		adSuccessMenu.SetActive(false);
		GameManager.instance.StartEverything();
	}

    public void OnClickWatch()
	{
        adLoading.SetActive(true);
        adRequestMenu.SetActive(false);
		StartCoroutine(WatchAd());
    }

	public void HidePopup()
	{
		adRequestIcon.SetActive(false);
	}

	/// <summary>
	/// Waits until the web request finishes or about 3 seconds of frame time pass, then one more
	/// second, before starting the ad; the response itself is not read.
	/// </summary>
	IEnumerator WatchAd()
	{
		adLoading.SetActive(true);
		adRequestIcon.SetActive(false);
		adRequestMenu.SetActive(false);
		Debug.Log("Wake");
		WWW wakeIt = new WWW("http://wake.example/");
		
		float timer = 3;

		while(!wakeIt.isDone && timer > 0)
		{
			timer -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		Debug.Log("wake over");

		yield return new WaitForSeconds(1);
		adLoading.SetActive(false);
		StartAd();
	}

	void StartAd()
	{
		AdManager.instance.ShowRewardedAd();
	}

	public void AddSuccess()
	{
		adLoading.SetActive(false);
		StartCoroutine(DoDrop());

		// Only the first success ever shows the thank-you menu, which waits for OnClickClose to
		// resume play; later successes resume at once.
		if(PlayerPrefs.GetInt("BeenThanked", 0) == 0)
		{
			adSuccessMenu.SetActive(true);
			PlayerPrefs.SetInt("BeenThanked", 1);
		}
		else
			GameManager.instance.StartEverything();
	}

	IEnumerator DoDrop()
	{
		GameObject ADrop = Instantiate(rewardDrop);
		Vector3 startPos = UIManager.instance.playerController.transform.position;
		// After one frame, the drop is set up to travel from 10 units above the player's current
		// position down to that position.
		yield return new WaitForEndOfFrame();
		ADrop.GetComponent<AdDropItem>().Setup(UIManager.instance.playerController.transform.position + new Vector3(0, 10, 0), UIManager.instance.playerController.transform.position);
		
		for(int i = 0; i < winners.Count; i ++)
		{
			ADrop.GetComponent<AdDropItem>().rewards.Add(items[winners[i]]);
		}
	}

	/// <summary>
	/// Picks a point 2.5 to 3.5 units to a random side of the player and 6 units up, casts 12 units
	/// down on groundLayer, and returns the hit point, or the zero vector when nothing is hit.
	/// </summary>
	Vector3 GetDropPos()
	{
		Vector3 posi = UIManager.instance.playerController.transform.position;
		if(Random.Range(0, 2) == 1)
		{
			posi.x += Random.Range(2.5f, 3.5f);
		}
		else
		{
			posi.x -= Random.Range(2.5f, 3.5f);
		}
		posi.y += 6;

		RaycastHit2D hit = Physics2D.Raycast(posi, Vector2.down, 12, groundLayer);

		Debug.DrawLine(posi, posi - new Vector3(0, -6, 0), Color.red, 5);
		if(hit)
		{
			return hit.point;
		}
		return Vector2.zero;
	}

	public void ADFailed()
	{
		adLoading.SetActive(false);
		adLoading.SetActive(false);
		adFailedMenu.SetActive(true);
	}

	public void ADClosed()
	{
		adLoading.SetActive(false);
        adCut.SetActive(true);
	}

	public void ShowReward()
	{
		foreach(GameObject g in listItems)
		{
			Destroy(g);
		}
		listItems.Clear();
		
		for(int i = 0; i < winners.Count; i ++)
		{
			GameObject g = Instantiate(adRequestItem);
			g.transform.SetParent(listTransform);
			g.transform.localScale = new Vector3(1, 1, 1);
			g.GetComponent<AdRewardsItem>().SetUp(items[winners[i]]);
		}
	}

	/// <summary>
	/// Matches items by name; items with any other name keep their chance and amount, and amounts
	/// are truncated to int.
	/// </summary>
	public void SetUpRewards()
	{
		foreach(RewardItem i in items)
		{
			switch(i.item)
			{
			case "xp":
				i.chance = GameManager.instance.levelInfo.XPChance;
				i.amount = (int)(GameManager.instance.levelInfo.XP);
				break;
			case "gold":
				i.chance = GameManager.instance.levelInfo.GoldChance;
				i.amount =  (int)(GameManager.instance.levelInfo.GoldFromAds);
				break;
			case "dake":
				i.chance = GameManager.instance.levelInfo.DakeChance;
				i.amount = (int)(GameManager.instance.levelInfo.DakeFromAds);
				break;
			case "ammo":
				i.chance = GameManager.instance.levelInfo.AmmoChance;
				i.amount = (int)(GameManager.instance.levelInfo.AmmoFromAds);
				break;
			}
		}
	}

	/// <summary>
	/// Uses the same running-total draw as ShowTransmission, but ammo is included and only
	/// winningItem is set.
	/// </summary>
	public void GetRandomReward()
	{
		float totalChance = 0;
		List<float> chance = new List<float>();
		List<int> possible = new List<int>();
		
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].chance > 0)
			{
				totalChance += items[i].chance;
				chance.Add(totalChance);
				possible.Add(i);
			}
		}
		
		float ran = Random.Range(0, totalChance);
		for(int i = 0; i < chance.Count; i++)
		{
			if(chance[i] > ran)
			{
				winningItem = possible[i];
				i = chance.Count;
			}
		}
	}
}
