/*
 * Drives a vertically scrolling achievements list. The banner nearest the viewport centre is
 * enlarged and focused, its group's levels and progress dots are shown in the info area, and a
 * scroll that slows down is snapped onto a banner. On moving in, it caches list entries and dots
 * once. Over the next few frames it lays out the list, focuses the first entry, jumps to the last
 * displayed entry, and clears inSetup, which blocks UpdateFocus while layout settles. It also
 * claims unlocked levels that have no ticket, group by group, with a scroll, highlight and coin
 * explosion for each. The static showingRewards flag keeps these runs from overlapping each other
 * and the info panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Ellavex;

public class AchievementsPanel : MonoBehaviour {

	/// <summary>
	/// True from panelWillMoveIn until panelWillMoveOut.
	/// </summary>
	public static bool isShowing { get; private set; }
	
	public Color bannerGrey;
	public Color focusColor;
	public Color bannerCompletedTint;

	public ScrollRect scrollRect;
	public float bannerHeight;
	public float focusedHeight;
	public float bannerSpacing;
	public float snapAtVelocity;
	/// <summary>
	/// Scales how far the current scroll velocity is projected ahead when UpdateFocus picks the
	/// entry to snap to.
	/// </summary>
	public float snapProjection = 1;
	public float snapDuration;
	public float achievementRewardPause;

	public Text descriptionText;
	public Text currProgressText;
	public AchievementLevelListing[] levelListings;
    public Button backButton;
	public RawImage coinExplodeOverlay;

	/// <summary>
	/// Every AchievementListing child of listParent in sibling order; PopulateList binds entry i to
	/// achievementGroups[i].
	/// </summary>
	List<AchievementListing> listEntries = new List<AchievementListing>();
	public Transform listParent;
	public Transform dotsParent;
    /// <summary>
    /// Only the active children of the scroll content, in sibling order; snap positions and
    /// currentlyDisplayedEntry index into this list.
    /// </summary>
    List<AchievementListing> activeListings = new List<AchievementListing>();
    List<Image> dots = new List<Image>();

    AchievementListing focusedEntry;
    /// <summary>
    /// While true, UpdateFocus ignores scroll events and FocusOnEntry re-applies focus even to the
    /// already focused entry.
    /// </summary>
    bool inSetup = false;
    /// <summary>
    /// Set during a programmatic ScrollToEntry so UpdateFocus does not start its own snap
    /// mid-animation; CancelSnap clears it.
    /// </summary>
    bool suppressSnap = false;
    bool suppressButtonClicks = false;

    private bool sizesInitialised = false;
    float paddingHeight;
    /// <summary>
    /// Extra height of the focused banner in banner units, for example focusedHeight 150 and
    /// bannerHeight 100 give a ratio of 1.5 and a difference of 0.5.
    /// </summary>
    float focusedSizeRatio;
    float focusedSizeDifference;

    int currentlyDisplayedEntry = 0;

    /// <summary>
    /// Non-null while a snap or scroll lerp is running.
    /// </summary>
    Coroutine snapRoutine = null;
	/// <summary>
	/// Normalized scroll position from the previous UpdateFocus call, used to estimate scroll
	/// velocity.
	/// </summary>
	float lastVertNormPos;

	void panelWillMoveIn()
	{
		inSetup = true;
		isShowing = true;
		
		// Done only once, so that repeated shows neither add UpdateFocus as a listener again nor
		// append duplicate dots and entries.
		if(!sizesInitialised)
		{
			sizesInitialised = true;
			
			focusedSizeRatio = focusedHeight / bannerHeight;
			focusedSizeDifference = focusedSizeRatio - 1;

			scrollRect.onValueChanged.AddListener(UpdateFocus);

			for (int i = 0; i < dotsParent.childCount; i++) {
				dots.Add(dotsParent.GetChild(i).GetComponent<Image>());
			}

			for(int i = 0; i < listParent.childCount; i++)
				listEntries.Add(listParent.GetChild(i).GetComponent<AchievementListing>());
		}
		
		// Deferred a frame so the viewport rect has its laid-out height; half of it is the padding
		// that lets the first banner sit at the centre.
		AnimationHelper.playOnNextFrame(this, () => {
			paddingHeight = scrollRect.viewport.rect.height * 0.5f;
			PopulateList();
			FocusOnEntry(listEntries[0]);
		});

		// Runs after the list is populated; SnapToEntry sets inSetup again and schedules its own
		// clear, so the four-frame clear below comes no earlier.
		AnimationHelper.playAfterFrames(this, 2, () => {
			SnapToEntry(currentlyDisplayedEntry);
		});
		AnimationHelper.playAfterFrames(this, 4, () => { inSetup = false; });

		// On the first ever view, the info panel is shown after half a second instead of claiming
		// rewards. showingRewards stays true during that delay so CheckForUnclaimedReward exits
		// early, and the flag is saved at once so later shows take the else branch.
		if(!MathfExtensions.parseBool(EconomyController.playerStringForKey("hasViewedAchievements", null)))
		{
			backButton.interactable = false;
            showingRewards = true;
            EconomyController.setPlayerStringForKey("hasViewedAchievements", "true");
			AnimationHelper.playAfterDelay(this, 0.5f, () =>
			{
                showingRewards = false;
                backButton.interactable = true;
				ShowInfo();
			});
		}
		else
			StartCoroutine(CheckForUnclaimedReward());

		// An achievement unlocked while the panel is showing triggers another claim pass.
		NotificationServer.instance.addObserver(this.gameObject, "AchievementUnlockedNotification", () => {
			StartCoroutine(CheckForUnclaimedReward());
		});

		SegmentController.openedAchievementScreen();
	}

	/// <summary>
	/// For each group, every level that is unlocked but has no ticket is granted. count is how many
	/// were claimed, and newLevel is the highest one, for example levels 1 and 2 unlocked with 1
	/// already ticketed gives count 1 and newLevel 2. The back button stays disabled until every
	/// group has been processed.
	/// </summary>
	IEnumerator CheckForUnclaimedReward(float delay = 0.5f)
	{
        // Exits if another pass or the first-view info flow already holds the flag.
        if (showingRewards)
            yield break;

        showingRewards = true;

        for (int g = 0; g < AchievementController.instance.achievementGroups.Count; g++)
		{
			AchievementGroup group = AchievementController.instance.achievementGroups[g];
			int count = 0;
			int newLevel = 0;

			// Levels are numbered from 1, so the loop runs to Count inclusive.
			for(int i = 1; i <= group.levels.Count; i++)
			{
				if(group.LevelUnlocked(i) && !group.GotTicketForLevel(i))
				{
					count++;
					newLevel = i;
					group.GrantTicketForLevel(i);
					SegmentController.achievementWasClaimed();
				}
			}

			if(count > 0)
			{
				backButton.interactable = false;
				yield return new WaitForSeconds(delay);

				//Highlight it
				listEntries[g].HighlightUnlock(newLevel);
				// Uses the group index g as the activeListings index, and the wait that follows
				// gives that scroll its snapDuration to finish.
				ScrollToEntry(g);

				yield return new WaitForSeconds(snapDuration);
			
				//Do Explosion
				BonusCoinExploder bonusExploder = FindObjectOfType<BonusCoinExploder>();

				// Without an exploder in the scene the explosion is skipped, but the reward sound
				// still plays.
				if(bonusExploder != null)
				{
					coinExplodeOverlay.gameObject.SetActive(true);
					bool done = false;
					bonusExploder.explodeTickets(count, () => done = true);
					coinExplodeOverlay.texture = bonusExploder.displayTexture;
					// Polls each frame until explodeTickets invokes its completion callback.
					while(!done)
						yield return null;

					coinExplodeOverlay.gameObject.SetActive(false);
				}

				SoundController.playSoundEvent(SoundEventType.ticketReward);
			}
		}
        backButton.interactable = true;
        showingRewards = false;
    }

	public void DismissReward()
	{
		GameController.instance.hidePanelWithName("AchievementRewardPanel");

		StartCoroutine(CheckForUnclaimedReward());
	}

	public void DismissInfoPanel ()
	{
		GameController.instance.hidePanelWithName("AchievementsInfoPanel");
		GameController.instance.showPanelWithName("AchievementsBackButton");

		StartCoroutine(CheckForUnclaimedReward());
	}

    void panelWillMoveOut()
    {
        isShowing = false;
        NotificationServer.instance.removeObserver(this.gameObject, "AchievementUnlockedNotification");
    }

    /// <summary>
    /// Binds groups to entries by index, hides spare entries and rebuilds activeListings. The
    /// content height leaves exactly (n−1)·bannerHeight of scroll range, so normalized position 1
    /// shows the first entry and 0 the last. For example, 5 entries, bannerHeight 100 and viewport
    /// 800 give content 1200 and range 400.
    /// </summary>
    public void PopulateList()
    {
		List<AchievementGroup> availableGroups = AchievementController.instance.achievementGroups;

		for (int i = 0; i < listEntries.Count; i++)
		{
			if(i < availableGroups.Count)
			{
				listEntries[i].gameObject.SetActive(true);
				AchievementGroup group = availableGroups[i];
				listEntries[i].achievementGroup = group;
				listEntries[i].setup(i);
				if(group.allLevelsComplete)
					listEntries[i].setBannerColours(bannerCompletedTint);
				else
					listEntries[i].setBannerColours(bannerGrey);
			}
			else
			{
				listEntries[i].gameObject.SetActive(false);
			}
		}

		activeListings.Clear();
		for (int i = 0; i < scrollRect.content.transform.childCount; i++) {
			if(scrollRect.content.transform.GetChild(i).gameObject.activeSelf) {
				activeListings.Add(scrollRect.content.transform.GetChild(i).GetComponent<AchievementListing>());
			}
		}
		scrollRect.content.sizeDelta = new Vector2(0, (activeListings.Count - 1) * bannerHeight + scrollRect.viewport.rect.height);

		UpdateInfo();
    }
    
	public void PickerSelectItem(GameObject item)
	{
		FocusOnEntry(item.GetComponent<AchievementListing>());
	}

	/// <summary>
	/// Hides every level row, then fills as many rows as both the group's levels and the available
	/// rows allow, numbering levels from 1.
	/// </summary>
	void UpdateInfo()
	{
		for (int i = 0; i < levelListings.Length; i++) {
			levelListings[i].gameObject.SetActive(false);
		}

		//UPDATE INFO
		if(focusedEntry && focusedEntry.achievementGroup != null)
		{
			AchievementGroup group = focusedEntry.achievementGroup;

			List<AchievementLevel> levels = group.levels;

			//Update parameters size count
			int activeParams = Mathf.Min(levels.Count, levelListings.Length);

			int currLevel = focusedEntry.achievementGroup.currentLevel;

			descriptionText.text = group.LocalizedDescription(currLevel);

			for (int i = 0; i < activeParams; i++)
			{
				levelListings[i].gameObject.SetActive(true);
				string name = group.LocalizedName(i + 1);
				int progress = group.ProgressForLevel(i + 1);

                // A fully completed group shows each row as full.
                if (group.allLevelsComplete)
                {
                    progress = group.levels[i].requiredScore;
                }

                levelListings[i].countText.text = progress + " / " + group.levels[i].requiredScore;
                // Escort scores are shown in minutes by integer division, for example 150 / 300
                // becomes "2 / 5".
                if (group.scoreID.ToLower() == "escortseconds")
                {
                    levelListings[i].countText.text = progress / 60 + " / " + group.levels[i].requiredScore / 60;
                }

                if (currLevel == i + 1)
                    currProgressText.text = levelListings[i].countText.text;
                
				// Rank labels are shown only when more than one row is visible.
				levelListings[i].rankText.gameObject.SetActive(activeParams > 1);

				if(group.LevelUnlocked(i + 1))
				{
					levelListings[i].SetUnlocked();
				}
				else if(currLevel == i + 1)
				{
					levelListings[i].SetInProgress();
				}
				else
				{
					levelListings[i].SetLocked();
				}
			}

			// Despite the names, maxScore is the progress toward currLevel and totalScore its
			// requirement; currLevel must be at least 1 because it indexes levels at currLevel −
			// 1.
			int maxScore = group.ProgressForLevel(currLevel);
			int totalScore = group.levels[currLevel - 1].requiredScore;
			// Shows one dot per required point, up to the number of dots available.
			int activeDots = Mathf.Min(totalScore, dots.Count);

			for (int i = 0; i < dots.Count; i++) {
				dots[i].gameObject.SetActive(i < activeDots);
			}

			// Maps progress from the 1..totalScore range onto 1..activeDots and truncates to a
			// whole count of lit dots.
			int activeDotsAdjusted = (int)MathfExtensions.Map(maxScore,1,totalScore,1,activeDots);

			if(group.allLevelsComplete)
				activeDotsAdjusted = activeDots;

			for (int i = 0; i < dots.Count; i++) {
				dots[i].color = i < activeDotsAdjusted ? Color.white : Color.black;
			}
		}
	}

	/// <summary>
	/// Stacks the active banners downward from −paddingHeight. The focused banner gets half its
	/// extra height on each side, so it grows evenly around its slot. For example, with
	/// bannerHeight 100 and difference 0.5 and entry 0 focused, the start is −pad+25, then −25
	/// places entry 0 at −pad, and entry 1 lands at −pad−125.
	/// </summary>
	void SetBannerPositions()
	{
		float currPos =	-paddingHeight + 
						0.5f * bannerHeight * 
							focusedSizeDifference;

		for (int i = 0; i < activeListings.Count; i++)
		{
			if(activeListings[i] == focusedEntry)
				currPos -= focusedSizeDifference * bannerHeight * 0.5f;

			activeListings[i].rectTransform.anchoredPosition = new Vector2(0, currPos);
			
			if(activeListings[i] == focusedEntry)
				currPos -= focusedSizeDifference * bannerHeight * 0.5f;

			currPos -= bannerHeight;
		}
	}

	/// <summary>
	/// The previously focused banner shrinks back to bannerHeight − bannerSpacing and the new one
	/// grows to focusedHeight − bannerSpacing, so bannerSpacing stays as a gap. A null entry clears
	/// focus without refreshing the info or positions.
	/// </summary>
	void FocusOnEntry(AchievementListing entry)
	{
		if(entry == focusedEntry && !inSetup)
			return;

		if(focusedEntry)
		{
			focusedEntry.revertFocus();
			
			focusedEntry.rectTransform.sizeDelta =
				new Vector2(
					focusedEntry.rectTransform.sizeDelta.x,
					bannerHeight - bannerSpacing
				);
		}

		focusedEntry = entry;

		if(!entry)
			return;

		entry.setFocusColours(focusColor);
		
		entry.rectTransform.sizeDelta =
			new Vector2(
				entry.rectTransform.sizeDelta.x, 
				focusedHeight - bannerSpacing
			);

		UpdateInfo();
		SetBannerPositions();
	}

	/// <summary>
	/// Jumps without animation to position 1 − entry/(n−1), for example entry 2 of 5 gives 0.5.
	/// inSetup stops the onValueChanged fired by the assignment from re-focusing, and it is cleared
	/// two frames later.
	/// </summary>
	void SnapToEntry(int entry)
	{
		currentlyDisplayedEntry = entry;
		inSetup = true;
		CancelSnap();
		float newPos = 1 - (float)entry / (activeListings.Count - 1);
		scrollRect.verticalNormalizedPosition = newPos;
		FocusOnEntry(activeListings[entry]);
		AnimationHelper.playAfterFrames(this, 2, () => { inSetup = false; });
	}

	void CancelSnap()
	{
		suppressSnap = false;

		if(snapRoutine == null)
			return;

		StopCoroutine(snapRoutine);
		snapRoutine = null;
	}

	/// <summary>
	/// Animated counterpart of SnapToEntry. One frame after the lerp ends, CancelSnap clears
	/// suppressSnap and UpdateFocus settles focus on the final position.
	/// </summary>
	void ScrollToEntry(int entry)
	{
		CancelSnap();

		suppressSnap = true;
		currentlyDisplayedEntry = entry;

		if(activeListings.Count == 0)
			return;

		float targetScrollPos = 1 - (float)entry / (activeListings.Count - 1);
		float basePosition = scrollRect.verticalNormalizedPosition;

		snapRoutine = AnimationHelper.lerpMe(this, snapDuration, (float t) => {
			scrollRect.verticalNormalizedPosition = Mathf.Lerp(basePosition, targetScrollPos, t);
		}, () => {
			AnimationHelper.playOnNextFrame(this, () => {
				CancelSnap();
				suppressButtonClicks = false;
				UpdateFocus(scrollRect.normalizedPosition);
			});
		}, AnimationHelper.Instance.easeOut);
	}

	/// <summary>
	/// localY is the scroll position in entry units, for example 5 entries at y 0.4 give 2.4, which
	/// focuses entry 2. When no snap is suppressed or running, the S key and mouse are up, and
	/// speed is below snapAtVelocity, it snaps to the nearest entry after projecting the velocity
	/// ahead.
	/// </summary>
	void UpdateFocus(Vector2 scrollPos)
	{
		if(inSetup || activeListings.Count == 0)
			return;

		float normLength = activeListings.Count - 1;
		float localY = (1 - scrollPos.y) * (activeListings.Count - 1);

		int entry = Mathf.Clamp(Mathf.RoundToInt(localY), 0, activeListings.Count - 1);
		
		currentlyDisplayedEntry = entry;

		FocusOnEntry(activeListings[entry]);
		
		if(!suppressSnap && !Input.GetKey(KeyCode.S))
		{
			// A new press cancels a running snap so the user can grab the list.
			if(snapRoutine != null && Input.GetMouseButtonDown(0))
				CancelSnap();

			if(!Input.GetMouseButton(0) && snapRoutine == null && Mathf.Abs(scrollRect.velocity.y) < snapAtVelocity)
			{
				float normalizedVelocity = (scrollRect.verticalNormalizedPosition - lastVertNormPos) / Time.deltaTime;
				float projectedPos = localY - normalizedVelocity * snapDuration * snapProjection * normLength;

				int snapEntry = Mathf.Clamp(Mathf.RoundToInt(projectedPos), 0, activeListings.Count - 1);
				// Continuing the example, snapEntry 2 gives dist 0.4, and the target is 0.4 +
				// 0.4/4 = 0.5, which is localY 2.
				float dist = localY - snapEntry;

				//fuzz
				if(Mathf.Abs(dist) > 0.001f)
				{
					float basePosition = scrollRect.verticalNormalizedPosition;
					float targetPosition = basePosition + dist / normLength;

					snapRoutine = AnimationHelper.lerpMe(this, snapDuration, (float t) => {
						// Starts by carrying on with 0.75 of the measured velocity, and the t·t
						// weight lets that momentum fade into the target.
						scrollRect.verticalNormalizedPosition = Mathf.Lerp(basePosition + normalizedVelocity * 0.75f * t * snapDuration, targetPosition, t * t);
					}, () => {
						snapRoutine = null;
					}, AnimationHelper.Instance.linear);
				}
			}
		}

		// Stored on every call so the next call can estimate velocity.
		lastVertNormPos = scrollRect.verticalNormalizedPosition;
	}

    /// <summary>
    /// Shared by every instance; true while a reward pass or the first-view delay is running.
    /// </summary>
    static internal bool showingRewards = false;

	public void ShowInfo()
    {
        // The info panel is refused while rewards are being shown.
        if (showingRewards)
            return;
        
		GameController.instance.showPanelWithName("AchievementsInfoPanel");
		GameController.instance.hidePanelWithName("AchievementsBackButton");
	}
	
	public void hideInfo()
	{
		GameController.instance.showPanelWithName("AchievementsBackButton");
		GameController.instance.hidePanelWithName("AchievementsInfoPanel");
		StartCoroutine(CheckForUnclaimedReward());
	}
}
