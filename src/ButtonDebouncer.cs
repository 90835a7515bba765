/*
 * Debounces a Button: Start swaps out its existing click event and replays that event only if
 * debounceTime has passed since the last accepted click.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonDebouncer : MonoBehaviour {

	public float debounceTime = 0.5f;

	private float lastClickedTime;
	private Button theButton;
	private Button.ButtonClickedEvent theButtonEvent;

	// Use this for initialization
	void Start () {

		theButton = GetComponent<Button> ();
		theButtonEvent = theButton.onClick;
		theButton.onClick = new Button.ButtonClickedEvent ();
		theButton.onClick.AddListener(buttonWasPressed);

	}
	
	public void buttonWasPressed(){

		// lastClickedTime starts at 0, so clicks within debounceTime of level load are ignored
		// too.
		if (Time.timeSinceLevelLoad - lastClickedTime < debounceTime) {
			return;		
		}

		theButtonEvent.Invoke ();
		lastClickedTime = Time.timeSinceLevelLoad;
	}

}
