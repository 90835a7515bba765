using UnityEngine;
using System.Collections;

/// <summary>
/// Moves its panel in and out. Components on the panel and below it receive panelWillMoveIn,
/// panelDidMoveIn, panelWillMoveOut and panelDidMoveOut. The panel is inactive while out.
/// </summary>
public class PanelMover : MonoBehaviour
{
	enum State { moveOut, movingIn, moveIn, movingOut }

	public PanelTransitionType transition = PanelTransitionType.fromBottom;
	public float moveTime = 0.25f;
	public float distance = 2000f;
	public bool sticky;
	// Posted when the panel starts to move in or out, for observers outside the panel.
	public string willMoveInNotification;
	public string willMoveOutNotification;

	State state = State.moveOut;
	bool announced;
	bool cancelled;
	bool ready;
	float amount;
	Vector3 onPosition;
	CanvasGroup fader;

	public bool isShowing
	{
		get { return gameObject.activeSelf && (state == State.movingIn || state == State.moveIn); }
	}

	// Waiting for its delay or sliding in: off its place on the screen, its buttons take no presses yet.
	public bool isMovingIn
	{
		get { return state == State.movingIn; }
	}

	/// <summary>
	/// Records the on-screen position and puts the panel out, unless it is a sticky panel already up.
	/// </summary>
	public void bootstrap()
	{
		setup();
		if (sticky && gameObject.activeSelf)
		{
			state = State.moveIn;
			announced = true;
			amount = 1f;
			return;
		}
		hideNow();
	}

	void setup()
	{
		if (ready) { return; }
		ready = true;
		onPosition = transform.localPosition;
		fader = GetComponent<CanvasGroup>();
		if (transition == PanelTransitionType.fadeIn && fader == null)
		{
			fader = gameObject.AddComponent<CanvasGroup>();
		}
	}

	public void movePanelIn(float delay)
	{
		setup();
		if (isShowing) { return; }
		StopAllCoroutines();
		if (state == State.moveOut) { place(0f); }
		state = State.movingIn;
		announced = false;
		cancelled = false;
		gameObject.SetActive(true);
		StartCoroutine(moveIn(delay));
	}

	IEnumerator moveIn(float delay)
	{
		if (delay > 0) { yield return new WaitForSeconds(delay); }
		if (cancelled) { hideNow(); yield break; }
		announce(willMoveInNotification);
		BroadcastMessage("panelWillMoveIn", SendMessageOptions.DontRequireReceiver);
		announced = true;
		if (cancelled) { hideNow(); yield break; }
		yield return lerp(1f);
		if (cancelled) { hideNow(); yield break; }
		state = State.moveIn;
		BroadcastMessage("panelDidMoveIn", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Called by a receiver of panelWillMoveIn that decides the panel must not show.
	/// </summary>
	public void cancelMoveIn()
	{
		cancelled = true;
		if (announced && state != State.movingOut) { hideNow(); }
	}

	public void movePanelOut()
	{
		if (state == State.moveOut || state == State.movingOut) { return; }
		StopAllCoroutines();
		if (!announced || !gameObject.activeInHierarchy)
		{
			hideNow();
			return;
		}
		state = State.movingOut;
		announce(willMoveOutNotification);
		BroadcastMessage("panelWillMoveOut", SendMessageOptions.DontRequireReceiver);
		if (state == State.movingOut && gameObject.activeInHierarchy) { StartCoroutine(moveOut()); }
	}

	IEnumerator moveOut()
	{
		yield return lerp(0f);
		state = State.moveOut;
		BroadcastMessage("panelDidMoveOut", SendMessageOptions.DontRequireReceiver);
		if (state == State.moveOut) { gameObject.SetActive(false); }
	}

	void hideNow()
	{
		StopAllCoroutines();
		state = State.moveOut;
		announced = false;
		place(0f);
		gameObject.SetActive(false);
	}

	void announce(string note)
	{
		if (!string.IsNullOrEmpty(note)) { NotificationServer.instance.postNotification(note); }
	}

	IEnumerator lerp(float to)
	{
		float from = amount;
		float time = transition == PanelTransitionType.none ? 0f : moveTime * Mathf.Abs(to - from);
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			place(Mathf.Lerp(from, to, t / time));
			yield return null;
		}
		place(to);
	}

	Vector3 offset()
	{
		switch (transition)
		{
			case PanelTransitionType.fromTop: return new Vector3(0, distance, 0);
			case PanelTransitionType.fromBottom: return new Vector3(0, -distance, 0);
			case PanelTransitionType.fromLeft: return new Vector3(-distance, 0, 0);
			case PanelTransitionType.fromRight: return new Vector3(distance, 0, 0);
		}
		return Vector3.zero;
	}

	// 0 is out, 1 is on screen.
	void place(float a)
	{
		amount = a;
		float eased = a * a * (3f - 2f * a);
		transform.localPosition = onPosition + offset() * (1f - eased);
		if (fader != null && transition == PanelTransitionType.fadeIn) { fader.alpha = eased; }
	}
}
