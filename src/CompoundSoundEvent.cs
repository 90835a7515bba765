/*
 * Pairs an optional looping background sound with random one-shot sounds fired at random
 * intervals. Starting plays the loop through SoundController, using loopID as both the key and the
 * loop ID, and arms the countdown. Each countdownToEvent tick then plays a random clip once the
 * timer drops below zero and draws a new delay.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CompoundSoundEvent 
{
	public string eventKey = "compound_event";
	
	public KeyedPitchedAudioList backgroundLoop;
	public KeyedPitchedAudioList randomEvents;
	public float minimumTimeDelay = 0.5f;
	public float maximumTimeDelay = 1.5f;
	/// <summary>
	/// Seconds left before the next random sound. It starts at 0, so resetCountdown must run before
	/// ticking or the first tick fires at once.
	/// </summary>
	private float eventCountdown;

	public CompoundSoundEvent()
	{
		backgroundLoop = new KeyedPitchedAudioList();
		backgroundLoop.key = "BackgroundLoop";
		
		randomEvents = new KeyedPitchedAudioList();
		randomEvents.key = "RandomSounds";
	}
		
	public string loopID()
	{
		// For example, "compound_event" becomes "compound_eventloop"; the same ID both starts and
		// stops the loop.
		return eventKey+"loop";
	}
	
	public bool hasBackgroundLoop()
	{
		if(backgroundLoop == null)
		{
			return false;
		}
		if(backgroundLoop.audioList.clipList.Count == 0)
		{
			return false;
		}
		return true;
	}
	
	public void startBackgroundLoop()
	{
		if(!hasBackgroundLoop())
		{
			return;
		}

		backgroundLoop.audioList.looped = true;
		SoundController.playLoopingEvent(loopID() , loopID());
	}
	
	public void stopBackgroundLoop()
	{
		SoundController.stopLoopingEvent(loopID());
	}
	
	public void resetCountdown()
	{
		eventCountdown = UnityEngine.Random.Range(minimumTimeDelay , maximumTimeDelay);
	}
	
	public void countdownToEvent(float timeDelta)
	{
		eventCountdown -= timeDelta;
		if(eventCountdown < 0)
		{
			SoundController.playSoundEvent(randomEvents.audioList);
			resetCountdown();
		}
	}
}
