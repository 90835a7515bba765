/*
 * Pooled radial timer. Leaving the pool picks the overshoot curve and empties the fill. setScale
 * records the target scale, ScaleUp and ScaleDown animate between zero and that scale, and SetFill
 * drives the fill.
 */
using Ellavex;
using UnityEngine;
using UnityEngine.UI;

public class HoverTimer : MonoBehaviourThatPools
{
	public Image timerFill;

	private Vector3 scale;
	private AnimationCurve myCurve;

	#region implemented abstract members of MonoBehaviourThatPools

	public override void OnExitPool(MonoBehaviourObjectPool thePool)
	{
		// The curve is cached only here, so ScaleUp and ScaleDown depend on the object having left
		// its pool first.
		myCurve = AnimationHelper.Instance.overshoot;
		Reset ();
	}

	#endregion

	public void Reset () {
		timerFill.fillAmount = 0f;
	}

	public void setScale (Vector3 theScale) {
		transform.localScale = theScale;
		scale = theScale;
	}

	public void ScaleUp () {
		AnimationHelper.lerpMe(this, 0.4f, myCurve, delegate (float lerpValue) {
			transform.localScale = AnimationHelper.lerpNoClamp(Vector3.zero, scale, lerpValue );
		}, delegate {
			transform.localScale = scale;
		});
	}

	/// <summary>
	/// Runs the curve backwards, from full scale toward zero, over 0.35 seconds.
	/// </summary>
	public void ScaleDown () {
		AnimationHelper.lerpMe(this, 0.35f, myCurve, delegate (float lerpValue) {
			transform.localScale = AnimationHelper.lerpNoClamp(Vector3.zero, scale, 1f-lerpValue );
		}, delegate {
			transform.localScale = scale;
		});

	}

	public void SetFill(float fillAmount) {
		timerFill.fillAmount = fillAmount;
	}
}
