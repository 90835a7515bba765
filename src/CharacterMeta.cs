/*
 * Holds one character's settings, parsed from a spreadsheet command row. Arguments 1 to 12 map to
 * the fields in a fixed order. The last two optional arguments are space-separated lists of
 * alternate terrain and ship keys. Two predicates turn string fields into flags.
 */
using UnityEngine;
using System.Collections.Generic;

using Ellavex;

[System.Serializable]
public class CharacterMeta {
	public string characterID;
	public string shipKey;
	public string terrainKey;
	public string backdropKey;
	public int fakeScore;
	public string startingState;
	public bool availableInPrizeMachine;
	public int prizeMachineWeight;
	public string IAPType;
	public int height = 1;
	public List<string> alternateTerrainKeys;
	public List<string> alternateShipKeys;
	public string characterBlock = string.Empty;

	public CharacterMeta(Command theCommand) {
		characterID 			= theCommand[1];
		shipKey 				= theCommand[2];
		terrainKey 				= theCommand[3];
		backdropKey 			= theCommand[4];
		fakeScore 				= theCommand.intForArg(5);
		startingState 			= theCommand[6];
		availableInPrizeMachine = MathfExtensions.parseBool(theCommand[7]);
		prizeMachineWeight 		= theCommand.intForArg(8);
		IAPType 				= theCommand[9];
		height   				= theCommand.intForArg(10);

		// When argument 11 is null, parsing stops here and both alternate lists stay null.
		// Argument 12 is read only if 11 is present.
		if (theCommand[11] == null) return;
		string[] terraina = theCommand[11].Split(' ');
		alternateTerrainKeys = new List<string>(terraina);

		if (theCommand[12] == null) return;
		string[] shipa = theCommand[12].Split(' ');
		alternateShipKeys = new List<string>(shipa);
    }

	/// <summary>
	/// True only for an exact, case-sensitive "secret" starting state.
	/// </summary>
	public bool isSecret() {
		if (startingState == "secret") {
			return true;
		} 
		return false;
	}

	public bool canBePurchased() {
		if (IAPType == "non-consumable") {
			return true;
		}
		return false;
	}
}
