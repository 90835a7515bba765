/*
 * A pooled particle effect that scales its detail to LODController's explosion quality and plays a
 * sound when started. When it leaves the pool, it re-applies quality only if the global setting
 * differs from its cached value. Re-applying first re-enables any child emitters it disabled
 * earlier, then disables a share of them at Low or Medium.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ellavex;

public class PoolableParticleSystem : MonoBehaviourThatPools
{
	public ParticleSystem theSystem;
	public SoundEventType soundEvent;
	public bool resetPosition;

	/// <summary>
	/// The last quality applied. It starts at High, which needs no changes, so at High quality
	/// leaving the pool does no extra work.
	/// </summary>
	private LODController.DeviceQualityLevel quality = LODController.DeviceQualityLevel.High;
	private List<GameObject> turnedOffEmmitters = new List<GameObject>();

	public override void OnEnterPool(MonoBehaviourObjectPool pool)
	{
		theSystem.Stop();
		if(resetPosition)
		{
			transform.position = Vector3.zero;
		}
	}

	public override void OnExitPool(MonoBehaviourObjectPool pool)
	{
		if(resetPosition)
		{
			transform.position = Vector3.zero;
		}
		if(quality != LODController.instance.ExplosionQuality)
		{
			setQuality();
		}
		if(quality == LODController.DeviceQualityLevel.Off)
		{
			// At Off the system is stopped here, and startSystem skips Play, but its sound still
			// plays.
			theSystem.Stop();
		}
	}
	
	public void startSystem()
	{
		if(LODController.instance.ExplosionQuality != LODController.DeviceQualityLevel.Off)
		{
			theSystem.Play(true);
		}
		SoundController.playSoundEvent(soundEvent);
	}

	private void setQuality()
	{
		quality = LODController.instance.ExplosionQuality;
		turnOnSubEmmitters();
		if(quality == LODController.DeviceQualityLevel.Off )
		{
			return;
		}
		else if(quality == LODController.DeviceQualityLevel.High )
		{
			return;
		}

		// by this point the only qualities left are low and medium
		ParticleSystem[] children = GetComponentsInChildren<ParticleSystem>();
		int count = 0;
		// The child list includes a system on this object itself, which turnOffSubEmmitters skips.
		// For example, 9 systems gives 6 to disable at Low (9/3*2) and 4 at Medium (9/2).
		if(quality == LODController.DeviceQualityLevel.Low)
		{
			count = children.Length / 3;
			count = count*2;
		}
		else if(quality == LODController.DeviceQualityLevel.Medium)
		{
			children = GetComponentsInChildren<ParticleSystem>();
			count = children.Length / 2;
		}
		turnOffSubEmmitters(count, children);
	}

	private void turnOnSubEmmitters()
	{
		for (int i = 0; i < turnedOffEmmitters.Count; i++)
		{
			turnedOffEmmitters[i].SetActive(true);
		}
		turnedOffEmmitters.Clear();
	}

	private void turnOffSubEmmitters(int numberToTurnOff , ParticleSystem[] particles)
	{
		int count = 0;
		// Makes numberToTurnOff draws of a random index below numberToTurnOff. Each hit that is
		// not this object is disabled and recorded so turnOnSubEmmitters can restore it.
		if(particles.Length > 1)
		{
			while(count < numberToTurnOff)
			{
				int randomIndex = UnityEngine.Random.Range(0, numberToTurnOff);
				if(particles[randomIndex].gameObject != this.gameObject)
				{
					turnedOffEmmitters.Add(particles[randomIndex].gameObject);
					particles[randomIndex].gameObject.SetActive(false);
				}
				count++;
			}
		}
	}
}
