/*
 * Plays a randomly chosen clip from the list on a given source. Pitch is drawn from a curve, and
 * volume is a per-clip environment setting times the master volume. Optional overlap dampening
 * makes a repeat quieter when it starts before the previous clip would have finished.
 */
using UnityEngine;
using System.Collections.Generic;
using Ellavex;

[System.Serializable]
public class PitchedAudioList
{
	public AnimationCurve pitchCurve;
	public List<AudioClip> clipList;
	public float volume = 1f;
	public UnityEngine.Audio.AudioMixerGroup mixingGroup;
	public bool dampenOverlaps;
	internal bool looped;
	
	private float lastPlayTime = -1f;
	
	private float pitch()
	{
		// An empty curve is replaced with a flat, wrapping curve at 1, so the pitch then always
		// comes out as 1.
		if(pitchCurve.length == 0)
		{
			pitchCurve = AnimationCurve.Linear(0, 1f, 1f, 1f);
			pitchCurve.preWrapMode = WrapMode.Loop;
			pitchCurve.postWrapMode = WrapMode.Loop;
		}
		
		float randomValue = UnityEngine.Random.value;
		return pitchCurve.Evaluate(randomValue);
	}
	
	private AudioClip clip()
	{				
		return clipList.randomElement<AudioClip> ();
	}
	
	private float volumeForClip(AudioClip theClip)
	{
		// An environment value of 0 means no override, and the list's own volume is used.
		float envVolume = EnvironmentController.floatForKey("sound volume "+theClip.name);
		if(envVolume == 0)
		{
			envVolume = volume;
		}
		return envVolume;
	}
	
	public void playOnSourceWithVolume(AudioSourceController sourceController , float masterVolume)
	{
		playOnSourceWithVolumeAndPitch(sourceController, masterVolume, pitch());
	}
	
	public void playOnSourceWithVolumeAndPitch(AudioSourceController sourceController , float masterVolume , float pitch)
	{
		AudioClip audioClip = clip();
		if(audioClip == null)
		{
			return;
		}
		if(dampenOverlaps)
		{
			// Volume is scaled by the share of the clip's pitched length that has passed since the
			// last play, raised to 0.3 and capped at 1. For example, a 2 s clip at pitch 1
			// replayed after 0.25 s gives 0.125^0.3 ≈ 0.54.
			masterVolume *= Mathf.Min(1,Mathf.Pow((Time.time - this.lastPlayTime)/(audioClip.length/pitch), 0.3f)); 
			this.lastPlayTime = Time.time;
		}
		sourceController.playClip(audioClip , volumeForClip(audioClip) * masterVolume , pitch , looped , mixingGroup);
	}
	
	public void playOnSourceWithVolumeBulletPitch(AudioSourceController sourceController , float masterVolume)
	{
		AudioClip audioClip = clip();
		if(audioClip == null)
		{
			return;
		}
		// Pitch comes from a shared SoundLibrary value instead of the curve, and the clip never
		// loops.
		float pitch = SoundLibrary.pitchAdd;
		sourceController.playClip(audioClip , volumeForClip(audioClip) * masterVolume , pitch , false, mixingGroup);
	}
}
