/*
 * Runs an autoplayer as an attract mode when ConfigurationController.PaxMode is on. bootstrap
 * waits two seconds and deactivates the object outside that mode. Otherwise it marks bootstrapped
 * and registers Stop on the fitout and game-load notifications. Update then starts the autoplayer
 * once nextStartTime passes, and Stop pushes that time back and halts it.
 */
using UnityEngine;

public class AttractMode : SingletonMono<AttractMode> {

	public GameAutoplayer autoPlayer;
	public float fitoutScreenWaitTime = 5f;
	public float noInputWaitTime = 10f;

	static float nextStartTime;
	static bool bootstrapped;

	public static bool started { get; private set; }


	public GUIStyle debugStyle;

	public Rect debugRect;

	void bootstrap() {

		AnimationHelper.playAfterDelay( GameController.instance, 2f, () => {
			MDebug.Log("pax mode in env? " + EnvironmentController.boolForKey("ispaxdemo"));
			if( !ConfigurationController.PaxMode ) {
				gameObject.SetActive( false );
				return;
			}

			bootstrapped = true;

			NotificationServer.instance.addObserver(gameObject, "ShowFitoutDidCompleteNotification", () => {
				Stop( fitoutScreenWaitTime );
			});
			NotificationServer.instance.addObserver(gameObject, "GameShouldLoadNotification", () => {
				Stop( fitoutScreenWaitTime );
			});
		});
	}

	public static void Stop() {

		if( !ConfigurationController.PaxMode ) return;
		if( !bootstrapped ) return;

		// Stop and start again in 10 seconds, by default
		Stop( instance.noInputWaitTime );
	}

	public static void Stop( float time ) {

		if( !ConfigurationController.PaxMode ) return;
		if( !bootstrapped ) return;

		// Max keeps any longer wait already set: with nextStartTime 20 at time 12, Stop(5) leaves
		// it at 20.
		nextStartTime = Mathf.Max( nextStartTime, Time.time + time );
		started = false;
		SingletonMono<AttractMode>.instance.StopAllCoroutines();

		if(SingletonMono<AttractMode>.instance.autoPlayer.gameObject.activeSelf) {
			SingletonMono<AttractMode>.instance.autoPlayer.stopAutoplayerForAttractMode();
		}
	}

	void Update() {
		if( !ConfigurationController.PaxMode ) return;

		// Before bootstrap the start time keeps moving, so the wait is counted from bootstrap.
		if( !bootstrapped ) {
			// Set the next start time to allow the fitout screen to be played through before starting autoplay
			nextStartTime = Time.time + fitoutScreenWaitTime;
		}

		if( bootstrapped && Time.time > nextStartTime && !started ) {
			// Set before the delayed start so later frames do not schedule it again.
			started = true;
			// Start the autoplayer with a delay
			AnimationHelper.playAfterDelay( this, 0.5f, autoPlayer.startAutoplayerForAttractMode );
		}
	}
}
