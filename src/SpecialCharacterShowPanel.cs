/*
 * When a special starts, this shows its panels at once if alwaysShowPanels is set. Otherwise it
 * subscribes to the overlay show and hide notifications and shows the panels on demand. Ending the
 * special unsubscribes and hides them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialCharacterShowPanel : MonoBehaviour {

	public List<string> panelsToShow = new List<string>();
	public bool alwaysShowPanels;
	private bool notificationsHaveBeenSet;

	public void specialShouldStart() {
		if (alwaysShowPanels) {
			showThePanels();
		} else {
			// The flag blocks a second subscription when start is sent again with no end in
			// between. specialShouldEnd clears it.
			if (notificationsHaveBeenSet) {
				return;
			}
			notificationsHaveBeenSet = true;
			NotificationServer.instance.addObserver(this.gameObject, "SpecialPanelsOverlayShouldShowNotification", showThePanels);
			NotificationServer.instance.addObserver(this.gameObject, "SpecialPanelsOverlayShouldHideNotification", hideThePanels);
		}
	}

	public void showThePanels() {
		for (int i = 0; i < panelsToShow.Count; i++) {
			// Each panel is marked sticky before it is shown.
			GameController.instance.menuController.setPanelSticky(panelsToShow[i], true);
			GameController.instance.menuController.showPanelWithName(panelsToShow[i]);
		}
	}

	public void hideThePanels() {
		for (int i = 0; i < panelsToShow.Count; i++) {
			GameController.instance.menuController.hidePanelWithName(panelsToShow[i]);
		}
	}

	public void specialShouldEnd() {
		NotificationServer.instance.removeObserver(this.gameObject, "SpecialPanelsOverlayShouldShowNotification");
		NotificationServer.instance.removeObserver(this.gameObject, "SpecialPanelsOverlayShouldHideNotification");
		notificationsHaveBeenSet = false;
		hideThePanels();
	}
}
