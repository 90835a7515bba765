/*
 * Holds per-character text keys and an external link key, set in the inspector. There is no logic
 * here.
 */
using UnityEngine;

public class SpecialCharacterInformation : MonoBehaviour {

	public string secretInfoKey = "NOT_AVAILABLE_IN_MACHINE";
	public string unlockedInfoKey = string.Empty;

	public string externalURLKey = string.Empty;

}
