/*
 * Opens the credits with the debug button shown only when the developmentBuild flag is set,
 * returns to the options menu when hidden, and refreshes ad status before showing the debug status
 * view.
 */
using UnityEngine;


public class CreditsController : MonoBehaviour 
{
	public GameObject debugButton;
	public GameObject versionText;
	
	public void showCredits()
	{
		//check debug option
		if(EnvironmentController.boolForKey("developmentBuild"))
		{
			debugButton.SetActive(true);
		}
		else
		{
			debugButton.SetActive(false);
		}

		GameController.instance.menuController.showCredits();
	}
	
	public void hideCredits()
	{
		GameController.instance.showOptionsMenu();
	}

	public void showDebugStatus()
	{
		AdNetworkController.instance.updateAdStatus();
		GameController.instance.menuController.showDebugStatus();
	}
}
