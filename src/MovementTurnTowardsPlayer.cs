/*
 * Flies forward, then after waitTime turns once to face the player over turnTime; restart re-arms
 * the wait and the turn.
 */
using UnityEngine;

public class MovementTurnTowardsPlayer : Movement {

	public float waitTime = 2f;
	public float turnTime = 1f;

	private bool isTurning;
	private float waitTimeRemaining;
	private Transform thePlayer;

	public override void initializeMover ()
	{
		thePlayer = GameController.instance.playerTarget;
	}

	public override void restart ()
	{
		base.restart ();
		waitTimeRemaining = waitTime;
		isTurning = false;
	}

	public override void updateWhileAlive ()
	{
		waitTimeRemaining -= Time.deltaTime;
		if (waitTimeRemaining < 0f && !isTurning) {
			turn();
		}
		transform.Translate(Vector3.forward * speed * Time.deltaTime * GameController.instance.GetGamePlaySpeed());
	}

	/// <summary>
	/// LookAt is used only to compute the facing rotation, and the start rotation is restored
	/// within the same frame before the slerp. isTurning stays set until restart, so the turn
	/// happens once.
	/// </summary>
	public void turn () {
		if (isTurning) return;
		isTurning = true;
		Quaternion startRotation = transform.localRotation;
		transform.LookAt(thePlayer);
		Quaternion endRotation = transform.localRotation;
		transform.localRotation = startRotation;

		AnimationHelper.lerpMe(this, turnTime, lerpValue => {
			gameObject.transform.localRotation = Quaternion.Slerp(startRotation,endRotation,lerpValue);
		});
	}

}
