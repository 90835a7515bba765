/*
 * Zigzags the object forward. After a start delay it alternates between rotating for turnDuration
 * and flying straight for forwardDuration, flipping the turn direction each cycle. The first turn
 * lasts half a turnDuration, so the swings centre on the starting heading: 125°/s with 0.3 s gives
 * 18.75° first, then 37.5° each way.
 */
using UnityEngine;

public class MovementWiggle : Movement {

    private float turnCountdown;
    private float forwardCountdown;
    private float firstTurnCountdown;

    private bool isTurning = true;

    public float turnSpeed = 125f;
    public float turnDuration = 0.3f;
    public float forwardDuration = 0.3f;
    public float firstTurnDelay = 0.5f;
    public bool randomTweak = true;

    /// <summary>
    /// Resets the same state as restart, including one random jitter of the delay, then clears
    /// randomTweak so later restarts use the exact delay.
    /// </summary>
    public void disableRandomTweakage() {
        isTurning = true;
        turnCountdown = turnDuration / 2f;
        firstTurnCountdown = firstTurnDelay;

        firstTurnCountdown += Random.Range(-0.2f, 0.2f);

        randomTweak = false;
    }

    public override void restart()
    {
        base.restart();
        isTurning = true;
        turnCountdown = turnDuration / 2f;
        firstTurnCountdown = firstTurnDelay;
        

        if (randomTweak) {
            firstTurnCountdown += Random.Range(-0.2f, 0.2f);
        }
    }

    public override void updateWhileAlive ()
	{
		// Timers use unscaled deltaTime while the rotation uses gameplay speed, so the swing
		// angles grow with gameplay speed.
		firstTurnCountdown -= Time.deltaTime;
		if (firstTurnCountdown < 0f) {
			if (isTurning) {
				turnCountdown -= Time.deltaTime;
				transform.Rotate(Vector3.up, turnSpeed * Time.deltaTime * GameController.instance.GetGamePlaySpeed());
				if (turnCountdown <= 0f) {
					isTurning = false;
					forwardCountdown = forwardDuration;
				}
			} else {
				forwardCountdown -= Time.deltaTime;
				if (forwardCountdown <= 0f) {
					isTurning = true;
					// The sign flip persists across restarts, so a restarted mover may begin
					// turning either way.
					turnSpeed *= -1f;
					turnCountdown = turnDuration;
				}
			}
		}
		transform.Translate(Vector3.forward * speed * Time.deltaTime * GameController.instance.GetGamePlaySpeed());
	}

}
