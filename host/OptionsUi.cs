using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The options screen and its subpanels: language, difficulty, credits, restore purchases, shake, controls and explosion
// quality; the rate-us, tell-friends and latest-thing popups, what's new and the tutorial replay.
public static class OptionsUi
{
	static Button button(string panel, string name, UnityEngine.Events.UnityAction onClick) => UiBuilder.Button(name, Ui.panels[panel].transform, onClick);

	static GameObject opt(string name, UnityEngine.Events.UnityAction onClick) => button("OptionsPanel", name, onClick).gameObject;

	public static void Build(MenuController menu)
	{
		// Options: each pair of buttons shows the one that switches away from the current setting.
		menu.shakeIsOnButton = opt("TurnShakeOff", menu.turnShakeOffWasPressed);
		menu.shakeIsOffButton = opt("TurnShakeOn", menu.turnShakeOnWasPressed);
		menu.changeToRelativeButton = opt("ChangeToRelativeControl", menu.changeToRelativeControlWasPressed);
		menu.changeToDirectButton = opt("ChangeToDirectControl", menu.changeToDirectControlWasPressed);
		menu.explosionQualityHighButton = opt("ExplosionsToMedium", menu.turnExplosionsToMedium);
		menu.explosionQualityMedButton = opt("ExplosionsToLow", menu.turnExplosionsToLow);
		menu.explosionQualityLowButton = opt("ExplosionsOff", menu.turnExplosionsOff);
		menu.explosionQualityOffButton = opt("ExplosionsToHigh", menu.turnExplosionsToHigh);
		menu.difficultyEasyButton = opt("DifficultyButton", menu.showDifficulties);
		menu.difficultyMediumButton = opt("DifficultyButton", menu.showDifficulties);
		menu.difficultyHardButton = opt("DifficultyButton", menu.showDifficulties);
		menu.difficultyExtremeButton = opt("DifficultyButton", menu.showDifficulties);
		UiBuilder.Text("OptionsTitle", Ui.panels["OptionsPanel"].transform).gameObject.AddComponent<LocalizedUIText>().key = "game title";
		opt("RestorePurchases", menu.restorePurchasesWasPressed);
		foreach (string p in new[] { "RestoreErrorPanel", "RestoreSuccessPanel" })
			button(p, p.Replace("Panel", "Back"), () => { menu.hidePanelWithName(p); menu.hidePanelWithName("darkDrop"); });
		opt("ReplayTutorial", () => GameController.instance.restartTutorial());
		opt("CharmingKeepButton", menu.charmingKeepButtonPressed);

		// Languages: a ChangeLanguageTrigger per language, its label in that language.
		opt("LanguageButton", menu.showLanguages);
		button("LanguageBackButton", "LanguageBack", menu.backFromLanguages);
		foreach (SystemLanguage l in LocalizationController.instance.supportedLanguages)
		{
			Button b = button("LanguagesPanel", l.ToString(), null);
			b.gameObject.AddComponent<ChangeLanguageTrigger>().language = l;
			LanguageUIText label = b.GetComponentInChildren<Text>().gameObject.AddComponent<LanguageUIText>();
			label.language = l;
			label.automaticUpdate = true;
		}

		// Difficulty: the picker's rows come from a template; a tap on a row focuses it, SelectDifficulty sets it.
		DifficultyPanel difficulty = Ui.panels["DifficultyPanel"].gameObject.AddComponent<DifficultyPanel>();
		ScrollRect scroll = UiBuilder.Node("Scroll", difficulty.transform, 800, 1000).AddComponent<ScrollRect>();
		scroll.viewport = UiBuilder.Node("Viewport", scroll.transform, 800, 1000).GetComponent<RectTransform>();
		scroll.content = UiBuilder.Node("Content", scroll.viewport, 800, 1000).GetComponent<RectTransform>();
		difficulty.scrollRect = scroll;
		difficulty.listParent = scroll.content;
		difficulty.bannerHeight = 100;
		difficulty.focusedHeight = 150;
		difficulty.snapAtVelocity = 0.1f;
		difficulty.snapDuration = 0.2f;
		Button row = UiBuilder.Button("DifficultyRow", scroll.content, null);
		row.gameObject.AddComponent<LayoutElement>();
		row.gameObject.AddComponent<PickerRow>();
		Inspector.Leaves(row.gameObject.AddComponent<DifficultyListing>());
		difficulty.difficultyListingTemplate = row.gameObject;
		Inspector.Leaves(difficulty);
		button("DifficultyPanel", "SelectDifficulty", difficulty.SelectNewDifficulty);
		button("DifficultyPanel", "DifficultyInfo", difficulty.ShowInfo);
		button("DifficultyInfoPanel", "DifficultyInfoBack", difficulty.hideInfo);
		button("DifficultyBackButton", "DifficultyBack", menu.backFromDifficulty);

		// Credits.
		CreditsController credits = Inspector.Leaves(Ui.panels["CreditsPanel"].gameObject.AddComponent<CreditsController>());
		opt("CreditsButton", credits.showCredits);
		button("CreditsBackButton", "CreditsBack", menu.backFromCredits);
		button("CreditsBackButtonToFitout", "CreditsBack", menu.backFromCredits);

		// Popups after a run and what's new.
		button("VoteYes", "RateUs", menu.rateUsOnAppStoreWasPressed);
		button("VoteYes", "VoteYesBack", menu.backFromVoteYesPopup);
		button("TellYourFriends", "ShareWithFriends", menu.shareWithFriendsPressed);
		button("LatestThingPanel", "LatestThing", () => menu.latestThingOfferWasPressed(true));
		button("LatestThingPanel", "LatestThingBack", menu.backFromLatestThingPanel);
		button("WhatsNewPanel", "WhatsNewBack", menu.backFromWhatsNew);
	}
}

// A picker row's tap, as the row prefab's button sends it: the picker panel above focuses the row. A difficulty row is
// named after its level once set up.
public class PickerRow : MonoBehaviour, IPointerClickHandler
{
	void Start()
	{
		DifficultyListing d = GetComponent<DifficultyListing>();
		if (d != null && d.diffLevel != "") name = d.diffLevel;
	}

	public void OnPointerClick(PointerEventData e) => SendMessageUpwards("PickerSelectItem", gameObject);
}
