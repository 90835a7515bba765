/*
 * Unlocks a character when the wing cat tagged wingCatTag spawns while a listed character is
 * selected. The matched character id is remembered and used to build a persisted per-character
 * key. Activation unlocks immediately if that key already counts a spawn.
 */
using UnityEngine;
using System;

public class WingCatUsedWithCharacterUnlocker  : SimpleCharacterUnlocker {

	public string[] playableCharacters;

	public string wingCatTag = "wingcat_timecat";
	private string testingAgainstCharacterID = string.Empty;

	public override bool shouldActivateForPlayableCharacter(string characterID) {
		for (int i = 0; i < playableCharacters.Length; i++) {
			if (characterID == playableCharacters[i]) {
				// Remembered so that testingAgainstName builds the key for the character that is
				// actually selected, gold form included.
				testingAgainstCharacterID = characterID;
				return true;
			}
			if (characterID == playableCharacters[i] + "_gold") {
				testingAgainstCharacterID = characterID;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Example: "Cat" with the default tag gives "cat_wingcat_timecat_unlocked".
	/// </summary>
	private string testingAgainstName() {
		return (testingAgainstCharacterID + "_" + wingCatTag + "_unlocked").ToLower();
	}

	public override void activateUnlocker() {
		int count = EconomyController.playerIntForKey(testingAgainstName(), 0);
		if (count > 0) {
			unlockMyCharacter();
		} else {
			NotificationServer.instance.addObserver(this.gameObject, "WingCatWithIDWasSpawned", wingManWasChanged);
		}
	}

	public override void deactivateUnlocker() {
		NotificationServer.instance.removeObserver(this.gameObject, "WingCatWithIDWasSpawned");
	}

	private void wingManWasChanged(object note) {
		if (!shouldStayActive()) {
			return;
		}
		string wingcatID = note as string;
		// The comparison ignores case on both sides. The count is saved before unlocking, so a
		// later activation for the same character takes the immediate path.
		if (wingcatID.ToString().ToLower().Equals(wingCatTag.ToLower())) {
			int count = EconomyController.playerIntForKey(testingAgainstName(), 0);
			count++;
			EconomyController.setPlayerIntForKey(testingAgainstName(), count);
			unlockMyCharacter();
		}
	}
}
