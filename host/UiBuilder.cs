/*
 * Builds the game's uGUI hierarchy in code. Every UiBuilder helper goes through Node, so each
 * object is made by Scenes.Obj, which records parentless objects in Scenes.roots, and is given a
 * RectTransform sized in pixels. Ui.Build makes one PanelMover for each name in panelNames under a
 * PanelHelper and keeps them in the static panels map. The button helpers here, and other scene
 * builders, look panels up in that map by name, so Build has to run before MenuButtons and Menu.
 * Buttons keep their names as GameObject names, which the host's press command matches to find
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// uGUI objects made in code: the canvas, panels with PanelMover, buttons, texts (blank art, screen-sized layout).
public static class UiBuilder
{
	/// <summary>
	/// The new RectTransform keeps its default centred anchors, so sizeDelta is the rect's full
	/// size and the position is an offset from the parent's centre; nothing here stretches with the
	/// parent.
	/// </summary>
	public static RectTransform Rect(GameObject go, float w, float h, float x = 0, float y = 0)
	{
		RectTransform r = go.AddComponent<RectTransform>();
		r.sizeDelta = new Vector2(w, h);
		r.localPosition = new Vector3(x, y, 0);
		return r;
	}

	/// <summary>
	/// With a null parent the object becomes a root and is recorded in Scenes.roots.
	/// </summary>
	public static GameObject Node(string name, Transform parent, float w = 100, float h = 100, float x = 0, float y = 0)
	{
		GameObject go = Scenes.Obj(name, parent);
		Rect(go, w, h, x, y);
		return go;
	}

	/// <summary>
	/// Sized from Screen.width and Screen.height as they are at build time.
	/// </summary>
	public static Canvas Canvas(string name)
	{
		GameObject go = Scenes.Obj(name);
		Rect(go, Screen.width, Screen.height);
		return go.AddComponent<Canvas>();
	}

	// The logo with its anchors and backdrop (LogoMover moves the logo between them).
	public static LogoMover Logo(Transform canvas)
	{
		// One-pixel nodes mark where LogoMover places the logo. On a 1920-pixel-high screen,
		// offscreenStart sits at y 1920 (the logo's 400-pixel box is then wholly above the top
		// edge at 960), screenCenter at 0 and topScreen at 672.
		GameObject root = Node("LogoMover", canvas, Screen.width, Screen.height);
		LogoMover mover = root.AddComponent<LogoMover>();
		mover.logo = Node("Logo", root.transform, 800, 400).transform;
		mover.logo.gameObject.AddComponent<Image>();
		mover.offscreenStart = Node("offscreenStart", root.transform, 1, 1, 0, Screen.height).transform;
		mover.screenCenter = Node("screenCenter", root.transform, 1, 1).transform;
		mover.topScreen = Node("topScreen", root.transform, 1, 1, 0, Screen.height * 0.35f).transform;
		GameObject backdrop = Node("Backdrop", root.transform, Screen.width, Screen.height);
		backdrop.AddComponent<Image>();
		mover.backdrop = backdrop.AddComponent<CanvasGroup>();
		return mover;
	}

	/// <summary>
	/// Panels are as wide as the screen, 300 pixels high by default and centred; Build enlarges the
	/// touch panel afterwards.
	/// </summary>
	public static PanelMover Panel(string name, Transform parent, float y = 0, float h = 300)
	{
		GameObject go = Node(name, parent, Screen.width, h, 0, y);
		return go.AddComponent<PanelMover>();
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		Text t = Node(name, parent, 600, 100).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// Each button is 300 by 120, with an Image and a child Text named NAME + "Label" that shows
	/// NAME.
	/// </summary>
	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		GameObject go = Node(name, parent, 300, 120);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		// A null onClick leaves the button with no listener; decoupled relies on this so that only
		// its DecoupledButtonClickEvent reacts.
		if (onClick != null) b.onClick.AddListener(onClick);
		Text(name + "Label", go.transform, name);
		return b;
	}
}

// The game's interface: every panel the code moves by name (PanelHelper's children), the menu and its buttons.
public static class Ui
{
	/// <summary>
	/// Every concatenated piece ends in one space, so splitting on ' ' gives no empty entries. Case
	/// matters: the names are case-sensitive dictionary keys, although the host's press matches
	/// button names without case.
	/// </summary>
	public static readonly string[] panelNames = (
		"AchievementRewardPanel AchievementUnlockedBanner AchievementsBackButton AchievementsInfoPanel AchievementsPanel AdRemovalPopup " +
		"AnotherPrizeButtons BallModeHighScorePanel BallModeScorePanel BlueBackdrop BonusCoinContinueButtons BonusXPBanner BossHealthBanner " +
		"BouncingBallController CameraFlashPanel CareShareBanner CarouselEventDrop CharacterCreditsPanel CharacterDetailButtons " +
		"CharacterSelectBackButton CharacterSelectButtons CharacterSelectName CharacterSelectionWorldBanner CoinDoublerInfoPanel " +
		"CoinShopTitle CoinsPanel ContinueBanner ContinueBannerAd ContinueBannerCoins ContinueBannerDailyMissionAd " +
		"ContinueBannerDailyMissionsCoins ContinueBannerNoTouch ContinueBannerThermometer ContinueQuestProgressBanner CreditsBackButton " +
		"CreditsBackButtonToFitout CreditsPanel DailyMissionCompleteButtons DailyMissionContinueBannerThermometer DailyMissionDebugButtons " +
		"DailyMissionFailedButtons DailyMissionProgressBanner DailyMissionsBackButton DailyMissionsCompleteBanner DailyMissionsContinueBanner " +
		"DailyMissionsFailScreen DailyMissionsInfoPanel DailyMissionsOfflinePopup DailyMissionsPanel DailyMissionsTicketImageBanner " +
		"DailyMissionsUnlockCharacterBanner DailyMissionsWinPrizeBanner DailyRewardButtons DailyRewardPanel DeathPolaroidBanner " +
		"DebugCoinsPanel DebugFurtherOptionsBackButton DebugOptionsBackButton DebugOptionsPanel DebugStatusPanel DebugTicketsPanel " +
		"DebugTimePanel DevBuildPanel DevConsolePanel DevErrorPanel DifficultyBackButton DifficultyInfoPanel DifficultyPanel " +
		"DuplicateCharacterBanner FingerAnimation FitoutDailyMissions FitoutPlay FitoutUpgradeSlot FreeGiftActivator FreeGiftButtons " +
		"FreeGiftMoney GameOverBuyTheTry_0 GameOverBuyTheTry_1 GameOverBuyTheTry_2 GameOverEarnCoins GameOverMenu GameTouchControlPanel " +
		"GetMoreCoinsPanel GoldPrizeButtons GoldenTicketShop GoodScoreBanner HighScoreBanner InfoPanelBackButton " +
		"ItemSelectFromBoostBackButton ItemSelectPanelName LanguageBackButton LanguagesPanel LatestThingPanel LeaderboardBackButton " +
		"LeaderboardInfoPanel LeaderboardPanel LocalNotificationsPanel MiniPolaroidBanner MysteryBoxBanner NewPilotInfoPanel " +
		"NotEnoughTicketsPanel ObjectiveScorePanel OptionsBackButton OptionsBackButtonToFitout OptionsPanel OrangeBackdrop PauseButtonPanel " +
		"PausedGamePanel PinkBackdrop PregameLoadScreen PrizeBackButton PrizeButtons PrizeChoiceButtons PurchaseErrorPanel " +
		"PurchaseTicketsErrorPanel PurpleBackdrop PurpleBackdrop2 QuestProgressBanner RedeemAlreadyClaimed RedeemErrorPanel " +
		"RedeemSuccessPanel RestoreErrorPanel RestoreSuccessPanel SaveSpaceErrorPanel ScorePanel SecretUnlockBanner ShareErrorPanel " +
		"ShareSpaceErrorPanel SkipDeathPhoto SkipDeathPhotoHighScore TapGoldPilot TellYourFriends ThreeTwoOneCountdown " +
		"TicketDoublerInfoPanel TicketsPanel TimesTwoPanel TopScorePanel UnlockDisplayBackButton UnlockDisplayButtons VoteYes " +
		"WhatsNewPanel WinAPrizeBackButton darkDrop darkDropAds darkDropTickets fakeAdBackdrop fakeAdPanel").Split(' ');

	/// <summary>
	/// Build clears this map, so it holds only the panels of the latest build.
	/// </summary>
	public static Dictionary<string, PanelMover> panels = new Dictionary<string, PanelMover>();

	public static PanelHelper Build(Transform canvas)
	{
		panels.Clear();
		GameObject root = UiBuilder.Node("InterfacePanels", canvas, Screen.width, Screen.height);
		PanelHelper helper = root.AddComponent<PanelHelper>();
		root.AddComponent<BackButtonHandler>();
		// Panels become siblings in list order under one root, so later names draw over earlier
		// ones.
		foreach (string name in panelNames) panels[name] = UiBuilder.Panel(name, root.transform);
		// The play field's touch surface: its pointer events reach TouchEventCollector.
		PanelMover touch = panels["GameTouchControlPanel"];
		// At the default height of 300 the surface would cover only a strip, so it is widened to
		// the full screen to take touches anywhere on the play field.
		touch.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		touch.gameObject.AddComponent<Image>();
		touch.gameObject.AddComponent<UIEventCollector>();
		touch.willMoveInNotification = "GameTouchInputWillMoveInNotification";
		touch.willMoveOutNotification = "GameTouchInputWillMoveOutNotification";
		touch.transition = PanelTransitionType.none;
		// The 3-2-1 countdown hides itself after its three seconds and, moving out, resumes the game.
		PanelMover countdown = panels["ThreeTwoOneCountdown"];
		countdown.gameObject.AddComponent<HideSelfAfterSeconds>().secondsTillHide = 3;
		countdown.willMoveOutNotification = "UnpauseGameNotification";
		return helper;
	}

	/// <summary>
	/// Indexes panels directly, so a panel name that Build did not create throws
	/// KeyNotFoundException.
	/// </summary>
	static Button button(string panel, string name, UnityEngine.Events.UnityAction onClick)
	{
		return UiBuilder.Button(name, panels[panel].transform, onClick);
	}

	/// <summary>
	/// The button's only effect is the notification posted by its DecoupledButtonClickEvent; the
	/// host's press reaches that component through the tap's pointer click, and only while the
	/// button is interactable.
	/// </summary>
	static Button decoupled(string panel, string name, string notification)
	{
		Button b = button(panel, name, null);
		b.gameObject.AddComponent<DecoupledButtonClickEvent>().notification = notification;
		return b;
	}

	// The main menu's and the carousels' buttons.
	public static void MenuButtons(MenuController menu, CharacterSelectionController characters, SlotItemController boosts)
	{
		button("FitoutPlay", "PilotButton", characters.showButtonWasPressed);
		button("FitoutPlay", "OptionsButton", menu.showOptionsFromFitout);
		button("OptionsBackButtonToFitout", "OptionsBack", menu.backToFitoutFromOptions);
		button("OptionsBackButton", "OptionsBack", menu.backFromOptions);
		// The pairing is crossed: SoundOn, which calls turnSoundOnWasPressed, is stored as
		// soundIsOffButton, and SoundOff is stored as soundIsOnButton.
		menu.soundIsOffButton = button("OptionsPanel", "SoundOn", menu.turnSoundOnWasPressed).gameObject;
		menu.soundIsOnButton = button("OptionsPanel", "SoundOff", menu.turnSoundOffWasPressed).gameObject;
		// backbutton, PlayButton and OptionsBack each appear on two panels. The host's press takes
		// the first active match, so which one it hits depends on which panels are active.
		button("CharacterSelectBackButton", "backbutton", characters.backButtonWasPressed);
		button("CharacterSelectButtons", "PlayButton", characters.playButtonWasPressed);
		button("ItemSelectFromBoostBackButton", "backbutton", boosts.backButtonWasPressed);
		button("ItemSelectPanelName", "PlayButton", boosts.playButtonWasPressed);
	}

	public static MenuController Menu(PanelHelper helper, Transform canvas)
	{
		// Under the panels, so that the merch panels among its children are the helper's panels too.
		GameObject go = UiBuilder.Node("MenuController", helper.transform, 1, 1);
		go.AddComponent<WorldUIParker>();
		MenuController menu = go.AddComponent<MenuController>();
		// Parented to the canvas rather than the panel root.
		menu.demoAnnounce = UiBuilder.Text("DemoAnnounce", canvas).gameObject;
		// The controller and its LocalizedUIDemoText share one GameObject, and the controller is
		// handed that text component.
		menu.demoAnnounce.AddComponent<DemoAnnouncementController>().text = menu.demoAnnounce.AddComponent<LocalizedUIDemoText>();
		// The continue buttons post their notifications, which MenuController observes only while the offer is up.
		menu.coinsToContinueButton = decoupled("ContinueBannerCoins", "ContinueWithCoins", "ContinueWithCoinsPressedNotification");
		decoupled("ContinueBannerAd", "ContinueWithAd", "ContinueWithAdPressedNotification");
		decoupled("ContinueBanner", "NoThanks", "DoNotContinuePressedNotification");
		ContinuePanelThermometer thermometer = panels["ContinueBannerThermometer"].gameObject.AddComponent<ContinuePanelThermometer>();
		Inspector.Leaves(thermometer);
		button("PauseButtonPanel", "PauseButton", menu.pauseGame);
		button("PausedGamePanel", "ResumeButton", menu.unpauseGame);
		button("GameOverMenu", "Restart", menu.restartGame);
		button("GameOverMenu", "ShareButton", menu.shareButtonWasPressed);
		button("GameOverEarnCoins", "EarnCoins", menu.gameOverEarnWasPressed);
		// Both skip buttons call one handler; the flag is true only for the high-score panel's
		// button.
		button("SkipDeathPhoto", "skip", () => menu.skipDeathPressed(false));
		button("SkipDeathPhotoHighScore", "skip", () => menu.skipDeathPressed(true));
		SharePolariod polaroid = Inspector.Leaves(panels["DeathPolaroidBanner"].gameObject.AddComponent<SharePolariod>());
		// The lambda captures the SharePolariod made above, so this button always shares that
		// banner's polaroid.
		button("DeathPolaroidBanner", "SharePolaroid", () => menu.shareThisPolaroid(polaroid));
		MysteryBoxController box = panels["MysteryBoxBanner"].gameObject.AddComponent<MysteryBoxController>();
		// The box node keeps Node's default 100 by 100 size at the banner's centre.
		box.box = UiBuilder.Node("box", box.transform).transform;
		Inspector.Leaves(menu, "demoAnnounce", "screenSafeController");
		return menu;
	}
}
