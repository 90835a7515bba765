/*
 * Fills an achievement reward panel from a static hand-off slot. Another caller stores the data in
 * achievementToShow, and panelWillMoveIn reads it once and clears it. panelDidMoveOut resets
 * isShowing and posts a finish notification.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class AchievementDisplay : MonoBehaviour
{
	public static AchievementDisplayData? achievementToShow;
	public static bool isShowing;
	public Text nameText;
	public GameObject[] starParents;
	public GameObject[] unlockedStars;

	public void panelWillMoveIn()
	{
		if (!AchievementDisplay.achievementToShow.HasValue)
		{
			MDebug.LogError("No achievement data to show!", null);
			return;
		}
		AchievementDisplay.isShowing = true;
		MDebug.Log("showing reward for group: " + AchievementDisplay.achievementToShow.Value.group.id, null);
		this.nameText.text = AchievementDisplay.achievementToShow.Value.group.LocalizedName(AchievementDisplay.achievementToShow.Value.level);
		this.UpdateDots(AchievementDisplay.achievementToShow.Value.level, AchievementDisplay.achievementToShow.Value.group.levels.Count);
		// Cleared after use so the same reward is not shown again on the next move-in.
		AchievementDisplay.achievementToShow = null;
	}

	public void panelDidMoveOut()
	{
		AchievementDisplay.isShowing = false;
		NotificationServer.instance.postNotification("AchievementDisplayFinishedNotification");
	}

	/// <summary>
	/// Example: level 2 with 3 dots shows parents 0 to 2 and fills stars 0 and 1. starParents must
	/// be at least as long as unlockedStars, because the loop runs over unlockedStars.
	/// </summary>
	private void UpdateDots(int achievementLevel, int numDots)
	{
		for (int i = 0; i < this.unlockedStars.Length; i++)
		{
			this.starParents[i].SetActive(i < numDots);
			if (this.starParents[i].activeSelf)
			{
				this.unlockedStars[i].SetActive(i < achievementLevel);
			}
		}
	}
}
