/*
 * Slides this object sideways against the player's x position, within minX and maxX, while the
 * game is not paused.
 */
using UnityEngine;

public class TerrainSideToSide : MonoBehaviour 
{
	public Transform playerTarget;

	public float maxX = 2;
	public float minX = -2;

	public float followSpeed = 0.1f;

	private Vector3 myDestination = Vector3.zero;

	void Awake ()
	{
		myDestination = this.transform.localPosition;
	}

	void Update ()
	{
		if (GameController.instance.gameIsPaused)
			return;
		
		Vector3 playerPosition = playerTarget.position;

		// A dead zone of 0.015 on either side of zero leaves the destination unchanged while the
		// player is near the centre.
		if (playerPosition.x < -0.015)
		{
			myDestination.x += Time.deltaTime * followSpeed;

			if(myDestination.x > maxX)
				myDestination.x = maxX;
		}
		else if(playerPosition.x > 0.015)
		{
			myDestination.x -= Time.deltaTime * followSpeed;
			
			if(myDestination.x < minX)
				myDestination.x = minX;
		}

		// A fixed lerp of 0.5 halves the remaining gap every frame, so how fast it settles depends
		// on the frame rate.
		this.transform.localPosition = Vector3.Lerp (this.transform.localPosition, myDestination, 0.5f);
	}
}
