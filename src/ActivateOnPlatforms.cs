/*
 * Sets its GameObject active or inactive at startup from the flag for the running platform,
 * optionally one frame later. On platforms the switch does not list, the object's active state is
 * left unchanged.
 */
using UnityEngine;

public class ActivateOnPlatforms : MonoBehaviour {

	public bool macOSPlayer, macOSEditor, windowsPlayer, windowsEditor, iosPlayer, iosEditor, androidPlayer, androidEditor, webPlayer, webEditor;

	public bool waitOneFrame;

	void Awake() {
		if( waitOneFrame ) {
			AnimationHelper.playOnNextFrame( this, Activate );
		} else {
			Activate();
		}
	}

	void Activate() {
		switch( Application.platform ) {

		case RuntimePlatform.Android:
			gameObject.SetActive( androidPlayer );
			break;

		case RuntimePlatform.IPhonePlayer:
			gameObject.SetActive( iosPlayer );
			break;

		case RuntimePlatform.OSXPlayer:
			gameObject.SetActive( macOSPlayer );
			break;

		case RuntimePlatform.WebGLPlayer:
			gameObject.SetActive( webPlayer );
			break;

		case RuntimePlatform.WindowsPlayer:
			gameObject.SetActive( windowsPlayer );
			break;
		}
	}
}
