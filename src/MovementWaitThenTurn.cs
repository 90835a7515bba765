/*
 * Flies forward, then after waitTime turns once by turnDegrees about the up axis over turnTime.
 * restart reloads all four settings from EnvironmentController each time.
 */
using UnityEngine;

public class MovementWaitThenTurn : Movement {

	public float waitTime = 2f;
	public float turnDegrees = 35f;
	public float turnTime = 1f;

	private bool isTurning;
	private float waitCountdown;

	public override void restart () {
		base.restart();
		isTurning = false;
		StopAllCoroutines();
		waitTime = EnvironmentController.floatForKey("MovementWaitThenTurn waitTime");
		turnDegrees = EnvironmentController.floatForKey("MovementWaitThenTurn turnDegrees");
		turnTime = EnvironmentController.floatForKey("MovementWaitThenTurn turnTime");
		speed = EnvironmentController.floatForKey("MovementWaitThenTurn speed");
		waitCountdown = waitTime;

		// The fleet flag sets only the sign: positive when true, negative otherwise, whatever sign
		// was configured.
		if (EnvironmentController.boolForKey("fleet turn left")) {
			turnDegrees = Mathf.Abs(turnDegrees);
		} else {
			turnDegrees = Mathf.Abs(turnDegrees) * -1f;
		}
	}
		

	public override void updateWhileAlive ()
	{
		waitCountdown -= Time.deltaTime;
		if (waitCountdown < 0f && !isTurning) {
			turn();
		}
		transform.Translate(Vector3.forward * speed * Time.deltaTime * GameController.instance.GetGamePlaySpeed());
	}

	public void turn () {
		if (isTurning) return;
		isTurning = true;
		Quaternion startRotation = transform.localRotation;
		// Multiplying on the left applies the turn about the parent's up axis rather than the
		// object's own.
		Quaternion endRotation = Quaternion.AngleAxis(turnDegrees,Vector3.up)*startRotation;
		AnimationHelper.lerpMe(null, turnTime, lerpValue => {
			gameObject.transform.localRotation = Quaternion.Slerp(startRotation,endRotation,lerpValue);
		});
	}
	
}
