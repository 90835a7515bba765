/*
 * Draws two centred buttons with immediate-mode GUI until either is pressed. Both buttons only set
 * the local loggedIn flag, after which nothing is drawn.
 */
using UnityEngine;

public class LoginController : MonoBehaviour {

	private bool loggedIn = false;

	// Use this for initialization
	void Start () {
		
	}

	void OnGUI() {
		if (!loggedIn) {
			// Sizes scale from a 600-pixel-wide reference: on a 1200-wide screen the buttons are
			// 320 by 60 and the font is 30.
			float scaleFactor = Screen.width / 600f;
			GUI.skin.button.fontSize = (int)(15 * scaleFactor);

			if (GUI.Button(new Rect(Screen.width / 2  - 80 * scaleFactor, Screen.height / 2 - 20 * scaleFactor, 160 * scaleFactor, 30 * scaleFactor), "Login with Facebook")) {
				loggedIn = true;
			} 

			if (GUI.Button(new Rect(Screen.width / 2  - 80 * scaleFactor, Screen.height / 2 + 20 * scaleFactor, 160 * scaleFactor, 30 * scaleFactor), "Skip authentication")) {
				loggedIn = true;
			}
		}
	}
}
