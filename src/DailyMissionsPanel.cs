using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The month's daily missions: one banner per day of the current month (cloud time's date), each
/// holding the mission DailyMissionController has for that date. Days up to today that have a
/// mission can be played, a past day only once it is unlocked with coins. Today's banner is
/// focused.
/// </summary>
public class DailyMissionsPanel : MonoBehaviour {

	public Color dateGrey;
	public Color bannerGrey;
	public Color bannerCompletedTint;
	public Color focusDateColor;
	public Color focusColor;

	public ScrollRect scrollRect;
	public float bannerHeight;
	public float focusedHeight;

	public Transform listParent;
	public DailyMissionsBanner bannerPrefab;

	List<DailyMissionsBanner> listEntries = new List<DailyMissionsBanner>();
	DailyMissionsBanner focusedEntry;
	int dayCount;

	void panelWillMoveIn()
	{
		DateTime today = CloudTime.utcTimeOnline().ToLocalTime().Date;

		// Banners for the longest month are made on the first visit and reused afterwards; the
		// days a shorter month lacks are hidden.
		while(listEntries.Count < 31)
		{
			DailyMissionsBanner banner = Instantiate(bannerPrefab, listParent);
			banner.name = bannerPrefab.name + (listEntries.Count + 1);
			listEntries.Add(banner);
		}

		PopulateList(today);
		FocusOnEntry(listEntries[today.Day - 1]);
	}

	void PopulateList(DateTime today)
	{
		Dictionary<DateTime, DailyMission> missions = SingletonMono<DailyMissionController>.instance.dailyMissionsByDate;
		dayCount = DateTime.DaysInMonth(today.Year, today.Month);

		for(int i = 0; i < listEntries.Count; i++)
		{
			DailyMissionsBanner banner = listEntries[i];
			banner.gameObject.SetActive(i < dayCount);
			if(i >= dayCount)
				continue;

			banner.day = i + 1;
			DateTime date = new DateTime(today.Year, today.Month, banner.day);
			missions.TryGetValue(date, out banner.mission);
			banner.dayNumberText.text = banner.day.ToString();

			// Later days and days without a mission keep their objective hidden and can't be played.
			bool playable = banner.mission != null && date <= today;
			if(playable)
				banner.setup();
			else
				banner.setupAsUnavailable();

			// A past day costs coins to play, unless it was unlocked before.
			Button button = banner.GetComponent<Button>();
			button.interactable = playable;
			button.onClick.RemoveAllListeners();
			if(playable && date < today && !banner.mission.isUnlocked)
				button.onClick.AddListener(banner.unlockMission);
			else
				button.onClick.AddListener(banner.playMission);

			banner.setBannerColours(dateGrey, playable && banner.mission.isCompleted ? bannerCompletedTint : bannerGrey);
		}
	}

	void FocusOnEntry(DailyMissionsBanner entry)
	{
		if(focusedEntry)
		{
			focusedEntry.revertFocus();
			focusedEntry.focusImage.SetActive(false);
		}

		focusedEntry = entry;
		entry.setFocusColours(focusDateColor, focusColor);
		entry.focusImage.SetActive(true);

		SetBannerPositions();

		// 1 is the top of the list: the first day of a 31-day month is 1, the 16th is 0.5.
		scrollRect.verticalNormalizedPosition = 1 - (float)(entry.day - 1) / (dayCount - 1);
	}

	/// <summary>
	/// Banners are laid out downward from the top of the list; the focused one is taller.
	/// </summary>
	void SetBannerPositions()
	{
		float y = 0;
		for(int i = 0; i < dayCount; i++)
		{
			float height = listEntries[i] == focusedEntry ? focusedHeight : bannerHeight;
			listEntries[i].rectTransform.sizeDelta = new Vector2(listEntries[i].rectTransform.sizeDelta.x, height);
			listEntries[i].rectTransform.anchoredPosition = new Vector2(0, y - height * 0.5f);
			y -= height;
		}
		scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, -y);
	}
}
