/*
 * An AutoGun whose every shot fires bulletCount bullets, burstInterval seconds apart, by calling
 * the base shootBullet from a coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BurstGun : AutoGun
{
	public int bulletCount = 5;
	public float burstInterval = 0.1f;
	private int bulletCountdown = 5;

	public override void shootBullet ()
	{
		// The interval is clamped to at least 0.1 seconds; 5 bullets at 0.1 put 0.4 seconds
		// between the first and the last.
		if (burstInterval < 0.1) {
			burstInterval = 0.1f;
		}
		// A new shot resets the countdown that any burst coroutines still running also read and
		// decrement.
		this.bulletCountdown = this.bulletCount;
		StartCoroutine (burst ());
	}

	private IEnumerator burst ()
	{
		while (this.bulletCountdown > 0) {
			shootSingleBullet();
			this.bulletCountdown--;
			yield return new WaitForSeconds (this.burstInterval);
		}
	}

	private void shootSingleBullet ()
	{
		base.shootBullet ();
	}
}
