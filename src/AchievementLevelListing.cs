/*
 * Switches one achievement level row between an unlocked, an in-progress and a locked look. Each
 * setter shows exactly one of the three star objects and tints both texts with the matching
 * colour, so the last setter called decides the state.
 */
using UnityEngine;
using UnityEngine.UI;


public class AchievementLevelListing : MonoBehaviour
{
	public GameObject unlockedStar;
	public GameObject inProgressStar;
	public GameObject lockedStar;
	public Text countText;
	public Text rankText;
	/// <summary>
	/// Each state has its own colour, so the count and rank text always match the visible star.
	/// </summary>
	public Color unlockedColor;
	public Color inProgressColor;
	public Color lockedColor;

	public void SetUnlocked()
	{
		this.unlockedStar.SetActive(true);
		this.inProgressStar.SetActive(false);
		this.lockedStar.SetActive(false);
		this.countText.color = this.unlockedColor;
		this.rankText.color = this.unlockedColor;
	}

	public void SetInProgress()
	{
		this.unlockedStar.SetActive(false);
		this.inProgressStar.SetActive(true);
		this.lockedStar.SetActive(false);
		this.countText.color = this.inProgressColor;
		this.rankText.color = this.inProgressColor;
	}

	public void SetLocked()
	{
		this.unlockedStar.SetActive(false);
		this.inProgressStar.SetActive(false);
		this.lockedStar.SetActive(true);
		this.countText.color = this.lockedColor;
		this.rankText.color = this.lockedColor;
	}
}
