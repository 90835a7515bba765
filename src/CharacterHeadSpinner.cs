/*
 * Spins its object around the up axis at speed degrees per second while secondary movement is on
 * and the game isn't paused. Turning movement off snaps it back to the starting yaw recorded in
 * Start and, outside item groups, to the local origin.
 */
using UnityEngine;

public class CharacterHeadSpinner : MonoBehaviour
{
	public float speed = -10f;
	private Vector3 axis = Vector3.up;
	private bool enableSecondaryMovement = true;
	public float yRot = 180.0f;

	public void Start()
	{
		// The inspector value of yRot is replaced by the object's actual starting yaw.
		yRot = this.transform.localEulerAngles.y;
	}

	public void resetHeadRotation()
	{
		this.resetHeadRotation(0f, yRot);
	}

	public void resetHeadRotation(float xRotation, float yRotation)
	{
		this.transform.localEulerAngles = new Vector3(xRotation, yRotation, 0f);
	}

	public void activateSecondaryMovement(bool isActive)
	{
		this.enableSecondaryMovement = isActive;
		if (!this.enableSecondaryMovement)
		{
			if (!CharacterSelectionController.usingItemGroups)
			{
				this.transform.localPosition = Vector3.zero;
			}
			this.transform.localEulerAngles = new Vector3(0f, yRot, 0f);
		}
	}

	private void Update()
	{
		if (!this.enableSecondaryMovement)
		{
			return;
		}
		if (GameController.instance.gameIsPaused)
		{
			return;
		}
		// With speed -10 at 60 fps, each frame turns it about -0.17 degrees.
		this.transform.Rotate(this.axis, this.speed * Time.deltaTime);
	}
}
