using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD of a stage: shows the player's health, health packs, weapon, ammo and grenades, passes
/// the touch buttons on to the player, saves at checkpoints and ends the stage.
/// </summary>
public class UIManager : MonoBehaviour {

	public static UIManager instance;

	/// <summary>
	/// Set by the player in its Start; null until then.
	/// </summary>
	public DestructablePlayerCharacter playerController;

	/// <summary>
	/// Set once the player takes damage; leaving to the main menu after that costs a life.
	/// </summary>
	public bool damaged;

	/// <summary>
	/// Set by EndLevel; the player then walks off to the right and takes no input.
	/// </summary>
	public bool gameOver;

	public GameObject mainMenuWarning;
	public GameObject damageWarning;
	public GameObject noDamageWarning;

	public Image healthBar;
	public Text healthPacks;

	public Image weaponIcon;
	public Text weaponLevel;

	public Text ammoCount;
	public Text ammoTotal;
	public Color ammoColor = Color.white;
	public Color noAmmoColor = Color.red;
	/// <summary>
	/// Shown when the current weapon is empty but another one still has ammo.
	/// </summary>
	public GameObject switchWeaponHint;

	public Text grenadeCount;
	public Text grenadeTotal;

	public void Awake () {
		instance = this;
	}

	/// <summary>
	/// amt is a 0..1 fraction of the maximum health.
	/// </summary>
	public void SetHealth (float amt) {
		if(healthBar)
			healthBar.fillAmount = Mathf.Clamp01(amt);
	}

	public void SetHealthPacks (int amt) {
		if(healthPacks)
			healthPacks.text = amt.ToString();
	}

	public void SetWeaponIcon (Sprite icon, string level) {
		if(weaponIcon)
			weaponIcon.sprite = icon;
		if(weaponLevel)
			weaponLevel.text = level;
	}

	/// <summary>
	/// An empty gun turns the count to noAmmoColor; the switch hint shows when another weapon still
	/// has ammo.
	/// </summary>
	public void SetAmmoCount (int amt, bool hasOtherAmmo) {
		if(ammoCount){
			ammoCount.text = amt.ToString();
			ammoCount.color = amt > 0 ? ammoColor : noAmmoColor;
		}
		if(switchWeaponHint)
			switchWeaponHint.SetActive(amt <= 0 && hasOtherAmmo);
	}

	public void SetAmmoTotal (int amt) {
		if(ammoTotal)
			ammoTotal.text = amt.ToString();
	}

	public void SetGrenadeCount (int amt) {
		if(grenadeCount)
			grenadeCount.text = amt.ToString();
	}

	public void SetGrenadeTotal (int amt) {
		if(grenadeTotal)
			grenadeTotal.text = amt.ToString();
	}

	/// <summary>
	/// The movement buttons call the hold handlers every frame while held, since the player clears
	/// its movement flags each frame.
	/// </summary>
	public void OnHoldLeft () {
		if(playerController)
			playerController.MoveLeft();
	}

	public void OnHoldRight () {
		if(playerController)
			playerController.MoveRight();
	}

	/// <summary>
	/// Cancels a hold sent earlier in the same frame, so a finger sliding off stops at once.
	/// </summary>
	public void OnStopHoldLeft () {
		if(playerController)
			playerController.movedLeft = false;
	}

	public void OnStopHoldRight () {
		if(playerController)
			playerController.movedRight = false;
	}

	public void OnHoldShoot () {
		if(playerController)
			playerController.Attack();
	}

	public void ReachedCheckPoint () {
		if(playerController)
			playerController.SaveAtCheckpoint();
	}

	/// <summary>
	/// Runs once per stage. Counts the mission, moves progress on when this was the furthest stage
	/// reached, saves the profile and shows the salvage screen.
	/// </summary>
	public void EndLevel () {
		if(gameOver)
			return;

		gameOver = true;

		LevelInfo levelInfo = GameManager.instance.levelInfo;

		AchivementManager.instance.CompletedMission();
		LeaderboardManager.instance.AddScore(LeaderBoardInfo.LeaderboardType.missions, 1);
		AnalyticsManager.instance.SendCompleteStage(levelInfo.stage, levelInfo.level);

		// A replayed earlier stage leaves progress where it is.
		if(PlayerInfo.instance.currentLevel == levelInfo.level && PlayerInfo.instance.currentStage == levelInfo.stage){
			PlayerInfo.instance.currentLevel = levelInfo.nextLevel;
			PlayerInfo.instance.currentStage = levelInfo.nextStage;
		}

		PlayerInfo.instance.SavePlayerData(true);

		UIEndGameSalvage.instance.SetUp(levelInfo.tokenDrops);
		UIEndGameSalvage.instance.ShowMenu();
	}
}
