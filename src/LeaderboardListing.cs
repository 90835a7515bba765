/*
 * Shows one leaderboard row. setup fills the texts and the self and friend markers from an entry,
 * and the focus methods swap the banner colour, the maximum text size and the icon.
 */
using Ellavex;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardListing : MonoBehaviour {

	public Text nameText;
	public Text rankText;
	public Text scoreText;
	public Text pilotText;
	public Text boostText;
	public int normalTextSize;
	public int focusedTextSize;
	public GameObject selfImage;
	public GameObject friendImage;
	public GameObject focusImage;
	public Image bannerImage;
	public Image icon;

	/// <summary>
	/// Cached in Awake; LeaderboardPanel sizes and positions rows through rectTransform.
	/// </summary>
	[HideInInspector] internal LayoutElement layoutElement;
	[HideInInspector] internal RectTransform rectTransform;
	[HideInInspector] internal LeaderboardEntry leaderboardEntry;

	/// <summary>
	/// The colour that revertFocus puts back.
	/// </summary>
	private Color lastBannerColour;

	public void Awake()
	{
		layoutElement = GetComponent<LayoutElement>();
		rectTransform = transform as RectTransform;
	}

	public void setup(LeaderboardEntry entry)
	{
		leaderboardEntry = entry;
		nameText.text = entry.displayName;
		rankText.text = entry.rank.ToString();
		scoreText.text = entry.score.ToString();
		pilotText.text = LocalizationController.stringForKey(entry.pilotKey);
		boostText.text = LocalizationController.stringForKey(entry.boostKey);

		selfImage.SetActive(entry.isCurrentPlayer);
		friendImage.SetActive(entry.isFriend);
	}

	public void setBannerColours(Color bannerColour)
	{
		bannerImage.color = bannerColour;
		lastBannerColour = bannerColour;
	}

	/// <summary>
	/// Saves the current banner colour before tinting, so revertFocus restores whatever
	/// setBannerColours or the scene had set.
	/// </summary>
	public void setFocusColours(Color bannerColour)
	{
		lastBannerColour = bannerImage.color;
		bannerImage.color = bannerColour;
		var targetSize = focusedTextSize;
		// Only the rank and name texts change their best-fit upper bound; the score, pilot and
		// boost texts keep theirs.
		rankText.resizeTextMaxSize = nameText.resizeTextMaxSize
			 = targetSize;	
		icon.gameObject.SetActive(true);
	}

	public void revertFocus()
	{
		bannerImage.color = lastBannerColour;
		var targetSize = normalTextSize;
		rankText.resizeTextMaxSize = nameText.resizeTextMaxSize
			 = targetSize;	
		icon.gameObject.SetActive(false);
	}

}
