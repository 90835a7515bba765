/*
 * Base for secret-character unlockers. Before each character change it deactivates. After the
 * change it reactivates only if the target character is still locked and the new character passes
 * shouldActivateForPlayableCharacter, which subclasses override; the base version returns false.
 * Subclasses attach their own observers in activateUnlocker and deactivateUnlocker.
 * unlockMyCharacter records the id and stops listening for good.
 */
using UnityEngine;

public class SimpleCharacterUnlocker : MonoBehaviour {

	public string unlockCharacterID;
	public bool unlockerIsActive = false;

	void Start () {
		NotificationServer.instance.addObserver(this.gameObject, "CharacterWillChangeNotification", deactivateUnlocker);
		NotificationServer.instance.addObserver(this.gameObject, "CharacterDidChangeNotification", checkForActivation);
	}

	protected void stopObserving() {
		NotificationServer.instance.removeObserver(this.gameObject, "CharacterWillChangeNotification");
		NotificationServer.instance.removeObserver(this.gameObject, "CharacterDidChangeNotification");
	}

	virtual public void activateUnlocker() {
		unlockerIsActive = true;
	}

	virtual public void deactivateUnlocker() {
		unlockerIsActive = false;
	}

	public void unlockMyCharacter() {
		MDebug.LogPink("unlockCharacterID: " + unlockCharacterID);
		// The unlocked id is stored under a single player key, so a later unlock replaces the
		// earlier value.
		EconomyController.setPlayerStringForKey("SecretUnlockCharacterID", unlockCharacterID);
		deactivateUnlocker();
		unlockerIsActive = false;
		stopObserving();
	}

	/// <summary>
	/// note is the new character id posted with CharacterDidChangeNotification.
	/// </summary>
	private void checkForActivation(object note) {
		unlockerIsActive = false;

		if (!shouldStayActive()) {
			return;
		}

		if (EconomyController.itemIsUnlocked(unlockCharacterID)) {
			return;
		}
		if (shouldActivateForPlayableCharacter(note as string)) {
			unlockerIsActive = true;
			activateUnlocker();
		}
	}

	virtual public bool shouldActivateForPlayableCharacter(string characterID) {
		return false;
	}

	/// <summary>
	/// Once the character has been unlocked by any route, this also removes all observers. Subclass
	/// event handlers call it first and return when it gives false.
	/// </summary>
	public bool shouldStayActive() {
		if (EconomyController.itemIsUnlocked(unlockCharacterID)) {
			stopObserving();
			deactivateUnlocker();
			unlockerIsActive = false;
			return false;
		}
		return true;
	}

}
