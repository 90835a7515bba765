/*
 * Sweeps a burst of bulletCount shots from one target transform's position to the other over
 * sweepTime seconds. Each shot aims with LookAt at a point interpolated by elapsed time. The
 * direction reverses after each finished burst. shootTheBullet fires each shot, and
 * handleSoundEvent plays the shot sound at random.
 */
using UnityEngine;
using System.Collections;

public class SweepGun : AutoGun
{
	public Transform leftTargetTransform;
	public Transform rightTargetTransform;
	public int bulletCount = 5;
	public float sweepTime = 1;
	public int soundPlayChance = 0;
	private Vector3 targetPos;
	private Vector3 startPos;
	private Vector3 endPos;
	private float endTime;
	private bool leftToRight = true;
	private int bulletCountdown = 5;
	private float burstInterval = 0.1f;

	override public void shootBullet()
	{
		if(leftToRight)
		{
			startPos = leftTargetTransform.position;
			endPos = rightTargetTransform.position;
		}

		if(!leftToRight)
		{
			startPos = rightTargetTransform.position;
			endPos = leftTargetTransform.position;
		}
		
		burstInterval = sweepTime/bulletCount;

		bulletCountdown = bulletCount;

		// endTime marks when the sweep ends; burst measures progress against it.
		endTime = Time.time + sweepTime;

		StartCoroutine(burst());
	}

	IEnumerator burst()
	{
		while(bulletCountdown > 0)
		{
			if(shootSound == SoundEventType.noSound)
			{
				NotificationServer.instance.postNotification("PlaySoundEffectNotification", shootSound);
			}

			if(Time.time < endTime)
			{
				// Progress is one minus the remaining time over sweepTime: with sweepTime 1 and
				// 0.25 s left, the aim is 0.75 of the way along. Once endTime has passed,
				// targetPos keeps its last value.
				targetPos = Vector3.Lerp(startPos, endPos, 1f - (endTime - Time.time)/sweepTime);
			}

			transform.LookAt(targetPos);
			shootTheBullet();
			bulletCountdown--;
			yield return new WaitForSeconds(burstInterval);
		}

		// The direction flips only after the loop ends, so the next call starts from where this
		// sweep finished.
		leftToRight = !leftToRight;
	}

	public void shootTheBullet()
	{
		// A speed below 0.01 skips both the shot and its sound.
		if(bulletSpeed < 0.01f)
		{
			return;
		}

		BulletController.shootBullet(bulletPrefab, transform, bulletDamage, bulletSpeed, enemyID);

		handleSoundEvent();
	}

	public override void handleSoundEvent()
	{
		// The integer Random.Range excludes its maximum, so soundPlayChance 4 plays on about one
		// shot in four. Values of 0 or 1 make the range return 0, so the sound plays on every
		// shot.
		if(shootSound == SoundEventType.noSound || Random.Range(0,soundPlayChance) != 0)
		{
			return;
		}

		if(shootSound == SoundEventType.enemyCustomShootSound)
		{
			SoundController.instance.playEnemyShootEvent(enemyID);
			return;
		}
		
		SoundController.playSoundEvent(shootSound);
	}
}
