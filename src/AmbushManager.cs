/*
 * Plans a random number of zombie ambushes when the level starts and spawns each one once the
 * player's x position passes its trigger point. Start loads ground-type character assets from the
 * level's zombie ids and draws each ambush's start point and zombie count. FixedUpdate compares
 * the player's x with every pending ambush, starts DoAmbush for each one passed and drops it from
 * the list. DoAmbush spawns zombies one at a time with short random pauses, and takes each spot
 * from GetPosition, which casts a ray down onto the ground layer beside the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmbushManager : MonoBehaviour {
	public int ambushCount;
	public LayerMask groundLayer;
	public List<CharacterInfo> characterInfos = new List<CharacterInfo>();

	public int zMin = 1;
	public int zMax = 5;

	public float height = 3f;
	public float depth = 3f;
	public float ambushRadius = 5f;
	public float ambushminRad =2f;

	public List<AmbushInfo> ambushInfos = new List<AmbushInfo>();

	// Use this for initialization
	void Start () {
		characterInfos.Clear();
		// Only loaded assets whose type is ground are kept; an id with no matching resource is
		// skipped.
		foreach (string s in GameManager.instance.levelInfo.zombieIds) {
			CharacterInfo characterInfo = Resources.Load<CharacterInfo>("Zombies/" + s);
			if(characterInfo != null && characterInfo.myStats.characterType == Stats.CharacterType.ground)
				characterInfos.Add(characterInfo);
		}

		zMin = GameManager.instance.levelInfo.ambushZMin;
		zMax = GameManager.instance.levelInfo.ambushZMax;

		// Integer Random.Range excludes its upper bound, hence the +1: with ambushMin 2 and
		// ambushMax 4 this gives 2, 3 or 4 ambushes.
		ambushCount = Random.Range(GameManager.instance.levelInfo.ambushMin,
			GameManager.instance.levelInfo.ambushMax + 1);

		// Trigger points fall between x 10 and 25 units before the camera end point, so with an
		// end point of 200 they land between 10 and 175.
		float cameraE = GameManager.instance.levelInfo.cameraEndPoint - 25f;

		for (int i = 0; i < ambushCount; i++) {
			AmbushInfo ambush = new AmbushInfo ();
			ambush.ambushStartPoint = Random.Range (10f, cameraE);
			ambush.numberOfZombies = Random.Range (zMin, zMax + 1);
			ambushInfos.Add (ambush);
		}
	}

	void Update() {
		// A debug key: one press fires the next planned ambush, if one is left.
		if (Input.GetKeyDown (KeyCode.T) && ambushInfos.Count > 0) {
			StartCoroutine (DoAmbush (ambushInfos [0]));
		}
	}

	void FixedUpdate () {
		if (!UIManager.instance)
			return;

		if (!UIManager.instance.playerController)
			return;

		if (ambushInfos.Count > 0) {
			// Walking the list backwards lets RemoveAt drop an entry without skipping the one
			// after it.
			for (int i = ambushInfos.Count - 1; i >= 0; i--) {
				if (UIManager.instance.playerController.transform.position.x >= ambushInfos[i].ambushStartPoint) {
					StartCoroutine (DoAmbush (ambushInfos [i]));
					ambushInfos.RemoveAt (i);
				}
			}
		}
	}

	IEnumerator DoAmbush(AmbushInfo info) {
		for (int i = 0; i < info.numberOfZombies; i++) {
			Vector3 pos = Vector3.zero;
			int trys = 25;
			// A zero vector means the ray missed, so up to 26 attempts are made; if all of them
			// miss, pos stays zero.
			while (pos == Vector3.zero && trys >= 0) {
				trys--;
				pos = GetPosition ();
			}

			// The integer range excludes Count, so any loaded character type can be picked.
			int ran = Random.Range (0, characterInfos.Count);
			GameObject zombie = Instantiate (characterInfos [ran].myPrefab, pos + Vector3.up * 0.2f, Quaternion.identity);

			DestructableAICharacter ai = zombie.GetComponent<DestructableAICharacter> ();
			ai.ambush = true;
			ai.startActive = true;
			ai.myStats.SetStats (characterInfos [ran].myStats);
			yield return new WaitForSeconds (Random.Range (0.1f, 0.5f));
		}
	}

	public Vector2 GetPosition() {
		Vector3 returnPos = Vector3.zero;

		Vector3 startPos = UIManager.instance.playerController.transform.position;
		// Random.Range(0,2) returns 0 or 1, so each side is equally likely; with the defaults the
		// offset is between 1.5 and 5.5 units.
		if (Random.Range(0,2) == 1)
			startPos.x += Random.Range (ambushminRad - 0.5f, ambushRadius + 0.5f);
		else
			startPos.x -= Random.Range (ambushminRad - 0.5f, ambushRadius + 0.5f);
		// The ray starts height above the player and reaches depth below it.
		startPos.y += height;

		RaycastHit2D hit = Physics2D.Raycast (startPos, Vector2.down, depth + height, groundLayer);
		Debug.DrawLine (startPos, startPos + Vector3.down * (depth + height), Color.red, 5f);
		if (hit) {
			return hit.point;
		}

		// The zero result is how DoAmbush recognizes a miss and tries again.
		return Vector2.zero;
	}
}

/// <summary>
/// One planned ambush: the player x that triggers it and how many zombies it spawns; Start
/// overwrites both defaults.
/// </summary>
[System.Serializable]
public class AmbushInfo {
	public float ambushStartPoint = 0f;
	public int numberOfZombies = 4;
}
