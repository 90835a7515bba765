/*
 * Cancels its own panel's move-in unless ball mode is active and no daily mission is current.
 */
using UnityEngine;
using Ellavex;

public class BallModeTooltip : MonoBehaviour 
{
	public void panelWillMoveIn()
	{
		if(!EconomyController.ballModeActive() || (DailyMissionController.instance.currentDailyMission != null))
		{
			PanelMover pm = GetComponent<PanelMover>();
			pm.cancelMoveIn();

			return;
		}
	}
}
