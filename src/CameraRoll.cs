/*
 * Each LateUpdate this turns the object toward the player while ignoring the player's sideways
 * offset, easing by resetSpeed. A restart notification makes the easing five times faster for half
 * a second.
 */
using UnityEngine;

public class CameraRoll : MonoBehaviour {

	[SerializeField]
	Transform playerTarget;
	Transform localTarget;

	Vector3 derivedTargetPos;
	float resetSpeed = 1f;

	void Start ()
	{
		localTarget = transform;

		NotificationServer.instance.addObserver( gameObject, "GameShouldRestartNotification", restartGameNotification );
	}

	void restartGameNotification(object note) {
		resetSpeed = 5f;
		AnimationHelper.playAfterDelay(this, 0.5f, () => {
			resetSpeed = 1f;
		});
	}

	void LateUpdate ()
	{
		derivedTargetPos = playerTarget.position;
		// Copying this object's own x gives the look direction no x component, so the object never
		// turns sideways toward the player.
		derivedTargetPos.x = localTarget.position.x;
		localTarget.rotation = Quaternion.Slerp(localTarget.rotation, 
			Quaternion.LookRotation(derivedTargetPos - localTarget.position), 
			Time.deltaTime * resetSpeed);
	}
	
}
