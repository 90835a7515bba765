// Stands in for UnityEngine's legacy Animation, AnimationClip and AnimationState (inert: nothing moves; a played clip reports playing until its length has passed).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		[field: SerializeField] public float length { get; private set; }
		[field: SerializeField] public WrapMode wrapMode { get; set; }

		// The clip lasts as long as its longest curve.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (curve != null && curve.length > 0) length = Math.Max(length, curve.keys[curve.length - 1].time);
		}
	}

	[Serializable]
	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		[NoClone] internal bool playing;
		[NoClone] internal float started;

		// A clip with no length counts as 1 s.
		public float length => clip != null && clip.length > 0f ? clip.length : 1f;
		public bool isPlaying => playing && (clip == null || clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong || (Time.time - started) * Math.Abs(speed) < length);
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		[field: SerializeField] public AnimationClip clip { get; set; }
		[SerializeField] List<AnimationState> states = new List<AnimationState>();

		public bool isPlaying => states.Exists(s => s.isPlaying);

		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
		}

		public void RemoveClip(AnimationClip clip) => states.RemoveAll(s => s.clip == clip);

		public AnimationClip GetClip(string name) => states.Find(s => s.name == name)?.clip;

		public bool Play()
		{
			if (clip == null) return false;
			if (!states.Exists(s => s.clip == clip)) AddClip(clip, clip.name);
			return Play(states.Find(s => s.clip == clip).name);
		}

		// Playing one state stops the others, as PlayMode.StopSameLayer does; a state already playing is not rewound.
		public bool Play(string animation)
		{
			AnimationState state = states.Find(s => s.name == animation);
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			if (!state.isPlaying) state.started = Time.time;
			foreach (AnimationState s in states) s.playing = s == state;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states) s.playing = false;
		}

		public void Rewind()
		{
			foreach (AnimationState s in states) s.started = Time.time;
		}

		public void Sample() { }
	}
}
