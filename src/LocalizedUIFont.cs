/*
 * Applies the current interface font to the attached UI Text on Start and on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedUIFont : MonoBehaviour
{
	private	Text				myText;

	private void Start ()
	{
		updateText();
	}
		
	private void OnEnable ()
	{
		updateText();
	}
	
	private void updateText()
	{
		if (myText == null)
		{
			myText = this.GetComponent<Text>();
		}
		myText.font								= LocalizationController.currentFont();
	}

}
