/*
 * Plays one fixed clip, looped, on a given source. The volume is the EnvironmentController value
 * for that clip name when it is nonzero, otherwise this object's volume, and is then multiplied by
 * the caller's master volume.
 */
using UnityEngine;

[System.Serializable]
public class LoopedAudio
{
	public AudioClip clip;
	public float pitch = 1f;
	public float volume = 1f;
	public UnityEngine.Audio.AudioMixerGroup mixingGroup;

	private float volumeForClip(AudioClip theClip)
	{
		if(theClip == null)
		{
			return volume;
		}
		float envVolume = EnvironmentController.floatForKey("sound volume "+theClip.name);
		if(envVolume == 0)
		{
			envVolume = volume;
		}
		return envVolume;
	}
	
	public void playOnSourceWithVolume(AudioSourceController sourceController , float masterVolume)
	{
		
		sourceController.playClip(clip , volumeForClip(clip) * masterVolume , pitch , true , mixingGroup);
	}
}
