/*
 * Serializable sources a mission wave can come from, such as lists, loot tables, bags or commands.
 */
using System;

[Serializable]
public enum MissionWaveType
{
    list,
    lootTable,
    tags,
    command,
    chunkedLootTable,
    chunkedLootBag,
    lootBag,
}
