/*
 * Renders one row of the difficulty picker: setup fills its label, one-based number, icon and
 * description from the level name, and the panel recolours and resizes the row as focus moves.
 * setFocusColours saves the colours on screen before applying the focus ones, and revertFocus
 * restores them, so focus can come and go without losing whether the row was shown as active or
 * inactive.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class DifficultyListing : MonoBehaviour
{
	[Serializable]
	public struct DifficultyLevelDisplay
	{
		public DifficultyLevel difficulty;
		public Sprite icon;
		public string description;
	}
		
	public Text labelText;
	public Text numberText;
	public int normalTextSize;
	public int focusedTextSize;
	public GameObject focusImage;
    public Image numberImage;
	public Image bannerImage;
	
	[HideInInspector]
	public string description;
	[HideInInspector]
	public string diffLevel;

	public List<DifficultyLevelDisplay> difficultyDisplayInfo;
    public Image icon;

    DifficultyLevel    level;
    Color lastBannerColour;
    Color lastNumberColour;

	internal LayoutElement layoutElement;
    internal RectTransform rectTransform;

	public void Awake()
	{
		// Cached because the panel reads rectTransform directly to size and place the row; the
		// cast gives null if the object has no RectTransform.
		layoutElement = GetComponent<LayoutElement>();
		rectTransform = transform as RectTransform;
	}
	
	public void setup(int num, string difficultyLevel)
	{
		diffLevel = difficultyLevel;
        level = DifficultyController.instance.getDifficultyFromString(difficultyLevel.ToLower());

        labelText.text = LocalizedName();
        // num is the zero-based position, so index 0 displays "1".
        numberText.text = (num + 1).ToString();

        // List.Find returns a default struct when no display entry matches the level, which leaves
        // the icon with no sprite.
        DifficultyLevelDisplay dldisp = difficultyDisplayInfo.Find(dl => dl.difficulty == level);
        icon.sprite = dldisp.icon; 
		
		DifficultySettings diffSettings = DifficultyController.instance.getDifficultySettings(diffLevel);
		// The description's "<1>" marker becomes the experience multiplier as a percentage; for
		// example, 1.5 becomes "150".
		description = LocalizationController.stringForKey("DIFFICULTY_DESCRIPTION_" + diffLevel.ToUpper()).Replace("<1>", (diffSettings.experienceEarned * 100f).ToString());
	}

	public void setBannerColours(Color bannerColour, Color numberColour)
	{
		bannerImage.color = bannerColour;
		lastBannerColour = bannerColour;
        numberImage.color = numberColour;
		lastNumberColour = numberColour;
	}

	public void setFocusColours(Color bannerColour, Color numberColour)
	{
        lastBannerColour = bannerImage.color;
        lastNumberColour = numberImage.color;

		bannerImage.color = bannerColour;
        numberImage.color = numberColour;
		// Both texts share the focused maximum size used by best-fit text; revertFocus sets them
		// back to normalTextSize.
		labelText.resizeTextMaxSize = numberText.resizeTextMaxSize = focusedTextSize;
        icon.gameObject.SetActive(true);
    }

	public void revertFocus()
	{
        bannerImage.color = lastBannerColour;
        numberImage.color = lastNumberColour;
		labelText.resizeTextMaxSize = numberText.resizeTextMaxSize = normalTextSize;
        icon.gameObject.SetActive(false);
    }


    private string LocalizedName() {

        return LocalizationController.stringForKey("DIFFICULTY_LABEL_" + diffLevel.ToUpper());
    }
}
