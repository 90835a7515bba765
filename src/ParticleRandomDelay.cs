/*
 * Plays a particle system over and over, waiting a random time between the min and max settings
 * before each play. enemyDidReset restarts the chain through a delayed call, and each startEmit
 * schedules the next one. Stopping all coroutines ends the chain.
 */
using UnityEngine;

public class ParticleRandomDelay : MonoBehaviour
{
	public float maxTimeBetweenEmit;
	public float minTimeBetweenEmit;
	public ParticleSystem particleToPlay;

	float timeBetweenEmit;
	float counter;

	public void enemyDidReset ()
	{
		actitvateSecondaryTerrainFeatures ();
	}

	private void actitvateSecondaryTerrainFeatures ()
	{
		StopAllCoroutines ();
		
		if (particleToPlay == null) {
			particleToPlay = GetComponent<ParticleSystem> ();
		}
		
		// With no system assigned and none on this object, nothing is scheduled.
		if (particleToPlay == null) {
			return;
		}
		
		timeBetweenEmit = Random.Range (maxTimeBetweenEmit, minTimeBetweenEmit);
		AnimationHelper.playAfterDelay (this, timeBetweenEmit, startEmit);
	}
	
	public void deactitvateSecondaryTerrainFeatures ()
	{
		StopAllCoroutines ();
	}

	public void startEmit ()
	{
		particleToPlay.Play ();
		
		timeBetweenEmit = Random.Range (maxTimeBetweenEmit, minTimeBetweenEmit);
		AnimationHelper.playAfterDelay (this, timeBetweenEmit, startEmit);
	}
}
