/*
 * Copies selectionY into the nearest parent CarouselMoveOnSelect's selectedYPos at Start, and does
 * nothing when no such parent exists.
 */
using UnityEngine;

public class ChangeCarouselSelectPlacement: MonoBehaviour
{
	private void Start()
	{
		this.moveOnSelectScript = base.gameObject.GetComponentInParent<CarouselMoveOnSelect>();
		if (this.moveOnSelectScript != null)
		{
			this.moveOnSelectScript.selectedYPos = this.selectionY;
		}
	}

	public float selectionY = 0.15f;

	private CarouselMoveOnSelect moveOnSelectScript;
}
