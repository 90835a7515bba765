/*
 * Enemy that drops coins while being hit: each hit resets a 0.2 countdown and starts the coin
 * coroutine if it is not already running. Each pass drops a coin near the enemy, jolts it, flashes
 * and plays sounds, then waits 0.36 s and takes 0.2 off the countdown.
 */
using UnityEngine;
using System.Collections;

public class RareEnemyController : EnemyController
{
	public ParticleSystem flash;
	private bool droppingCoins = false;
	private float coinCountdown = 0f;
	public SoundEventType coinSound;
    public SoundEventType smallExplosion;
	
	public override void takeDamage(float damage)
	{
		base.takeDamage(damage);
		coinCountdown = 0.2f;
		if (!droppingCoins)
		{
			droppingCoins = true;
			StartCoroutine(dropCoins());
		}
	}

	/// <summary>
	/// Plays the sounds only when neither is empty.
	/// </summary>
	public void handleSoundEvent()
	{
		if (coinSound == SoundEventType.empty || smallExplosion == SoundEventType.empty)
		{
			return;
		}
		SoundController.playSoundEvent(coinSound);
        SoundController.playSoundEvent(smallExplosion);		
	}

	public void knockback()
	{
		Vector3 currentVector = gameObject.transform.localPosition;
		gameObject.transform.localPosition = currentVector + UnityEngine.Random.onUnitSphere * 0.3f;
	}

	IEnumerator dropCoins()
	{
		// A hit sets 0.2 and each pass subtracts 0.2, so one hit gives one coin, while repeated
		// hits keep the loop going; a kill also ends it.
		while (coinCountdown > 0 && !killed)
		{
			handleSoundEvent();
			knockback();
			float xd = UnityEngine.Random.Range(-1.5f, 1.5f);
			float zd = UnityEngine.Random.Range(-1.5f, 1.5f);
			PowerupController.instance.spawnCoinAtPosition(transform.position + new Vector3(xd, 0, zd));
			flash.transform.position = transform.position + new Vector3(xd, 0, -0.5f);
			flash.Play();
			yield return new WaitForSeconds(0.18f * 2.0f);
			coinCountdown -= 0.2f;
		}
		droppingCoins = false;
	}
}
