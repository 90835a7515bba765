/*
 * Sends the hook out to an enemy over 0.25 s, plays the hit sound, then reels it back to its local
 * origin over 0.25 s, dragging the enemy's off-course position along. Finally it calls the
 * completion action. grabAndPull must run first, because snapOut and snapIn read the target it
 * stores.
 */
using UnityEngine;

public class TowHook : MonoBehaviour
{
	public GameObject hookObject;
	EnemyController target = null;
	System.Action finalAction;

	public SoundEventType hookHit;

	public void reset()
	{
		hookObject.transform.localPosition = Vector3.zero;
	}

	public void grabAndPull(EnemyController newTarget, System.Action completion)
	{
		target = newTarget;
		finalAction = completion;

		AnimationHelper.lerpMe(this, 0.25f, snapOut, pullIn);
	}

	public void snapOut(float lerpValue)
	{
		// Each step blends from the hook's current position, not from a fixed start point.
		hookObject.transform.position = Vector3.Lerp(hookObject.transform.position, target.transform.position, lerpValue);
	}

	public void snapIn(float lerpValue)
	{
		hookObject.transform.localPosition = Vector3.Lerp(hookObject.transform.localPosition, Vector3.zero, lerpValue);

		target.setOffcoursePosition(hookObject.transform.position);
	}

	public void pullIn()
	{
		SoundController.playSoundEvent(hookHit);

		AnimationHelper.lerpMe(this, 0.25f, snapIn, delegate()
			{
				// The final snap to the origin places the hook exactly home before the enemy gets
				// its last position.
				hookObject.transform.localPosition = Vector3.zero;

				target.setOffcoursePosition(hookObject.transform.position);

				if(finalAction != null)
				{
					finalAction.Invoke();
				}
			});
	}
}
