using UnityEngine;

/// <summary>
/// Scene singleton holding the forward firing target, kept at the top centre of the screen on the
/// play field.
/// </summary>
public class FiringTargetController : MonoBehaviour
{
	private static FiringTargetController sharedInstance;

	public Transform forwardTarget;

	public static FiringTargetController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType<FiringTargetController> ();
				if (sharedInstance == null) {
					MDebug.LogError ("Could not locate a FiringTargetController object. You have to have exactly one FiringTargetController in the scene.");
					return null;
				}
			}
			return sharedInstance;
		}
	}

	void Awake ()
	{
		if (forwardTarget == null) {
			forwardTarget = transform;
		}
	}

	void LateUpdate ()
	{
		Ray ray = GameController.instance.mainCamera.ViewportPointToRay (new Vector3 (0.5f, 1f, 0f));
		float distance;
		if (new Plane (Vector3.up, new Vector3 (0f, GameController.playFieldHeight, 0f)).Raycast (ray, out distance)) {
			forwardTarget.position = ray.GetPoint (distance);
		}
	}
}
