using UnityEngine;
using System.Collections;
using Ellavex;
				
public class ParticleRewind : MonoBehaviour 
{
	public float rewindTime;
	private float playbackTime;

	public ParticleSystem myParticleSystem;

	private void Start ()
	{
		myParticleSystem.Stop(true);
		// Fixed seed makes every restarted Simulate replay identical particles, so lowering the
		// time reads as rewinding.
		myParticleSystem.randomSeed = 1;
		playbackTime = rewindTime;

	}
	private void Update ()
	{
		if(myParticleSystem.isPlaying)
		{	
			StartCoroutine (waitToRewind ());
		}

		if(myParticleSystem.isStopped)
		{
			playbackTime = rewindTime;
		}
	}

	private IEnumerator waitToRewind ()
	{
		yield return new WaitForSeconds(rewindTime);
		rewindParticleEffect ();
	}

	private void rewindParticleEffect ()
	{
		playbackTime = playbackTime - Time.deltaTime;
		MDebug.LogPink("playbackTime: " + (playbackTime-Time.deltaTime));
		myParticleSystem.Clear();
		// Restart is true, so each call rebuilds the effect from zero up to playbackTime.
		myParticleSystem.Simulate(playbackTime,true,true);
		if (playbackTime <= 0)
		{
			myParticleSystem.Stop(true);
		}
	}

}
