/*
 * Eases the shared static currentTimeFactor from 1 down to timeFactor over transitionTime when the
 * wingman starts, and back to 1 when it ends, e.g. 0.7 at the default.
 */
using UnityEngine;
using Ellavex;

public class TimeCat : MonoBehaviour
{

    public float transitionTime = 2;

    public float timeFactor = 0.7f;

    public static float currentTimeFactor = 1f;

    public void startWingman()
    {
        StopAllCoroutines();
        AnimationHelper.lerpMe(this, transitionTime, (lerpValue) =>
        {
            currentTimeFactor = Mathf.Lerp(1, timeFactor, lerpValue);

        });
    }

    public void endWingman()
    {
        StopAllCoroutines();
        AnimationHelper.lerpMe(GameController.instance, transitionTime, (lerpValue) =>
        {
            currentTimeFactor = Mathf.Lerp(timeFactor, 1, lerpValue);

        });
    }
}
