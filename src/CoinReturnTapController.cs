using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The prize machine's coin-return slot: a tap pushes the flap in and lets it spring back.
/// </summary>
public class CoinReturnTapController : MonoBehaviour, IPointerClickHandler
{
	public Transform movementTarget;
	public Vector3 pressVector;
	public float pressTime = .2f;
	public SoundEventType tapSound = SoundEventType.mysteryBoxClawClick;

	private Vector3 restPosition;
	private bool hasRestPosition;

	public void OnPointerClick(PointerEventData eventData)
	{
		reset();
		SoundController.playSoundEvent(tapSound);
		AnimationHelper.lerpMe(this, pressTime, (lerpValue) =>
		{
			movementTarget.localPosition = restPosition + pressVector * Mathf.Sin(lerpValue * Mathf.PI);
		}, () =>
		{
			movementTarget.localPosition = restPosition;
		});
	}

	/// <summary>
	/// Stops any bounce and puts the flap back at rest.
	/// </summary>
	public void reset()
	{
		StopAllCoroutines();
		if (!hasRestPosition)
		{
			restPosition = movementTarget.localPosition;
			hasRestPosition = true;
		}
		movementTarget.localPosition = restPosition;
	}
}
