/*
 * Pooled reticle that, on leaving the pool, resets its scale to one, plays a morph sound and
 * scales through scaleCurve over scaleTime seconds.
 */
using UnityEngine;
using Ellavex;
using System;

public class TargetRetical : MonoBehaviourThatPools
{
	public Transform scaleTransform;
	public AnimationCurve scaleCurve;
	public bool randomTweakage = false;

	public float scaleTime = 1f;

	static Action ann;

	public override void OnExitPool(MonoBehaviourObjectPool pool)
    {
        scaleTransform.localScale = Vector3.one;

        Scale(scaleTime);

        SoundController.playSoundEvent(SoundEventType.critterMorph);
    }

	void Scale(float thisTime)
	{
		// Each lerp step sets all three axes to the curve's value at linear progress, for example
		// 0.8 if the curve reads 0.8 at 0.5.
		AnimationHelper.lerpMe(this, thisTime, SingletonMonobehaviour<AnimationHelper>.Instance.linear, (lerpValue)=>{
			Vector3 modValue = scaleTransform.localScale;
			float value = scaleCurve.Evaluate(lerpValue);
			modValue = new Vector3(value, value, value);
			scaleTransform.localScale = modValue;

		}, ()=>{
		});
	}	
}
