/*
 * Serializable kinds of quest command block, covering raw commands, loot changes, powerup and
 * collectable drops, banners, panels, notifications, game over and starting quests.
 */
using System;

[Serializable]
public enum QuestCommandBlockType
{
    raw,
    lootChange,
    dropPowerupOnEnemy,
    dropPowerupInScene,
    showStatusBanner,
    forceGameOver,
    postNotification,
    autoDropPowerups,
    showPanel,
    hidePanel,
    startNewQuest,
    startNewQuestByName,
    dropCollectableOnEnemy,
    dropCollectableInScene,
    autoDropCollectables
}
