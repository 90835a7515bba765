/*
 * Cancels the panel's move-in through its PanelMover when PaxMode is on.
 */
using UnityEngine;

public class CancelPanelInPaxMode : MonoBehaviour {
	void panelWillMoveIn () {

		if(ConfigurationController.PaxMode){
			PanelMover myMover = GetComponent<PanelMover> ();
			myMover.cancelMoveIn ();		
		}
	}


}
