/*
 * Registry of characters and shop items, built from the spreadsheet commands "enableCharacter",
 * "enableItem" and "setCharacterBlock" once bootstrap has registered them. While loading, it feeds
 * prize-machine loot tables and IAP entries. It answers lookups by id and picks prize and random
 * characters based on unlock state. On a character change it starts the matching SpecialCharacter
 * children, swaps terrain and ship, and posts the will-change and did-change notifications the
 * unlockers listen to.
 */
using UnityEngine;
using System.Collections.Generic;
using Ellavex;

public class SpecialCharacterController : MonoBehaviour {

	public string prizeMachineChunkedTable = "chunked_character_unlock_table";
	public bool alwaysUnlockTestID;

	/// <summary>
	/// Gold variants are the base id plus this suffix. Height and change handling strip it to reach
	/// the base character's settings.
	/// </summary>
	public const string goldVariantSuffix = "_gold";
	private TerrainMachine terrain;
	private PlaylistController playlist;
	/// <summary>
	/// Holds the block named by the most recent setCharacterBlock command. Each later
	/// enableCharacter is tagged with it, so command order decides which block a character belongs
	/// to.
	/// </summary>
	private string characterBlock = string.Empty;
	private List<SpecialCharacter> specials = new List<SpecialCharacter>();
	private static SpecialCharacterController sharedInstance = null;
	public Dictionary<string, CharacterMeta> characterSettings = new Dictionary<string, CharacterMeta>();
	public List<CharacterMeta> orderedCharacters = new List<CharacterMeta>();
	public List<string> orderedCharacterBlocks = new List<string>();
	public Dictionary<int, CharacterMeta> charactersByIdHash = new Dictionary<int, CharacterMeta>();
	public Dictionary<string, int> itemCosts = new Dictionary<string, int>();
	public Dictionary<string, bool> itemAds = new Dictionary<string, bool>();
	public List<string> enabledItems =  new List<string>();
	public string testUnlockID = string.Empty;

	/// <summary>
	/// Finds the scene instance lazily on first use. If there is none, it logs an error and returns
	/// null.
	/// </summary>
	public static SpecialCharacterController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType<SpecialCharacterController>();
				if (sharedInstance == null) {
					MDebug.LogError("No SpecialCharacterController. Add one to the scene.");
				}
			}
			return sharedInstance;
		}
	}

	private CharacterSelectionController charSelector;

//commands from spreadsheet:
	// enableCharacter,			id, shipKey, terrainKey, backdropKey, score bonus ??, activate on start, available in prizemachine?, weight in prize machine, IAP Type
