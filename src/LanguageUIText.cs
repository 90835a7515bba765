using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a localised string for key in one fixed language, not the current one.
/// </summary>
public class LanguageUIText : MonoBehaviour {

	Text myText;


	public bool automaticUpdate;
	public SystemLanguage language;
	public string key = "game title";

	
	// Use this for initialization
	void Start () {
		
		if (automaticUpdate) {
			updateText ();
		}
	}

	void OnEnable() {
		if (automaticUpdate) {
			updateText ();
		}
	}

	public void setTextContent(string content) {
		if (myText == null) {
			myText = GetComponent<Text>();
		}
		
		myText.text = content;
	}

	public void updateText() {

		//this can get called before it's in the scene if it's disabled when the Awake() method of the queueing component runs
		if (myText == null) {
			myText = GetComponent<Text>();
		}


		myText.font = LocalizationController.fontForLanguage(language);
		string textValue = LocalizationController.stringForKeyInLanguage(key, language);
		if (textValue == null) {
		
			// A missing key shows a visible marker, unlike ConfigText, which leaves the text
			// empty.
			myText.text = "NOT FOUND: " + key;
			
		} else {
			myText.text = textValue;
		}
	}
}
