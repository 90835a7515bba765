/*
 * Shakes the main camera around a stored rest position in response to notifications, and moves
 * this object forward or back for pro mode, respecting a saved shake preference. bootstrap must
 * run first: it captures the rest position and the offset direction that the shake coroutines and
 * proModeDidChange read, then subscribes the handlers. bootstrapDidComplete announces the camera
 * position and loads the preference. The shared isShaking flag makes the notification handlers
 * drop new shake requests while any shake, small or large, is still running.
 */
using UnityEngine;
using System.Collections;

public class CameraAnimator : MonoBehaviour {

	bool isShaking;

	[SerializeField]
	float camShakeDuration = 1f;

	[SerializeField]
	float camShakeDistance = 1f;

	[SerializeField]
	float camSmallShakeDuration = 1f;

	[SerializeField]
	float camSmallShakeDistance = 1f;

	Vector3 startingPosition;
	Vector3 cacheStartingPosition;
	Vector3 offsetVector;
	public bool canShake = true;
	public float proModeDistance = -5f;

	public void bootstrap() {
		offsetVector = transform.forward;
		cacheStartingPosition = transform.localPosition;
		startingPosition = transform.localPosition;

		NotificationServer.instance.addObserver( gameObject, "cameraKickBackNotification", KickBackNotification );
		NotificationServer.instance.addObserver( gameObject, "cameraShakeNotification", ShakeNotification );
		NotificationServer.instance.addObserver( gameObject, "cameraSmallShakeNotification", SmallShakeNotification );
		NotificationServer.instance.addObserver( gameObject, "CameraShakePreferencesDidChangeNotification", preferencesChanged);
		NotificationServer.instance.addObserver( gameObject, "ProModePreferencesDidChangeNotification", proModeDidChange );
	}

	public void bootstrapDidComplete() {
		NotificationServer.instance.postNotification( "CameraPositionWasChanged" );
		preferencesChanged();
	}

	/// <summary>
	/// Always offsets from the cached original position rather than the current one, so toggling
	/// pro mode never accumulates; with the default -5 the object moves 5 units against its initial
	/// forward direction. startingPosition is refreshed so later shakes settle at the new spot.
	/// </summary>
	void proModeDidChange() {
		if(EconomyController.proModeActive() == true) {
			transform.localPosition = cacheStartingPosition + (offsetVector * proModeDistance);
		} else {
			transform.localPosition = cacheStartingPosition;
		}

		startingPosition = transform.localPosition;

		NotificationServer.instance.postNotification( "CameraPositionWasChanged" );
	}

	void preferencesChanged() {
		// A missing key reads as 1, so shaking stays on until a different value is saved.
		if(PlayerPrefs.GetInt("CameraShakeEnabled", 1) == 1) {
			canShake = true;
		} else {
			canShake = false;
		}
	}

	void SmallShakeNotification(object note) {

		if( !canShake )
			return;

		if( isShaking )
			return;

		StartCoroutine( ShakeCameraSmall() );
	}

	void ShakeNotification(object note) {

		if( !canShake )
			return;

		if( isShaking )
			return;

		StartCoroutine( ShakeCamera() );
	}

	/// <summary>
	/// For camSmallShakeDuration seconds it puts Camera.main at a random point on a sphere of
	/// radius camSmallShakeDistance around startingPosition each frame, snaps it back, and clears
	/// isShaking one frame later.
	/// </summary>
	public IEnumerator ShakeCameraSmall() {
		isShaking = true;
		Transform camTrans = Camera.main.transform;
		float timer = 0;
		float duration = camSmallShakeDuration;
		while( timer < duration ) {
			timer += Time.deltaTime;
			camTrans.localPosition = startingPosition + (Random.onUnitSphere * camSmallShakeDistance);
			yield return new WaitForEndOfFrame();
		}

		camTrans.localPosition = startingPosition;

		yield return null;

		isShaking = false;
	}

	/// <summary>
	/// Same loop as ShakeCameraSmall, using the larger shake duration and distance.
	/// </summary>
	public IEnumerator ShakeCamera() {
		isShaking = true;
		Transform camTrans = Camera.main.transform;
		float timer = 0;
		float duration = camShakeDuration;
		while( timer < duration ) {
			timer += Time.deltaTime;
			camTrans.localPosition = startingPosition + (Random.onUnitSphere * camShakeDistance);
			yield return new WaitForEndOfFrame();
		}

		camTrans.localPosition = startingPosition;

		yield return null;

		isShaking = false;
	}

	void KickBackNotification(object note) {
		
		MDebug.Log("Kick back");
	}
}
