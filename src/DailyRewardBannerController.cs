/*
 * Shows either a collect button with the daily prize text or a countdown of hours to the next
 * reward, depending on EconomyController. It refreshes when the panel moves in and when the app
 * resumes.
 */
using UnityEngine;

using UnityEngine.UI;

public class DailyRewardBannerController : MonoBehaviour {

	public GameObject collectButton;

	public string templateKey = "DAILY_REWARD_TIME_TO_GO";
	public string winPrizeKey = "DAILY_REWARD";

	public Text dailyPrizeLabel;
	public Text timeToDailyPrizeLabel;

	public void panelWillMoveIn()
	{
		updateButton();
	}

	public void panelWillMoveOut()
	{
	}

	public void updateButton()
	{
		if (EconomyController.dailyRewardAvailable()) {
			collectButton.SetActive (true);
			dailyPrizeLabel.gameObject.SetActive(true);
			timeToDailyPrizeLabel.gameObject.SetActive(false);

			dailyPrizeLabel.text = LocalizationController.stringForKey (winPrizeKey);
		} else {

			collectButton.SetActive (false);
			dailyPrizeLabel.gameObject.SetActive(false);
			timeToDailyPrizeLabel.gameObject.SetActive (true);

			// With 5 hours left, "<1>" in the template becomes "5".
			int hours = EconomyController.hoursToNextDailyReward ();
			string timeToGoText = LocalizationController.stringForKey (templateKey);
			timeToDailyPrizeLabel.text = timeToGoText.Replace ("<1>", hours.ToString());
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Only resuming (false) refreshes the banner, since time may have passed while the app was
		// paused.
		if (pauseStatus)
		{
			return;
		}

		updateButton();
	}
}
