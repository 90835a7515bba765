/*
 * Keeps a UI Text showing a plain integer in the current interface font, refreshing the font on
 * each "LanguageDidChange" notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedUICurrency : MonoBehaviour
{
	
	private	Text	myText;
	
	private void Start()
	{
		if (myText == null)
		{
			myText = this.GetComponent<Text>();
		}
		
		// The observer is registered against this GameObject, and the font is applied once right
		// away.
		NotificationServer.instance.addObserver(this.gameObject, "LanguageDidChange", updateText);

		updateText(null);
	}
	
	public void setCurrencyValue(int theAmount)
	{
		myText.text = theAmount.ToString();
	}
	
	private void updateText(object note)
	{
		myText.font			= LocalizationController.currentFont();
	}

}
