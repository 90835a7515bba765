/*
 * Moves the bouncing ball. At start it scales gravity and launch speed to the screen height. On
 * restart it returns the ball to its spawn point and launches it upward. Each paddle hit plays a
 * squish, offset and spin animation on the ball's image. Listeners are added when the panel moves
 * in and removed when it moves out. Pausing freezes the body and relays BallPauseGame, and
 * unpausing restores the saved velocity.
 */
using UnityEngine;
using System;

public class BouncingBallMover : MonoBehaviour {
	public float speed = 30f;

	/// <summary>
	/// The divisor for scaling to resolution: values are multiplied by Screen.height / 960.
	/// </summary>
	private float speedAdjustment = 960f;
	private Vector3 restartPos;
	private float orignalSpeed;

	public Rigidbody2D myRigidbody2D;

	public Transform imageParent;
	public Transform imageTransform;

	private Vector2 velocity;
	private float angularVelocity;

	public float squishDuration;
	public float maxSpin;

	public AnimationCurve squishCurve;
	public AnimationCurve rotationCurve;
	public AnimationCurve motionCurve;

	public SoundEventType bouncingBallSound;

	void Start () {
		if (myRigidbody2D == null) myRigidbody2D = GetComponent<Rigidbody2D>();

		//adjust speed and gravity to resolution
		float adjustedGravity = myRigidbody2D.gravityScale / speedAdjustment;
		// With gravityScale 1 on a screen 1920 pixels high, gravity becomes 1 / 960 × 1920 = 2.
		adjustedGravity *= Screen.height;
		myRigidbody2D.gravityScale = adjustedGravity;

		float adjustedSpeed = speed / speedAdjustment;
		adjustedSpeed *= Screen.height;
		// Restart copies this into the public speed field; for example, 30 at 1920 pixels becomes
		// 60.
		orignalSpeed = adjustedSpeed;

		// Captured once, so every restart returns the ball to the same spot.
		restartPos = transform.localPosition;
	}

	public void panelWillMoveIn()
	{
		NotificationServer.instance.addObserver(gameObject, "BallStopGame", stopGame);
		NotificationServer.instance.addObserver(gameObject, "BallRestartGame", restart);



		NotificationServer.instance.addObserver(gameObject, "PauseGameNotification", pause);
		NotificationServer.instance.addObserver(gameObject, "UnpauseGameNotification", unpause);
	}

	public void panelWillMoveOut()
	{
		NotificationServer.instance.removeObserver(gameObject, "BallStopGame");
		NotificationServer.instance.removeObserver(gameObject, "BallRestartGame");
		NotificationServer.instance.removeObserver(gameObject, "PauseGameNotification");
		NotificationServer.instance.removeObserver(gameObject, "UnpauseGameNotification");
	}

	void stopGame()
	{
		// After a failed objective the ball is left where it is instead of being reset.
		if(SingletonMono<ObjectiveController>.instance.playState == ObjectivePlayState.Failed) return;

		restart();
	}

	public void restart()
	{
		speed = orignalSpeed;

		transform.localPosition = restartPos;
		// The body is looked up here as well as in Start, for calls that reach restart before
		// Start has set it.
		if (myRigidbody2D == null) myRigidbody2D = GetComponent<Rigidbody2D>();

		myRigidbody2D.velocity = Vector2.up * speed;
		myRigidbody2D.angularVelocity = 0f;
		myRigidbody2D.rotation = 0;
		angularVelocity = 0f;
	}


	public void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.tag == "BallPaddle")
		{
			MDebug.LogBlue("BALL HIT PADDLE");

			SoundController.playSoundEvent(bouncingBallSound);
			NotificationServer.instance.postNotification("BallDidBounce");

			angularVelocity = 0;
			// The contact position is captured at impact. As motionCurve goes from 0 to 1, the
			// lerp moves the image's offset from that point back to zero.
			Vector2 hitPoint = myRigidbody2D.position;
			float targetVelocity = UnityEngine.Random.Range(-maxSpin, maxSpin);

			AnimationHelper.lerpMe(this, squishDuration, (t)=>
			{
				float scale = squishCurve.Evaluate(t);
				// The squish keeps the area constant: a height scale of 0.8 gives a width of 1.25.
				imageParent.localScale = new Vector3(1f/scale, scale, 1);

				float offsetMul = motionCurve.Evaluate(t);

				float offset = Mathf.Lerp(hitPoint.y - transform.position.y, 0, offsetMul);
				// The image is raised by half its scaled height plus the blended offset.
				imageParent.localPosition = new Vector3(0, imageParent.localScale.y * 0.5f + offset, 0);

				angularVelocity = targetVelocity * rotationCurve.Evaluate(t);
			}, null, AnimationHelper.Instance.linear);
		}

	}

	void Update()
	{
		// The spin is visual only: the image rotates by the animated value, while the rigidbody's
		// rotation is untouched.
		imageTransform.Rotate(0,0,angularVelocity * Time.deltaTime);
	}

	void pause()
	{
		MDebug.Log("ball pause");

		// Velocity is saved before it is zeroed so that unpause can restore it.
		velocity = myRigidbody2D.velocity;
		myRigidbody2D.isKinematic = true;
		myRigidbody2D.velocity = Vector2.zero;
		NotificationServer.instance.postNotification("BallPauseGame");
	}

	void unpause()
	{
		myRigidbody2D.isKinematic = false;
		myRigidbody2D.velocity = velocity;
		NotificationServer.instance.postNotification("BallUnpauseGame");
	}


	float hitFactor(Vector2 ballPos, Vector2 paddlePos, float paddleHeight) {
		return (ballPos.x - paddlePos.x) / paddleHeight;
	}
		
}
