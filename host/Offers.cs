using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The game-over offers on their panels (OfferController finds the OfferPanels on the interface panels), the boost
// banner, the bonus XP amount, and the secret pilots' challenges with the pilot each unlocks.
public static class Offers
{
	static PanelMover panel(string name)
	{
		PanelMover p;
		if (!Ui.panels.TryGetValue(name, out p)) Ui.panels[name] = p = UiBuilder.Panel(name, Ui.panels["GameOverMenu"].transform.parent);
		return p;
	}

	static Button button(PanelMover panel, string name, params UnityAction[] onClick)
	{
		Button b = UiBuilder.Button(name, panel.transform, null);
		foreach (UnityAction a in onClick) b.onClick.AddListener(a);
		return b;
	}

	// The OfferPanel T on a panel of its own, with the button that takes the offer.
	static T offer<T>(string panelName, string buttonName, MenuController menu, UnityAction take = null) where T : OfferPanel
	{
		T o = panel(panelName).gameObject.AddComponent<T>();
		button(panel(panelName), buttonName, o.offerButtonWasPressed, take ?? (() => { }), () => menu.hideOffers());
		return o;
	}

	public static void Build(MenuController menu, CharacterSelectionController characters)
	{
		// Scene order decides among offers of the same state (OfferController keeps it).
		offer<SecretUnlockOffer>("GameOverSecretUnlock", "SecretUnlockOfferButton", menu);
		// The tried pilot's offer: in a try-out it shows the GameOverBuyTheTry panel of the countdown (its buy button: PilotCarousel).
		panel("GameOverBuyTheTry_0").gameObject.AddComponent<TryCharacterOffer>();
		offer<StarterPackOffer>("GameOverStarterPack", "StarterPackOfferButton", menu, () => characters.purchaseItemPack(StarterPackPanel.starterPackKey));
		WinPrizeOffer winPrize = offer<WinPrizeOffer>("GameOverWinPrize", "WinPrizeOfferButton", menu, menu.winAPrizeButtonWasPressed);
		winPrize.gameObject.AddComponent<CoinsToGoBanner>().label = UiBuilder.Text("CoinsToGo", winPrize.transform);
		offer<RateUsOffer>("GameOverRateUs", "RateUsOfferButton", menu, menu.rateUsOnAppStoreWasPressed);

		// The boost banner: an offer that can always show; the free first boost, else a rental for coins or a video.
		PanelMover boostPanel = panel("BoostBanner");
		boostPanel.gameObject.AddComponent<OfferPanel>();
		BoostBannerController boost = boostPanel.gameObject.AddComponent<BoostBannerController>();
		UnityAction hideBoost = () => menu.hidePanelWithName("BoostBanner");
		boost.coinButton = button(boostPanel, "GetBoostWithCoins", boost.getBoostWithCoins, hideBoost).gameObject;
		boost.adButton = button(boostPanel, "GetBoostWithAds", boost.getBoostWithAds, hideBoost).gameObject;
		Inspector.Leaves(boost);

		// The XP a duplicate prize paid, on the banner BonusCoinExploder shows.
		BonusXPDisplayAmount xp = panel("BonusXPBanner").gameObject.AddComponent<BonusXPDisplayAmount>();
		xp.amount = UiBuilder.Text("amount", xp.transform);

		// Secret pilots: each challenge records its pilot for SecretUnlockOffer at the next game over.
		GameObject secrets = Scenes.Obj("SecretCharacterUnlockers");
		TargetScoreUnlocker score = Scenes.Add<TargetScoreUnlocker>("TargetScoreUnlocker", secrets.transform);
		score.unlockCharacterID = "goodguy_owl";
		score.playableCharacters = new[] { "goodguy_cat", "goodguy_dog", "goodguy_bear" };
		score.targetScore = 100;
		PowerupUnlocker powerups = Scenes.Add<PowerupUnlocker>("PowerupUnlocker", secrets.transform);
		powerups.unlockCharacterID = "goodguy_fox";
		powerups.playableCharacters = new[] { "goodguy_cat" };
		powerups.powerupCountNeeded = 10;
		SpecialEventEnemyDeathUnlocker kills = Scenes.Add<SpecialEventEnemyDeathUnlocker>("SpecialEventEnemyDeathUnlocker", secrets.transform);
		kills.unlockCharacterID = "goodguy_bat";
		kills.playableCharacters = new[] { "goodguy_dog" };
		kills.enemyTag = "tough";
		kills.numberOfKills = 50;
		WingCatUsedWithCharacterUnlocker wingCat = Scenes.Add<WingCatUsedWithCharacterUnlocker>("WingCatUsedWithCharacterUnlocker", secrets.transform);
		wingCat.unlockCharacterID = "goodguy_frog";
		wingCat.playableCharacters = new[] { "goodguy_bear" };
		wingCat.wingCatTag = RunContent.wingcat;
		Object.FindObjectOfType<TerrainMachine>().gameObject.AddComponent<SpecialTerrainWestern>().unlockCharacterID = "goodguy_cowboy";
	}
}
