/*
 * Drives the scrolling difficulty picker: one DifficultyListing is cloned per DifficultyLevel
 * name, the row nearest the viewport centre is focused (taller, recoloured, its description
 * shown), and a slow scroll is eased onto a row chosen by projecting its velocity ahead. The
 * ScrollRect's value-changed event calls UpdateFocus, which derives the focused index from the
 * vertical normalized position, where 1 is the first row and 0 the last. The inSetup flag blocks
 * UpdateFocus while the panel sets positions itself, and snapRoutine with suppressSnap keeps only
 * one snap or scroll animation running. SelectNewDifficulty commits the focused row as the game
 * difficulty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyPanel : MonoBehaviour
{
	public Color bannerGrey;
	public Color focusColor;
	public Color bannerActive;
    public Color numberFocusColour;
    public Color numberActiveColour;
	public Color numberInactiveColour;
    public ScrollRect scrollRect;
	public float bannerHeight;
	public float focusedHeight;
	public float bannerSpacing;
	public float snapAtVelocity;
	public float snapDuration;
	public float achievementRewardPause;
	public Text descriptionText;
    public Transform listParent;
    public GameObject difficultyListingTemplate;

	DifficultyListing focusedEntry;
	List<DifficultyListing> listEntries = new List<DifficultyListing>();
	/// <summary>
	/// True while the panel positions the scroll itself, so UpdateFocus ignores the resulting
	/// scroll events.
	/// </summary>
	bool inSetup;
	bool suppressSnap;
	bool sizesInitialised;
	/// <summary>
	/// Half the viewport height, so the first row can sit at the viewport centre when the scroll is
	/// at its top.
	/// </summary>
	float paddingHeight;
    float focusedSizeRatio;
	float focusedSizeDifference;
	string[] difficultyDescriptions;
	Coroutine snapRoutine;
	float lastVertNormPos;

    public static bool isShowing { get; private set; }
    public float snapProjection = 1f;

    public void showDifficultyOptions() {
        GameController.instance.menuController.showDifficulties();
    }

    public void hideDifficultyOptions() {
        GameController.instance.showOptionsMenu();
    }

	void panelWillMoveIn()
    {
        inSetup = true;
        isShowing = true;

        if ( !sizesInitialised )
		{
			sizesInitialised = true;
            // With bannerHeight 100 and focusedHeight 150, the ratio is 1.5 and the difference
            // 0.5, the extra height of the focused row in banner units; the listener is added only
            // once, however often the panel opens.
            focusedSizeRatio = focusedHeight / bannerHeight;
			focusedSizeDifference = focusedSizeRatio - 1;
			scrollRect.onValueChanged.AddListener(UpdateFocus);
		}

        int currentLevelIndex = 0;

        // The steps are split across frames: the list is built and focused on the next frame,
        // scrolled to the current difficulty two frames in, and inSetup is cleared four frames in.
        // currentLevelIndex is written by the first callback and read by the second, so that order
        // must be kept.
        AnimationHelper.playOnNextFrame(this, () =>
        {
			paddingHeight = scrollRect.viewport.rect.height * 0.5f;
            if (listEntries.Count == 0)
                PopulateList();
            else
                UpdateListContent();

            // Relies on the current difficulty's name matching an entry, since GetEntryIndex gives
            // -1 otherwise.
            currentLevelIndex = GetEntryIndex(DifficultyController.instance.currentDifficulty.ToString());

            FocusOnEntry(listEntries[currentLevelIndex]);
        });

        AnimationHelper.playAfterFrames(this, 2, () =>
        {
            SnapToEntry(currentLevelIndex);
        });
		
        AnimationHelper.playAfterFrames(this, 4, () => { inSetup = false; });
	}	

	public void SelectNewDifficulty()
	{
		// The row name is lowercased to parse the level, as DifficultyListing.setup also does.
		DifficultyLevel diffLevel = DifficultyController.instance.getDifficultyFromString(focusedEntry.diffLevel.ToLower());
	    MDebug.LogSeaFoam("[DifficultyPanel] Changing difficulty to " + diffLevel);
	    

		DifficultyController.instance.changeDifficulty(diffLevel);

        for (int i=0; i<listEntries.Count; i++)
            listEntries[i].setBannerColours(bannerGrey,numberInactiveColour);

        focusedEntry.setBannerColours(bannerActive, numberActiveColour);
        // setFocusColours records the active colours just set as the ones to restore, so the row
        // shows as active once focus leaves it.
        focusedEntry.setFocusColours(focusColor, numberFocusColour);

        GameController.instance.showFitOutScreen();
	}
	
	void panelWillMoveOut()
    {
        isShowing = false;
    }

	public void PopulateList()
	{
        // Rows follow the enum's declaration order, and that index is passed on as the row number.
        List<string> difficulties = new List<string>(Enum.GetNames(typeof(DifficultyLevel)));
        string currentDifficulty = DifficultyController.instance.currentDifficulty.ToString();

        for (int i = 0; i < difficulties.Count; i++)
		{
            GameObject obj = Instantiate(difficultyListingTemplate, transform.position, transform.rotation, listParent);
			DifficultyListing entry = obj.GetComponent<DifficultyListing>();

			entry.setup(i, difficulties[i]);

			if (currentDifficulty == entry.diffLevel)
				entry.setBannerColours(bannerActive, numberActiveColour);
			else
				entry.setBannerColours(bannerGrey, numberInactiveColour);

			listEntries.Add(entry);
		}

        // The template is hidden only after every clone is made, so the clones start active.
        difficultyListingTemplate.gameObject.SetActive(false);
        // Content height lets every row reach the centre: with 4 rows, bannerHeight 100 and a 600
        // viewport, it is 3 * 100 + 600 = 900.
        scrollRect.content.sizeDelta = new Vector2(0f, (listEntries.Count - 1) * bannerHeight + scrollRect.viewport.rect.height);
	}

    private void UpdateListContent()
    {
        List<string> difficulties = new List<string>(Enum.GetNames(typeof(DifficultyLevel)));
        string currentDifficulty = DifficultyController.instance.currentDifficulty.ToString();

        // Assumes the template is the first child of listParent and the rows follow it in enum
        // order, so child i + 1 is reused for level i.
        for (int i = 0; i < listParent.GetChildCount() - 1; i++)
        {
            GameObject obj = listParent.GetChild(i + 1).gameObject;
            DifficultyListing entry = obj.GetComponent<DifficultyListing>();

            entry.setup(i, difficulties[i]);

            if (currentDifficulty == entry.diffLevel)
                entry.setBannerColours(bannerActive, numberActiveColour);
            else
                entry.setBannerColours(bannerGrey, numberInactiveColour);
        }
    }

	public void PickerSelectItem(GameObject item)
	{
		FocusOnEntry(item.GetComponent<DifficultyListing>());
	}

	void SetBannerPositions()
	{
		// Rows are laid out top-down from the centre line, and the focused row gets an extra half
		// difference above and below. Example: with padding 300, bannerHeight 100, difference 0.5
		// and focus on row 1, row 0 sits at -275, row 1 at -400 and row 2 at -525, so the focused
		// row occupies 150 units.
		float curPos = -paddingHeight + 0.5f * bannerHeight * focusedSizeDifference;
		for (int i=0; i<listEntries.Count; i++)
		{
			if (listEntries[i] == focusedEntry)
				curPos -= focusedSizeDifference * bannerHeight * 0.5f;
			
			listEntries[i].rectTransform.anchoredPosition = new Vector2(0f, curPos);

			if (listEntries[i] == focusedEntry)
				curPos -= focusedSizeDifference * bannerHeight * 0.5f;
			
			curPos -= bannerHeight;
		}
	}

	void FocusOnEntry(DifficultyListing entry)
	{
		// During setup the same entry is focused again, so its size, colours and position are
		// reapplied.
		if (entry == focusedEntry && !inSetup)
			return;

		if (focusedEntry)
		{
			focusedEntry.revertFocus();
            // The old row goes back to normal height; bannerSpacing is subtracted from each height
            // to leave a gap between rows.
            focusedEntry.rectTransform.sizeDelta = new Vector2(focusedEntry.rectTransform.sizeDelta.x, bannerHeight - bannerSpacing);
		}
		focusedEntry = entry;
		// A null entry leaves nothing focused and skips the layout update.
		if (!entry)
			return;

        entry.setFocusColours(focusColor, numberFocusColour);
		entry.rectTransform.sizeDelta = new Vector2(entry.rectTransform.sizeDelta.x, focusedHeight - bannerSpacing);
		
		UpdateInfo();
		SetBannerPositions();
	}

	int GetEntryIndex(string difficulty)
	{
		for (int i=0; i<listEntries.Count; i++)
		{
			if (listEntries[i].diffLevel == difficulty)
				return i;
		}
        // Returned when no row carries that name.
        return -1;
    }

	void UpdateInfo()
	{
		descriptionText.text = focusedEntry.description;
	}

	void SnapToEntry(int entry)
	{
		// inSetup stops the position change below from refocusing through UpdateFocus; it is
		// cleared two frames later.
		inSetup = true;
		CancelSnap();

        // Normalized 1 is the top: with 5 rows, entry 1 gives 1 - 1/4 = 0.75 and entry 4 gives 0.
        float normPos = 1 - (entry / (listEntries.Count - 1f));
        scrollRect.verticalNormalizedPosition = normPos;
		FocusOnEntry(listEntries[entry]);

        AnimationHelper.playAfterFrames(this, 2, () => { inSetup = false; });
    }

    void CancelSnap()
	{
		// Clearing suppressSnap here lets UpdateFocus start velocity snaps again after any
		// cancelled animation.
		suppressSnap = false;
		if (snapRoutine == null)
			return;

		StopCoroutine(snapRoutine);
		snapRoutine = null;
	}

	void ScrollToEntry(int entry)
	{
		CancelSnap();
		// Set so UpdateFocus does not start its own snap while this animated scroll runs.
		suppressSnap = true;


        if (listEntries.Count == 0)
            return;

        float targetScrollPos = 1 - (entry / (listEntries.Count - 1f));
        float basePosition = scrollRect.verticalNormalizedPosition;
		snapRoutine = AnimationHelper.lerpMe(this, snapDuration, (t) =>
        {
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(basePosition, targetScrollPos, t);
			
		}, () =>
		{
            // One frame after the ease-out finishes, the animation state is cleared and focus is
            // recomputed from the final position.
            AnimationHelper.playOnNextFrame(this, () =>
            {
				CancelSnap();
				UpdateFocus(scrollRect.normalizedPosition);
			});
		}, AnimationHelper.Instance.easeOut);
	}

	void UpdateFocus(Vector2 scrollPos)
	{
		if (inSetup || listEntries.Count == 0)
			return;

        // Gives index to Nth place on list. Eg 0-(listEntries.Count - 1).
        float maxScrollIndex = listEntries.Count - 1;
        // Example: 5 rows and a position of 0.6 give 0.4 * 4 = 1.6, so row 2 is focused.
        float rawScrollIndex = (1 - scrollPos.y) * (listEntries.Count - 1);
        
        int nearestEntry = Mathf.Clamp(Mathf.RoundToInt(rawScrollIndex), 0, listEntries.Count - 1);
		
		FocusOnEntry(listEntries[nearestEntry]);

		// Holding the S key disables snapping.
		if (!suppressSnap && !Input.GetKey(KeyCode.S))
		{
			// User has pressed the mouse button during the snap; cancel the snap animation
			// and allow the scroll rect to work freely.
			if (snapRoutine != null)
			{
				if (Input.GetMouseButtonDown(0))
					CancelSnap();
			}

			// Snap to an entry if not already snapping and mouse button is not pressed	
			if (!Input.GetMouseButton(0) && snapRoutine == null)
			{
				if (Mathf.Abs(scrollRect.velocity.y) < snapAtVelocity)
				{
					// Rate of change of the normalized position per second since the previous
					// call; the projected index moves against it because a falling position means
					// scrolling toward later rows. Example: raw 1.6, velocity -0.1, snapDuration
					// 0.3, snapProjection 1 and 4 steps give 1.6 + 0.12 = 1.72, so row 2.
					float normalizedVelocity = (scrollRect.verticalNormalizedPosition - lastVertNormPos) / Time.deltaTime;
	                float desiredIndex = rawScrollIndex - normalizedVelocity * snapDuration * snapProjection * maxScrollIndex;

	                int snapEntryIndex = Mathf.Clamp(Mathf.RoundToInt(desiredIndex), 0, listEntries.Count - 1);

	                // We're already close to the target; don't bother snapping there
	                float snapDelta = rawScrollIndex - snapEntryIndex;
	                if (Mathf.Abs(snapDelta) > 0.001f)
					{
						float basePosition = scrollRect.verticalNormalizedPosition;
	                    // Converts the index gap back to normalized units: from 0.6, with delta
	                    // -0.4 and 4 steps, the target is 0.5, exactly row 2.
	                    float targetPosition = basePosition + (snapDelta / maxScrollIndex);
						snapRoutine = AnimationHelper.lerpMe(this, snapDuration, (t) =>
						{
							// The start point drifts with the old velocity while t squared eases
							// toward the target, so the motion carries on briefly before settling.
							scrollRect.verticalNormalizedPosition = Mathf.Lerp(basePosition + (normalizedVelocity * 0.75f * t) * snapDuration, targetPosition, t * t);
	                       
						}, () =>
						{
							snapRoutine = null;
						}, AnimationHelper.Instance.linear);
					}
				}
			}
		}

		// Stored for the next call's velocity estimate.
		lastVertNormPos = scrollRect.verticalNormalizedPosition;
	}


    public void ShowInfo()
    {
        // The info panel and the back button swap visibility, and hideInfo reverses the swap.
        GameController.instance.showPanelWithName("DifficultyInfoPanel", 0.1f);
        GameController.instance.hidePanelWithName("DifficultyBackButton");
    }
    
    public void hideInfo()
    {
        GameController.instance.showPanelWithName("DifficultyBackButton", 0.1f);
        GameController.instance.hidePanelWithName("DifficultyInfoPanel");

    }

	public void MoveToRandomDifficulty()
	{
		if (listEntries.Count > 0)
		{
			// The integer form of Range excludes its upper bound, so any row from 0 to Count - 1
			// can be picked.
			int entry = UnityEngine.Random.Range(0, listEntries.Count);
			FocusOnEntry(listEntries[entry]);	
			ScrollToEntry(entry);
		}
		
	}
}
