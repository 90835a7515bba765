/*
 * Fills a UI Text with the environment string for a lowercased key, using the current localization
 * font. It does this once at start and again each time the game-begin notification arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigText : MonoBehaviour {

	public string key = "game title";

	Text myText;

	// Use this for initialization
	void Start () {
		if (myText == null) {
			myText = GetComponent<Text>();
		}

		NotificationServer.instance.addObserver(gameObject, "GameWillBeginNotification", updateText);

		updateText();
	}

	/// <summary>
	/// A missing key shows as empty text rather than as a placeholder.
	/// </summary>
	void updateText(object note = null) {
		string textValue = EnvironmentController.stringForKey(key.ToLower());
		if (textValue == null) {
			myText.text = string.Empty;
		} else {
			myText.text = textValue;
		}

		myText.font = LocalizationController.currentFont();
	}
	

}
