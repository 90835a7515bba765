/// <summary>
/// Player segments by spending, ad-watching, mission and achievement habits, or score band; unknown
/// is -1, so buyer starts at 0.
/// </summary>
public enum PlayerSegment
{
    unknown = -1,
    buyer,
    continueAdWatcher,
    earnCoinsAdWatcher,
    dailyMissionsPlayer,
    goldenTicketBuyer,
    achievementHunter,
    boostAdsWatcher,
    dailyMissionsContinueAdWatcher,
    boostRenterCoins,
    doublerBuyer,
    lowScore,
    mediumScore,
    highScore,
    extremeScore, // only for missions
}
