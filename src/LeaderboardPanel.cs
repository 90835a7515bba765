/*
 * Leaderboard screen with a scrolling list in which the row nearest the viewport centre is
 * enlarged and focused. On moving in, it collects the pre-built rows once. A frame later it asks
 * SteamController for the player's entry, then the top entries, then, if the player ranks far
 * below them, a window around the player. PopulateList fills rows in order with a spacer between
 * the two sections, sizes the content and scrolls to the player. Scroll changes call UpdateFocus,
 * which maps the position to a row in banner units, focuses it and starts a snap once the drag
 * slows.
 */
using System.Collections.Generic;
using Ellavex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class LeaderboardPanel : SingletonMono<LeaderboardPanel>
{
	public Color bannerGrey;
	public Color focusColor;
	public Color bannerSelfTint;
	public ScrollRect scrollRect;
	public float bannerHeight;
	public float focusedHeight;
	public float bannerSpacing;
	public float snapAtVelocity;
	public float snapDuration;
	public Text descriptionText;
	public Text currRank;
	public Button backButton;
	public Transform listParent;
	public GameObject waitOverlay;
	public RectTransform sectionSpacer;
	public Toggle regularHighScoresButton;
	public Toggle globalButton;
	public int numTopEntries;
	public int numEntriesNearPlayer;

	public static bool isShowing { get; private set; }

	private LeaderboardListing focusedEntry;
	/// <summary>
	/// While true, the toggle handlers skip requests and UpdateFocus does nothing. panelWillMoveIn
	/// clears it after four frames, SnapToEntry after two.
	/// </summary>
	private bool inSetup = false;
	private bool suppressSnap = false;
	private bool suppressButtonClicks = false;
	private bool sizesInitialised = false;
	private bool showingGlobalScores;
	private bool showingBallScores;
	/// <summary>
	/// Half the viewport height, so the first and last rows can sit at the viewport centre.
	/// </summary>
	private float paddingHeight;
	private float focusedSizeRatio;
	private float focusedSizeDifference;
	/// <summary>
	/// Sibling index of the spacer, equal to the number of top entries. Rows at or past it are
	/// offset by the spacer's height.
	/// </summary>
	private int spacerIndex;	
	private Coroutine snapRoutine;
	/// <summary>
	/// Normalized scroll position at the previous UpdateFocus call, used to estimate scroll speed.
	/// </summary>
	private float lastVertNormPos;

	/// <summary>
	/// Scales how far ahead along the current speed the snap looks; 0 snaps to the row under the
	/// centre.
	/// </summary>
	public float snapProjection = 1f;

	/// <summary>
	/// listEntries holds every row under listParent, reused in order; activeListings holds the
	/// visible ones in content sibling order.
	/// </summary>
	private List<LeaderboardListing> listEntries = new List<LeaderboardListing>();
	private List<LeaderboardListing> activeListings = new List<LeaderboardListing>();
	private List<Image> dots = new List<Image>();

	private void panelWillMoveIn()
	{		
		inSetup = true;
		isShowing = true;
		waitOverlay.SetActive(true);

		if (!sizesInitialised)
		{
			sizesInitialised = true;
			// Example: focusedHeight 150 and bannerHeight 100 give a ratio of 1.5, so a focused
			// row takes 0.5 extra banners.
			focusedSizeRatio = focusedHeight / bannerHeight;
			focusedSizeDifference = focusedSizeRatio - 1f;
			scrollRect.onValueChanged.AddListener(UpdateFocus);
			for (int i = 0; i < listParent.childCount; i++)
			{
				var l = listParent.GetChild(i).GetComponent<LeaderboardListing>();
				if (l)
				{
					listEntries.Add(l);
				}
			}

			// inSetup is already true, so firing the listeners only records the high-score and
			// global modes without requesting.
			regularHighScoresButton.onValueChanged.Invoke(true);
			globalButton.onValueChanged.Invoke(true);
		}

		// The viewport height is read on the next frame, after the panel is shown, and the request
		// follows.
		AnimationHelper.playOnNextFrame(this, () =>
			{
				paddingHeight = scrollRect.viewport.rect.height * 0.5f;
				RequestEntries();
			});

		AnimationHelper.playAfterFrames(this, 4, () =>
			{
				inSetup = false;
			});

		// On the first visit only, the back button is disabled and the info panel opens after half
		// a second. The flag is saved at once.
		if (!EconomyController.playerStringForKey("hasViewedLeaderboard").parseBool())
		{
			backButton.interactable = false;
			EconomyController.setPlayerStringForKey("hasViewedLeaderboard", "true");
			AnimationHelper.playAfterDelay(this, 0.5f, () =>
				{
					backButton.interactable = true;
					ShowInfo();
				});
		}
	}

	private void panelWillMoveOut()
	{		
		isShowing = false;
	}

	public void SetGlobal(bool globalActive)
	{
		showingGlobalScores = globalActive;

		// Each toggle handler updates its flag on any change but requests only when switched on
		// outside setup, so a switch that turns one off and its partner on requests once.
		if (inSetup || !globalActive)
		{
			return;
		}
		RequestEntries();
	}

	public void SetFriends(bool friendsActive)
	{
		// Friends mode is stored as not-global.
		showingGlobalScores = !friendsActive;
		if (inSetup || !friendsActive)
		{
			return;
		}
		RequestEntries();
	}

	public void SetHighScoreBoard(bool highScoresActive)
	{
		showingBallScores = !highScoresActive;

		if (inSetup || !highScoresActive)
		{
			return;
		}
		RequestEntries();
	}

	public void SetBallModeBoard(bool ballModeActive)
	{
		showingBallScores = ballModeActive;

		if (inSetup || !ballModeActive)
		{
			return;
		}
		RequestEntries();
	}


	private void RequestEntries()
	{
		waitOverlay.SetActive(true);
		string boardID = showingBallScores ? SteamController.instance.ballScoresBoardID : SteamController.instance.highScoresBoardID;
		SteamController.GetCurrentPlayerLeaderboardEntry(boardID, playerEntry =>
			{
				// Example with numTopEntries 10 and numEntriesNearPlayer 2: rank 12 is at most 13,
				// so ranks 1 to 14 are requested and the player arrives inside the top list. Rank
				// 20 keeps the request at 1 to 10.
				int numberToRequest = numTopEntries;
				if (playerEntry.Length > 0)
				{
					if (playerEntry[0].rank <= (numTopEntries+numEntriesNearPlayer+1))
					{
						numberToRequest = playerEntry[0].rank + numEntriesNearPlayer;
					}
				}
				SteamController.GetLeaderboardEntries(boardID, (topEntries) => 
					{
						if (playerEntry.Length > 0)
						{
							// The window is fetched only when the player ranks beyond the top list
							// plus the near range plus one. For rank 20 with 10 top entries, ranks
							// 18 to 22 are requested.
							if (playerEntry[0].rank > (topEntries.Length+numEntriesNearPlayer+1))
							{
								SteamController.GetLeaderboardEntries(boardID, nearEntries => 
									{
										PopulateList(topEntries, nearEntries);
									}, showingGlobalScores, playerEntry[0].rank - numEntriesNearPlayer, playerEntry[0].rank + numEntriesNearPlayer);
							}
							else
							{
								PopulateList(topEntries, null);
							}
						}
						else
						{
							// With no entry for the player, only the top list is shown.
							PopulateList(topEntries, null);
						}
					}, showingGlobalScores, 1, numberToRequest);
			});
	}

	public void PopulateList(LeaderboardEntry[] topEntries, LeaderboardEntry[] entriesNearPlayer)
	{
		waitOverlay.SetActive(false);
		// The spacer is shown only when a near-player list exists, and it sits as a sibling right
		// after the top rows.
		sectionSpacer.gameObject.SetActive(entriesNearPlayer != null);
		spacerIndex = topEntries.Length;
		sectionSpacer.transform.SetSiblingIndex(spacerIndex);

		// Stays 0 when the player is first or not listed, which selects the immediate focus path
		// below.
		int targetEntry = 0;
		int j = 0;
		for (int i = 0; i < topEntries.Length; i++)
		{
			// listEntries must hold at least as many rows as both lists together.
			listEntries[j].gameObject.SetActive(true);
			listEntries[j].setup(topEntries[i]);
			if (topEntries[i].isCurrentPlayer)
			{
				targetEntry = j;
			}
			j++;
		}

		if (entriesNearPlayer != null)
		{	
			for (int i = 0; i < entriesNearPlayer.Length; i++)
			{
				listEntries[j].gameObject.SetActive(true);
				listEntries[j].setup(entriesNearPlayer[i]);
				if (entriesNearPlayer[i].isCurrentPlayer)
				{
					targetEntry = j;
				}
				j++;
			}
		}

		for (int i = j; i < listEntries.Count; i++)
		{
			listEntries[i].gameObject.SetActive(false);
		}


		activeListings.Clear();
		// Rebuilt from the content's children in sibling order, skipping the spacer and any hidden
		// rows.
		for (int i = 0; i < scrollRect.content.transform.childCount; i++)
		{
			var l = scrollRect.content.transform.GetChild(i).GetComponent<LeaderboardListing>();
			if (!l)
			{
				continue;
			}
			if (l.gameObject.activeSelf)
			{
				activeListings.Add(l);
			}
		}

		// Example: 12 active rows and a spacer half a banner high give 11.5 banners; at a banner
		// height of 100 that is 1150 plus one viewport height, so both ends can reach the centre.
		scrollRect.content.sizeDelta = new Vector2(0, (totalBannerSpaceHeight * bannerHeight) + scrollRect.viewport.rect.height);

		if (targetEntry == 0)
		{
			// Row 0 is focused and laid out at once. Any other target is scrolled to on the next
			// frame, and UpdateFocus then focuses it when the scroll ends.
			FocusOnEntry(listEntries[0]);
			UpdateInfo();
			SetBannerPositions();
		}
		else
		{	
			AnimationHelper.playOnNextFrame(this, () =>
				{
					ScrollToEntry(targetEntry);
				});
		}

	}

	public void PickerSelectItem(GameObject item)
	{
		FocusOnEntry(item.GetComponent<LeaderboardListing>());
	}

	void UpdateInfo()
	{
		if (focusedEntry && focusedEntry.gameObject.activeSelf && (null != focusedEntry.leaderboardEntry.pilotKey))
		{
			descriptionText.text = LocalizationController.stringForKey(focusedEntry.leaderboardEntry.pilotKey);
		}
	}

	void SetBannerPositions()
	{
		// Rows are laid out downward from the top, starting half a viewport up and shifted by half
		// the focused row's extra height.
		float pos = -paddingHeight + (0.5f * bannerHeight * focusedSizeDifference);
		for (int i = 0; i < activeListings.Count; i++)
		{
			if (i == spacerIndex && sectionSpacer.gameObject.activeSelf)
			{
				// Net shift is the spacer height. With banner 100 and spacer 40, pos rises 30 for
				// the spacer and then drops 70.
				pos += (bannerHeight * 0.5f) - (sectionSpacer.rect.height*0.5f);
				sectionSpacer.anchoredPosition = new Vector2(0, pos);
				pos -= bannerHeight - ((bannerHeight *0.5f ) - (sectionSpacer.rect.height*0.5f));
			}
			// The focused row's extra height is split into halves before and after its anchor, so
			// its neighbours move apart evenly.
			if (activeListings[i] == focusedEntry)
			{
				pos -= focusedSizeDifference * bannerHeight * 0.5f;
			}
			activeListings[i].rectTransform.anchoredPosition = new Vector2(0f, pos);
			if (activeListings[i] == focusedEntry)
			{
				pos -= focusedSizeDifference * bannerHeight * 0.5f;
			}
			pos -= bannerHeight;
		}
	}

	void FocusOnEntry(LeaderboardListing entry)
	{
		// Focusing the same row again is skipped, except during setup, when it is re-applied.
		if (entry == focusedEntry && !inSetup)
		{
			return;
		}

		if (focusedEntry)
		{
			focusedEntry.revertFocus();
			// The previous row shrinks back to one banner minus spacing.
			focusedEntry.rectTransform.sizeDelta = new Vector2(focusedEntry.rectTransform.sizeDelta.x, bannerHeight - bannerSpacing);
		}

		focusedEntry = entry;

		// A null entry clears focus without any layout.
		if (!entry)
		{
			return;
		}
		entry.setFocusColours(focusColor);
		entry.rectTransform.sizeDelta = new Vector2(entry.rectTransform.sizeDelta.x, focusedHeight - bannerSpacing);

		UpdateInfo();
		SetBannerPositions();
	}

	float totalBannerSpaceHeight
	{
		get
		{
			// Scroll range in banners: rows minus one, plus the spacer's height as a fraction of a
			// banner, for example 11.5 for 12 rows and a half-banner spacer.
			float total = activeListings.Count - 1f;
			if (sectionSpacer.gameObject.activeSelf)
			{
				total += sectionSpacer.rect.height/bannerHeight;
			}
			return total;
		}
	}

	float TargetScrollPosForEntry(int entry)
	{
		// Normalized 1 is the top. Example: row 11 of 12 with a 0.5 spacer at index 10 gives 1
		// minus 11/11.5 minus 0.5/11.5, which is 0, the bottom.
		var pos = 1f - ((float)entry / totalBannerSpaceHeight);

		if (sectionSpacer.gameObject.activeSelf && entry >= spacerIndex)
		{
			pos -= (sectionSpacer.rect.height /bannerHeight) / totalBannerSpaceHeight;
		}

		return pos;
	}

	int EntryForBannerSpacePos(float pos)
	{
		var spacerHeightInBanners = sectionSpacer.rect.height / bannerHeight;
		var spacerCenterInBanners = (float)spacerIndex + (spacerHeightInBanners * 0.5f);
		// Positions past the spacer's centre drop the spacer height before rounding. With
		// spacerIndex 10 and a 0.5 spacer, 10.3 becomes 9.8, which rounds to row 10; clamping
		// keeps the index valid.
		if (sectionSpacer.gameObject.activeSelf && pos >= spacerCenterInBanners)
		{
			pos -= sectionSpacer.rect.height / bannerHeight;
		}
		var index = Mathf.Clamp(Mathf.RoundToInt(pos), 0, activeListings.Count-1);
		return index;
	}

	float BannerSpacePosForEntry(int entry)
	{
		float p = (float) entry;
		// Inverse of the mapping above: rows at or past the spacer gain the spacer's height.
		if (sectionSpacer.gameObject.activeSelf && p >= spacerIndex)
		{
			p += sectionSpacer.rect.height / bannerHeight;
		}
		return p;
	}

	void SnapToEntry(int entry)
	{
		// Jumps without animation. Indices past the list are ignored, and inSetup is held for two
		// frames so the resulting scroll events neither refocus nor start a snap.
		if (entry >= activeListings.Count)
		{			
			return;
		}
		inSetup = true;
		CancelSnap();
		scrollRect.verticalNormalizedPosition = TargetScrollPosForEntry(entry);
		FocusOnEntry(activeListings[entry]);

		AnimationHelper.playAfterFrames(this, 2, () =>
			{
				inSetup = false;
			});
	}

	void CancelSnap()
	{
		// suppressSnap is cleared even when no snap is running.
		suppressSnap = false;
		if (snapRoutine == null)
		{
			return;
		}
		StopCoroutine(snapRoutine);
		snapRoutine = null;

	}


	void ScrollToEntry(int entry)
	{
		CancelSnap();
		// While scrolling, UpdateFocus still focuses rows but starts no snap. A frame after the
		// scroll ends, the snap is cleared and UpdateFocus runs once to focus the final row.
		suppressSnap = true;
		if (activeListings.Count == 0)
		{
			return;
		}

		float targetScrollPos = TargetScrollPosForEntry (entry);
		var basePosition = scrollRect.verticalNormalizedPosition;

		snapRoutine = AnimationHelper.lerpMe(this, snapDuration, t =>
			{
				scrollRect.verticalNormalizedPosition = Mathf.Lerp(basePosition, targetScrollPos, t);
			}, () =>
			{
				AnimationHelper.playOnNextFrame(this, () =>
					{
						CancelSnap();
						suppressButtonClicks = false;
						UpdateFocus(scrollRect.normalizedPosition);
					});
			}, AnimationHelper.Instance.easeOut);
	}

	void UpdateFocus(Vector2 scrollPos)
	{
		if (inSetup || activeListings.Count == 0)
		{
			return;
		}
		// Example: y 0.5 with 11.5 banners gives 5.75, which maps to row 6.
		var floatPos = (1 - scrollPos.y) * totalBannerSpaceHeight;

		var entry = EntryForBannerSpacePos(floatPos);
		FocusOnEntry(activeListings[entry]);

		// Holding the S key turns snapping off.
		if (!suppressSnap && !Input.GetKey(KeyCode.S))
		{
			// A new press during a snap cancels it.
			if (snapRoutine != null && Input.GetMouseButtonDown(0))
			{
				CancelSnap();
			}
			if ((!Input.GetMouseButton(0)) && (snapRoutine == null))
			{
				if (Mathf.Abs(scrollRect.velocity.y) < snapAtVelocity)
				{
					// Speed is in normalized units per second. Because y grows upward, subtracting
					// it looks ahead down the list. Example: -0.1 per second with snapDuration
					// 0.5, projection 1 and 11.5 banners projects 0.575 banners further down.
					var normalizedVelocity = (scrollRect.verticalNormalizedPosition - lastVertNormPos) / Time.deltaTime;
					var projectedFloatPos = floatPos - (normalizedVelocity * snapDuration * snapProjection * totalBannerSpaceHeight);
					var projectedEntry = EntryForBannerSpacePos(projectedFloatPos);
					var distance = floatPos - BannerSpacePosForEntry(projectedEntry);

					if (Mathf.Abs(distance) > 0.001f)
					{
						var basePosition = scrollRect.verticalNormalizedPosition;
						// A positive distance means the chosen row is above the centre, so the
						// target moves up.
						var targetPosition = basePosition + (distance / totalBannerSpaceHeight);

						snapRoutine = AnimationHelper.lerpMe(this, snapDuration, (t) =>
							{
								// The start keeps drifting at three quarters of the release speed
								// while t squared blends toward the target, so the motion carries
								// on before it settles.
								scrollRect.verticalNormalizedPosition = Mathf.Lerp(basePosition + (normalizedVelocity * 0.75f * t * snapDuration), targetPosition, t*t);
							}, () =>
							{
								snapRoutine = null;
							}, AnimationHelper.Instance.linear);
					}
				}
			}
		}
		// Stored on every call that passes the first guard, so the next speed estimate spans a
		// single call.
		lastVertNormPos = scrollRect.verticalNormalizedPosition;
	}


	public void ShowInfo()
	{
		// ShowInfo and hideInfo swap the info panel and the back button in opposite directions.
		GameController.instance.showPanelWithName("LeaderboardInfoPanel",0.1f);
		GameController.instance.hidePanelWithName ("LeaderboardBackButton");
	}

	public void hideInfo()
	{
		GameController.instance.showPanelWithName("LeaderboardBackButton",0.1f);
		GameController.instance.hidePanelWithName("LeaderboardInfoPanel");
	}
}
