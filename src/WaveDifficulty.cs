/*
 * Serializable ways to choose waves by difficulty: loot table or random list.
 */
using System;

[System.Serializable]
public enum WaveDifficulty
{
    lootTable,
    randomList
}
