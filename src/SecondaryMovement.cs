using UnityEngine;

/// <summary>
/// Base of decorative motion (BBFloaty, BBSpinner, BBPulsate). It connects itself to the enemy
/// above it; while switched off or paused it rests, and switching off puts it back to rest.
/// </summary>
public class SecondaryMovement : MonoBehaviour
{
	protected bool enableSecondaryMovement = true;

	void Start ()
	{
		EnemyController enemy = GetComponentInParent<EnemyController> ();
		if (enemy != null) {
			enemy.connectSecondaryMovement (this);
		}
	}

	public void activateSecondaryMovement (bool isActive)
	{
		enableSecondaryMovement = isActive;
		if (!isActive) {
			resetMovement ();
		}
	}

	void Update ()
	{
		if (!enableSecondaryMovement || GameController.instance.gameIsPaused) {
			return;
		}
		updateMovement ();
	}

	protected virtual void updateMovement ()
	{
	}

	protected virtual void resetMovement ()
	{
	}
}
