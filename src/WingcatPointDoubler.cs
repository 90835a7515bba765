/*
 * While active, adds the score value of each enemy that dies to the current score and shows the
 * times-two panel. Wingman sends startWingman and endWingman to its own GameObject, so this
 * component takes effect when it sits on a wingman.
 */
using System;
using UnityEngine;

public class WingcatPointDoubler : MonoBehaviour
{
	public void startWingman()
	{
		NotificationServer.instance.addObserver(base.gameObject, "EnemyDidDieNotification", new Action<object>(this.enemyDidDie));
		GameController.instance.menuController.showPanelWithName("TimesTwoPanel", 0.1f);
	}

	public void endWingman()
	{
		// Removing the observer stops the bonus as soon as the wingman ends.
		NotificationServer.instance.removeObserver(base.gameObject, "EnemyDidDieNotification");
		GameController.instance.menuController.hidePanelWithName("TimesTwoPanel");
	}

	private void enemyDidDie(object note)
	{
		// The payload is expected to be the dead enemy; any other payload gives null here.
		EnemyController enemyController = note as EnemyController;
		EconomyController.incrementCurrentScore(enemyController.scoreValue);
	}
}
