/*
 * Animates the logo and backdrop with smoothstepped coroutines, each tagged with a generation
 * counter. Starting a new move or jump bumps moveCount, and any older move sees the mismatch and
 * stops, so only the latest request drives the logo. Fades do the same with fadeCount,
 * independently of moves.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Moves the title logo between its anchors (off-screen start, screen centre, top of the screen)
/// and fades the backdrop behind it.
/// </summary>
public class LogoMover : MonoBehaviour
{
	public Transform logo;
	public Transform offscreenStart;
	public Transform screenCenter;
	public Transform topScreen;
	public CanvasGroup backdrop;
	public float moveTime = 0.5f;
	public float fadeTime = 0.5f;

	int moveCount;
	int fadeCount;

	Transform theLogo { get { return logo != null ? logo : transform; } }

	public void goToOffscreenStart() { jumpTo(offscreenStart); }
	public void goToScreenCenter() { jumpTo(screenCenter); }
	public void jumpToTop() { jumpTo(topScreen); }

	public void moveIn() { moveTo(screenCenter); }
	public void moveOut() { moveTo(offscreenStart); }
	public void moveToTopScreen() { moveTo(topScreen); }

	public void moveInAtTop()
	{
		jumpTo(offscreenStart);
		moveTo(topScreen);
	}

	public void showBackdrop() { fadeTo(1f, 0f); }
	public void hideBackdrop() { fadeTo(0f, 0f); }
	public void fadeInBackdrop() { fadeTo(1f, fadeTime); }
	public void fadeOutBackdrop() { fadeTo(0f, fadeTime); }

	void jumpTo(Transform anchor)
	{
		// Bumped here too, so a jump cancels any move still running.
		moveCount++;
		theLogo.position = anchor.position;
	}

	void moveTo(Transform anchor)
	{
		int count = ++moveCount;
		Vector3 from = theLogo.position;
		// The anchor's position is read each frame, while the start is fixed when the move begins.
		run(moveTime, () => count == moveCount, t => theLogo.position = Vector3.Lerp(from, anchor.position, t));
	}

	void fadeTo(float alpha, float time)
	{
		if (backdrop == null) { return; }
		int count = ++fadeCount;
		float from = backdrop.alpha;
		run(time, () => count == fadeCount, t => backdrop.alpha = Mathf.Lerp(from, alpha, t));
	}

	void run(float time, Func<bool> current, Action<float> step)
	{
		// A zero time, or an inactive object where a coroutine cannot start, applies the end value
		// at once.
		if (time <= 0 || !gameObject.activeInHierarchy)
		{
			step(1f);
			return;
		}
		StartCoroutine(animate(time, current, step));
	}

	IEnumerator animate(float time, Func<bool> current, Action<float> step)
	{
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			if (!current()) { yield break; }
			float a = t / time;
			// Smoothstep easing: a = 0.25 gives 0.156 and a = 0.5 gives 0.5.
			step(a * a * (3f - 2f * a));
			yield return null;
		}
		if (current()) { step(1f); }
	}
}
