/// <summary>
/// Names the measures an achievement can be scored by, from points and coins to enemies defeated
/// and quests completed.
/// </summary>
public enum AchievementScoringType
{
    Points,
    CoinsCollected,
    PilotsUnlocked,
    EnemiesDefeated,
    ObjectiveTypesCompleted,
    ConsecutiveDaysPlayed,
    UpgradeScreenBoostsBought,
    CoinsSpentOnBoosts,
    SidekicksUsed,
    BallBounces,
    DailyMissionsCompleted,
    DailyMissionMonthsCleared,
    GoldenTicketsCollected,
    ObjectiveVariantsCompleted,
    ObjectiveGoalCollected,
    QuestsCompleted,
}
