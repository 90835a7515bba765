/*
 * Copies the player's world position onto this transform every LateUpdate. The player object is
 * looked up on the first frame and cached after that.
 */
using UnityEngine;

public class TransformFollowPlayer : MonoBehaviour
{
	private GameObject player;
	private bool haveCache = false;

	private void LateUpdate()
	{
		if(!haveCache)
		{
			player = GameController.instance.player.gameObject;
			haveCache = true;
		}

		transform.position = player.transform.position;
	}
}
