/*
 * Serializable ways a multi-list picks entries: plain list, tags, or loot tables and bags, chunked
 * or not.
 */
using System;

[Serializable]
public enum MultiListType
{
    list,
    lootTable,
    tags,
    chunkedLootTable,
    lootBag,
    chunkedLootBag,
}
