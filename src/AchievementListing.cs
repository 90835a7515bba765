/*
 * Draws one achievement group row in a list. setup fills the name, a one-based number, the icon
 * and the per-level stars from achievementGroup, which must be assigned first. setFocusColours and
 * revertFocus swap the banner colour, text size and icon visibility for the focused row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class AchievementListing : MonoBehaviour
{
	public Text achievementText;
	public Text numberText;
	public int normalTextSize;
	public int focusedTextSize;
	public GameObject completeImage;
	public GameObject focusImage;
	public GameObject[] starParents;
	public GameObject[] inProgressStars;
	public GameObject[] unlockedStars;
	public Image bannerImage;
	public Image icon;
	/// <summary>
	/// Banner colour that revertFocus restores; setBannerColours sets it, and setFocusColours saves
	/// it again.
	/// </summary>
	private Color lastBannerColour;
	internal LayoutElement layoutElement;
	internal RectTransform rectTransform;
	internal AchievementGroup achievementGroup;

	public void Awake()
	{
		this.layoutElement = base.GetComponent<LayoutElement>();
		this.rectTransform = (base.transform as RectTransform);
	}

	public void setup(int num)
	{
		this.achievementText.text = this.achievementGroup.LocalizedName(1);
		this.numberText.text = (num + 1).ToString();
		// Slot index i covers level i + 1. For example, with currentLevel 2 and progress above
		// zero on level 2, only slot 1 shows the in-progress star, and slots beyond levels.Count
		// stay hidden.
		int currentLevel = this.achievementGroup.currentLevel;
		this.icon.sprite = this.achievementGroup.icon;
		for (int i = 0; i < this.inProgressStars.Length; i++)
		{
			this.starParents[i].SetActive(i < this.achievementGroup.levels.Count);
			if (this.starParents[i].activeSelf)
			{
				this.unlockedStars[i].SetActive(this.achievementGroup.LevelUnlocked(i + 1));
				this.inProgressStars[i].SetActive(currentLevel == i + 1 && this.achievementGroup.ProgressForLevel(i + 1) > 0);
			}
		}
	}

	public void setBannerColours(Color bannerColour)
	{
		this.bannerImage.color = bannerColour;
		this.lastBannerColour = bannerColour;
	}

	public void setFocusColours(Color bannerColour)
	{
		// Saves the current banner colour before overwriting it, so calling this twice without
		// revertFocus in between would save the focus colour itself.
		this.lastBannerColour = this.bannerImage.color;
		this.bannerImage.color = bannerColour;
		this.achievementText.resizeTextMaxSize = this.focusedTextSize;
		this.numberText.resizeTextMaxSize = this.focusedTextSize;
		this.icon.gameObject.SetActive(true);
	}

	public void revertFocus()
	{
		this.bannerImage.color = this.lastBannerColour;
		this.achievementText.resizeTextMaxSize = this.normalTextSize;
		this.numberText.resizeTextMaxSize = this.normalTextSize;
		this.icon.gameObject.SetActive(false);
	}

	public void setupAsUnavailable()
	{
		this.achievementText.text = "???";
	}

	public void HighlightUnlock(int level)
	{
	}

	private void addObservers()
	{
	}

	private void removeObservers()
	{
	}
}
