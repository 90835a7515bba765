/*
 * prepareShot places the camera at cameraOffset from the player's head mount and aims it there;
 * takePhoto, run afterwards as a coroutine, waits for the frame to finish, renders once, switches
 * the camera off and hands the texture to the polaroid.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Frames the dying player with its own camera and renders the death photo into deathPhoto, which
/// the game-over polaroid (DeathPolaroidBanner) shows.
/// </summary>
public class DeathCameraController : MonoBehaviour
{
	public Camera deathCamera;
	public Vector3 cameraOffset = new Vector3(0f, 6f, -4f);
	public int photoWidth = 512;
	public int photoHeight = 512;
	public RenderTexture deathPhoto;
	public SharePolariod deathPolaroid;

	public void prepareShot()
	{
		Transform subject = GameController.instance.player.headMount;
		deathCamera.gameObject.SetActive(true);
		deathCamera.transform.position = subject.position + cameraOffset;
		deathCamera.transform.LookAt(subject);
	}

	public IEnumerator takePhoto()
	{
		yield return new WaitForEndOfFrame();
		// Made on the first photo and then reused, so every later shot overwrites the same
		// texture.
		if (deathPhoto == null) {
			deathPhoto = new RenderTexture(photoWidth, photoHeight, 16, RenderTextureFormat.ARGB32);
		}
		deathCamera.targetTexture = deathPhoto;
		deathCamera.aspect = (float)photoWidth / photoHeight;
		deathCamera.Render();
		deathCamera.gameObject.SetActive(false);
		SoundController.playSoundEvent(SoundEventType.cameraSnap);
		if (deathPolaroid != null) {
			deathPolaroid.SetRenderTexture(deathPhoto);
		}
		MDebug.Log("[DEATH CAMERA] Photo taken");
	}
}
