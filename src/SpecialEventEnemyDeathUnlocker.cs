/*
 * Unlocks a character after numberOfKills enemies whose info matches enemyTag are killed while a
 * listed character or its gold form is selected. The kill count is stored per unlock id as a
 * player int, so progress carries over between activations. Activation unlocks at once if the
 * stored count already meets the target.
 */
using UnityEngine;

public class SpecialEventEnemyDeathUnlocker : SimpleCharacterUnlocker {

	public string[] playableCharacters;
	public int numberOfKills = 100;
	public string enemyTag = "paparazzi";
	public string notificationToListenFor = "EnemyDidDieNotification";

	private int killCounter;

	public override bool shouldActivateForPlayableCharacter(string characterID) {
		for (int i = 0; i < playableCharacters.Length; i++) {
			if (characterID == playableCharacters[i]) {
				return true;
			}
			if (characterID == playableCharacters[i] + "_gold") {
				return true;
			}
		}
		return false;
	}

	public override void activateUnlocker() {
		killCounter = EconomyController.playerIntForKey(unlockCharacterID+"_UnlockKillCounter", 0);
		if (killCounter >= numberOfKills) {
			unlockMyCharacter();
		} else {
			NotificationServer.instance.addObserver(this.gameObject, notificationToListenFor, enemyWasKilled);
		}
	}

	public override void deactivateUnlocker() {
		NotificationServer.instance.removeObserver(this.gameObject, notificationToListenFor);
	}

	private void enemyWasKilled(object note) {
		if (!shouldStayActive()) {
			return;
		}
		// note is expected to be the EnemyController that died. Enemies with no info entry are
		// ignored.
		EnemyController enemy = note as EnemyController;
		EnemyInfo 		ei		= EnemyInfoController.instance.infoForEnemy(enemy.enemyID);
		
		if (ei == null) {
			return;
		}
		if (ei.matchesTag(enemyTag)) {
			killCounter++;
			// Each matching kill is saved immediately, before the threshold check.
			EconomyController.setPlayerIntForKey(unlockCharacterID+"_UnlockKillCounter", killCounter);
			if (killCounter >= numberOfKills) {
				unlockMyCharacter();
			}
		}
	}
}
