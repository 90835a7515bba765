/*
 * Unlocks a character when the player dies with a score exactly equal to targetScore while a
 * listed character or its gold form is selected.
 */
using UnityEngine;

public class TargetScoreUnlocker : SimpleCharacterUnlocker {

	public string[] playableCharacters;

	public int targetScore = 100;

	public override bool shouldActivateForPlayableCharacter(string characterID) {
		for (int i = 0; i < playableCharacters.Length; i++) {
			if (characterID == playableCharacters[i]) {
				return true;
			}
			if (characterID == playableCharacters[i] + "_gold") {
				return true;
			}
		}
		MDebug.LogCarnation("Secret: uhh we are " + characterID);
		return false;
	}

	public override void activateUnlocker() {
		NotificationServer.instance.addObserver(this.gameObject, "PlayerDidDieNotification", playerWasKilled);
	}

	public override void deactivateUnlocker() {
		NotificationServer.instance.removeObserver(this.gameObject, "PlayerDidDieNotification");
	}

	private void playerWasKilled() {
		if (!shouldStayActive()) {
			return;
		}
		// The score must match exactly: with targetScore 100, dying at 99 or 101 does not unlock.
		if (EconomyController.playerScore() == targetScore) {
			unlockMyCharacter();
		}
	}
}
