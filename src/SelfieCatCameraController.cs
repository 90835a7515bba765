/*
 * While a special is active, this periodically renders a camera found under the player's head
 * mount into a square render texture and shows it in a polaroid banner panel. specialShouldStart
 * restarts the timing coroutine. specialShouldEnd stops it and releases the texture, which
 * takeSelfie creates lazily and binds to the camera.
 */
using UnityEngine;
using System.Collections;
using System;

public class SelfieCatCameraController : MonoBehaviour {

	public int renderTextureWidth = 256;
	public int renderTextureHeight = 256;
	public float initialSelfieDelay = 5.0f;
	public float selfieInterval = 5.0f;
	public float selfieIntervalRandomness = 3.0f;
	public Camera selfieCam = null;
	public RenderTexture selfieTexture = null;
	public bool spinCharacter;

	public void specialShouldStart() {
		StopAllCoroutines();
		StartCoroutine(selfieMachine());
	}

	/// <summary>
	/// Waits initialSelfieDelay, then loops forever. In game mode it takes a selfie and waits
	/// selfieInterval plus or minus selfieIntervalRandomness, which is 2 to 8 seconds with the
	/// defaults. Outside game mode it checks again after initialSelfieDelay.
	/// </summary>
	public IEnumerator selfieMachine() {
		yield return new WaitForSeconds(initialSelfieDelay);
		while (true) {
			if (GameController.instance.isInGameMode()) {
				takeSelfie();
				float delay = selfieInterval + UnityEngine.Random.Range(-selfieIntervalRandomness, selfieIntervalRandomness);
				yield return new WaitForSeconds(delay);
			} else {
				yield return new WaitForSeconds(initialSelfieDelay);
			}
		}
	}

	public void specialShouldEnd() {
		StopAllCoroutines();
		// The texture was created here, so it is destroyed here; the next selfie recreates it.
		Destroy(selfieTexture);
		selfieTexture = null;
	}

	public void takeSelfie() {
		Transform cam = GameController.instance.player.headMount;
		// With spinCharacter set, the head mount's parent is turned 180 degrees around Y for the
		// render and restored right after Render, so only the selfie sees the turned pose.
		Vector3 oldRot = cam.parent.localEulerAngles;
		if (spinCharacter) {
			cam.parent.localEulerAngles = oldRot + Vector3.up*180;
		}
		if (selfieCam == null) {
			// Inactive children are included because the camera is switched on here once it is
			// found. The first camera found is cached in selfieCam.
			Camera[] cams = cam.GetComponentsInChildren<Camera>(true);
			if (cams.Length == 0) {
				MDebug.LogRed("CANNOT FIND CAMERA FOR SELFIES!!");
				return;
			}
			selfieCam = cams[0];
			selfieCam.gameObject.SetActive(true);
		}
		if (selfieTexture == null) {
			selfieTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, 16, RenderTextureFormat.ARGB32);
			selfieCam.targetTexture = selfieTexture;
			selfieCam.aspect = 1.0f;
		}
		
		selfieCam.Render();

		GameController.instance.menuController.showPanelWithName("CameraFlashPanel");
        GameController.instance.menuController.showPanelWithName("MiniPolaroidBanner");

		cam.parent.localEulerAngles = oldRot;
		// The banner panel was only just shown, so its MiniPolaroidBanner is looked up on the next
		// frame. The panel is then hidden again after a delay of 3.
		AnimationHelper.playOnNextFrame(this, () => {
			MiniPolaroidBanner polaroid = UnityEngine.Object.FindObjectOfType<MiniPolaroidBanner>();
			if (polaroid != null) {
				polaroid.showPolaroid(selfieTexture);
			}
		});

		AnimationHelper.playAfterDelay(this, 3, () => {
            GameController.instance.menuController.hidePanelWithName("MiniPolaroidBanner");
		});
	}
}
