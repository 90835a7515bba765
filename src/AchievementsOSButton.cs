/*
 * Shows a platform-specific achievements button whose sprites reflect whether the local Social
 * user is signed in, and opens the OS achievements screen when tapped. When the panel moves in,
 * the button is hidden on the Amazon marketplace. Otherwise the sprites are refreshed, and sign-in
 * is re-checked on each unpause notification until the panel moves out. A tap while signed out
 * starts authentication, and its callback opens the achievements UI only if sign-in succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using Ellavex;

public class AchievementsOSButton : MonoBehaviour {



	public Button showAchievementOSButton;
	public Image iconImage;
	public Image buttonImage;

	[Header("Images to swap out for button activeness")]
	public Sprite activeButton;
	public Sprite inactiveButton;

	[Header("Images to swap out for platforms")]
	public Sprite iOSIcon;
	public Sprite iOSIconSignedIn;
	public Sprite androidIcon;
	public Sprite androidIconSignedIn;
	public Sprite amazonIcon;
	public Sprite amazonIconSignedIn;



	void panelWillMoveIn () 
	{
		if (EnvironmentController.marketplace() == EnvironmentMarketplace.amazon) {
			// Returning here means no unpause observer is registered on Amazon, so the hidden
			// button is never refreshed.
			showAchievementOSButton.gameObject.SetActive(false);
			return;
		}

		if (!Social.localUser.authenticated) {
			refreshButtons(false);
		} else {
			refreshButtons(true);
		}

		// Re-reads the sign-in state on every unpause while the panel is in; panelWillMoveOut
		// removes this observer.
		NotificationServer.instance.addObserver(this.gameObject, "UnpauseGameNotification", () => {
			if (!Social.localUser.authenticated) {
				refreshButtons(false);
			} else {
				refreshButtons(true);
			}
		});
	}



	void panelWillMoveOut () 
	{
		NotificationServer.instance.removeObserver(this.gameObject, "UnpauseGameNotification");
	}

	public void tryToShowOsAchievementScreen()
	{
		if (!Social.localUser.authenticated) {
			// Authentication completes asynchronously, and checkAuthenticated receives its result.
			Social.localUser.Authenticate(checkAuthenticated);
		} else {
			AchievementController.showAchievementsUI();
		}
	}

	void checkAuthenticated(bool authenticated)
	{
		if (authenticated) {
			AchievementController.showAchievementsUI();
			refreshButtons(true);
		} else {
			refreshButtons(false);
		}
	}

	/// <summary>
	/// The background sprite depends only on the authenticated flag. The icon is replaced only for
	/// the ios, googlePlay and amazon marketplaces, so any other marketplace keeps whatever icon it
	/// already had.
	/// </summary>
	public void refreshButtons(bool authenticated)
	{
		if (authenticated) {
			buttonImage.sprite = activeButton;

			if (EnvironmentController.marketplace() == EnvironmentMarketplace.ios) {
				iconImage.sprite = iOSIconSignedIn;
			}

			if (EnvironmentController.marketplace() == EnvironmentMarketplace.googlePlay) {
				iconImage.sprite = androidIconSignedIn;
			}

			if (EnvironmentController.marketplace() == EnvironmentMarketplace.amazon) {
				iconImage.sprite = amazonIconSignedIn;
			}
		} else {
			buttonImage.sprite = inactiveButton;

			if (EnvironmentController.marketplace() == EnvironmentMarketplace.ios) {
				iconImage.sprite = iOSIcon;
			}

			if (EnvironmentController.marketplace() == EnvironmentMarketplace.googlePlay) {
				iconImage.sprite = androidIcon;
			}

			if (EnvironmentController.marketplace() == EnvironmentMarketplace.amazon) {
				iconImage.sprite = amazonIcon;
			}
		}
	}
}
