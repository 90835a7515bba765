/*
 * Detail-page buttons that show the localized name of the detail controller's current item and
 * forward back and play presses to it; the controller is only found in panelWillMoveIn, so that
 * must run before goBack or play.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterDetailButtons : MonoBehaviour 
{
	public Text characterName;
	
	CharacterDetailController controller;
	public void panelWillMoveIn()
	{
		if(controller == null)
		{
			controller = GameObject.FindObjectOfType<CharacterDetailController>();
		}

		characterName.text = LocalizationController.stringForKey(controller.currentItemID);
	}


	public void goBack()
	{
		controller.goBackWasPressed();
	}
	
	public void playButtonWasPressed()
	{
		controller.playButtonWasPressed();
	}
}
