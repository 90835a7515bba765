/*
 * Fills a post-game boost offer panel and grants the boost when it is paid for with coins or a
 * completed video ad. panelWillMoveIn picks the item and its price, either the one-time free item
 * or a loot-table roll. setupOffer then loads the head preview and shows the ad or coin button.
 * The chosen itemID and price stay in fields, so getBoostWithCoins and videoAdDidComplete unlock
 * that same item and charge that same price when a button is pressed later.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostBannerController : MonoBehaviour {

	public RawImage displayImage;

	public Text priceLabel;
	public Text titleLabel;

	public GameObject adButton;
	public GameObject adButtonGrey;
	public GameObject coinButton;

	int price = 0;
	string itemID;

	HeadDisplayRenderer theHeadDisplay;

	public string lootTableOfferType = "post_game_boost_offer_type";
	public string chunkedLootTableBoostItem = "quest_gift_boost_item";
	public string freeBoostLocString = "BOOST_FREE_DOUBLE_GUNS";

	/// <summary>
	/// All three buttons start hidden so that setupOffer only has to switch on the ones that apply.
	/// </summary>
	public void panelWillMoveIn()
	{
		adButton.SetActive(false);
		coinButton.SetActive(false);
		adButtonGrey.SetActive(false);

		string hasUsedFreeBoostString = EconomyController.playerStringForKey("player_has_had_free_boost", null);
		bool hasUsedFreeBoost = Ellavex.MathfExtensions.parseBool(hasUsedFreeBoostString);

		// Player hasn't used free boost...give it to them!
		if (!hasUsedFreeBoost)
		{
			// With price 0 on the "coins" path, setupOffer shows the coin button labelled 0
			// whenever the wallet is not negative.
			price = 0;
			itemID = "item_double_guns";

			string instructionString = LocalizationController.stringForKey(freeBoostLocString);
			string boostName = LocalizationController.stringForKey(itemID);
			if (freeBoostLocString != null)
				instructionString = instructionString.Replace("<1>", boostName);

			setupOffer("coins");

			// The flag is written when the offer is shown, before any button is pressed, so the
			// next move-in takes the loot-table branch.
			EconomyController.setPlayerStringForKey("player_has_had_free_boost", "YES");
		}
		else
		{			
			// We randomize an itemID again each time a UI comes up, just to keep it fresh even if they hit the back button and
			//  have it come up again.

			int quantityToQueue = 1;

			// Item and offer type come from separate rolls; setupOffer only acts on "ads" or
			// "coins", and any other type leaves every button hidden.
			itemID = LootDropTableController.instance.dropChunkedLoot(chunkedLootTableBoostItem, quantityToQueue);
			string offeringType = LootDropTableController.instance.dropLoot(lootTableOfferType);

			price = SpecialCharacterController.instance.costForItem(itemID);

			setupOffer(offeringType);
		}
	}

	public void getBoostWithCoins() {
		MDebug.Log("BUY!");

		// Deducts the price stored by panelWillMoveIn with no wallet check here, because
		// setupOffer shows this button only when the wallet covered the price.
		EconomyController.incrementWallet(-price);
		SegmentController.setPlayerInSegment (PlayerSegment.boostRenterCoins);
		SegmentController.rentedBoostWithCoins ();

		EconomyController.incrementBoostsActivated();
		EconomyController.incrementBoostsPurchasedPerSession();

		// Listeners receive itemID as the boost to unlock.
		NotificationServer.instance.postNotification("BoostShouldUnlockNotification", itemID);

		PrizeController theMachine = PrizeController.coinMachine;
		if (theMachine != null)
			theMachine.startExplosionParticles();
	}

	public void getBoostWithAds () {

		// videoAdDidComplete is passed as the callback that receives the earned amount.
		GameController.instance.showVideoAd (this.videoAdDidComplete);
	}

	public void videoAdDidComplete (int currencyEarned) {

		// Hide panel to remove save name and pregame load screen to allow ads to be shown
		if (EnvironmentController.boolForKey("autoplay is active"))
		{
			GameController.instance.menuController.hidePanelWithName("PregameLoadScreen");
		}

		GameController.instance.menuController.hidePanelWithName("darkDropAds");

		MDebug.Log("DID SHOW AD, AND IT WAS GOOD? " + currencyEarned);

		NotificationServer.instance.postNotification("VideoAdWasCompletedNotification");

		// The completion notification goes out in every case, but the boost is granted only for a
		// positive amount, so a result of 0 unlocks nothing.
		if (currencyEarned > 0) {

			SegmentController.setPlayerInSegment (PlayerSegment.boostAdsWatcher);
			SegmentController.watchedBoostAd ();

			EconomyController.incrementAdsPerSession();
			EconomyController.incrementBoostsWithAdsPerSession();
			EconomyController.incrementBoostsActivated();
			NotificationServer.instance.postNotification("BoostShouldUnlockNotification", itemID);

			PrizeController theMachine = PrizeController.coinMachine;
			if (theMachine != null)
				theMachine.startExplosionParticles();
		}
	}

	void setupOffer(string rewardType) {

		// set the title
		titleLabel.text = LocalizationController.stringForKey(itemID);

		theHeadDisplay = FindObjectOfType<HeadDisplayRenderer>();

		// On failure the image is hidden and the move-in cancelled, but the method still goes on
		// to set up the buttons.
		if (!chooseHeadToOffer(theHeadDisplay, itemID)) {
			displayImage.enabled = false;

			MDebug.LogError("hey uh, for some reason we're not working");
			gameObject.GetComponent<PanelMover>().cancelMoveIn();
		}

		// change the image
		loadCharacterImage(theHeadDisplay);

		if (rewardType == "ads") {
			adButton.SetActive(true);

			// With no video ready, the grey button is shown as well and the panel's move-in is
			// cancelled.
			if (!AdNetworkController.instance.isVideoAvailable()) {
				adButtonGrey.SetActive(true);

				PanelMover m = GetComponent<PanelMover>();
				m.cancelMoveIn();
			}
		} else if (rewardType == "coins") {
			// A short wallet, e.g. 40 against a price of 50, gets the ad button instead; a
			// negative price also falls back to ads; otherwise the price label and coin button
			// show.
			if (EconomyController.playerWallet() < price)
			{
				adButton.SetActive(true);
			}
			else if (price < 0)
			{
				adButton.SetActive(true);
			}
			else
			{
				priceLabel.enabled = true;
				priceLabel.text = price.ToString();

				coinButton.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Does nothing when no renderer was found; otherwise it shows the renderer's head spin
	/// texture.
	/// </summary>
	public void loadCharacterImage(HeadDisplayRenderer headRenderer) {
		if (headRenderer == null)
			return;

		displayImage.enabled = true;

		displayImage.texture = headRenderer.headSpinTexture;
		MDebug.LogBlue("hey we loaded the image?");
	}

	public bool chooseHeadToOffer(HeadDisplayRenderer headRenderer, string itemID) {
		
		// The head is activated before the item loads, and loadupItem's result decides whether the
		// offer can be shown.
		headRenderer.activateHead(true);
		bool isDisplayable = headRenderer.loadupItem(itemID);

		if (isDisplayable) {
			return true;
		} else
			return false;
	}
}