//commands from spreadsheet:
	// enableItem,				id,		cost, 	has ad 


	public void bootstrap() {
		// terrain must be found before characterDidChange or setTerrain use it. The commands must
		// be registered before the spreadsheet rows are dispatched.
		if (terrain == null) {
			terrain = FindObjectOfType<TerrainMachine>();
		}
		if (playlist == null) {
			playlist = FindObjectOfType<PlaylistController>();
		}
		registerCommands();
		NotificationServer.instance.addObserver(this.gameObject, "PlayerHeadWillChangeNotification", headWillChangeNotification);
	}

	public void registerCommands() {
		CommandDispatch.dispatcher.registerFunction("enableCharacter", enableCharacter);
		CommandDispatch.dispatcher.registerFunction("enableItem", enableItem);
		CommandDispatch.dispatcher.registerFunction("setCharacterBlock", setCharacterBlock);
	}

	private void setCharacterBlock(Command theCommand) {
		characterBlock = theCommand[1];
		orderedCharacterBlocks.Add(theCommand[1]);
	}

	private void enableCharacter(Command theCommand) {
		CharacterMeta  cm   = new CharacterMeta(theCommand);
		cm.characterBlock   = characterBlock;

		orderedCharacters.Add(cm);
		// A repeated id overwrites the dictionary entries but adds a second entry to
		// orderedCharacters. Lookups below lowercase the id before the dictionary check, so only
		// ids stored in lowercase are found by them.
		characterSettings[cm.characterID] = cm;
		charactersByIdHash[cm.characterID.GetHashCode()] = cm;
		if (cm.availableInPrizeMachine) {
			// Prize-machine characters go into chunk value 1000 with their weight. Those from
			// "originalpack" whose terrain is not the forest table are also added to chunk value
			// 4.
			LootDropTableController.instance.addChunkedLootEntry(prizeMachineChunkedTable, 1000, cm.characterID, cm.prizeMachineWeight);
			
            if (cm.terrainKey != "forest_terrain_table" && cm.characterBlock == "originalpack") {
				LootDropTableController.instance.addChunkedLootEntry(prizeMachineChunkedTable, 4, cm.characterID, cm.prizeMachineWeight);
            }
		}
		if (cm.canBePurchased()) {
			EconomyController.instance.addIAP(cm.IAPType, cm.characterID);
		}
		// Every character except the three listed ids becomes a gold prize-machine candidate,
		// whether or not it is in the normal prize machine.
		if (cm.characterID != "goodguy_piggy" && cm.characterID != "goodguy_piggy_gold" && cm.characterID != "goodguy_random") {
			goldPrizeMachinePilots.Add(cm.characterID);
		}
	}

	public List<string> allPurchaseableCharacters() {
		List<string> retList = new List<string>();
		for (int i = 0; i < orderedCharacters.Count; i++) {
			if (orderedCharacters[i].canBePurchased()) {
				retList.Add(orderedCharacters[i].characterID);
			}
		}
		return retList;
	}

	/// <summary>
	/// Draws from the chunked table and redraws up to twice when the draw matches the stored last
	/// item, ignoring case. Drawing a character the player already owns raises a persisted repeat
	/// counter, and drawing a locked one resets it to 0. Example: with "max prize repeats" at 2 and
	/// the counter at 2, another owned draw makes it 3, which exceeds 2. The counter is then reset
	/// and chooseNewPrizeCharacter picks the result instead.
	/// </summary>
	public string choosePrizeMachineCharacter(int chunkCount) {
		int duplicateCount = EconomyController.playerIntForKey("prize_machine_repeat_counter", 0);
		string retCharacter = LootDropTableController.instance.dropChunkedLoot(prizeMachineChunkedTable, chunkCount);
        string lastChoice = EconomyController.playerStringForKey("prize_machine_last_item", "none");
		if (retCharacter.ToLower() == lastChoice.ToLower()) {
			retCharacter = LootDropTableController.instance.dropChunkedLoot(prizeMachineChunkedTable, chunkCount);
		}
		if (retCharacter.ToLower() == lastChoice.ToLower()) {
			retCharacter = LootDropTableController.instance.dropChunkedLoot(prizeMachineChunkedTable, chunkCount);
		}
		if (EconomyController.itemIsUnlocked(retCharacter)) {
			duplicateCount++;
			int maxRepeats = EnvironmentController.intForKey("max prize repeats");
			if (duplicateCount > maxRepeats) {
				duplicateCount = 0;
				EconomyController.setPlayerIntForKey("prize_machine_repeat_counter", duplicateCount);
				return chooseNewPrizeCharacter(chunkCount);
			}
		} else {
			duplicateCount = 0;
		}
		EconomyController.setPlayerIntForKey("prize_machine_repeat_counter", duplicateCount);
		return retCharacter;
	}

	/// <summary>
	/// Prefers entries in the table that are still locked. If every entry is unlocked, it falls
	/// back to any entry.
	/// </summary>
	public string chooseNewPrizeCharacter(int chunkCount) {
		List<string> finalList = new List<string>();
		List<string> newList = LootDropTableController.instance.allLootInChunkedTable(prizeMachineChunkedTable, chunkCount);
		for (int i = 0; i < newList.Count; i++) {
			if (!EconomyController.itemIsUnlocked(newList[i])) {
				finalList.Add(newList[i]);
			}
		}
		if (finalList.Count == 0) {
			return SystemHelper.randomElement(newList);
		}
		return SystemHelper.randomElement(finalList);
	}

	/// <summary>
	/// Returns -1 for an item with no enableItem row. Keys are stored as given and looked up in
	/// lowercase.
	/// </summary>
	public int costForItem(string itemID) {
		if (itemCosts.ContainsKey(itemID.ToLower())) {
			return itemCosts[itemID.ToLower()];
		}
		return -1;
	}

	/// <summary>
	/// An item with no enableItem row defaults to showing an ad.
	/// </summary>
	public bool itemShowsAd(string itemID) {
		if (itemAds.ContainsKey(itemID.ToLower())) {
			return itemAds[itemID.ToLower()];
		}
		return true;
	}

	private void enableItem(Command theCommand) {
		string characterID = theCommand[1];
		enabledItems.Add(characterID);
		itemCosts[characterID] = theCommand.intForArg(2);
		itemAds[characterID] = MathfExtensions.parseBool(theCommand[3]);
	}

	/// <summary>
	/// Collects only direct children that have a SpecialCharacter component. The callers fill the
	/// list only while it is empty, so children added after the first fill are not picked up.
	/// </summary>
	private void findSpecials() {
		specials.Clear();
		for (int i = 0; i < transform.childCount; i++) {
			SpecialCharacter sc = transform.GetChild(i).gameObject.GetComponent<SpecialCharacter>();
			if (sc != null) {
				specials.Add(sc);
			}
		}
	}

	public void endSpecial() {
		if (specials.Count == 0) {
			findSpecials();
		}
		for (int i = 0; i < specials.Count; i++) {
			specials[i].endSpecial();
		}
	}

	public void startSpecial(string lowerID) {
		if (specials.Count == 0) {
			findSpecials();
		}
		for (int i = 0; i < specials.Count; i++) {
			specials[i].startSpecial(lowerID);
		}
	}

	public bool characterIsEnabled(string characterID) {
		string lowerID = characterID.ToLower();
		if (characterSettings.ContainsKey(lowerID)) {
			return true;
		}
		return  false;
	}

	/// <summary>
	/// In PaxMode the choice comes from the selection controller, ignoring unlock state. Otherwise
	/// it picks uniformly among the unlocked characters.
	/// </summary>
	public string randomCharacterID() {
		
		List<string> ids = new List<string>();
		if (ConfigurationController.PaxMode) {
			if (!charSelector) {
				charSelector = FindObjectOfType<CharacterSelectionController>();
			}
			return charSelector.randomItem().itemIdKey;
		}
		for (int i = 0; i < orderedCharacters.Count; i++) {
			if (EconomyController.itemIsUnlocked(orderedCharacters[i].characterID)) {
				ids.Add(orderedCharacters[i].characterID);
			}
		}
		return SystemHelper.randomElement(ids);
	}

	public string randomGoldCharacterID() {
		List<string> ids = new List<string>();
		for (int i = 0; i < orderedCharacters.Count; i++) {
			string goldVersion = orderedCharacters[i].characterID + goldVariantSuffix;
			if (EconomyController.itemIsUnlocked(goldVersion)) {
				ids.Add(goldVersion);
			}
		}
		return SystemHelper.randomElement(ids);
	}

	/// <summary>
	/// Null ids and "itempack_" ids get the fixed money backdrop, and unknown ids return null. The
	/// gold suffix is not stripped here, so a gold id resolves only if it is registered itself.
	/// </summary>
	public string backdropForCharacter(string characterID) {
		MDebug.LogPink("characterID: " + characterID);
		if (characterID == null) {
			return "backdropTileBlueMoney";
		}
		if (characterID.StartsWith("itempack_")) {
			return "backdropTileBlueMoney";
		}
		string lowerID = characterID.ToLower();
		if (characterSettings.ContainsKey(lowerID)) {
			return characterSettings[lowerID].backdropKey;
		}
		return null;
	}

	/// <summary>
	/// Example: "cat_gold" becomes "cat" and returns that character's height. The Replace is
	/// case-sensitive. Null or unknown ids default to 1.
	/// </summary>
	public int heightForHead(string characterID) {
		if (characterID == null) {
			return 1;
		}
		characterID = characterID.Replace(goldVariantSuffix, string.Empty);
		string lowerID = characterID.ToLower();
		if (characterSettings.ContainsKey(lowerID)) {
			return characterSettings[lowerID].height;
		}
		return 1;
	}

	public void headWillChangeNotification(object note) {
		endSpecial();
	}

	/// <summary>
	/// Specials are started even when the id is unchanged. The will-change notification fires
	/// before terrain and ship are swapped. The did-change notification carries the lowercase id
	/// that the unlockers compare. Terrain and ship come from the base id, so "x_gold" uses x's
	/// settings.
	/// </summary>
	public void characterDidChange(string characterID) {
		string lowerID = characterID.ToLower();
		string basicID = lowerID.Replace(goldVariantSuffix, string.Empty);
		startSpecial(lowerID);
		if (GameController.instance.player.currentCharacterID == lowerID) {
			MDebug.Log("characterDidChange + CHARACTER DID NOT CHANGE");
			return;
		}

		GameController.instance.player.currentCharacterID 		= lowerID;
		GameController.instance.player.currentCharacterBaseID 	= lowerID.Replace(goldVariantSuffix, string.Empty);

		NotificationServer.instance.postNotification("CharacterWillChangeNotification");
		if (characterSettings.ContainsKey(basicID)) {
			terrain.replaceTerrainFromTable(characterSettings[basicID].terrainKey);
			GameController.instance.player.changeShipWithKey(characterSettings[basicID].shipKey);
		}
		NotificationServer.instance.postNotification("CharacterDidChangeNotification",  lowerID);

	}

	public int totalCharacters() {
		return orderedCharacters.Count;
	}

	/// <summary>
	/// Counts characters whose starting state is "secret" and that are unlocked, in load order.
	/// </summary>
	public int totalSecretCharactersUnlocked() {
		int total = 0;
		for (int i = 0; i < orderedCharacters.Count; i++) {
			if (orderedCharacters[i].isSecret()) {
				if (EconomyController.itemIsUnlocked(orderedCharacters[i].characterID)) {
					total++;
				}
			}
		}
		return total;
	}

	public int totalSecretCharactersCount() {
		int total = 0;
		for (int i = 0; i < orderedCharacters.Count; i++) {
			if (orderedCharacters[i].isSecret()) {
				total++;
			}
		}
		return total;
	}

	public int totalNormalCharactersUnlocked() {
		int total = 0;
		for (int i = 0; i < orderedCharacters.Count; i++) {
			if (EconomyController.itemIsUnlocked(orderedCharacters[i].characterID)) {
				total++;
			}
		}
		return total;
	}

	private List<string> goldPrizeMachinePilots = new List<string>();

	/// <summary>
	/// With unique set, gold ids the player already owns are skipped. If that leaves none, a random
	/// gold pilot is returned whether owned or not.
	/// </summary>
	public string chooseGoldPrizeMachineCharacter(bool unique, int chunkCount) {
		MDebug.LogChatreuse("SpecialCharacterController.chooseGoldPrizeMachineCharacter( " + unique + ", " + chunkCount + " )");
		List<string> candidates = new List<string>();
		List<string> all = goldPrizeMachinePilots;
		for (int i = 0; i < all.Count; i++) {
			if (!unique || !EconomyController.itemIsUnlocked(all[i] + goldVariantSuffix)) {
				candidates.Add(all[i] + goldVariantSuffix);
			}
		}
		if (candidates.Count == 0) {
			return SystemHelper.randomElement(all) + goldVariantSuffix;
		}
		string retString = SystemHelper.randomElement(candidates);
		MDebug.LogChatreuse("returning: " + retString);
		return retString;
	}

	public int totalGoldCharactersUnlocked() {
		int total = 0;
		for (int i = 0; i < orderedCharacters.Count; i++) {
			if (EconomyController.itemIsUnlocked(orderedCharacters[i].characterID + goldVariantSuffix)) {
				total++;
			}
		}
		return total;
	}

	public bool unlockedAllPrizeMachineCharacters() {
		return true;
	}

	public bool unlockedAllGoldPrizeMachineCharacters() {
		return true;
	}

	/// <summary>
	/// Matches the stored id exactly and case-sensitively, scanning in load order. Returns null
	/// when there is no match.
	/// </summary>
	public CharacterMeta getCharacterInfo(string itemId) {
		for (int i = 0; i < orderedCharacters.Count; i++) {
			if (orderedCharacters[i].characterID == itemId) {
				return orderedCharacters[i];
			}
		}
		return null;
	}

	public void setTerrain(string terrainKey) {
		MDebug.Log("SpecialCharacterController.setTerrain(): " + terrainKey);
		terrain.replaceTerrainFromTable(terrainKey);
	}

	/// <summary>
	/// Returns the characters tagged with the given block, in load order.
	/// </summary>
	public List<CharacterMeta> getCharactersFromCharacterBlock(string characterBlock) {
		List<CharacterMeta> retList = new List<CharacterMeta>();
		for (int a = 0; a < orderedCharacters.Count; a++) {
			if (orderedCharacters[a].characterBlock == characterBlock) {
				retList.Add(orderedCharacters[a]);
			}
		}
		return retList;
	}
}
