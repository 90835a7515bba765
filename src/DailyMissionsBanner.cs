/*
 * One daily mission row: setup shows a completed mission as success text with a ticket, or else
 * its objective name, and unavailable rows show placeholder text. Unlocking spends the configured
 * coin cost and stores the unlocked state before playing. The colour methods remember earlier
 * colours so a focus highlight can be reverted.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionsBanner : MonoBehaviour {

	public DailyMission mission;

	public Text dayNumberText;
	public Text missionText;
	public GameObject ticketImage;
	public GameObject focusImage;

	[Header("Images for the banners")]
	public Image dateBannerImage;
	public Image bannerImage;

	internal bool visible;

	internal LayoutElement layoutElement;
	internal RectTransform rectTransform;
	internal int day;

	public void Awake()
	{
		layoutElement = GetComponent<LayoutElement>();
		rectTransform = transform as RectTransform;
	}

	public void playMission()
	{
		mission.setupMission();

		NotificationServer.instance.postNotification("FirstPlayerInputNotification");
		// The mission is set up and FirstPlayerInputNotification posted first; the daily mission
		// starts 0.1 seconds later.
		AnimationHelper.playAfterDelay(this, .1f, delegate {
			GameController.instance.startDailyMission(mission);
		});
	}

	public void unlockMission ()
	{
		int costToUnlock = EnvironmentController.intForKey("costToUnlockMission");

		// With too few coins this returns silently, spending, storing and logging nothing.
		if(EconomyController.playerWallet() < costToUnlock)
			return;

		EconomyController.incrementWallet(-costToUnlock);

		EconomyController.setPlayerStringForKey(mission.unlockedStateKey, "true");

		playMission();

		ShootySkiesAnalyticsController.instance.logEventUnlockedMission(costToUnlock);
	}

	public void setup()
	{
		if(mission.isCompleted)
		{
			missionText.text = LocalizationController.stringForKey("mission_end_success");
			ticketImage.SetActive(true);
		}
		else
		{
			ticketImage.SetActive(false);
			missionText.text = mission.objective.localizedName;
			// Only incomplete missions set visible; the completed branch leaves it unchanged.
			visible = true;
		}
	}

	public void setBannerColours(Color dateColour, Color bannerColour)
	{
		dateBannerImage.color = dateColour;
		bannerImage.color = bannerColour;

		lastDateColour = dateColour;
		lastBannerColour = bannerColour;
	}

	Color lastDateColour, lastBannerColour;

	public void setFocusColours(Color dateColour, Color bannerColour)
	{
		// Saves the current colours for revertFocus; a second call before reverting saves the
		// focus colours instead of the base ones.
		lastDateColour = dateBannerImage.color;
		lastBannerColour = bannerImage.color;

		dateBannerImage.color = dateColour;
		bannerImage.color = bannerColour;
	}

	public void revertFocus()
	{
		dateBannerImage.color = lastDateColour;
		bannerImage.color = lastBannerColour;
	}

	public void setupAsUnavailable()
	{
		ticketImage.SetActive(false);
		missionText.text = "???";
		visible = false;
	}
}
