/*
 * Picks loot keys at random in proportion to weighted points. Each entry's weight is its points
 * times a multiplier, and a table turns the weights into chance shares that add up to one, then
 * walks their running sum until it passes a random value. Bag drops take entries out of a copy
 * until it is empty and then refill it, so every key drops once per cycle. The chunk holder keeps
 * one table per threshold and sends a value to the first table whose threshold is at least that
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootEntry {
    public int               lootPoints;
    public string            lootKey;
    public float             chance;
    public float             pointsMultiplier = 1;
    public bool              keepMultiplier = false;
    public string            alternateLootKey = string.Empty;

    public LootEntry(string key, int points) {
        this.lootKey = key;
        this.lootPoints = points;
    }

    public void calculateChanceWithTotal(float totalPoints) {
        // With 30 points, multiplier 2 and a total of 120, the chance is 60 / 120 = 0.5; a zero
        // total gives a float NaN or infinity rather than an exception.
        this.chance = (this.lootPoints * this.pointsMultiplier) / totalPoints;
    }
}

public class LootDropTableChunkHolder {
    private List<int> chunkValues = new List<int>();
    public Dictionary<int, LootDropTable>  chunkMap = new Dictionary<int, LootDropTable>();
    /// <summary>
    /// Set when a new threshold is added, so the threshold list is sorted again before the next
    /// lookup.
    /// </summary>
    private bool dirty = true;

    public void addEntry(string itemKey, int points, int chunkValue) {
        if (!this.chunkMap.ContainsKey(chunkValue)) {
            this.chunkMap[chunkValue] = new LootDropTable();
            this.chunkValues.Add(chunkValue);
            this.dirty = true;
        }
        this.chunkMap[chunkValue].addEntry(itemKey, points);
    }

    private void sortValues() {
        this.chunkValues.Sort();
        this.dirty = false;
    }

    public bool checkValueIsInTable(string itemKey, int chunkValue) {
        LootDropTable table = this.tableForValue(chunkValue);
        if (table.checkEntryIsInBag(itemKey)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// With thresholds 10, 50 and 100, a value of 30 gets the 50 table, 5 gets the 10 table, and
    /// 150 falls back to the largest (100); with no thresholds the result is null.
    /// </summary>
    public LootDropTable tableForValue(int theValue) {
        if (this.dirty) {
            this.sortValues();
        }
        if (this.chunkValues.Count == 0) return null;
        for (int i = 0; i < this.chunkValues.Count; i++) {
            int key = this.chunkValues[i];
            if (theValue <= key)  {
                return this.chunkMap[key];
            }
        }
        return this.chunkMap[this.chunkValues[this.chunkValues.Count - 1]];
    }

    public void changeLootEntryMultiplierAllTables(string itemKey, float multiplier, bool keepMultiplier = false) {
        for (int i = 0; i < this.chunkValues.Count; i++) {
            // Each threshold resolves to its own table, so the multiplier is applied once in every
            // table that lists the key and compounds with any earlier multiplier.
            if (this.checkValueIsInTable(itemKey, this.chunkValues[i])) {
                this.changeLootEntryMultiplier(this.chunkValues[i], itemKey, multiplier, keepMultiplier);
            }
        }
    }

    public void changeLootEntryMultiplier(int chunkValue, string itemKey, float multiplier, bool keepMultiplier = false) {
        // The value is resolved like any lookup, so it need not equal a threshold exactly.
        LootDropTable table = this.tableForValue(chunkValue);
        table.AdjustChanceForEntry(itemKey, multiplier, keepMultiplier);
    }
}

public class LootDropTable {
    /// <summary>
    /// Rebuilt from weighted points in recalculatePercentages, which overwrites the raw increment
    /// made in addEntry.
    /// </summary>
    private float                         totalPoints;
    public  string                        lastPick;

    private List<LootEntry>               entries = new List<LootEntry>();
    private bool                          tableIsDirty = true;
    /// <summary>
    /// Holds the same LootEntry objects as entries, so working out bag chances overwrites the
    /// chances that the full table uses.
    /// </summary>
    private List<LootEntry> bagEntries = new List<LootEntry>();
    /// <summary>
    /// Keys in entry order, rebuilt on each recalculation; allEntries returns this list itself.
    /// </summary>
    private List<string>    lootList = new List<string>();

    public void addEntry(string itemKey, int points) {
        this.entries.Add(new LootEntry(itemKey, points));
        this.totalPoints += points;
        this.tableIsDirty = true;
        this.recalculatePercentages();
    }

    public List<string> allEntries() {
        if (this.tableIsDirty) {
            this.recalculatePercentages();
        }
        return this.lootList;
    }

    public bool checkEntryIsInBag(string itemKey) {
        // This checks the full key list, not what is left in the current bag.
        for (int i = 0; i < this.allEntries().Count; i++) {
            if (this.allEntries()[i] == itemKey) return true;
        }
        return false;
    }

    public void resetBag() {
        this.bagEntries.Clear();
    }

    private void recalculatePercentages() {
        this.lootList.Clear();
        this.totalPoints = 0;
        for (int i = 0; i < this.entries.Count; i++) {
            this.totalPoints += this.entries[i].lootPoints * this.entries[i].pointsMultiplier;
        }
        //calculate chance based on the total points. 
        for (int i = 0; i < this.entries.Count; i++) {
            this.entries[i].calculateChanceWithTotal(this.totalPoints);
            this.lootList.Add(this.entries[i].lootKey);
        }
        this.tableIsDirty = false;
    }
    
    //100% chance when there is only one entry
    //Drops from bag
    //unique till its out of loot
    //good for a super rare drop that players could be unlucky and never drop
    public string dropLootFromBag() {
        if (this.entries.Count == 0) return string.Empty;
        // An empty bag is refilled with every entry; when one entry is left it is returned
        // directly and the bag empties, so the next call starts a new cycle.
        if (this.bagEntries.Count == 0) {
            this.bagEntries.AddRange(this.entries);
        }
        if (this.bagEntries.Count == 1) {
            string ret = this.bagEntries[0].lootKey;
            this.bagEntries.Clear();
            return ret;
        }
        // Bag chances are about to overwrite the shared entries' chances, so the full table must
        // be recalculated before its next normal drop.
        this.tableIsDirty = true;
        float totalBagPoints = 0;
        for (int i = 0; i < this.bagEntries.Count; i++) {
            totalBagPoints += this.bagEntries[i].lootPoints * this.bagEntries[i].pointsMultiplier;
        }
        for (int i = 0; i < this.bagEntries.Count; i++) {
            this.bagEntries[i].calculateChanceWithTotal(totalBagPoints);
        }

        float roll = this.randomValue;
        float totalChance = 0;
        // With A at 10 points and B at 30, the shares are 0.25 and 0.75; a roll of 0.5 passes A
        // (0.25 is not greater) and takes B, which leaves A for the next call.
        for (int i = 0; i < this.bagEntries.Count; i++) {
            totalChance += this.bagEntries[i].chance;
            if (totalChance > roll) {
                string retEntry = this.bagEntries[i].lootKey;
                this.bagEntries.RemoveAt(i);
                return retEntry;
            }
        }
        // If the running sum never goes past the roll, the last entry in the bag is taken and
        // removed.
        string retEntryOnFailure = this.bagEntries[this.bagEntries.Count - 1].lootKey;
        this.bagEntries.RemoveAt(this.bagEntries.Count - 1);
        return retEntryOnFailure;
    }

    //Straight drop seems too rare for our balance.
    //instead I am going to drop twice and not have the same drop twice in a row.
    public string dropLoot() {
        if (this.entries.Count == 0) return string.Empty;
        if (this.tableIsDirty) {
            this.recalculatePercentages();
        }
        string pick1 = this.pick();
        string pick2 = this.pick();
        // If the first pick repeats the previous drop, the second pick is used instead, and it may
        // be the same key again.
        if (pick1 == this.lastPick) {
            pick1 = pick2;
        }
        this.lastPick = pick1;
        return pick1;
    }

    public string pick() {
        float randomVal = this.randomValue;
        float totalChance = 0;
        for (int i = 0; i < this.entries.Count; i++) {
            totalChance += this.entries[i].chance;
            // Unlike the bag draw this compares with >=, and it uses whatever chances were last
            // computed.
            if (totalChance >= randomVal) {
                return this.entries[i].lootKey;
            }
        }
        return this.entries[this.entries.Count - 1].lootKey;
    }

    public void AdjustChanceForEntry(string lootKey, float multiple, bool keepMultiplier = false) {
        for (int i = 0; i < this.entries.Count; i++) {
            if (this.entries[i].lootKey == lootKey) {
                // Multipliers compound: applying 2 and then 3 leaves 6. Only the first entry with
                // the key is changed, and chances are recomputed on the next dropLoot or
                // allEntries call.
                this.entries[i].pointsMultiplier = this.entries[i].pointsMultiplier * multiple;
                this.entries[i].keepMultiplier = keepMultiplier;
                this.tableIsDirty = true;
                return;
            }
        }
        this.tableIsDirty = true;
    }

    public void AdjustChanceForEntryWithAltKey(string alternateLootKey, float multiple, bool keepMultiplier = false) {
        for (int i = 0; i < this.entries.Count; i++) {
            // Finds the first entry with the alternate key and adjusts it through its main key.
            if (this.entries[i].alternateLootKey == alternateLootKey) {
                this.AdjustChanceForEntry(this.entries[i].lootKey, multiple, keepMultiplier);
                return;
            }
        }
        this.tableIsDirty = true;
    }

    public void AddAlternateLootKey(string lootKey, string alternateLootKey) {
        for (int i = 0; i < this.entries.Count; i++) {
            if (this.entries[i].lootKey == lootKey) {
                this.entries[i].alternateLootKey = alternateLootKey;
                return;
            }
        }
    }

    public void ResetAdjustedChances() {
        for (int i = 0; i < this.entries.Count; i++) {
            if (this.entries[i].keepMultiplier) continue;
            // Entries flagged keepMultiplier keep their multiplier through this reset.
            this.entries[i].pointsMultiplier = 1;
        }
        this.tableIsDirty = true;
    }

    private float randomValue {
        get {
            // The controller's generator is used when it is set; otherwise the value comes from
            // the deterministic controller.
            if (LootDropTableController.instance.prng != null) {
                float base_r = LootDropTableController.instance.prng.value;
                return base_r;
            } else {
                return DeterministicController.instance.value; 
            }
        }
    }
}
