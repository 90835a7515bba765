using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Timed callbacks and lerps run as coroutines on the MonoBehaviour given (so its
/// StopAllCoroutines cancels them), or on the shared helper when that is null.
/// </summary>
public class AnimationHelper : Ellavex.SingletonMonobehaviour<AnimationHelper>
{
	public AnimationCurve easeIn = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 2f));
	public AnimationCurve easeOut = new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(1f, 1f, 0f, 0f));
	public AnimationCurve easeInEaseOut = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));
	public AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public AnimationCurve overshoot = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.7f, 1.1f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));

	private static MonoBehaviour host(MonoBehaviour owner)
	{
		return owner != null ? owner : Instance;
	}

	public static Coroutine playOnNextFrame(MonoBehaviour owner, Action action)
	{
		return host(owner).StartCoroutine(afterFrames(1, action));
	}

	public static Coroutine playAfterFrames(MonoBehaviour owner, int frames, Action action)
	{
		return host(owner).StartCoroutine(afterFrames(frames, action));
	}

	public static Coroutine playAfterDelay(MonoBehaviour owner, float delay, Action action)
	{
		return host(owner).StartCoroutine(afterDelay(delay, action));
	}

	/// <summary>
	/// Shows and plays the system, then hides it once its duration and the extra delay have passed.
	/// </summary>
	public static void playThenDeactivate(ParticleSystem system, float extraDelay = 0f)
	{
		system.gameObject.SetActive(true);
		system.Play();
		playAfterDelay(Instance, system.main.duration + extraDelay, () => {
			if (system != null) system.gameObject.SetActive(false);
		});
	}

	public static Vector3 lerpNoClamp(Vector3 from, Vector3 to, float t)
	{
		return from + (to - from) * t;
	}

	public static Coroutine lerpMe(MonoBehaviour owner, float duration, Action<float> update)
	{
		return lerpMe(owner, duration, update, null, null);
	}

	public static Coroutine lerpMe(MonoBehaviour owner, float duration, Action<float> update, Action completion)
	{
		return lerpMe(owner, duration, update, completion, null);
	}

	public static Coroutine lerpMe(MonoBehaviour owner, float duration, AnimationCurve curve, Action<float> update, Action completion)
	{
		return lerpMe(owner, duration, update, completion, curve);
	}

	/// <summary>
	/// Calls update each frame with the elapsed fraction (through the curve when one is given),
	/// always ending with the value for 1, then calls completion.
	/// </summary>
	public static Coroutine lerpMe(MonoBehaviour owner, float duration, Action<float> update, Action completion, AnimationCurve curve)
	{
		return host(owner).StartCoroutine(lerp(duration, update, completion, curve));
	}

	private static IEnumerator afterFrames(int frames, Action action)
	{
		for (int i = 0; i < frames; i++) yield return null;
		if (action != null) action();
	}

	private static IEnumerator afterDelay(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		if (action != null) action();
	}

	private static IEnumerator lerp(float duration, Action<float> update, Action completion, AnimationCurve curve)
	{
		for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime) {
			float t = elapsed / duration;
			update(curve != null ? curve.Evaluate(t) : t);
			yield return null;
		}
		update(curve != null ? curve.Evaluate(1f) : 1f);
		if (completion != null) completion();
	}
}
