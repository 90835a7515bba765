using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The menus' remaining scene parts: the screens' back buttons answer the back key (BackButton), the ad-free popup,
// the local-notification opt-in's buttons and the options screen's pro-mode banner.
public static class MenuExtras
{
	// Each screen's back button, as named by the builders.
	static readonly HashSet<string> backButtons = new HashSet<string> {
		"OptionsBack", "LanguageBack", "DifficultyBack", "CreditsBack", "AchievementsBack", "LeaderboardBack", "DailyMissionsBack", "DailyMissionsInfoBack",
		"WinAPrizeBack", "GoldenTicketShopBack", "PrizeBack", "UnlockDisplayBack", "backbutton", "AdRemovalBack",
	};

	static Button button(string panel, string name, UnityEngine.Events.UnityAction onClick) => UiBuilder.Button(name, Ui.panels[panel].transform, onClick);

	public static void Build(MenuController menu)
	{
		// The ad-free popup: offered (once) as the game-over Restart leads back to the menu (after the interstitial, if
		// any); it stays up over the menu until its back button (a sticky panel, out at the start).
		PanelMover adFree = Ui.panels["AdRemovalPopup"];
		adFree.sticky = true;
		adFree.gameObject.SetActive(false);
		button("AdRemovalPopup", "AdRemovalBack", menu.backFromAdFreePopup);
		Ui.panels["GameOverMenu"].transform.Find("Restart").GetComponent<Button>().onClick.AddListener(menu.showAdFreePopup);

		foreach (Button b in Ui.panels["OptionsPanel"].transform.parent.GetComponentsInChildren<Button>(true))
			if (backButtons.Contains(b.name)) b.gameObject.AddComponent<BackButton>();

		// The local-notification opt-in (iOS).
		LocalNotificationController notifications = Object.FindObjectOfType<LocalNotificationController>();
		button("LocalNotificationsPanel", "NotificationsYes", notifications.userPromptYes);
		button("LocalNotificationsPanel", "NotificationsNo", notifications.userPromptNo);
		button("LocalNotificationsPanel", "NotificationsLater", notifications.userPromptLater);

		// Pro mode on the options screen (iPad Pro and macOS); each button switches away from the current setting.
		GameObject banner = UiBuilder.Node("iPadProModeBanner", Ui.panels["OptionsPanel"].transform);
		iPadProModeBanner pro = banner.AddComponent<iPadProModeBanner>();
		pro.theBanner = banner;
		pro.proModeIsOnButton = UiBuilder.Button("TurnProModeOff", banner.transform, pro.turnProModeOffWasPressed).gameObject;
		pro.proModeIsOffButton = UiBuilder.Button("TurnProModeOn", banner.transform, pro.turnProModeOnWasPressed).gameObject;
		pro.proModeIsOnLabel = UiBuilder.Text("ProModeIsOnLabel", banner.transform, "Pro mode is on").gameObject;
		pro.proModeIsOffLabel = UiBuilder.Text("ProModeIsOffLabel", banner.transform, "Pro mode is off").gameObject;
	}
}
