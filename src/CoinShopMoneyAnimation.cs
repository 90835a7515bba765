using UnityEngine;
using System;

public class CoinShopMoneyAnimation : MonoBehaviour {

	//When you buy a pack of coins, 
	//play this animation to send a dollar bill to the player's wallet

	public RectTransform destination;

	public void doMovement(Action completion)
	{
		Vector3 start = transform.position;
		Vector3 end = destination.position;
		// Lands 150 units left of the destination's position.
		end.x -= 150f;

		// Over 0.75 s the note moves to the wallet while shrinking to 0.001 of its size, then
		// completion runs.
		AnimationHelper.lerpMe(this, .75f, AnimationHelper.Instance.easeOut,
		                   delegate(float lerpValue) 
		{
			transform.position = Vector3.Lerp(start, end, lerpValue);
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * .001f, lerpValue);
		}
		, delegate { 
			completion();
		});
	}

		
}
