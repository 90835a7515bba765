/*
 * A trigger zone that scores the ball game. It listens for begin, stop, pause and unpause
 * notifications, and adds one point to the current ball score each second while the game runs. A
 * ball entering the trigger counts as a drop: it posts BallWasDropped, then stops the game if an
 * objective is active and restarts it otherwise. Stopping syncs the top score before zeroing the
 * current one.
 */
using UnityEngine;
using System.Collections;

public class BouncingBallCatcher : MonoBehaviour 
{
	bool keepUpdatingBall;
	bool scoreIsIncreasing;

	// Use this for initialization
	void Start () 
	{	
		NotificationServer.instance.addObserver(gameObject, "BallBeginGame", beginGame);
		NotificationServer.instance.addObserver(gameObject, "BallStopGame", stopGame);
		NotificationServer.instance.addObserver(gameObject, "BallPauseGame", pauseGame);
		NotificationServer.instance.addObserver(gameObject, "BallUnpauseGame", UnpauseGame);

		// EndBallGame unregisters every listener added above, including its own.
		NotificationServer.instance.addObserver(gameObject, "EndBallGame", removeObservers);

	}

	void removeObservers()
	{
		NotificationServer.instance.removeObserver(gameObject, "BallBeginGame");
		NotificationServer.instance.removeObserver(gameObject, "BallStopGame");
		NotificationServer.instance.removeObserver(gameObject, "BallPauseGame");
		NotificationServer.instance.removeObserver(gameObject, "BallUnpauseGame");
		NotificationServer.instance.removeObserver(gameObject, "EndBallGame");
	}

	/// <summary>
	/// The loop exits at the first check after scoreIsIncreasing goes false. Pausing stops
	/// the coroutine, and unpausing starts a new one while the game runs.
	/// </summary>
	IEnumerator increaseScore()
	{
		while(scoreIsIncreasing)
		{
			yield return new WaitForSeconds( 1f );
			EconomyController.incrementCurrentBallScore(1);	
		}
	}

	void beginGame()
	{
		scoreIsIncreasing = true;
		// keepUpdatingBall marks a running game, and pausing leaves it set so that unpausing knows
		// to resume scoring.
		keepUpdatingBall = true;
		StartCoroutine(increaseScore());
	}

	void pauseGame()
	{
		scoreIsIncreasing = false;
		StopAllCoroutines();
	}

	void UnpauseGame()
	{
		scoreIsIncreasing = true;
		if (keepUpdatingBall) StartCoroutine(increaseScore());
	}

	void stopGame()
	{
		scoreIsIncreasing = false;
		keepUpdatingBall = false;
		StopAllCoroutines();
		// Sync is called while the current score still holds the finished run's value, and the
		// score is zeroed only afterwards.
		EconomyController.syncTopBallScore();
		EconomyController.setCurrentBallScore(0);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// keepUpdatingBall ignores balls that arrive after the game has stopped, so a single fall
		// is not handled twice.
		if(col.tag == "BallBall" && keepUpdatingBall)
		{
			// ball was dropped
			NotificationServer.instance.postNotification("BallWasDropped");

			if(SingletonMono<ObjectiveController>.instance.currentObjective)
			{
				stopGame();
			}
			else
			{
				NotificationServer.instance.postNotification("BallRestartGame");
				// Stop followed by begin zeroes the score and starts a fresh scoring coroutine.
				stopGame();
				beginGame();
			}
		}
	}


}
