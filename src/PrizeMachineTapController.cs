/*
 * Turns pointer events on a prize machine into either an action or a press-and-spring animation,
 * depending on shakeOnTap. While shakeOnTap is false, a click runs tapAction if one is set. While
 * it is true, clicks are ignored, and pointer down and up push movementTarget toward bounceVector
 * and spring it back along bounceShape.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Ellavex;

public class PrizeMachineTapController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public float bounceTime = .7f;

    public AnimationCurve bounceShape;

    public Transform movementTarget;
    public Vector3 bounceVector;

    private Vector3 startBounce = Vector3.zero;

    public float pressDownTime = .1f;
    public float springUpTime = .1f;

    public bool shakeOnTap = false;

    public Action tapAction;

    public void OnPointerClick(PointerEventData eventData)
    {
        MDebug.Log("Tappy! action? " + !(tapAction == null), this);
        if (shakeOnTap)
        {
            return;
        }
        if (tapAction != null)
        {
            tapAction();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (shakeOnTap)
        {
            pressDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (shakeOnTap)
        {
            springUp();
        }
    }

    public void pressDown()
    {
        // StopAllCoroutines cancels any press or spring still running on this component; the press
        // always starts from startBounce, which stays zero.
        StopAllCoroutines();
        AnimationHelper.lerpMe(this, pressDownTime, (lerpValue) =>
        {
            movementTarget.localPosition = Vector3.Lerp(startBounce, bounceVector, lerpValue);
        }, () =>
        {
        });
    }

    public void springUp()
    {
        StopAllCoroutines();
        AnimationHelper.lerpMe(this, springUpTime, bounceShape, (lerpValue) =>
        {
            movementTarget.localPosition = Vector3.Lerp(bounceVector, startBounce, lerpValue);
        }, () =>
        {
        });
    }

    /// <summary>
    /// Plays a full press and release without pointer input; springUp is scheduled 0.01 seconds
    /// after pressDownTime, e.g. at 0.11 seconds with the default 0.1.
    /// </summary>
    public void bounce()
    {
        pressDown();

        AnimationHelper.playAfterDelay(this, pressDownTime + 0.01f, () =>
		{
			springUp();
		});
    }
}
