/*
 * Plain data for one day's daily reward: either coins or a mystery item.
 */
using UnityEngine;

public class DailyReward {
	public int dayIndex;
	public int coinAmount = 0;
	public bool isMystery = false;
	public string mysteryID;
}
