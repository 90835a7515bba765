using System;

/// <summary>
/// Only lootTable and randomList share ordinals with WaveDifficulty.
/// </summary>
[System.Serializable]
public enum WaveSpawnType
{
    lootTable, // When coming from a loot table, this is when the difficulty determines the resource weighting. Not weighted when spawning
    randomList,
	lootBag, // when selecting the wave
	chunkedLootTable, // when selecting the wave and the chunk
	chunkedLootBag, // selecting chunks and waves from bags
}
