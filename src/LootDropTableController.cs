/*
 * Keeps plain and chunked loot tables under case-insensitive names and serves drops from them.
 * Configuration commands registered by bootstrap fill the tables. Each drop looks its table up (a
 * chunked one by chunk value), sets prng from DeterministicController when given a random key, and
 * lets the LootDropTable pick. Other calls list a table's entries or change chance multipliers on
 * every table, plain and chunked, that shares a name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every loot table by name, filled by configuration commands:
/// lootTable name (empties the table before it is filled again), lootEntry name key points [altKey],
/// chunkedLootEntry name chunk key points.
/// </summary>
public class LootDropTableController : MonoBehaviour {

	private static LootDropTableController sharedInstance = null;

	/// <summary>
	/// A miss is logged and not cached, so the scene is searched again on the next access.
	/// </summary>
	public static LootDropTableController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType<LootDropTableController>();
				if (sharedInstance == null) {
					MDebug.LogError("Could not locate a LootDropTableController object. You have to have exactly one LootDropTableController in the scene.");
				}
			}
			return sharedInstance;
		}
	}

	// Set only while a keyed drop runs; LootDropTable falls back to DeterministicController when null.
	public PRNG prng;

	/// <summary>
	/// Both maps ignore case, so names differing only in case are one table.
	/// </summary>
	private Dictionary<string, LootDropTable> tables = new Dictionary<string, LootDropTable>(StringComparer.OrdinalIgnoreCase);
	private Dictionary<string, LootDropTableChunkHolder> chunkedTables = new Dictionary<string, LootDropTableChunkHolder>(StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Needs to run before the configuration that uses these commands is dispatched.
	/// </summary>
	public void bootstrap() {
		CommandDispatch.dispatcher.registerFunction("lootTable", clearTableCommand);
		CommandDispatch.dispatcher.registerFunction("lootEntry", lootEntryCommand);
		CommandDispatch.dispatcher.registerFunction("chunkedLootEntry", chunkedLootEntryCommand);
	}

	private void clearTableCommand(Command theCommand) {
		// Clears the name from both maps, so the entries that follow rebuild it from empty.
		tables.Remove(theCommand[1]);
		chunkedTables.Remove(theCommand[1]);
	}

	private void lootEntryCommand(Command theCommand) {
		// Arguments: 1 is the table, 2 the key, 3 the points, and an optional 4 is an alternate
		// key, registered only when non-empty.
		if (!tables.ContainsKey(theCommand[1])) {
			tables[theCommand[1]] = new LootDropTable();
		}
		tables[theCommand[1]].addEntry(theCommand[2], theCommand.intForArg(3));
		if (!string.IsNullOrEmpty(theCommand[4])) {
			tables[theCommand[1]].AddAlternateLootKey(theCommand[2], theCommand[4]);
		}
	}

	private void chunkedLootEntryCommand(Command theCommand) {
		addChunkedLootEntry(theCommand[1], theCommand.intForArg(2), theCommand[3], theCommand.intForArg(4));
	}

	public void addChunkedLootEntry(string table, int chunkValue, string key, int points) {
		if (!chunkedTables.ContainsKey(table)) {
			chunkedTables[table] = new LootDropTableChunkHolder();
		}
		chunkedTables[table].addEntry(key, points, chunkValue);
	}

	private LootDropTable plainTable(string name) {
		if (name != null && tables.ContainsKey(name)) return tables[name];
		MDebug.LogError("No loot table: " + name);
		return null;
	}

	private LootDropTable chunk(string name, int chunkValue) {
		// Which chunk a value selects is up to LootDropTableChunkHolder.tableForValue; a null
		// result drops nothing.
		if (name != null && chunkedTables.ContainsKey(name)) return chunkedTables[name].tableForValue(chunkValue);
		MDebug.LogError("No chunked loot table: " + name);
		return null;
	}

	// Runs the drop with the generator for randomKey, if any.
	private string drop(LootDropTable t, string randomKey, Func<LootDropTable, string> pick) {
		// A missing table was already logged by the lookup and gives an empty string.
		if (t == null) return string.Empty;
		if (randomKey != null) prng = DeterministicController.instance.RandomForKey(randomKey);
		// The finally clears prng even if the pick throws, so no later unkeyed drop reuses this
		// key's generator.
		try {
			return pick(t);
		} finally {
			prng = null;
		}
	}

	public string dropLoot(string table, string randomKey = null) {
		return drop(plainTable(table), randomKey, t => t.dropLoot());
	}

	public string dropLootFromBag(string table, string randomKey) {
		return drop(plainTable(table), randomKey, t => t.dropLootFromBag());
	}

	public string dropChunkedLoot(string table, int chunkValue, string randomKey = null) {
		return drop(chunk(table, chunkValue), randomKey, t => t.dropLoot());
	}

	public string dropChunkedLootFromBag(string table, int chunkValue, string randomKey) {
		return drop(chunk(table, chunkValue), randomKey, t => t.dropLootFromBag());
	}

	/// <summary>
	/// Null when no such table exists.
	/// </summary>
	public List<string> allLootInTable(string table) {
		// A missing plain table gives null, unlike the chunked listing, which returns an empty
		// list.
		if (table == null || !tables.ContainsKey(table)) return null;
		return new List<string>(tables[table].allEntries());
	}

	public List<string> allLootInChunkedTable(string table, int chunkValue) {
		LootDropTable t = chunk(table, chunkValue);
		return t == null ? new List<string>() : new List<string>(t.allEntries());
	}

	public List<string> allLootEntriesInChunkedTables(string table) {
		List<string> all = new List<string>();
		if (table == null || !chunkedTables.ContainsKey(table)) return all;
		foreach (LootDropTable t in chunkedTables[table].chunkMap.Values) {
			foreach (string key in t.allEntries()) {
				// Keeps each key once, in the order first met across chunks.
				if (!all.Contains(key)) all.Add(key);
			}
		}
		return all;
	}

	private List<LootDropTable> tablesNamed(string table) {
		List<LootDropTable> found = new List<LootDropTable>();
		if (table == null) return found;
		if (tables.ContainsKey(table)) found.Add(tables[table]);
		// A name can have a plain table and chunked ones; multiplier changes reach all of them.
		if (chunkedTables.ContainsKey(table)) found.AddRange(chunkedTables[table].chunkMap.Values);
		return found;
	}

	public void AdjustLootMultiplier(string table, string key, float multiplier) {
		foreach (LootDropTable t in tablesNamed(table)) t.AdjustChanceForEntry(key, multiplier);
	}

	public void AdjustLootMultiplierWithAltKey(string table, string altKey, float multiplier, bool keepMultiplier) {
		foreach (LootDropTable t in tablesNamed(table)) t.AdjustChanceForEntryWithAltKey(altKey, multiplier, keepMultiplier);
	}

	public void ResetTableMultipliers(string table) {
		foreach (LootDropTable t in tablesNamed(table)) t.ResetAdjustedChances();
	}

	public void ResetAllLastPicks() {
		// Clears lastPick on every plain table and on every chunk.
		foreach (LootDropTable t in tables.Values) t.lastPick = null;
		foreach (LootDropTableChunkHolder holder in chunkedTables.Values) {
			foreach (LootDropTable t in holder.chunkMap.Values) t.lastPick = null;
		}
	}

	/// <summary>
	/// Bosses seen this game were set to zero chance with a kept multiplier; this brings them all back.
	/// </summary>
	public void resetBossesSeen() {
		foreach (LootDropTable t in tablesNamed("boss_spawn_table")) {
			// Walks a snapshot of the entries, setting each to multiplier 1 with the third
			// argument false, then resets the table's adjusted chances.
			foreach (string key in t.allEntries().ToArray()) t.AdjustChanceForEntry(key, 1, false);
			t.ResetAdjustedChances();
		}
	}
}
