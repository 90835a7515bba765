/*
 * Fires a burst of bulletCount shots spread over sprayTime seconds while swinging the gun's local
 * yaw back and forth across an arc centred on zero. shootBullet works out the delay and angle step
 * for each shot, resets the countdown and starts the burst coroutine. The coroutine aims, calls
 * the base AutoGun shot once per step and waits between shots.
 */
using UnityEngine;
using System.Collections;

public class SprayGun : AutoGun
{
	public int bulletCount = 5;
	public float arcLengthDegrees = 45;
	public float backAndForthCount = 2;
	public float sprayTime = 1;
	private int bulletCountdown = 5;
	private float burstInterval = 0.1f;
	private float angleInterval = 0.1f;

	override public void shootBullet()
	{
		burstInterval = sprayTime/bulletCount;

		// The step covers the arc backAndForthCount times over the burst; for example, 45 degrees,
		// 2 passes and 5 bullets give 18 degrees per shot.
		angleInterval = arcLengthDegrees * backAndForthCount / bulletCount;

		bulletCountdown = bulletCount;
		StartCoroutine(burst());
	}

	IEnumerator burst()
	{
		Vector3 oilers = Vector3.zero;
		oilers.y = arcLengthDegrees/-2f;

		while(bulletCountdown > 0)
		{
			if(shootSound == SoundEventType.noSound)
			{
				NotificationServer.instance.postNotification("PlaySoundEffectNotification", shootSound);
			}

			transform.localEulerAngles = oilers;

			base.shootBullet();
			bulletCountdown--;

			oilers.y += angleInterval;

			// At either edge the step flips sign and the yaw is set one step back inside the arc.
			// With a -22.5 start and an 18 step the yaw runs -22.5, -4.5, 13.5, then 31.5
			// overshoots 22.5, so the step becomes -18 and the yaw 4.5.
			if(oilers.y > arcLengthDegrees/2f)
			{
				angleInterval *= -1;
				oilers.y = arcLengthDegrees/2f + angleInterval;
			}

			if(oilers.y < arcLengthDegrees/-2f)
			{
				angleInterval *= -1;

				oilers.y = arcLengthDegrees/-2f + angleInterval;
			}

			yield return new WaitForSeconds(burstInterval);
		}
	}
}
