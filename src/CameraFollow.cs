/*
 * Moves the camera after the player and moves the parallax layers registered with it. Start
 * replaces the Inspector defaults with the size and vertical limits from the current level, and
 * GameManager sets maxX from the level's camera end point. Follow does nothing until a player
 * target exists, and takes that target from UIManager's player controller on first use. It then
 * eases the camera toward the target with NewMovement and moves every registered Paralax layer.
 * OldMovement, a zooming variant, is not called from Follow.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraFollow : MonoBehaviour {


	public float maxX = 15f;
	public float minX;

	public float speed = 3f;

	public float offsetX = 3f;
	public Transform player;

	public static CameraFollow instance;

	public Camera myCam;

	public List<Paralax> paralax = new List<Paralax>();

	public float targetYHeight;
	public float yFollowDis = 1.6f;

	public float yBoundry;

    public float startSize = 5f;
    public float targetSize = 5;
    public float zoomSpeed = 1;

    public float moveSpeed = 1;
    public float moveSpeedY = 1;

    public float minY = 0;
    public float maxY = 0;

    public bool allowZooming = true;

    private void Awake()
	{
		instance = this;
        // Start later overwrites this with the level's size.
        startSize = myCam.orthographicSize;
	}

    private void Start()
    {
        startSize = GameManager.instance.levelInfo.size;
        yBoundry = GameManager.instance.levelInfo.yMin;
        minY = GameManager.instance.levelInfo.yMin;
        maxY = GameManager.instance.levelInfo.yMax;
        allowZooming = GameManager.instance.levelInfo.zoom == 1 ? true : false;
        myCam.orthographicSize = startSize;
    }

    public void Follow()
	{
		// Returns while there is neither a cached target nor a player controller to take one from.
		// The next check fills player once the controller exists.
		if(!player)
		{
			if (!UIManager.instance)
				return;

			if(!UIManager.instance.playerController)
				return;
		}


		if(!player)
		{
			player = UIManager.instance.playerController.camTarget;
		}

        NewMovement();

        foreach(Paralax p in paralax)
		{
			p.Move();
		}
	}

    public void OldMovement()
    {
        if (Mathf.Abs(transform.position.y - player.transform.position.y) > yFollowDis)
        {
            // Zooms out by the camera's vertical distance from the higher of yBoundry and the last
            // target height.
            targetSize = startSize + Mathf.Abs(transform.position.y - Mathf.Max(yBoundry,targetYHeight));
        }
        else
        {
            targetSize = startSize;
        }

        if (Mathf.Abs(0 - player.transform.position.y) > yFollowDis)
        {
            targetYHeight = player.transform.position.y;
        }
        else
        {
            targetYHeight = 0;
        }

        targetYHeight = Mathf.Max(yBoundry, targetYHeight);

        if (allowZooming)
        {
            myCam.orthographicSize = Mathf.Lerp(myCam.orthographicSize, targetSize, Time.deltaTime * zoomSpeed);
        }
        transform.position = new Vector3( Mathf.Clamp(player.position.x + offsetX, minX, maxX), Mathf.Lerp(transform.position.y, targetYHeight, Time.deltaTime * moveSpeed), transform.position.z);

    }

    public void NewMovement()
    {
        Vector3 tP = player.position;
        tP.z = transform.position.z;

        // A Lerp factor of Time.deltaTime * moveSpeed closes that fraction of the gap each frame,
        // so the camera eases toward the target instead of snapping to it. The target is clamped
        // to minX..maxX and minY..maxY. Example: 1.6 units away with a factor of 0.02 moves 0.032
        // units.
        tP.x = Mathf.Lerp(transform.position.x, Mathf.Clamp(tP.x, minX, maxX), Time.deltaTime * moveSpeed);
        tP.y = Mathf.Lerp(transform.position.y, Mathf.Clamp(tP.y, minY, maxY), Time.deltaTime * moveSpeedY);

        transform.position = tP;
    }
}
