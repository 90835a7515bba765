// Stands in for UnityEngine's AudioSource, AudioClip, AudioListener and UnityEngine.Audio.AudioMixerGroup (inert: nothing is heard; a played clip reports playing until its length has passed).
using System;

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		[SerializeField] int samples, frequency;

		public float length => frequency > 0 ? samples / (float)frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		[field: SerializeField] public AudioClip clip { get; set; }
		[field: SerializeField] public float volume { get; set; } = 1f;
		[field: SerializeField] public float pitch { get; set; } = 1f;
		[field: SerializeField] public bool loop { get; set; }
		[field: SerializeField] public int priority { get; set; } = 128;
		[field: SerializeField] public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		[NoClone] bool playing;
		[NoClone] float started;

		// Playing lasts the clip's length at this pitch, or forever when looping; with no clip nothing plays.
		public bool isPlaying => playing && clip != null && (loop || (Time.unscaledTime - started) * Math.Abs(pitch) < clip.length);

		public void Play()
		{
			playing = true;
			started = Time.unscaledTime;
		}

		public void Stop() => playing = false;
	}
}
