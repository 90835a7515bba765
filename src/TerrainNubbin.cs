/*
 * Tweens a nubbin's uniform scale to smallSize or bigSize over 0.05 s and toggles its floaty's
 * secondary movement to match. In the editor it keeps the object's name in step with
 * characterPackID.
 */
using UnityEngine;

public class TerrainNubbin : MonoBehaviour
{
	public string characterPackID;
	public BBFloaty floaty;
	public float smallSize = 0.35f;
	public float bigSize = 0.65f;

	void OnDrawGizmos()
	{
		if(!Application.isPlaying)
		{
			string newName = "TerrainNub_" + characterPackID;

			// The name is written only when it differs.
			if(gameObject.name != newName)
			{
				gameObject.name = newName;
			}
		}
	}

	public void squish()
	{
		StopAllCoroutines();

		// The tween starts from the current scale, so an interrupted squish or pop continues from
		// where it stopped.
		Vector3 startVec = transform.localScale;
		Vector3 endVec = Vector3.one * smallSize;

		AnimationHelper.lerpMe(this, 0.05f, delegate(float lerpValue) 	{	transform.localScale = Vector3.Lerp(startVec, endVec, lerpValue);});

		// Squish turns secondary movement off at once, while pop turns it back on only in its
		// completion callback, after scaling up.
		floaty.activateSecondaryMovement(false);
	}

	public void pop()
	{
		StopAllCoroutines();

		Vector3 startVec = transform.localScale;
		Vector3 endVec = Vector3.one * bigSize;

		AnimationHelper.lerpMe(this, 0.05f, 
							   delegate(float lerpValue) 
							   {	
									transform.localScale = Vector3.Lerp(startVec, endVec, lerpValue);
							   },
							   delegate()
							   {
								floaty.activateSecondaryMovement(true);
							   });
	}
}
