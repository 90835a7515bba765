/*
 * Lets a particle system play forward, then after rewindTime seconds steps it backwards each frame
 * by clearing it and re-simulating to a shrinking time. Update starts the coroutine once playback
 * begins, and it resets playbackTime while stopped so the next run starts from rewindTime.
 */
using UnityEngine;
using System.Collections;
using Ellavex;
				
public class ParticleRewind : MonoBehaviour 
{
	public float rewindTime;
	private float playbackTime;
	private Coroutine rewindRoutine;

	public ParticleSystem myParticleSystem;

	private void Start ()
	{
		myParticleSystem.Stop(true);
		// A fixed seed makes each Clear and Simulate pair rebuild the same particles, so the
		// stepped frames look continuous.
		myParticleSystem.randomSeed = 1;
		playbackTime = rewindTime;

	}
	private void Update ()
	{
		if(myParticleSystem.isPlaying && rewindRoutine == null)
		{	
			rewindRoutine = StartCoroutine (waitToRewind ());
		}

		if(myParticleSystem.isStopped)
		{
			playbackTime = rewindTime;
		}
	}

	private IEnumerator waitToRewind ()
	{
		yield return new WaitForSeconds(rewindTime);
		while (true)
		{
			rewindParticleEffect ();
			if (playbackTime <= 0)
			{
				break;
			}
			yield return null;
		}
		rewindRoutine = null;
	}

	private void OnDisable ()
	{
		if (rewindRoutine != null)
		{
			StopCoroutine (rewindRoutine);
			rewindRoutine = null;
		}
	}

	private void rewindParticleEffect ()
	{
		// With rewindTime 2 at 60 frames per second, this takes about 120 frames from 2 down to 0
		// before stopping.
		playbackTime = playbackTime - Time.deltaTime;
		MDebug.LogPink("playbackTime: " + (playbackTime-Time.deltaTime));
		myParticleSystem.Clear();
		myParticleSystem.Simulate(playbackTime,true,true);
		if (playbackTime <= 0)
		{
			myParticleSystem.Stop(true);
		}
	}

}
