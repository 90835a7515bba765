/*
 * Decides whether the ball panel shows and drives the ball game by posting the notifications that
 * the catcher, mover and paddle listen for. When the panel moves in, it subscribes to player death
 * and continue. An objective scored by Bounces forces ball play on, any other objective forces it
 * off, and with no objective the economy's ball mode decides.
 */
using UnityEngine;

public class BouncingBallController : MonoBehaviour 
{
	public const string BALL_BOUNCED_NOTIFICATION = "BallDidBounce";
	public const string BALL_DROPPED_NOTIFICATION = "BallWasDropped";

	public GameObject[] ballIngredients;

	public Objective powerCrystalObjective;
	public UnityEngine.UI.Image defaultImage;
	public UnityEngine.UI.Image powerCrystalImage;

	public void panelWillMoveIn()
	{
		NotificationServer.instance.addObserver(gameObject, "PlayerDidDieNotification", stopGame);
		NotificationServer.instance.addObserver(gameObject, "PlayerShouldContinueNotification", startGame);

		bool ballActive = EconomyController.ballModeActive();
		Objective activeObjective = SingletonMono<ObjectiveController>.instance.currentObjective;

		if(activeObjective && activeObjective.scoringType == Objective.ScoringType.Bounces)
		{
			ballActive = true;
		}
		else if(activeObjective != null)
		{
			ballActive = false;
		}

		if(!ballActive)
		{
			// Without ball play, the panel's move-in is cancelled and no game starts.
			var mover = GetComponent<PanelMover>();
			mover.cancelMoveIn();
		}
		else
		{
			if(powerCrystalImage)
			{
				// The power-crystal image replaces the default one only while that objective is
				// current. This step is skipped when no crystal image is assigned.
				defaultImage.enabled = activeObjective != powerCrystalObjective;
				powerCrystalImage.enabled = activeObjective == powerCrystalObjective;
			}

			// The game starts on the next frame rather than immediately.
			AnimationHelper.playOnNextFrame(this, startGame);
		}
	}

	public void panelWillMoveOut()
	{
		NotificationServer.instance.removeObserver(gameObject, "PlayerDidDieNotification");
		NotificationServer.instance.removeObserver(gameObject, "PlayerShouldContinueNotification");
		stopGame();
		EconomyController.syncTopBallScore();
	}

	void startGame()
	{
		// Restart is posted before begin, so listeners reset the ball and paddle before scoring
		// starts.
		restart();
		NotificationServer.instance.postNotification("BallBeginGame");
	}

	void stopGame()
	{
		NotificationServer.instance.postNotification("BallStopGame");	
	}

	void restart()
	{
		NotificationServer.instance.postNotification("BallRestartGame");	
	}
}
