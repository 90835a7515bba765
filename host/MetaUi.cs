/*
 * Builds the main menu's meta screens at setup. Each section adds a screen's controller component
 * to a panel looked up in Ui.panels, fills its fields with nodes made by UiBuilder, runs
 * Inspector.Leaves on it, and wires the screen's buttons to MenuController or to that controller.
 * Every panel name used here must already be in Ui.panels before Build runs. Scenes.Add creates
 * the scene-level controllers, such as Steam, the prize-machine choice, the free gift and the
 * daily reward. The free gift display is kept in a static field after Build.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The main menu's other screens: achievements, leaderboard, daily missions, prize machines, ticket shop, free gift,
// daily reward and the video ad for coins; each panel with the objects its component reads, each button wired.
public static class MetaUi
{
	/// <summary>
	/// Build assumes every panel name it passes here is already registered in Ui.panels.
	/// </summary>
	static Transform panel(string name) => Ui.panels[name].transform;

	/// <summary>
	/// The string parameter is named panel and hides the method of that name, so the call has to be
	/// written as MetaUi.panel.
	/// </summary>
	static Button button(string panel, string name, UnityAction onClick) => UiBuilder.Button(name, MetaUi.panel(panel), onClick);

	// A vertical picker: a ScrollRect whose content holds count rows, each with T and a LayoutElement.
	static ScrollRect picker<T>(Transform parent, int count, out Transform content) where T : Component
	{
		// Scroll, viewport and content are all 800 by 1000, each nested in the one before.
		ScrollRect scroll = UiBuilder.Node("Scroll", parent, 800, 1000).AddComponent<ScrollRect>();
		scroll.viewport = UiBuilder.Node("Viewport", scroll.transform, 800, 1000).GetComponent<RectTransform>();
		scroll.content = UiBuilder.Node("Content", scroll.viewport, 800, 1000).GetComponent<RectTransform>();
		// The content transform is handed back through the out parameter so callers can store it
		// as their list parent.
		content = scroll.content;
		// With count 4, this makes rows Row0 to Row3, each 800 by 100, so the rows fill 400 of the
		// content's 1000 units.
		for (int i = 0; i < count; i++)
		{
			GameObject row = UiBuilder.Node("Row" + i, content, 800, 100);
			row.AddComponent<LayoutElement>();
			Inspector.Leaves(row.AddComponent<T>());
		}
		return scroll;
	}

	/// <summary>
	/// This stays null until Build runs. After that it holds the FreeGiftDisplay added under the
	/// canvas.
	/// </summary>
	public static FreeGiftDisplay gift;

	/// <summary>
	/// The canvas is the parent only for the scene-added free gift display and daily reward
	/// controller. Every other node goes under an existing panel.
	/// </summary>
	public static void Build(MenuController menu, CharacterSelectionController characters, SlotItemController boosts, Transform canvas)
	{
		// Achievements.
		AchievementsPanel achievements = Ui.panels["AchievementsPanel"].gameObject.AddComponent<AchievementsPanel>();
		// Four achievement rows, and the out argument fills listParent with the picker's content.
		achievements.scrollRect = picker<AchievementListing>(achievements.transform, 4, out achievements.listParent);
		achievements.bannerHeight = 100;
		achievements.focusedHeight = 150;
		achievements.dotsParent = UiBuilder.Node("Dots", achievements.transform).transform;
		// Five plain Image dots under dotsParent.
		for (int i = 0; i < 5; i++) UiBuilder.Node("Dot" + i, achievements.dotsParent).AddComponent<Image>();
		achievements.levelListings = new AchievementLevelListing[3];
		for (int i = 0; i < 3; i++) achievements.levelListings[i] = Inspector.Leaves(UiBuilder.Node("Level" + i, achievements.transform).AddComponent<AchievementLevelListing>());
		achievements.backButton = button("AchievementsBackButton", "AchievementsBack", menu.backFromAchievenents);
		Inspector.Leaves(achievements);
		button("FitoutPlay", "AchievementsButton", menu.showAchievements);
		// The OS achievements button lives on the back-button panel, next to AchievementsBack, and
		// calls its own component's method.
		AchievementsOSButton os = Ui.panels["AchievementsBackButton"].gameObject.AddComponent<AchievementsOSButton>();
		os.showAchievementOSButton = button("AchievementsBackButton", "AchievementsOSButton", os.tryToShowOsAchievementScreen);
		Inspector.Leaves(os);
		button("AchievementsInfoPanel", "AchievementsInfoBack", achievements.hideInfo);
		button("AchievementRewardPanel", "DismissReward", achievements.DismissReward);

		// The in-game leaderboard: the Steam boards it reads answer empty off Steam.
		Scenes.Add<SteamController>("SteamController");
		LeaderboardPanel leaderboard = Ui.panels["LeaderboardPanel"].gameObject.AddComponent<LeaderboardPanel>();
		leaderboard.scrollRect = picker<LeaderboardListing>(leaderboard.transform, 8, out leaderboard.listParent);
		leaderboard.bannerHeight = 100;
		leaderboard.focusedHeight = 150;
		// The board shows the top 5 entries plus 1 entry around the player.
		leaderboard.numTopEntries = 5;
		leaderboard.numEntriesNearPlayer = 1;
		// The section spacer is created inside the scroll content, as a sibling of the eight rows.
		leaderboard.sectionSpacer = UiBuilder.Node("SectionSpacer", leaderboard.scrollRect.content).GetComponent<RectTransform>();
		// The toggles' onValueChanged passes their bool state straight to SetHighScoreBoard and
		// SetGlobal.
		leaderboard.regularHighScoresButton = UiBuilder.Node("HighScores", leaderboard.transform).AddComponent<Toggle>();
		leaderboard.regularHighScoresButton.onValueChanged.AddListener(leaderboard.SetHighScoreBoard);
		leaderboard.globalButton = UiBuilder.Node("Global", leaderboard.transform).AddComponent<Toggle>();
		leaderboard.globalButton.onValueChanged.AddListener(leaderboard.SetGlobal);
		leaderboard.backButton = button("LeaderboardBackButton", "LeaderboardBack", menu.backFromLeaderboard);
		Inspector.Leaves(leaderboard);
		button("FitoutPlay", "LeaderboardButton", menu.showInGameLeaderboard);
		// Wrapping the call in a lambda means LeaderboardController.instance is read at click
		// time, not during Build.
		button("LeaderboardBackButton", "LeaderboardsOSButton", () => LeaderboardController.instance.showLeaderboards());
		button("LeaderboardInfoPanel", "LeaderboardInfoBack", leaderboard.hideInfo);

		// Daily missions: the fitout button, the panel with its first-visit ticket gift, the info panel.
		DailyMissionsFitoutPanel fitoutMissions = Ui.panels["FitoutDailyMissions"].gameObject.AddComponent<DailyMissionsFitoutPanel>();
		// Both the live button and its greyed-out offline form are stored on the fitout panel as
		// GameObjects.
		fitoutMissions.dailyMissionsButton = button("FitoutDailyMissions", "DailyMissionsButton", menu.showDailyMissions).gameObject;
		fitoutMissions.dailyMissionButtonGreyedOut = button("FitoutDailyMissions", "DailyMissionsOfflineButton", menu.showDailyMissionsOfflinePopup).gameObject;
		button("DailyMissionsOfflinePopup", "DailyMissionsOfflineBack", menu.hideDailyMissionsOfflinePopup);
		Ui.panels["DailyMissionsPanel"].gameObject.AddComponent<DailyMissionsFirstTimeCheck>();
		FreeTicketsTextReference freeTickets = Ui.panels["DailyMissionsInfoPanel"].gameObject.AddComponent<FreeTicketsTextReference>();
		Inspector.Leaves(freeTickets);
		// Leaving the info panel also shows the missions' back-button panel again.
		button("DailyMissionsInfoPanel", "DailyMissionsInfoBack", () => {
			GameController.instance.hidePanelWithName("DailyMissionsInfoPanel");
			GameController.instance.showPanelWithName("DailyMissionsBackButton");
		});
		button("DailyMissionsBackButton", "DailyMissionsBack", menu.backFromDailyMissions);

		// Prize machines: the coin machine from the menu, the choice of machines from the pilot carousel.
		Scenes.Add<PrizeMachineChoice>("PrizeMachineChoice");
		button("FitoutPlay", "WinAPrizeButton", menu.winAPrizeButtonWasPressed);
		button("PrizeButtons", "PurchaseMysteryBox", menu.purchaseMysteryWasBoxPressed);
		button("GoldPrizeButtons", "PurchaseGoldMysteryBox", menu.purchaseGoldMysteryWasBoxPressed);
		button("WinAPrizeBackButton", "WinAPrizeBack", menu.backFromWinAPrize);
		button("PrizeBackButton", "PrizeBack", menu.backFromPrizes);
		// PrizeMachineChoice.instance is read when the button is clicked, after the Scenes.Add
		// above has created the object.
		button("PrizeChoiceButtons", "ChooseCoinMachine", () => PrizeMachineChoice.instance.ChooseCoinMachine());
		button("PrizeChoiceButtons", "ChooseGoldenTicketMachine", () => PrizeMachineChoice.instance.ChooseGoldenTicketMachine());
		characters.anotherPrizeButton = button("AnotherPrizeButtons", "AnotherPrizeButton", characters.showPrizesFromItemSelector);
		UnlockDisplayController unlock = Object.FindObjectOfType<UnlockDisplayController>();
		button("UnlockDisplayButtons", "ShowAnotherPrize", unlock.showAnotherPrizeWasPressed);
		button("UnlockDisplayButtons", "UnlockPlayButton", unlock.playButtonWasPressed);
		button("UnlockDisplayBackButton", "UnlockDisplayBack", menu.backFromUnlockDisplay);

		// The golden-ticket shop: one ticket pack, bought through the store.
		GoldenTicketShop shop = GoldenTicketShop.instance;
		// A single SKU granting 10 golden tickets; assigning a new list replaces any SKUs the shop
		// already had.
		ShopSKU pack = ScriptableObject.CreateInstance<ShopSKU>();
		pack.name = "goldentickets_10";
		pack.items.Add(new ShopSKU.Item { itemID = shop.goldenTicketID, count = 10 });
		shop.SKUs = new List<ShopSKU> { pack };
		shop.entryParent = panel("GoldenTicketShop");
		Inspector.Leaves(shop.entryPrefab);
		// The entry prefab's buy button is renamed and moved under the prefab's root, keeping its
		// local placement because worldPositionStays is false.
		shop.entryPrefab.buyButton.name = "BuyTickets";
		shop.entryPrefab.buyButton.transform.SetParent(shop.entryPrefab.transform, false);
		button("TicketsPanel", "GoldenTicketShopButton", shop.Show);
		button("GoldenTicketShop", "GoldenTicketShopBack", shop.Hide);
		// Closing the error also hides the darkDropTickets overlay behind it.
		button("PurchaseTicketsErrorPanel", "PurchaseTicketsErrorBack", () => {
			GameController.instance.hidePanelWithName("PurchaseTicketsErrorPanel");
			GameController.instance.hidePanelWithName("darkDropTickets");
		});

		// The free gift, the daily reward and the video ad for coins.
		gift = Scenes.Add<FreeGiftDisplay>("FreeGiftDisplay", canvas);
		// The coin prefab comes from Scenes.Prefab and gets a FreeGiftCoin component before the
		// display is filled.
		gift.coinPrefab = Scenes.Prefab("FreeGiftCoin").AddComponent<FreeGiftCoin>();
		Inspector.Leaves(gift);
		// The gift box and coin parent are moved under displayRoot with worldPositionStays false,
		// so their local positions are kept.
		gift.giftBox.SetParent(gift.displayRoot.transform, false);
		gift.coinParent.SetParent(gift.displayRoot.transform, false);
		Scenes.Add<DailyRewardMysteryController>("DailyRewardMysteryController", canvas);
		button("FitoutPlay", "FreeGiftButton", menu.claimFreeGift);
		button("FreeGiftActivator", "FreeGiftActivator", menu.freeGiftWasActivated);
		button("FreeGiftButtons", "ContinueFromFreeGift", menu.continueFromFreeGift);
		button("BonusCoinContinueButtons", "ContinueFromBonusCoins", menu.continueFromBonusCoins);
		DailyRewardBannerController daily = Ui.panels["DailyRewardPanel"].gameObject.AddComponent<DailyRewardBannerController>();
		// The collect button is stored on the banner controller as a GameObject.
		daily.collectButton = button("DailyRewardPanel", "ClaimDailyReward", menu.claimDailyReward).gameObject;
		Inspector.Leaves(daily);
		button("FitoutPlay", "DailyRewardButton", menu.showDailyRewards);
		// The daily reward's back button reuses the options screen's way back to the fitout.
		button("DailyRewardButtons", "DailyRewardBack", menu.backToFitoutFromOptions);
		button("FitoutPlay", "EarnCoinsButton", menu.earnCoinsWasPressed);

		// The boost carousel.
		button("FitoutUpgradeSlot", "BoostButton", boosts.showButtonWasPressed);
		// The lowercase name "backbutton" matches an entry in the back-button name set in
		// MenuExtras.
		button("ItemSelectPanelName", "backbutton", boosts.backButtonWasPressed);
	}
}
