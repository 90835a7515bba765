using UnityEngine;

/// <summary>
/// Waits dormant at the start of a spline until wakeUp, then flies along it and is culled at its
/// end.
/// </summary>
public class MovementSplineFollower : Movement
{
	public float moveCountdown;

	private SplinePath path;
	private float distance;
	private bool isAwake;

	public void attachToSpline (SplinePath thePath, float moveDelay)
	{
		setUpMover ();
		path = thePath;
		distance = 0f;
		moveCountdown = moveDelay;
		isAwake = false;
		myTransform.position = path.startOfCurve ();
		position = myTransform.position;
		if (myEnemy != null) {
			myEnemy.dormant (true);
		}
	}

	public void wakeUp ()
	{
		isAwake = true;
		if (myEnemy != null) {
			myEnemy.dormant (false);
		}
	}

	public override void updateWhileAlive ()
	{
		if (!isAwake) {
			return;
		}
		distance += speed * Time.deltaTime * GameController.instance.GetGamePlaySpeed ();
		Vector3 nextPoint = path.pointOnCurveAtDistance (distance);
		if (nextPoint != myTransform.position) {
			myTransform.LookAt (nextPoint);
		}
		myTransform.position = nextPoint;
		position = nextPoint;
		if (distance >= path.curveLength && myEnemy != null) {
			myEnemy.cull ();
		}
	}
}
