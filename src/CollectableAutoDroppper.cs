/*
 * Posts "SpawnCollectableNotification" on a jittered timer. startDropping sets the base interval
 * and starts the dropGenerator coroutine, restart resumes it, and stopDropping halts it. Repeat
 * drops are posted only while no daily mission is active.
 */
using UnityEngine;
using System.Collections;

public class CollectableAutoDroppper : MonoBehaviour {
	public float dropDelay;
	public float delayRandomnessAmount = 0.15f;
	public bool autodropperIsActive;
	public bool useConfigIntervals = true;

	private float delayRandomness = 0.1f;

	public void startDropping(float delay, float randomness) {

		StopAllCoroutines();
		dropDelay = delay;

		// if it's false, we're forcing spawning at a set rate
		if (useConfigIntervals) {
			dropDelay = PowerupController.instance.spawnIntervalForCurrentTerrain();
		}
		// StopAllCoroutines has already run, so a non-positive interval leaves dropping stopped.
		if (dropDelay <= 0f) {
			return;
			}

		// Sets the jitter range. For example, 10s × 0.15 gives ±1.5s, so each wait falls between
		// 8.5s and 11.5s.
		delayRandomness = dropDelay * delayRandomnessAmount;
		StartCoroutine(dropGenerator());
	}

	public void restart() {
		if (autodropperIsActive == false) {
			return;
		}

		StartCoroutine(dropGenerator());
	}

	public void stopDropping() {
		StopAllCoroutines();
	}

	IEnumerator dropGenerator() {
		float delay = dropDelay + Random.Range(-delayRandomness, delayRandomness);
		autodropperIsActive = true;
		yield return new WaitForSeconds(delay);

		// The first drop is posted whether or not a daily mission is running.
		NotificationServer.instance.postNotification("SpawnCollectableNotification");

		while (true) {
			if (GameController.instance.gameIsPaused == true) {
				// While the game is paused, the loop polls every half second and does not count
				// down the next drop.
				yield return new WaitForSeconds(0.5f);
				continue;
			}
			delay = dropDelay + Random.Range(-delayRandomness, delayRandomness);
			yield return new WaitForSeconds(delay);
			if (SingletonMono<DailyMissionController>.instance.currentDailyMission == null) {
				NotificationServer.instance.postNotification("SpawnCollectableNotification");
			}
		}
	}
}
