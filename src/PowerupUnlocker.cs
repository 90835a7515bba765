/*
 * Counts powerup pickups while the selected character is one of playableCharacters or its "_gold"
 * form, and unlocks unlockCharacterID once the count reaches powerupCountNeeded. The count lives
 * only in memory and is reset on activation and on every game restart, so all the pickups must
 * fall within one run.
 */
using UnityEngine;

public class PowerupUnlocker : SimpleCharacterUnlocker {

	public string[] playableCharacters;
	public int powerupCountNeeded = 10;

	private int currentCount;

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
		NotificationServer.instance.addObserver(this.gameObject, "PowerupWasPickedUp", didCollect);
		NotificationServer.instance.addObserver(this.gameObject, "GameShouldRestartNotification", GameShouldRestartNotification);
		currentCount = 0;
	}

	public override void deactivateUnlocker() {
		NotificationServer.instance.removeObserver(this.gameObject, "PowerupWasPickedUp");
		NotificationServer.instance.removeObserver(this.gameObject, "GameShouldRestartNotification");
	}

	/// <summary>
	/// Example: with powerupCountNeeded 10, the tenth pickup unlocks. unlockMyCharacter then calls
	/// the overridden deactivateUnlocker, which removes both observers so later pickups are not
	/// counted.
	/// </summary>
	private void didCollect() {
		currentCount++;
		if (currentCount >= powerupCountNeeded) {
			unlockMyCharacter();
		}
	}

	private void GameShouldRestartNotification() {
		currentCount = 0;
	}

}
