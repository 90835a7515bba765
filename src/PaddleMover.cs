/*
 * Keeps the ball-game paddle under the player. Every physics step it converts the player's world
 * position to screen coordinates and places the paddle body there. Ball begin, stop and restart
 * notifications are handled only while the panel is in. Beginning also subscribes to death,
 * restart and continue. The collider is switched on for play and off on death or stop.
 */
using UnityEngine;
using Ellavex;



public class PaddleMover : MonoBehaviour {

	public Rigidbody2D moverRigidBody;
	public Collider2D myCollider;

	private PlayerController player;
	private Camera main;

	public void panelWillMoveIn()
	{
		NotificationServer.instance.addObserver(gameObject, "BallBeginGame", beginGame);
		NotificationServer.instance.addObserver(gameObject, "BallStopGame", stopGame);

		NotificationServer.instance.addObserver(gameObject, "BallRestartGame", restart);
	}

	public void panelWillMoveOut()
	{
		NotificationServer.instance.removeObserver(gameObject, "BallBeginGame");
		NotificationServer.instance.removeObserver(gameObject, "BallRestartGame");
		NotificationServer.instance.removeObserver(gameObject, "BallStopGame");

	}

	public void beginGame()	
	{
		// References are filled lazily, so beginGame can be called many times.
		if(player == null) player = GameController.instance.player;
		if(main == null) main = GameController.instance.mainCamera;

		if (moverRigidBody == null) moverRigidBody = GetComponent<Rigidbody2D>();
		if (myCollider == null) myCollider = GetComponent<Collider2D>();

		NotificationServer.instance.addObserver(gameObject, "PlayerDidDieNotification", playerHasDied);
		NotificationServer.instance.addObserver(gameObject, "GameShouldRestartNotification", restart);
		NotificationServer.instance.addObserver(gameObject, "PlayerShouldContinueNotification", restart);

		myCollider.enabled = true;
	}

	public void stopGame()	
	{
		NotificationServer.instance.removeObserver(gameObject, "PlayerDidDieNotification");
		NotificationServer.instance.removeObserver(gameObject, "GameShouldRestartNotification");
		NotificationServer.instance.removeObserver(gameObject, "PlayerShouldContinueNotification");

		// Stopping reuses the death handler to turn off the collider.
		playerHasDied();
	}

	public void restart()
	{
		myCollider.enabled = true;
	}

	public void playerHasDied()
	{
		myCollider.enabled = false;
	}

	public void FixedUpdate()
	{
		if(main!=null)
		{
			Vector3 screenPointInBallValley = main.WorldToScreenPoint(player.transform.position);
			screenPointInBallValley.z = 0;
			// The screen point, in pixels, is written straight into the body position with z
			// dropped.
			moverRigidBody.position = (Vector2)screenPointInBallValley;
		}
		else
		{
			// Until the camera is known, each physics step calls beginGame, which adds the
			// observers again.
			beginGame();
		}
	}
}
