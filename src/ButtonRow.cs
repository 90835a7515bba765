/*
 * Copies a template row's height onto this RectTransform and offsets it by half that height from
 * its anchor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonRow : MonoBehaviour {

	public float height = 100;
	public bool top;

	private UnityEngine.UI.Button theButton;

	public void copyTemplate(ButtonRow template){

		height = template.height;
		RectTransform thisTransform = GetComponent<RectTransform>();

		Vector2 newSizeDelta = thisTransform.sizeDelta;
		newSizeDelta.y = height;

		thisTransform.sizeDelta = newSizeDelta;

		// A height of 100 gives y -50 for top rows and 50 otherwise.
		if (top) {
			thisTransform.anchoredPosition = new Vector2 (0, height / -2f);
		} else {
			thisTransform.anchoredPosition = new Vector2 (0, height / 2f);
		}
	}
}
