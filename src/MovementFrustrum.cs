using UnityEngine;

/// <summary>
/// Flies to the point of the play field under viewportPosition and stays there, hovering if asked.
/// Guns follow the same rules as MovementZoneJumper.
/// </summary>
public class MovementFrustrum : Movement
{
	public Vector2 viewportPosition;
	public bool hoversAroundZone;
	public float hoverSpeed;
	public bool shootsWhileInZone = true;
	public bool shootsWhileMoving;

	private float bulletSpeed;
	private bool isInZone;
	private float hoverTime;

	public override void restart ()
	{
		base.restart ();
		isInZone = false;
		hoverTime = 0f;
	}

	public override void startEnemyGuns (float speed)
	{
		bulletSpeed = speed;
		if (shootsWhileMoving) {
			myEnemy.turnOnGuns (bulletSpeed);
		}
	}

	public override void updateWhileAlive ()
	{
		Ray ray = GameController.instance.mainCamera.ViewportPointToRay (viewportPosition);
		Plane playField = new Plane (Vector3.up, new Vector3 (0f, GameController.playFieldHeight, 0f));
		float distance;
		if (!playField.Raycast (ray, out distance)) {
			return;
		}
		Vector3 target = ray.GetPoint (distance);
		if (isInZone && hoversAroundZone) {
			// Circles the zone point, one unit out, at hoverSpeed radians per second.
			hoverTime += Time.deltaTime * hoverSpeed;
			target += new Vector3 (Mathf.Cos (hoverTime), 0f, Mathf.Sin (hoverTime));
		}
		myTransform.position = Vector3.MoveTowards (myTransform.position, target, speed * Time.deltaTime * GameController.instance.GetGamePlaySpeed ());
		position = myTransform.position;

		if (!isInZone && Vector3.Distance (position, target) < 1f) {
			isInZone = true;
			SendMessage ("enteredMovementZone", SendMessageOptions.DontRequireReceiver);
			if (shootsWhileInZone) {
				myEnemy.turnOnGuns (bulletSpeed);
			}
		}
	}
}
