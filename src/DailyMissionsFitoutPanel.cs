/*
 * Cancels its move-in when golden tickets are locked or PaxMode is on, and shows the live daily
 * missions button when cloud time is ready, or the greyed-out one otherwise.
 */
using UnityEngine;

public class DailyMissionsFitoutPanel : MonoBehaviour 
{
	public GameObject dailyMissionsButton;
	public GameObject dailyMissionButtonGreyedOut;	

	void panelWillMoveIn()
	{
		if(!EconomyController.goldenTicketsUnlocked || ConfigurationController.PaxMode)
		{
			PanelMover mover = GetComponent<PanelMover>();

			if(mover != null)
			{
				mover.cancelMoveIn();
			}
		}
	
		// Runs even when the move-in was just cancelled.
		if(CloudTime.cloudTimeIsReady())
		{
			turnOnDailyMissionButton();
		}
		else
		{
			offlineDailyMissionButton();
		}

	}

	void turnOnDailyMissionButton()
	{
		dailyMissionButtonGreyedOut.SetActive(false);
		dailyMissionsButton.SetActive(true);
	}

	void offlineDailyMissionButton()
	{
		dailyMissionsButton.SetActive(false);
		dailyMissionButtonGreyedOut.SetActive(true);
	}

}
