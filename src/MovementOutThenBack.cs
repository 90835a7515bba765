/*
 * Movement calls updateWhileAlive each frame; this counts down outTime, then starts one half-turn
 * blend while it keeps translating along the turning forward, at speed times exitSpeedFactor once
 * the turn has begun.
 */
using UnityEngine;

/// <summary>
/// Flies forward for outTime, turns half a circle over turnTime and flies back out at the exit
/// speed.
/// </summary>
public class MovementOutThenBack : Movement
{
	public float outTime = 1.5f;
	public float turnTime = 1f;

	private float outCountdown;
	private bool isTurning;

	public override void restart ()
	{
		base.restart ();
		StopAllCoroutines ();
		isTurning = false;
		outCountdown = outTime;
	}

	public override void updateWhileAlive ()
	{
		// The countdown uses plain frame time, unlike the translation below, which is scaled by
		// game play speed.
		outCountdown -= Time.deltaTime;
		if (outCountdown < 0f && !isTurning) {
			turn ();
		}
		float currentSpeed = isTurning ? speed * exitSpeedFactor : speed;
		myTransform.Translate (Vector3.forward * currentSpeed * Time.deltaTime * GameController.instance.GetGamePlaySpeed ());
		position = myTransform.position;
	}

	void turn ()
	{
		isTurning = true;
		Quaternion startRotation = myTransform.localRotation;
		// Multiplying on the left turns the start rotation 180 degrees about the parent's up axis.
		Quaternion endRotation = Quaternion.AngleAxis (180f, Vector3.up) * startRotation;
		AnimationHelper.lerpMe (this, turnTime, lerpValue => {
			myTransform.localRotation = Quaternion.Slerp (startRotation, endRotation, lerpValue);
		});
	}
}
