/*
 * Ties a character id to special behaviour on the same GameObject. startSpecial sends
 * specialShouldStart when its id is chosen and ends the special for any other id. specialIsActive
 * stops either message from being sent twice in a row.
 */
using UnityEngine;

public class SpecialCharacter : MonoBehaviour {

	public string characterID;

	public bool specialIsActive = false;

	public virtual void startSpecial(string lowerID) {
		if (lowerID != characterID) {
			if (specialIsActive) {
				endSpecial();
			}
			return;
		}
		if (specialIsActive) {
			return;
		}
		MDebug.LogGreen("ACTIVATE SPECIAL: " + lowerID);
		// DontRequireReceiver lets a special object have no handler without raising an error.
		gameObject.SendMessage("specialShouldStart", SendMessageOptions.DontRequireReceiver);
		specialIsActive = true;
	}

	public virtual void endSpecial() {
		if (!specialIsActive) {
			return;
		}
		MDebug.LogGreen("DEACTIVATE SPECIAL: " + characterID);
		gameObject.SendMessage("specialShouldEnd", SendMessageOptions.DontRequireReceiver);
		specialIsActive = false;
	}

}
