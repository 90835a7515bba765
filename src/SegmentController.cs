/// <summary>
/// Player segments: membership flags and action counters, kept with the player's save.
/// </summary>
public static class SegmentController
{
	/// <summary>
	/// Stores "YES" under "segment_" followed by the segment's name.
	/// </summary>
	public static void setPlayerInSegment(PlayerSegment segment)
	{
		EconomyController.setPlayerStringForKey("segment_" + segment, "YES");
		MDebug.Log("[SEGMENT] Player is in segment " + segment);
	}

	/// <summary>
	/// Each of these adds one to the counter named after the method itself.
	/// </summary>
	public static void openedAchievementScreen() { count("openedAchievementScreen"); }
	public static void achievementWasClaimed() { count("achievementWasClaimed"); }
	public static void rentedBoostWithCoins() { count("rentedBoostWithCoins"); }
	public static void watchedBoostAd() { count("watchedBoostAd"); }
	public static void completedDailyMission() { count("completedDailyMission"); }
	public static void watchedEarnCoinsAd() { count("watchedEarnCoinsAd"); }
	public static void openedGoldenTicketScreen() { count("openedGoldenTicketScreen"); }
	public static void purchasedGoldenTicketPack() { count("purchasedGoldenTicketPack"); }
	public static void watchedContinueAd() { count("watchedContinueAd"); }
	public static void watchedDailyMissionsContinueAd() { count("watchedDailyMissionsContinueAd"); }

	/// <summary>
	/// The counter key is "segmentCount_" plus the action, so watchedBoostAd() raises
	/// segmentCount_watchedBoostAd by 1.
	/// </summary>
	private static void count(string action)
	{
		EconomyController.incrementPlayerIntForKey("segmentCount_" + action, 1);
	}
}
