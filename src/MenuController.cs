/*
 * Drives the game's menu flow by choosing which named UI panels appear, in what order and after
 * what delay, and by handling the buttons on them. Nearly all showing and hiding goes through
 * showPanelWithName and hidePanelWithName, which pass a panel name and a delay in seconds to
 * GameController, so each screen is built as a timed sequence of names. The continue screens
 * subscribe to button notifications on NotificationServer when shown and unsubscribe when hidden,
 * then charge coins or play a rewarded video before resuming play through GameController. Options
 * screens read and write PlayerPrefs for shake, control style and explosion quality, and a flag
 * records which options screen the player came from so the back buttons return there. bootstrap
 * must run before any method that parks or shows the world UI, since it is the only place that
 * field is assigned.
 */
using Ellavex;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// A MonoBehaviour whose public methods act as button handlers and as entry points for other
/// controllers. Which panels are visible is tracked by GameController.instance.interfacePanels,
/// which togglePanelWithName and setPanelSticky query, not by this class.
/// </summary>
public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Title, button and price text of the coin option on the regular continue banner. showContinue
    /// fills them from the computed cost and enables the button only when that cost is no more than
    /// the wallet.
    /// </summary>
    public Text coinsToContinueLabel;
    public Button coinsToContinueButton;
    public Text coinsToContinueValue;

    /// <summary>
    /// Counterparts for the daily mission continue banner. showDailyMissionContinue writes them
    /// only when no rewarded video is available, so with a video they keep whatever they last held.
    /// </summary>
    public Text coinsToContinueDailyMissionsLabel;
    public Button coinsToContinueDailyMissionsButton;
    public Text coinsToContinueDailyMissionsValue;

    /// <summary>
    /// Receives the coin amount from showBonusMoneyBanner and showFreeGiftMoneyBanner before the
    /// FreeGiftMoney panel is shown.
    /// </summary>
    public Text freeGiftMoneyAmount;
    /// <summary>
    /// Holds the message passed to showException, shown on the DevErrorPanel.
    /// </summary>
    public Text errorText;
    public GameObject soundIsOffButton;
    public GameObject soundIsOnButton;
    public GameObject soundIsOffLabel;
    public GameObject soundIsOnLabel;
    /// <summary>
    /// updateShakeDisplay activates exactly one button and label pair from these four, based on the
    /// CameraShakeEnabled preference.
    /// </summary>
    public GameObject shakeIsOffButton;
    public GameObject shakeIsOnButton;
    public GameObject shakeIsOffLabel;
    public GameObject shakeIsOnLabel;
    /// <summary>
    /// updateControlDisplay activates one pair. While direct control is set it shows the button
    /// that switches to relative, and the other way round.
    /// </summary>
    public GameObject changeToDirectButton;
    public GameObject changeToRelativeButton;
    public GameObject directControlLabel;
    public GameObject relativeControlLabel;
    /// <summary>
    /// updateDifficultyDisplay leaves exactly one of these active for the four known difficulty
    /// levels.
    /// </summary>
    public GameObject difficultyEasyButton;
    public GameObject difficultyMediumButton;
    public GameObject difficultyHardButton;
    public GameObject difficultyExtremeButton;

    /// <summary>
    /// updateExplosionQualityDisplay leaves exactly one of these active, chosen from the stored
    /// ExplosionQuality value.
    /// </summary>
    public GameObject explosionQualityHighButton;
    public GameObject explosionQualityMedButton;
    public GameObject explosionQualityLowButton;
    public GameObject explosionQualityOffButton;
    public GameObject giftActivateButton;
    public GameObject giftContinueButton;
    public GameObject demoAnnounce;

    public ScreenSafe screenSafeController;

    /// <summary>
    /// Looked up once in bootstrap. It is parked while the continue and offer screens are up, and
    /// shown again when the continue banners close or the fitout runs.
    /// </summary>
    private WorldUIParker worldUI;
    /// <summary>
    /// Set when a run ends in pax mode. The next restartGame consumes it to show the merch panels
    /// instead of restarting, and PaxModeHidePolaroidShowMerch clears it so the restart after that
    /// proceeds normally.
    /// </summary>
    bool shouldShowMerch;

    /// <summary>
    /// Delays in seconds for showPanelWithName. Screens stagger their panels with them: the score
    /// and coin panels request 0.1 s, the back buttons 0.3 s and the game over menu 0.4 s.
    /// </summary>
    private float globalGameOverMenuTime = 0.4f;
    private float globalBackButtonMenuTime = 0.3f;
    private float globalScorePanelMenuTime = 0.1f;
    private float globalCoinsPanelMenuTime = 0.1f;
    private float globalMysteryBoxBannerTime = 0.1f;


    /// <summary>
    /// When true, showOffers asks OfferController to recalculate offers and then clears the flag.
    /// Recalculation therefore happens once each time another caller sets it.
    /// </summary>
    public bool showNewOffers;
    /// <summary>
    /// Reset to false by showFreeGift and set by freeGiftWasActivated. Repeated presses activate
    /// the gift only once per showing.
    /// </summary>
    bool freeGiftHasBeenActivated;
    /// <summary>
    /// Set by showOptionsFromFitout and cleared by showOptions. The back handlers for languages,
    /// credits, difficulty and dev options read it to reopen the options screen the player came
    /// from, and showCredits uses it to choose which back button to show.
    /// </summary>
    bool visitedOptionsFromFitout;
    #region Setup

    /// <summary>
    /// Setup entry point. worldUI must be assigned here before any continue, offer or fitout method
    /// runs, because those call park or show on it without a null check.
    /// </summary>
    void bootstrap()
    {
        worldUI = FindObjectOfType<WorldUIParker>();
        defineSpecialCaseValues();

        // The tutorial offers object is optional in the scene, so its bootstrap runs only when one
        // is found.
        var tutorialOffers = FindObjectOfType<TutorialOffers>();
        if (tutorialOffers != null)
        {
            tutorialOffers.bootstrap();
        }

        setDebugOptions();


        // Unlike the tutorial offers, the demo announcement component is fetched from the assigned
        // demoAnnounce object and bootstrapped without a null check.
        var announce = demoAnnounce.GetComponent<DemoAnnouncementController>();
        announce.bootstrap();
    }

    
    /// <summary>
    /// Does nothing when this GameObject has no DebugOptions component. Otherwise the showQAPanel
    /// environment flag picks activate or deactivate, so each call sets the debug options one way
    /// or the other.
    /// </summary>
    private void setDebugOptions()
    {
        var debugOptions = this.GetComponent<DebugOptions>();
        if (debugOptions != null )
        {
            if(EnvironmentController.boolForKey("showQAPanel"))
            {
                debugOptions.activateDebugOptions();
            } else
            {
                debugOptions.deactivateDebugOptions();
            }
        }
    }

    #endregion


    #region Ad spending

    /// <summary>
    /// Order matters here: panels leave the screen first, then the win-a-prize check runs, and only
    /// then is the video ad requested.
    /// </summary>
    public void earnCoinsWasPressed()
    {
        moveOutAllPanels();
        OfferController.instance.checkForWinAPrize();
        GameController.instance.showVideoAd();
    }


    #endregion

    #region Panel movement

    public void moveOutAllPanels()
    {
        GameController.instance.moveOutAllPanels();
    }

    /// <summary>
    /// Flips a panel by name. A showing panel is hidden, otherwise it is shown after the coins
    /// panel delay of 0.1 s.
    /// </summary>
    public void togglePanelWithName(string panelName)
    {
        if (GameController.instance.interfacePanels.panelIsShowing(panelName))
        {
            hidePanelWithName(panelName);
        }
        else
        {
            showPanelWithName(panelName, globalCoinsPanelMenuTime);
        }
    }

    /// <summary>
    /// Logs and returns when no panel has the name, so a misspelled name changes nothing. Otherwise
    /// it sets the sticky flag directly on the panel object.
    /// </summary>
    public void setPanelSticky(string panelName, bool shouldStick)
    {
        var thePanel = GameController.instance.interfacePanels.panelWithName(panelName);
        if (thePanel == null)
        {
            MDebug.LogRed("CANNOT FIND PANEL WITH NAME: " + panelName);
            return;
        }

        thePanel.sticky = shouldStick;
    }

    /// <summary>
    /// Shows each panel of an offer in list order at growing delays, all in the same slot. With an
    /// interval of 0.2 and three panels the delays are 0.2, 0.4 and 0.6. An empty list shows
    /// nothing.
    /// </summary>
    public void showOfferPanel(OfferPanel theOffer, float interval, float slot)
    {
        var now = interval;
        for (int i = 0; i < theOffer.panelsToShow.Count; i++)
        {
            showPanelWithName(theOffer.panelsToShow[i].name, now, slot);
            now += interval;

        }
    }

    public void hideOffers()
    {
        OfferController.instance.hideOffers(this);
    }

    /// <summary>
    /// Hides every panel the offer lists. It uses the same panelsToShow list that showOfferPanel
    /// used, so the two stay symmetric.
    /// </summary>
    public void hideOfferPanel(OfferPanel theOffer)
    {
        for (int i = 0; i < theOffer.panelsToShow.Count; i++)
        {
            hidePanelWithName(theOffer.panelsToShow[i].name);

        }
    }



    /// <summary>
    /// The two overloads differ only in whether a slot value is passed on to GameController. The
    /// first defaults the delay to 0.
    /// </summary>
    public void showPanelWithName(string panelName, float delay = 0)
    {
        GameController.instance.showPanelWithName(panelName, delay);
    }
    public void showPanelWithName(string panelName, float delay, float slot)
    {
        GameController.instance.showPanelWithName(panelName, delay, slot);
    }
    public void hidePanelWithName(string panelName)
    {
        GameController.instance.hidePanelWithName(panelName);
    }

    #endregion

    /// <summary>
    /// showMysteryBoxBanner(false) already requests the score panel, the mystery box banner and the
    /// game over menu outside pax mode. The game over menu request here repeats that with the same
    /// 0.4 s delay.
    /// </summary>
    public void showOffersFromEarnCoins()
    {
        Ellavex.MDebug.Log("showOffersFromEarnCoins");
        showOffers();
        showMysteryBoxBanner(false);
        showPanelWithName("GameOverMenu", globalGameOverMenuTime);
        showPanelWithName("CoinsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("TicketsPanel", globalCoinsPanelMenuTime);
    }

    /// <summary>
    /// The offers and game over menu are built only in the callback that AdNetworkController runs,
    /// after its interstitial handling following the mystery box banner.
    /// </summary>
    public void showOffersFromMysteryMachine()
    {
        AdNetworkController.instance.showInterstitialAfterMysteryBoxBanner(() => {
            Ellavex.MDebug.Log("showOffersFromMysteryMachine");
            showOffers();
            showPanelWithName("GameOverMenu", globalGameOverMenuTime);
        });
    }

    /// <summary>
    /// Clears every panel first, then rebuilds the offer screen with the mystery box banner and the
    /// coin and ticket counters. The back handlers for the unlock display, win-a-prize, free gift
    /// and options all return through here.
    /// </summary>
    public void showOffersFromFreeGift()
    {
        Ellavex.MDebug.Log("showOffersFromFreeGift");

        moveOutAllPanels();
        showOffers();
        showMysteryBoxBanner(false);
        showPanelWithName("CoinsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("TicketsPanel", globalCoinsPanelMenuTime);
    }
    /// <summary>
    /// Same as showGameOverWithOffers, but clears the current panels first.
    /// </summary>
    public void showOffersFromQuestGift()
    {
        Ellavex.MDebug.Log("showOffersFromQuestGift");

        moveOutAllPanels();
        showGameOverWithOffers();
    }

    /// <summary>
    /// Shows the offers, then the score panel at 0.1 s and the game over menu at 0.4 s, so the menu
    /// arrives last.
    /// </summary>
    public void showGameOverWithOffers()
    {
        Ellavex.MDebug.Log("showGameOverWithOffers has been called");
        showOffers();

        showPanelWithName("ScorePanel", globalScorePanelMenuTime);
        showPanelWithName("GameOverMenu", globalGameOverMenuTime);
    }

    /// <summary>
    /// Pax mode takes a separate path: it shows the game over menu and the death polaroid, marks
    /// merch as pending for restartGame, and skips the mystery box entirely.
    /// </summary>
    public void showMysteryBoxBanner(bool doStartMachine)
    {

        if (ConfigurationController.PaxMode)
        {
            MDebug.LogChatreuse("end game pax mode");
            showPanelWithName("GameOverMenu", globalGameOverMenuTime);
            showPanelWithName("DeathPolaroidBanner", 0.5f);
            shouldShowMerch = true;
            return;
        }

        showPanelWithName("ScorePanel", globalScorePanelMenuTime);
        showPanelWithName("MysteryBoxBanner", globalMysteryBoxBannerTime);

        // When the machine should start, the game over menu is not requested here; it is left to
        // whatever follows the machine. Otherwise the menu is shown directly.
        if (doStartMachine)
        {
            var mysteryBoxController = FindObjectOfType<MysteryBoxController>();
            if (mysteryBoxController != null)
            {
                // Invoke looks up startMachine by name through reflection, with a 0.7 s delay.
                // Renaming that method on MysteryBoxController would silently break this call.
                mysteryBoxController.Invoke("startMachine", 0.7f);
            }
        }
        else
        {
            showPanelWithName("GameOverMenu", globalGameOverMenuTime);
        }
    }

    /// <summary>
    /// Replaces the polaroid with every MerchAdPanel under this object, including inactive ones, in
    /// hierarchy order. The delay is incremented before each call, so the panels appear at 0.333,
    /// 0.666, 0.999 s and so on.
    /// </summary>
    void PaxModeHidePolaroidShowMerch()
    {
        hidePanelWithName("DeathPolaroidBanner");

        float theDelay = 0;

        foreach (var panel in GetComponentsInChildren<MerchAdPanel>(true))
        {
            showPanelWithName(panel.name, theDelay += 0.333f);
        }

        shouldShowMerch = false;
    }


    /// <summary>
    /// The coin price that showContinue last put on the banner. continueWithCoins charges this
    /// stored value instead of recomputing it, so the charge matches what the player saw.
    /// </summary>
    private int continueCoinCost;

    /// <summary>
    /// Sets up the continue offer. It parks the world UI, subscribes the three button
    /// notifications, prices the coin option, and shows a list of banners in a staggered sequence.
    /// hideContinue undoes the subscriptions and the panels.
    /// </summary>
    public void showContinue(bool stillInTutorial = false)
    {
        worldUI.park();
        // These observers stay registered until hideContinue removes them. continueWithCoins,
        // continueWithAd and doNotContinuePressed each call hideContinue, so each choice
        // unsubscribes all three.
        NotificationServer.instance.addObserver(gameObject, "ContinueWithAdPressedNotification", continueWithAd);
        NotificationServer.instance.addObserver(gameObject, "ContinueWithCoinsPressedNotification", continueWithCoins);
        NotificationServer.instance.addObserver(gameObject, "DoNotContinuePressedNotification", doNotContinuePressed);

        // The tutorial hides the touch controls, and the NoTouch banner variant is used below.
        if (stillInTutorial)
        {
            hidePanelWithName("GameTouchControlPanel");
        }

        string continueForAdText = LocalizationController.stringForKey("CONTINUE_FOR_FREE");
        string continueWithCoinsText = LocalizationController.stringForKey("CONTINUE_WITH_COINS");

        int coinCost = calculateContinueCoins();
        // The tutorial continue is free. A cost of 0 also sets haveEnoughCoins to true for any
        // wallet that is not negative.
        if (stillInTutorial) { coinCost = 0; }
        continueCoinCost = coinCost;
        bool haveEnoughCoins = coinCost <= EconomyController.playerWallet();

        // Video availability is sampled once here. If it changes while the banner is up, the ad
        // banner is neither added nor removed.
        bool videoIsAvailable = AdNetworkController.instance.isVideoAvailable();

        var bannersToShow = new List<string>();

        // Title
        coinsToContinueLabel.text = stillInTutorial ? continueForAdText : continueWithCoinsText.Replace("<1>", coinCost.ToString());
        coinsToContinueValue.text = coinCost.ToString();

        if (haveEnoughCoins)
        {
            coinsToContinueButton.interactable = true;
        }
        else
        {
            coinsToContinueButton.interactable = false;
        }

        // Banner order decides the sequence on screen. Outside the tutorial it is the main banner,
        // the ad banner if a video is ready, then the coins and thermometer banners. In the
        // tutorial it is the NoTouch banner and the coins banner only.
        string eggBannerName = stillInTutorial ? "ContinueBannerNoTouch" : "ContinueBanner";
        bannersToShow.Add(eggBannerName);

        if (stillInTutorial)
        {
            bannersToShow.Add("ContinueBannerCoins");
        }
        else
        {
            if (videoIsAvailable)
            {
                bannersToShow.Add("ContinueBannerAd");
            }

            bannersToShow.Add("ContinueBannerCoins");
            bannersToShow.Add("ContinueBannerThermometer");
        }

        // Each banner gets a delay 0.1 s later than the previous one and a slot one lower,
        // counting down from 1. With a video available the four banners go out at 0.1, 0.2, 0.3
        // and 0.4 s with slots 1, 0, -1 and -2.
        var o = 1;
        var delay = 0.1f;
        for (int i = 0; i < bannersToShow.Count; i++)
        {

            showPanelWithName(bannersToShow[i], delay, o);
            delay += .1f;
            o--;
        }


    }

    /// <summary>
    /// The daily mission version of showContinue. It subscribes its own three notifications, which
    /// hideDailyMissionContinue removes, and it always shows the progress banner and the main
    /// banner first.
    /// </summary>
    public void showDailyMissionContinue()
    {
        worldUI.park();
        NotificationServer.instance.addObserver(gameObject, "DailyMissionContinueWithAdPressedNotification", continueWithAdDailyMission);
        NotificationServer.instance.addObserver(gameObject, "DailyMissionContinueWithCoinsPressedNotification", continueWithCoinsDailyMission);
        NotificationServer.instance.addObserver(gameObject, "DailyMissionDoNotContinuePressedNotification", doNotContinuePressedDailyMission);

        string continueWithCoinsText = LocalizationController.stringForKey("CONTINUE_WITH_COINS");

        // Unlike the regular continue, this price is not stored. continueWithCoinsDailyMission
        // recomputes it when the button is pressed.
        int coinCost = calculateDailyMissionContinueCoins();
        bool videoIsAvailable = AdNetworkController.instance.isVideoAvailable();

        var bannersToShow = new List<string>();

        string dailyMissionsProgressBanner = "DailyMissionProgressBanner";
        bannersToShow.Add(dailyMissionsProgressBanner);

        string eggBannerName = "DailyMissionsContinueBanner";
        bannersToShow.Add(eggBannerName);


        // The ad and coin options are mutually exclusive here. With a video available only the ad
        // banner is added, and the coin label and button are left untouched.
        if (videoIsAvailable)
        {
            bannersToShow.Add("ContinueBannerDailyMissionAd");
        }
        else
        {
            // The button is disabled unless the computed cost is no more than the wallet. The
            // banner is still shown, so the price stays visible.
            bool haveEnoughCoins = coinCost <= EconomyController.playerWallet();
            // Title
            coinsToContinueDailyMissionsLabel.text = continueWithCoinsText.Replace("<1>", coinCost.ToString());
            coinsToContinueDailyMissionsValue.text = coinCost.ToString();

            if (haveEnoughCoins)
            {
                coinsToContinueDailyMissionsButton.interactable = true;
            }
            else
            {
                coinsToContinueDailyMissionsButton.interactable = false;
            }


            bannersToShow.Add("ContinueBannerDailyMissionsCoins");
        }

        // The thermometer always comes last. With a video available the loop below shows four
        // banners, with slots 1 down to -2.
        bannersToShow.Add("DailyMissionContinueBannerThermometer");

        var o = 1;
        var delay = 0.1f;
        for (int i = 0; i < bannersToShow.Count; i++)
        {
            showPanelWithName(bannersToShow[i], delay, o);
            delay += .1f;
            o--;
        }

    }

    private void defineSpecialCaseValues()
    {
    }

    /// <summary>
    /// Parks the world UI, recalculates offers only if showNewOffers was set, then clears the flag.
    /// The actual panels are chosen by OfferController, which calls back into showOfferPanel and
    /// hideOfferPanel on this controller.
    /// </summary>
    public void showOffers()
    {
        worldUI.park();
        if (showNewOffers)
        {
            OfferController.instance.calculateOffers();
        }
        showNewOffers = false;
        OfferController.instance.showOffers(this);
    }


    /// <summary>
    /// Resets the activation guard and tells the free gift display to show before the isPlaying
    /// check. When the application is not playing, only that part runs.
    /// </summary>
    public void showFreeGift()
    {

        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        freeGiftHasBeenActivated = false;

        var freeGiftDisplay = FindObjectOfType<FreeGiftDisplay>();
        if (freeGiftDisplay != null)
        {
            freeGiftDisplay.show(true);
        }

        if (!Application.isPlaying) { return; }

        // Outside the early return, the logo and all panels leave, then the counters, the gift
        // buttons at 0.2 s and the activator at 1.2 s come in.
        GameController.instance.logoMover.moveOut();
        moveOutAllPanels();

        showPanelWithName("CoinsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("TicketsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("FreeGiftButtons", 0.2f);
        showPanelWithName("FreeGiftActivator", 1.2f);
        OfferController.instance.checkForWinAPrize();
    }

    public void claimFreeGift()
    {
        showFreeGift();
    }

    /// <summary>
    /// Clears the screen, records the daily reward as collected, then plays either the mystery
    /// unlock or the coin explosion for that day's reward.
    /// </summary>
    public void claimDailyReward()
    {
        GameController.instance.logoMover.moveOut();
        moveOutAllPanels();

        // The day count is read before dailyRewardDidActivate runs, so the reward is looked up
        // from the count as it stood before this claim was recorded. Moving these lines below the
        // activation call could select a different day.
        var theDay = EconomyController.playerTotalDailyRewards();
        var theReward = EconomyController.instance.rewardForDay(theDay);

        EconomyController.dailyRewardDidActivate();
        NotificationServer.instance.postNotification("DailyRewardWasCollected");

        OfferController.instance.checkForWinAPrize();
        // A mystery reward goes to DailyRewardMysteryController by its mysteryID, and a coin
        // reward goes to BonusCoinExploder by amount. A missing controller skips the effect, but
        // the reward has already been recorded above.
        if (theReward.isMystery)
        {

            var bonusCoinExploder = FindObjectOfType<DailyRewardMysteryController>();
            if (bonusCoinExploder == null)
            {
                return;
            }
            bonusCoinExploder.unlockMystery(theReward.mysteryID);

        }
        else
        {
            var bonusCoinExploder = FindObjectOfType<BonusCoinExploder>();

            if (bonusCoinExploder != null)
            {
                bonusCoinExploder.explodeCoinsWithAmountDisplayAndContinue(theReward.coinAmount);
            }
        }
    }
    /// <summary>
    /// Differs from showFreeGiftMoneyBanner only by also showing the BonusCoinContinueButtons panel
    /// 1.25 s later, which leads to continueFromBonusCoins.
    /// </summary>
    public void showBonusMoneyBanner(int amount)
    {
        freeGiftMoneyAmount.text = amount.ToString();
        showPanelWithName("FreeGiftMoney", globalCoinsPanelMenuTime);
        showPanelWithName("BonusCoinContinueButtons", 1.25f);

    }

    public void showFreeGiftMoneyBanner(int amount)
    {
        freeGiftMoneyAmount.text = amount.ToString();
        showPanelWithName("FreeGiftMoney", globalCoinsPanelMenuTime);
    }

    /// <summary>
    /// The flag guard makes this a one-shot per showFreeGift. A second press before the next
    /// showing returns immediately, so the activator is hidden and the gift activated only once.
    /// </summary>
    public void freeGiftWasActivated()
    {
        if (freeGiftHasBeenActivated) { return; }
        freeGiftHasBeenActivated = true;
        hidePanelWithName("FreeGiftActivator");
        var freeGiftDisplay = FindObjectOfType<FreeGiftDisplay>();
        if (freeGiftDisplay != null)
        {
            freeGiftDisplay.activateFreeGift();
        }
    }

    /////////////
    ///// Back Buttons
    /////////
    public void backFromUnlockDisplay()
    {
        // Hides the unlock display if one is in the scene, then rebuilds the offer screen the same
        // way the other back handlers do.
        var unlockDisplayController = FindObjectOfType<UnlockDisplayController>();
        if (unlockDisplayController != null)
        {
            unlockDisplayController.hide();

        }
        showOffersFromFreeGift();
    }

    public void backFromWinAPrize()
    {

        // Both prize machines are hidden when present, before returning to the offer screen.
        var wheel = PrizeController.coinMachine;
        if (wheel != null)
        {
            wheel.hidePrizes();
        }

        if (PrizeController.goldenTicketMachine)
        {
            PrizeController.goldenTicketMachine.hidePrizes();
        }
        showOffersFromFreeGift();


    }

    /// <summary>
    /// Hides the gift display, then falls back to the offer screen. continueFromFreeGift and
    /// continueFromBonusCoins both route through here.
    /// </summary>
    public void backFromFreeGift()
    {
        var freeGiftDisplay = FindObjectOfType<FreeGiftDisplay>();
        if (freeGiftDisplay != null)
        {
            freeGiftDisplay.hide();
        }
        showOffersFromFreeGift();
    }
    public void continueFromFreeGift()
    {
        backFromFreeGift();
        // FreeGiftDidEnd is posted only on this path, after the offer screen has been requested.
        // The bonus-coins exit posts nothing.
        NotificationServer.instance.postNotification("FreeGiftDidEnd");
    }

    public void continueFromBonusCoins()
    {
        backFromFreeGift();
    }
    /// <summary>
    /// Enters the fitout screen. It clears the pending gift amount, restores the world UI, clears
    /// the panels, shows the HUD counters and then the fitout and top score panels.
    /// </summary>
    public void runFitOut()
    {
        
        EconomyController.instance.soonToBeGiftWalletAmount = 0;

        worldUI.show();
        DailyRewardMysteryController.checkForYuley();

        moveOutAllPanels();
        // showGameHUD clears the panels again and brings up the touch controls, coins and tickets.
        // The fitout panels must be requested after it, or that second clear would remove them.
        showGameHUD(false);
        showFitout();
        showPanelWithName("TopScorePanel", globalScorePanelMenuTime);
    }

    /// <summary>
    /// Replaces the top score panel with the regular score panel at the score panel delay.
    /// </summary>
    public void swapTopScoreForScore()
    {
        showPanelWithName("ScorePanel", globalScorePanelMenuTime);
        hidePanelWithName("TopScorePanel");
    }

    /// <summary>
    /// Always clears the panels first, so calling it after other show requests undoes them. The
    /// touch controls use a longer 0.5 s delay than the counters.
    /// </summary>
    public void showGameHUD(bool showDailyMissionUI = false)
    {
        moveOutAllPanels();
        showPanelWithName("GameTouchControlPanel", 0.5f);
        showPanelWithName("CoinsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("TicketsPanel", globalCoinsPanelMenuTime);
    }

    /// <summary>
    /// The special panels overlay is told to show here. Most other full-screen menus post the
    /// matching hide notification instead.
    /// </summary>
    public void showFitout()
    {
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldShowNotification");
        showPanelWithName("FitoutPlay", 0.2f);
        showPanelWithName("FitoutUpgradeSlot", 0.2f);
        showPanelWithName("FingerAnimation", 0.3f);
        showPanelWithName("FitoutDailyMissions", 0.2f);
    }

    /// <summary>
    /// Hides the prize machine choice. It returns to character selection when the prizes were
    /// opened from the carousel, clearing that flag so the next visit defaults to the fitout
    /// screen.
    /// </summary>
    public void backFromPrizes()
    {
        SingletonMono<PrizeMachineChoice>.instance.Hide();
        if (PrizeController.visitedPrizesFromCarousel)
        {
            PrizeController.visitedPrizesFromCarousel = false;
            var ccset = FindObjectOfType<CharacterSelectionController>();
            ccset.show();
        } else {
            GameController.instance.showFitOutScreen();
        }
    }
    /// <summary>
    /// Leaves options for the offer screen. backToFitoutFromOptions is the variant that returns to
    /// the fitout.
    /// </summary>
    public void backFromOptions()
    {
        showOffersFromFreeGift();

    }

    public void backToFitoutFromOptions()
    {
        moveOutAllPanels();
        runFitOut();
    }

    /// <summary>
    /// The daily missions, achievements and leaderboard screens all leave through
    /// showFitoutAfterRestart, which also hides the ad backdrop.
    /// </summary>
    public void backFromDailyMissions()
    {
        moveOutAllPanels();
        showFitoutAfterRestart();
    }

    public void backFromAchievenents()
    {
        // While the achievements panel is showing rewards, the back button does nothing.
        if (AchievementsPanel.showingRewards) return;

        moveOutAllPanels();
        showFitoutAfterRestart();
    }

    public void backFromLeaderboard()
    {
        moveOutAllPanels();
        showFitoutAfterRestart();
    }

    /// <summary>
    /// These sub-screens were opened from an options screen. visitedOptionsFromFitout decides which
    /// of the two options screens to reopen, so the correct back button appears there.
    /// </summary>
    public void backFromLanguages()
    {
        if (visitedOptionsFromFitout)
        {
            showOptionsFromFitout();
        } else
        {
            showOptions();
        }
    }

    public void backFromCredits()
    {
        if (visitedOptionsFromFitout)
        {
            showOptionsFromFitout();
        } else {
            showOptions();
        }
    }

    public void backFromDifficulty()
    {
        if (visitedOptionsFromFitout)
        {
            showOptionsFromFitout();
        } else
        {
            showOptions();
        }
    }

    /// <summary>
    /// Hands the replay straight to GameController, with no panel changes here.
    /// </summary>
    public void replayCurrentMission() {
        GameController.instance.replayMission(); 
    }

    /// <summary>
    /// Both mission end screens clear the game state before showing the daily missions list.
    /// </summary>
    public void fromDailyMissionFailScreen() {
        GameController.instance.ClearGame();
        showDailyMissions();
    }

	public void fromDailyMissionCompleteScreen() {
		GameController.instance.ClearGame();
		showDailyMissions();
	}

    /// <summary>
    /// Returns from the what's-new panel to the daily missions entry on the fitout, 0.1 s later.
    /// </summary>
    public void backFromWhatsNew() {
        hidePanelWithName("WhatsNewPanel");
        showPanelWithName("FitoutDailyMissions", 0.1f);
    }

    #region Fitout Subpanels

    /// <summary>
    /// Each options sub-screen follows the same recipe: hide the special panels overlay, clear the
    /// panels, then show a coloured backdrop, the content panel and a back button at staggered
    /// delays.
    /// </summary>
    public void showLanguages()
    {
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        moveOutAllPanels();
        showPanelWithName("PinkBackdrop", 0.2f);
        showPanelWithName("LanguagesPanel", 0.25f);
        showPanelWithName("LanguageBackButton", globalBackButtonMenuTime);
    }

    /// <summary>
    /// Shares its routing with backFromLanguages, returning to whichever options screen was used
    /// last.
    /// </summary>
    public void hideLanguages() {
        if (visitedOptionsFromFitout)
        {
            showOptionsFromFitout();
        } else
        {
            showOptions();
        }
    }

    /// <summary>
    /// Reuses the credits back button, so leaving the debug status screen runs backFromCredits.
    /// </summary>
    public void showDebugStatus()
    {
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        moveOutAllPanels();
        showPanelWithName("BlueBackdrop", 0.1f);
        showPanelWithName("DebugStatusPanel", 0.2f);
        showPanelWithName("CreditsBackButton", globalBackButtonMenuTime);
    }

    /// <summary>
    /// All dev screens are gated on the showQAPanel environment flag. When it is off the call
    /// changes nothing, not even clearing panels.
    /// </summary>
    public void showDevOptions()
    {
        if (EnvironmentController.boolForKey("showQAPanel"))
        {
            moveOutAllPanels();
            showPanelWithName("PinkBackdrop", 0.1f);
            showPanelWithName("DebugOptionsPanel", 0.1f);
            showPanelWithName("DebugOptionsBackButton", globalBackButtonMenuTime);
        }
        
    }
    public void backFromDevOptions()
    {
        if (visitedOptionsFromFitout)
        {
            showOptionsFromFitout();
        } else {
            showOptions();
        }
    }

    /// <summary>
    /// The coin, ticket and time dev screens share the DebugFurtherOptionsBackButton, which leads
    /// back here to the dev options list.
    /// </summary>
    public void backFromFurtherDevOptions()
    {
        showDevOptions();
    }

    public void showDevCoinOptions()
    {
        if (EnvironmentController.boolForKey("showQAPanel"))
        {
            moveOutAllPanels();
            showPanelWithName("PinkBackdrop", 0.1f);
            showPanelWithName("DebugCoinsPanel", 0.1f);
            showPanelWithName("DebugFurtherOptionsBackButton", globalBackButtonMenuTime);
        }
    }

    public void showDevTicketOptions()
    {
        if (EnvironmentController.boolForKey("showQAPanel"))
        {
            moveOutAllPanels();
            showPanelWithName("PinkBackdrop", 0.1f);
            showPanelWithName("DebugTicketsPanel", 0.1f);
            showPanelWithName("DebugFurtherOptionsBackButton", globalBackButtonMenuTime);
        }
    }

    public void showDevTimeOptions()
    {
        if (EnvironmentController.boolForKey("showQAPanel"))
        {
            moveOutAllPanels();
            showPanelWithName("PinkBackdrop", 0.1f);
            showPanelWithName("DebugTimePanel", 0.1f);
            showPanelWithName("DebugFurtherOptionsBackButton", globalBackButtonMenuTime);
        }
    }

    /// <summary>
    /// The back button variant matches the entry point: CreditsBackButtonToFitout after
    /// showOptionsFromFitout, otherwise CreditsBackButton.
    /// </summary>
    public void showCredits()
    {
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        moveOutAllPanels();
        showPanelWithName("BlueBackdrop", 0.1f);
        showPanelWithName("CreditsPanel", 0.2f);
        if (visitedOptionsFromFitout)
        {
            showPanelWithName("CreditsBackButtonToFitout", globalBackButtonMenuTime);
        } else
        {
            showPanelWithName("CreditsBackButton", globalBackButtonMenuTime);
        }
        
    }

    public void showDifficulties()
    {
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        moveOutAllPanels();
        showPanelWithName("OrangeBackdrop", 0.1f);
        showPanelWithName("DifficultyPanel", 0.2f);
        showPanelWithName("DifficultyBackButton", globalBackButtonMenuTime);
    }

    /// <summary>
    /// The buttons are requested with no delay, ahead of the banners at 0.1 s.
    /// </summary>
    public void showDailyMissionCompleteScreen()
    {
        showPanelWithName("DailyMissionCompleteButtons", 0f);
        showPanelWithName("DailyMissionsCompleteBanner", globalCoinsPanelMenuTime);
        showPanelWithName("DailyMissionsTicketImageBanner", globalCoinsPanelMenuTime);
		showPanelWithName("DailyMissionProgressBanner", globalCoinsPanelMenuTime);

        // The prize banner appears only when the golden tickets cover one use of the ticket
        // machine. With a price of 5, a player holding 5 tickets sees the win-prize banner and one
        // holding 4 sees the unlock-character banner.
        var ticketsCost = EnvironmentController.intForKey("priceToUseTicketMachine");
        if (EconomyController.playerGoldenTickets() >= ticketsCost)
        {
            showPanelWithName("DailyMissionsWinPrizeBanner", 0.1f);
        }
        else
        {
            GameController.instance.showPanelWithName("DailyMissionsUnlockCharacterBanner", 0.1f);
        }
    }

    /// <summary>
    /// Mirrors the complete screen without the ticket check: buttons first, then the fail banner
    /// and the progress banner.
    /// </summary>
    public void showDailyMissionFailedScreen()
    {
        showPanelWithName("DailyMissionFailedButtons", 0f);
        showPanelWithName("DailyMissionsFailScreen", globalCoinsPanelMenuTime);
		showPanelWithName("DailyMissionProgressBanner", globalCoinsPanelMenuTime);
    }

    /// <summary>
    /// DirectControl defaults to 1, which means direct control. Any stored value other than 1 is
    /// shown as relative control.
    /// </summary>
    private void updateControlDisplay()
    {
        var controlCode = PlayerPrefs.GetInt("DirectControl", 1);
        if (controlCode == 1)
        {
            changeToRelativeButton.SetActive(true);
            directControlLabel.SetActive(true);
            changeToDirectButton.SetActive(false);
            relativeControlLabel.SetActive(false);
        }
        else
        {
            changeToRelativeButton.SetActive(false);
            directControlLabel.SetActive(false);
            changeToDirectButton.SetActive(true);
            relativeControlLabel.SetActive(true);
        }
    }

    /// <summary>
    /// The preference defaults to 1 and is turned into a boolean with parseBool.
    /// turnShakeOnWasPressed and turnShakeOffWasPressed store 1 and 0.
    /// </summary>
    private void updateShakeDisplay()
    {
        var stringKey = "CameraShakeEnabled";
        var defaultValue = 1;
        var playerPrefValue = PlayerPrefs.GetInt(stringKey, defaultValue);
        var shakeIsOn = playerPrefValue.parseBool();



        if (shakeIsOn)
        {
            shakeIsOnButton.SetActive(true);
            shakeIsOnLabel.SetActive(true);
            shakeIsOffButton.SetActive(false);
            shakeIsOffLabel.SetActive(false);
        }
        else
        {
            shakeIsOnButton.SetActive(false);
            shakeIsOnLabel.SetActive(false);
            shakeIsOffButton.SetActive(true);
            shakeIsOffLabel.SetActive(true);
        }
    }

    /// <summary>
    /// Stored values are 0 for low, 1 for medium, 2 for high and 3 for off, as written by the
    /// turnExplosions methods. Any other value, including the default of 2, falls through to
    /// showing high.
    /// </summary>
    private void updateExplosionQualityDisplay()
    {
        var stringKey = "ExplosionQuality";
        var defaultValue = 2;
        var playerPrefValue = PlayerPrefs.GetInt(stringKey, defaultValue);
        
        if (playerPrefValue == 0)
        {
            explosionQualityLowButton.SetActive(true);
            explosionQualityMedButton.SetActive(false);
            explosionQualityHighButton.SetActive(false);
            explosionQualityOffButton.SetActive(false);
        }
        else if (playerPrefValue == 1)
        {
            explosionQualityMedButton.SetActive(true);
            explosionQualityHighButton.SetActive(false);
            explosionQualityLowButton.SetActive(false);
            explosionQualityOffButton.SetActive(false);
        }
        else if (playerPrefValue == 3) 
        {
            explosionQualityOffButton.SetActive(true);
            explosionQualityHighButton.SetActive(false);
            explosionQualityLowButton.SetActive(false);
            explosionQualityMedButton.SetActive(false);
        }
        else 
        {
            explosionQualityHighButton.SetActive(true);
            explosionQualityLowButton.SetActive(false);
            explosionQualityMedButton.SetActive(false);
            explosionQualityOffButton.SetActive(false);
        }
    }

    /// <summary>
    /// For a difficulty outside the four known levels it only logs an error and leaves the buttons
    /// as they were.
    /// </summary>
    private void updateDifficultyDisplay()
    {
        var theDifficulty = DifficultyController.instance.currentDifficulty;
        if (theDifficulty == DifficultyLevel.Easy)
        {
            difficultyEasyButton.SetActive(true);
            difficultyMediumButton.SetActive(false);
            difficultyHardButton.SetActive(false);
            difficultyExtremeButton.SetActive(false);
        }
        else if (theDifficulty == DifficultyLevel.Medium)
        {
            difficultyEasyButton.SetActive(false);
            difficultyMediumButton.SetActive(true);
            difficultyHardButton.SetActive(false);
            difficultyExtremeButton.SetActive(false);
        }
        else if (theDifficulty == DifficultyLevel.Hard)
        {
            difficultyEasyButton.SetActive(false);
            difficultyMediumButton.SetActive(false);
            difficultyHardButton.SetActive(true);
            difficultyExtremeButton.SetActive(false);
        }
        else if (theDifficulty == DifficultyLevel.Extreme)
        {
            difficultyEasyButton.SetActive(false);
            difficultyMediumButton.SetActive(false);
            difficultyHardButton.SetActive(false);
            difficultyExtremeButton.SetActive(true);
        }
        else
        {
            MDebug.LogError("[MenuController] Somehow the difficulty level is different to what's on " +
                "the difficulty buttons.");
        }
    }

    /// <summary>
    /// Refreshes the shake, control and explosion displays before moving panels, then shows the
    /// daily reward panel and its buttons.
    /// </summary>
    public void showDailyRewards()
    {
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        updateShakeDisplay();
        updateControlDisplay();
        updateExplosionQualityDisplay();
        moveOutAllPanels();
        showPanelWithName("PinkBackdrop", 0.1f);
        showPanelWithName("DailyRewardPanel", 0.1f);
        showPanelWithName("DailyRewardButtons", 0.1f);
    }

    /// <summary>
    /// Clears visitedOptionsFromFitout so the sub-screens return here, refreshes all four option
    /// displays, and shows the options panel with the back button that leads to the offer screen.
    /// </summary>
    public void showOptions()
    {
        visitedOptionsFromFitout = false;

        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        NotificationServer.instance.postNotification("SoundOptionButtonsShouldShow");
        updateShakeDisplay();
        updateControlDisplay();
        updateExplosionQualityDisplay();
        updateDifficultyDisplay();
        moveOutAllPanels();
        showPanelWithName("PinkBackdrop", 0.1f);
        showPanelWithName("OptionsPanel", 0.1f);
        showPanelWithName("OptionsBackButton", globalBackButtonMenuTime);
    }

    /// <summary>
    /// Identical to showOptions except that it sets the flag and uses the back button that leads to
    /// the fitout.
    /// </summary>
    public void showOptionsFromFitout()
    {
        visitedOptionsFromFitout = true;

        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        NotificationServer.instance.postNotification("SoundOptionButtonsShouldShow");
        updateShakeDisplay();
        updateControlDisplay();
        updateExplosionQualityDisplay();
        updateDifficultyDisplay();
        moveOutAllPanels();
        showPanelWithName("PinkBackdrop", 0.1f);
        showPanelWithName("OptionsPanel", 0.1f);
        showPanelWithName("OptionsBackButtonToFitout", globalBackButtonMenuTime);
    }

    #endregion

    #region Pay-Per-Use Panels

    /// <summary>
    /// The dark backdrop and the banner share one delay, so they arrive together.
    /// </summary>
    public void showSharePolaroidPanel(float delay)
    {
        showPanelWithName("darkDrop", delay);
        showPanelWithName("DeathPolaroidBanner", delay);
    }

    /// <summary>
    /// After hiding the polaroid, its backdrop and both skip buttons, it calls skipDeathPressed.
    /// fromHighScore then decides whether showMysteryBoxBanner starts the machine or shows the game
    /// over menu.
    /// </summary>
    public void hideSharePolaroidPanel(bool fromHighScore = false)
    {
        hidePanelWithName("DeathPolaroidBanner");
        hidePanelWithName("darkDrop");
        hidePanelWithName("SkipDeathPhoto");
        hidePanelWithName("SkipDeathPhotoHighScore");
        skipDeathPressed(fromHighScore);
    }

    public void shareThisPolaroid(SharePolariod thePolaroid)
    {
        GameController.instance.shareSuppliedPolaroid(thePolaroid);
    }

    /// <summary>
    /// Each error and result panel below is paired with the darkDrop backdrop at the same delay.
    /// Only the share error panel and the local notifications panel have hide methods here.
    /// </summary>
    public void showShareFailPanel(float delay)
    {
        showPanelWithName("darkDrop", delay);
        showPanelWithName("ShareErrorPanel", delay);
    }

    public void showNoSpaceFailPanel(float delay)
    {
        showPanelWithName("darkDrop", delay);
        showPanelWithName("ShareSpaceErrorPanel", delay);
    }

    public void showNoSaveSpaceFailPanel(float delay)
    {
        showPanelWithName("darkDrop", delay);
        showPanelWithName("SaveSpaceErrorPanel", delay);
    }

    public void showRedeemErrorPanel(float delay)
    {
        showPanelWithName("darkDrop", delay);
        showPanelWithName("RedeemErrorPanel", delay);
    }

    public void showRedeemAlreadyClaimedPanel(float delay)
    {
        showPanelWithName("darkDrop", delay);
        showPanelWithName("RedeemAlreadyClaimed", delay);
    }

    public void showRedeemSuccessPanel(float delay)
    {
        showPanelWithName("darkDrop", delay);
        showPanelWithName("RedeemSuccessPanel", delay);
    }

    public void hideShareFailPanel()
    {
        hidePanelWithName("ShareErrorPanel");
        hidePanelWithName("darkDrop");
    }

    /// <summary>
    /// The backdrop is requested 0.1 s before the panel. With a delay of 0.5 the backdrop goes at
    /// 0.4 and the panel at 0.5.
    /// </summary>
    public void showLocalNotificationsPanel(float delay)
    {
        showPanelWithName("darkDrop", delay - 0.1f);
        showPanelWithName("LocalNotificationsPanel", delay);
    }
    public void hideLocalNotificationsPanel()
    {
        hidePanelWithName("LocalNotificationsPanel");
        hidePanelWithName("darkDrop");
    }

    #endregion

    /// <summary>
    /// Hides every banner showContinue can show, plus the quest progress banner, whichever were
    /// used. It then restores the world UI and removes the three observers added by showContinue.
    /// </summary>
    public void hideContinue()
    {
        hidePanelWithName("ContinueBanner");
        hidePanelWithName("ContinueBannerNoTouch");
        hidePanelWithName("ContinueBannerAd");
        hidePanelWithName("ContinueBannerCoins");
        hidePanelWithName("ContinueBannerThermometer");
        hidePanelWithName("ContinueQuestProgressBanner");
        worldUI.show();

        NotificationServer.instance.removeObserver(gameObject, "ContinueWithAdPressedNotification");
        NotificationServer.instance.removeObserver(gameObject, "ContinueWithCoinsPressedNotification");
        NotificationServer.instance.removeObserver(gameObject, "DoNotContinuePressedNotification");
    }
    /// <summary>
    /// The daily mission counterpart. It removes the observers added by showDailyMissionContinue.
    /// </summary>
    public void hideDailyMissionContinue()
    {
        hidePanelWithName("DailyMissionsContinueBanner");
        hidePanelWithName("DailyMissionProgressBanner");
        hidePanelWithName("ContinueBannerDailyMissionAd");
        hidePanelWithName("ContinueBannerDailyMissionsCoins");
        hidePanelWithName("DailyMissionContinueBannerThermometer");
        hidePanelWithName("ContinueQuestProgressBanner");
        worldUI.show();

        NotificationServer.instance.removeObserver(gameObject, "DailyMissionContinueWithAdPressedNotification");
        NotificationServer.instance.removeObserver(gameObject, "DailyMissionContinueWithCoinsPressedNotification");
        NotificationServer.instance.removeObserver(gameObject, "DailyMissionDoNotContinuePressedNotification");
    }

    /// <summary>
    /// Starts confetti on the coin machine if present. The polaroid comes at 0.5 s, after the
    /// flash, the banner and the skip button at 0.1 s.
    /// </summary>
    public void showHighScore()
    {
        moveOutAllPanels();
        var wheel = PrizeController.coinMachine;
        if (wheel != null)
        {
            wheel.startConfettiCloud();
        }
        showPanelWithName("CameraFlashPanel", globalCoinsPanelMenuTime);
        showPanelWithName("HighScoreBanner", globalCoinsPanelMenuTime);
        showPanelWithName("SkipDeathPhotoHighScore", globalCoinsPanelMenuTime);
        showPanelWithName("DeathPolaroidBanner", 0.5f);
    }

    /// <summary>
    /// Same sequence as showHighScore with the good-score banner in place of the high-score banner.
    /// </summary>
    public void showGoodScore()
    {
        moveOutAllPanels();
        var wheel = PrizeController.coinMachine;
        if (wheel != null)
        {
            wheel.startConfettiCloud();
        }
        showPanelWithName("CameraFlashPanel", globalCoinsPanelMenuTime);
        showPanelWithName("GoodScoreBanner", globalCoinsPanelMenuTime);
        showPanelWithName("SkipDeathPhotoHighScore", globalCoinsPanelMenuTime);
        showPanelWithName("DeathPolaroidBanner", 0.5f);
    }

    /// <summary>
    /// Full-screen menus like this one clear all panels, then show the counters, a backdrop, the
    /// content panel and a back button, all at 0.1 s.
    /// </summary>
    public void showAchievements()
    {
        moveOutAllPanels();
        showPanelWithName("CoinsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("TicketsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("OrangeBackdrop", globalCoinsPanelMenuTime);
        showPanelWithName("AchievementsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("AchievementsBackButton", globalCoinsPanelMenuTime);
    }

    public void showInGameLeaderboard()
    {
        moveOutAllPanels();
        showPanelWithName("CoinsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("TicketsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("OrangeBackdrop", globalCoinsPanelMenuTime);
        showPanelWithName("LeaderboardPanel", globalCoinsPanelMenuTime);
        showPanelWithName("LeaderboardBackButton", globalCoinsPanelMenuTime);
    }

    /// <summary>
    /// Also hides the prize machine choice, so arriving from a mission end screen leaves no prize
    /// choice on top.
    /// </summary>
    public void showDailyMissions()
    {
        moveOutAllPanels();
        SingletonMono<PrizeMachineChoice>.instance.Hide();
        showPanelWithName("CoinsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("TicketsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("PurpleBackdrop", globalCoinsPanelMenuTime);
        showPanelWithName("DailyMissionsPanel", globalCoinsPanelMenuTime);
        showPanelWithName("DailyMissionsBackButton", globalCoinsPanelMenuTime);
    }

    public void showDailyMissionsOfflinePopup()
    {
        showPanelWithName("DailyMissionsOfflinePopup", globalCoinsPanelMenuTime);
        showPanelWithName("darkDrop", globalCoinsPanelMenuTime);
    }

    /// <summary>
    /// Closing the offline popup skips the missions list and goes straight back to the fitout.
    /// </summary>
    public void hideDailyMissionsOfflinePopup()
    {
        hidePanelWithName("DailyMissionsOfflinePopup");
        hidePanelWithName("darkDrop");
        moveOutAllPanels();
        showFitoutAfterRestart();
    }

    /// <summary>
    /// Hides the panels without clearing the others or returning anywhere, so the caller decides
    /// what shows next.
    /// </summary>
    public void hideDailyMissions()
    {
        hidePanelWithName("PinkBackdrop");
        hidePanelWithName("DailyMissionsPanel");
        hidePanelWithName("DailyMissionsBackButton");
    }

    /// <summary>
    /// Unsubscribes and hides the continue banners before clearing panels, then hands over to the
    /// score machine.
    /// </summary>
    public void doNotContinuePressed()
    {
        Ellavex.MDebug.Log("DO NOT CONTINUE PRESSED");
        hideContinue();
        moveOutAllPanels();
        GameController.instance.startScoreMachine();
    }

    /// <summary>
    /// The cost is the score times a configured coins-per-point rate, rounded with
    /// Mathf.RoundToInt. A score of 1234 at 0.05 gives 61.7, so the cost is 62. Exact halves round
    /// to the even integer, so 2.5 gives 2.
    /// </summary>
    public int calculateContinueCoins()
    {
        float centsPerPoint = EnvironmentController.floatForKey("coins per point to continue");
        int score = EconomyController.playerScore();
        int result = Mathf.RoundToInt(score * centsPerPoint);

        return result;
    }

    /// <summary>
    /// Completion is truncated to whole percent and then multiplied by the configured coins per
    /// percent. A score of 37 toward a goal of 80 is 46.25 percent, which becomes 46, so at 3 coins
    /// per percent the cost is 138. A score past the goal pushes the percentage above 100.
    /// </summary>
    public int calculateDailyMissionContinueCoins()
    {
        int valueOfScore = EnvironmentController.intForKey("coinsPerPercentageToContinue");

        var questData = ObjectiveController.instance.currentObjective;
        var questGoal = questData.goalScore;
        var score = ObjectiveController.instance.objectiveCurrentScore;
        float percentComplete = (float)score / (float)questGoal;
        int result = (int)(percentComplete * 100) * valueOfScore;

        return result;
    }

    /// <summary>
    /// Unlike doNotContinuePressed, this path does not call hideDailyMissionContinue. It clears the
    /// panels and reports the failed mission to GameController.
    /// </summary>
    public void doNotContinuePressedDailyMission()
    {
        Ellavex.MDebug.Log("DO NOT CONTINUE PRESSED");
        moveOutAllPanels();
        GameController.instance.playerDidFailDailyMission();
    }

    /// <summary>
    /// Counts the purchase, deducts the cost, and only then hides the banners and resumes. The
    /// pause button returns after 1 s.
    /// </summary>
    public void continueWithCoins()
    {
        // The cost charged is the one showContinue offered on the banner (0 in the tutorial).
        int coinsAmount = continueCoinCost;

        EconomyController.incrementContinuesPurchasedPerSession();
        EconomyController.incrementWallet(-coinsAmount);
        hideContinue();

        if (EnvironmentController.boolForKey("developmentBuild"))
        {
            DebugStatusController.pushConsoleLine("[PLAYER] Continue with coins");
        }

        GameController.instance.startContinue();
        showPanelWithName("PauseButtonPanel", 1f);
    }

    /// <summary>
    /// Hides the banners first, which also drops the observers, so further button notifications are
    /// ignored while the ad plays. The dark ad backdrop, and the load screen under autoplay, stay
    /// up until continueAdDidComplete hides them.
    /// </summary>
    public void continueWithAd()
    {
        hideContinue();
        NotificationServer.instance.postNotification("VideoAdWillShowNotification");
        showPanelWithName("darkDropAds", 0f);
        if (EnvironmentController.boolForKey("autoplay is active"))
        {
            showPanelWithName("PregameLoadScreen", 0f);
        }
        MDebug.Log("CONTINUE WITH AD!");
        AdNetworkController.instance.showVideoAd(continueAdDidComplete, "DefaultRewardedVideo");
        showPanelWithName("PauseButtonPanel", 1f);
    }

    /// <summary>
    /// Completion callback passed to showVideoAd. The currency amount is not used. It saves the
    /// economy, records the ad-watcher segment, removes the ad backdrops, shows the 3-2-1 countdown
    /// and resumes from pause through GameController.
    /// </summary>
    public void continueAdDidComplete(int currencyEarned)
    {
        MDebug.Log("continueAdDidComplete!");
        EconomyController.save();

        SegmentController.setPlayerInSegment(PlayerSegment.continueAdWatcher);
        SegmentController.watchedContinueAd();

        hidePanelWithName("darkDropAds");
        if (EnvironmentController.boolForKey("autoplay is active"))
        {
            hidePanelWithName("PregameLoadScreen");
        }

        NotificationServer.instance.postNotification("VideoAdWasCompletedNotification");

        showPanelWithName("ThreeTwoOneCountdown", 0f);

        if (EnvironmentController.boolForKey("developmentBuild"))
        {
            DebugStatusController.pushConsoleLine("[PLAYER] Continue with Ad");
        }

        EconomyController.incrementAdsPerSession();
        EconomyController.incrementContinuesWithAdsPerSession();
        GameController.instance.startContinueFromPause();
    }

    /// <summary>
    /// The price is recomputed here from the current mission progress rather than read from the
    /// banner. Both startContinue and startContinueDailyMission(false) are called.
    /// </summary>
    public void continueWithCoinsDailyMission()
    {
        int coinsAmount = calculateDailyMissionContinueCoins();

        EconomyController.incrementContinuesPurchasedPerSession();
        EconomyController.incrementWallet(-coinsAmount);
        hideDailyMissionContinue();

        if (EnvironmentController.boolForKey("developmentBuild"))
        {
            DebugStatusController.pushConsoleLine("[PLAYER] Continue with coins");
        }

        GameController.instance.startContinue();
        GameController.instance.startContinueDailyMission(false);
        showPanelWithName("PauseButtonPanel", 1f);
        

        // The analytics event records the mission's quest and its date formatted as
        // day/month/two-digit year, tagged with the payment type.
        var missionQuestTypeAsString = SingletonMono<DailyMissionController>.instance.currentDailyMission.quest;
        var theDate = SingletonMono<DailyMissionController>.instance.currentDailyMission.date.ToString("dd/MM/yy");
        ShootySkiesAnalyticsController.instance.logEventMissionContinueAccepted(missionQuestTypeAsString, theDate, "coin");
    }

    /// <summary>
    /// Mirrors continueWithAd with the daily mission placement and callback. It logs the
    /// accepted-continue event as soon as the ad is requested, not when it completes.
    /// </summary>
    public void continueWithAdDailyMission()
    {
        hideDailyMissionContinue();
        NotificationServer.instance.postNotification("VideoAdWillShowNotification");
        showPanelWithName("darkDropAds", 0f);
        if (EnvironmentController.boolForKey("autoplay is active"))
        {
            showPanelWithName("PregameLoadScreen", 0f);
        }
        MDebug.Log("CONTINUE WITH AD!");
		AdNetworkController.instance.showVideoAd(continueAdDailyMissionDidComplete, "DailyMissionsContinue");

		showPanelWithName("PauseButtonPanel", 1f);
        var missionQuestTypeAsString = SingletonMono<DailyMissionController>.instance.currentDailyMission.quest;
        var theDate = SingletonMono<DailyMissionController>.instance.currentDailyMission.date.ToString("dd/MM/yy");
		ShootySkiesAnalyticsController.instance.logEventMissionContinueAccepted(missionQuestTypeAsString, theDate, "ad");
    }

    /// <summary>
    /// Mirrors continueAdDidComplete with the daily mission segment. It resumes only through
    /// startContinueDailyMission(true), without calling startContinue.
    /// </summary>
    public void continueAdDailyMissionDidComplete(int currencyEarned)
    {
        MDebug.Log("continueAdDidComplete!");
        EconomyController.save();

        SegmentController.setPlayerInSegment(PlayerSegment.dailyMissionsContinueAdWatcher);
        SegmentController.watchedDailyMissionsContinueAd();

        hidePanelWithName("darkDropAds");
        if (EnvironmentController.boolForKey("autoplay is active"))
        {
            hidePanelWithName("PregameLoadScreen");
        }

        NotificationServer.instance.postNotification("VideoAdWasCompletedNotification");

        showPanelWithName("ThreeTwoOneCountdown", 0f);

        if (EnvironmentController.boolForKey("developmentBuild"))
        {
            DebugStatusController.pushConsoleLine("[PLAYER] Continue with Ad");
        }

        EconomyController.incrementAdsPerSession();
        EconomyController.incrementContinuesWithAdsPerSession();
        GameController.instance.startContinueDailyMission(true);
        
    }

    /// <summary>
    /// Each preference setter below writes PlayerPrefs, posts a change notification for listeners
    /// elsewhere, and then refreshes its own display so the button swap is immediate.
    /// </summary>
    public void turnShakeOnWasPressed()
    {
        PlayerPrefs.SetInt("CameraShakeEnabled", 1);
        NotificationServer.instance.postNotification("CameraShakePreferencesDidChangeNotification");

        updateShakeDisplay();
    }

    public void turnShakeOffWasPressed()
    {
        PlayerPrefs.SetInt("CameraShakeEnabled", 0);
        NotificationServer.instance.postNotification("CameraShakePreferencesDidChangeNotification");

        updateShakeDisplay();
    }

    public void changeToDirectControlWasPressed()
    {
        PlayerPrefs.SetInt("DirectControl", 1);
        NotificationServer.instance.postNotification("ControlStylePreferencesDidChangeNotification");
        updateControlDisplay();
    }

    public void changeToRelativeControlWasPressed()
    {
        PlayerPrefs.SetInt("DirectControl", 0);
        NotificationServer.instance.postNotification("ControlStylePreferencesDidChangeNotification");
        updateControlDisplay();
    }

    /// <summary>
    /// Sound state is kept by SoundController, and the sound on and off objects declared above are
    /// not toggled here.
    /// </summary>
    public void turnSoundOnWasPressed()
    {
        SoundController.instance.turnSoundOn();
    }

    public void turnSoundOffWasPressed()
    {
        SoundController.instance.turnSoundOff();
    }

    /// <summary>
    /// Same action as the earn coins button.
    /// </summary>
    public void gameOverEarnWasPressed()
    {
        earnCoinsWasPressed();
    }

    /// <summary>
    /// The darkDrop backdrop goes up before the restore starts. The success or error panel is shown
    /// only from the matching callback, and the economy is saved right after the restore is
    /// requested.
    /// </summary>
    public void restorePurchasesWasPressed()
    {
        System.Action successBlock = () =>
        {
            showPanelWithName("RestoreSuccessPanel", 0f);
        };
        System.Action failBlock = () =>
        {
            showPanelWithName("RestoreErrorPanel", 0f);
        };

        showPanelWithName("darkDrop", 0f);
        EconomyController.instance.restorePurchases(successBlock, failBlock);
        EconomyController.save();
    }



    /// <summary>
    /// Each explosion setting writes the matching stored value, applies it to LODController at
    /// once, and marks the choice as made by the player rather than by difficulty.
    /// </summary>
    public void turnExplosionsToHigh()
    {
        PlayerPrefs.SetInt("ExplosionQuality", 2);
        LODController.instance.ExplosionQuality = LODController.DeviceQualityLevel.High;
        EconomyController.setPlayerStringForKey("HasChangedExplosionDetailByDifficulty", "NO");
        EconomyController.setPlayerStringForKey("HasChangedExplosionDifficultyByPlayer", "YES");
        
        updateExplosionQualityDisplay();
    }

    public void turnExplosionsToMedium()
    {
        PlayerPrefs.SetInt("ExplosionQuality", 1);
        LODController.instance.ExplosionQuality = LODController.DeviceQualityLevel.Medium;
        EconomyController.setPlayerStringForKey("HasChangedExplosionDetailByDifficulty", "NO");
        EconomyController.setPlayerStringForKey("HasChangedExplosionDifficultyByPlayer", "YES");
        
        updateExplosionQualityDisplay();
    }

    public void turnExplosionsToLow()
    {
        PlayerPrefs.SetInt("ExplosionQuality", 0);
        LODController.instance.ExplosionQuality = LODController.DeviceQualityLevel.Low;
        EconomyController.setPlayerStringForKey("HasChangedExplosionDetailByDifficulty", "NO");
        EconomyController.setPlayerStringForKey("HasChangedExplosionDifficultyByPlayer", "YES");
        
        updateExplosionQualityDisplay();
    }

    public void turnExplosionsOff()
    {
        PlayerPrefs.SetInt("ExplosionQuality", 3);
        LODController.instance.ExplosionQuality = LODController.DeviceQualityLevel.Off;
        EconomyController.setPlayerStringForKey("HasChangedExplosionDetailByDifficulty", "NO");
        EconomyController.setPlayerStringForKey("HasChangedExplosionDifficultyByPlayer", "YES");

        updateExplosionQualityDisplay();
    }

    /// <summary>
    /// Shows the fitout through GameController and drops the ad backdrop that a preceding
    /// interstitial may have left.
    /// </summary>
    void showFitoutAfterRestart()
    {
        GameController.instance.showFitOutScreen();
        hidePanelWithName("darkDropAds");
    }

    /// <summary>
    /// Chooses what follows a finished run, in priority order: pending pax mode merch, an
    /// interstitial, the vote popup, the share-with-friends popup, the latest-thing popup, and
    /// otherwise the fitout. Only the first that applies runs.
    /// </summary>
    public void restartGame()
    {
        if (ConfigurationController.PaxMode && shouldShowMerch)
        {
            PaxModeHidePolaroidShowMerch();
            return;
        }

        if (AdNetworkController.instance.canShowInterstitial())
        {
            // showFitoutAfterRestart is handed to the interstitial call as its first callback. The
            // second callback only hides the ad backdrop and restores the volume if
            // SoundController exists.
            AdNetworkController.instance.showInterstitialBeforeFitout(showFitoutAfterRestart, () => {
                hidePanelWithName("darkDropAds");
                if (SoundController.instance != null)
                {
                    SoundController.instance.turnUpVolumeAfterAd();
                }
            });
        }
        else if (EconomyController.showVoteYesPopup())
        {
            // Marks the vote popup as shown as soon as it is displayed. Leaving it goes through
            // backFromVoteYesPopup.
            moveOutAllPanels();
            showPanelWithName("VoteYes", 0f);
            EconomyController.setPlayerStringForKey("HasShownVoteYesPopup", "YES");
        }
        else if (EconomyController.ifShareWithFriendsAvailable())
        {
            // Stores the local time the popup was shown as a string, computed from CloudTime's
            // offline UTC.
            moveOutAllPanels();
            showPanelWithName("TellYourFriends", 0f);
            var now = CloudTime.utcTimeOffline().ToLocalTime();
            EconomyController.setPlayerStringForKey("tell your friends popup", now.ToString());
        }
        else if (EconomyController.latestThingPopupAvailable())
        {
            // Records the time of showing in the same way. backFromLatestThingPanel counts
            // dismissals.
            moveOutAllPanels();
            showPanelWithName("LatestThingPanel", 0f);
            MDebug.Log("Showing the panel!");
            var now = CloudTime.utcTimeOffline().ToLocalTime();
            EconomyController.setPlayerStringForKey("last latest thing popup", now.ToString());
        }
        else
        {
            showFitoutAfterRestart();
            
        }

    }

    /// <summary>
    /// Clears the screen and shows the polaroid at 0.1 s, then the skip button at 0.2 s.
    /// </summary>
    public void shareButtonWasPressed()
    {
        moveOutAllPanels();
        showPanelWithName("DeathPolaroidBanner", globalCoinsPanelMenuTime);
        showPanelWithName("SkipDeathPhoto", 0.2f);
    }

    public void tryCharacterWasPressed(string headID)
    {
        var controller = FindObjectOfType<CharacterSelectionController>();
        controller.tryoutCharacter(headID);
    }

    /// <summary>
    /// Returns without effect when no rating URL is configured. Otherwise it opens the URL and
    /// records the player as having rated under a key tied to the major version.
    /// </summary>
    public void rateUsOnAppStoreWasPressed()
    {
        var itemUrl = EnvironmentController.stringForKey("ratingurl");

        if (string.IsNullOrEmpty(itemUrl)) { return; }


        MDebug.Log("Returned URL for rating  = " + itemUrl);

        if (itemUrl.StartsWith("itms-apps"))
        {
            MDebug.LogBlue("[URL] Open: " + itemUrl);
        }
        else
        {
            if (!itemUrl.StartsWith("http")) { itemUrl = "http://" + itemUrl; }

            MDebug.LogBlue("[URL] Open: " + itemUrl);
        }

        Application.OpenURL(itemUrl);
        Debug.Log("HEY WE SHOULD BE RATING US");
        EconomyController.setPlayerStringForKey("player_has_rated" + ConfigurationController.majorVersion(), "YES");
    }

    /// <summary>
    /// The seen flag is stored before the URL is read and opened. The panel is then hidden, and the
    /// fitout is shown only when returnToFitout is true.
    /// </summary>
    public void latestThingOfferWasPressed(bool returnToFitout = false)
    {
        EconomyController.setPlayerStringForKey("player_has_seen_questy", "YES");
        var itemUrl = EnvironmentController.stringForKey("questy_url");

        if (itemUrl.StartsWith("itms-apps"))
        {
            MDebug.LogBlue("[URL] Open: " + itemUrl);
        }
        else
        {
            if (!itemUrl.StartsWith("http")) { itemUrl = "http://" + itemUrl; }

            MDebug.LogBlue("[URL] Open: " + itemUrl);
        }

        Application.OpenURL(itemUrl);
        hidePanelWithName("LatestThingPanel");

        if (returnToFitout)
        {
            showFitoutAfterRestart();
        }
    }

    /// <summary>
    /// Applies the same URL normalisation as the rating button, then records the sign-up flag after
    /// opening.
    /// </summary>
    public void charmingKeepButtonPressed()
    {
        var itemUrl = EnvironmentController.stringForKey("charming_keep_url");

        MDebug.Log("Returned URL for rating  = " + itemUrl);

        if (itemUrl.StartsWith("itms-apps"))
        {
            MDebug.LogBlue("[URL] Open: " + itemUrl);
        }
        else
        {
            if (!itemUrl.StartsWith("http")) { itemUrl = "http://" + itemUrl; }

            MDebug.LogBlue("[URL] Open: " + itemUrl);
        }

        Application.OpenURL(itemUrl);
        EconomyController.setPlayerStringForKey("player_has_signed_up_charming", "YES");
    }

    /// <summary>
    /// The shared flag is keyed by major version, so it applies to the current major version.
    /// </summary>
    public void shareWithFriendsPressed()
    {
        var theVersion = ConfigurationController.majorVersion();
        EconomyController.setPlayerStringForKey("shared_with_friend" + theVersion, "YES");
        hidePanelWithName("TellYourFriends");
        showFitoutAfterRestart();
    }

    /// <summary>
    /// Counts dismissals per major version. When the count passes 5, the stop flag is stored: a
    /// stored count of 5 becomes 6 on the sixth dismissal, which sets the flag.
    /// </summary>
    public void backFromLatestThingPanel()
    {
        hidePanelWithName("LatestThingPanel");
        var theVersion = ConfigurationController.majorVersion();

        int numberOfTimesShown = EconomyController.playerIntForKey("LatestThingDismissed" + theVersion, 0);
        numberOfTimesShown++;
        EconomyController.setPlayerIntForKey("LatestThingDismissed" + theVersion, numberOfTimesShown);
        if (numberOfTimesShown > 5)
        {
            EconomyController.setPlayerStringForKey("LatestThingStopShowing" + theVersion, "YES");
        }
        showFitoutAfterRestart();
    }

    public void backFromVoteYesPopup()
    {
        hidePanelWithName("VoteYes");
        showFitoutAfterRestart();
    }

    #region Awarding Prizes

    /// <summary>
    /// Uses the coin machine. The daily missions variant below uses the golden ticket machine, and
    /// the two purchase handlers follow the same split.
    /// </summary>
    public void winAPrizeButtonWasPressed()
    {
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        var wheel = PrizeController.coinMachine;
        wheel.winAPrizeWasPressed();
    }
    public void winAPrizeButtonWasPressedFromDailyMissions()
    {
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        var wheel = PrizeController.goldenTicketMachine;
        wheel.winAPrizeWasPressed();
    }

    #endregion

    #region Buying Prizes

    public void purchaseMysteryWasBoxPressed()
    {
        MDebug.LogBlue("purchaseMysteryWasBoxPressed");
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        var wheel = PrizeController.coinMachine;
        wheel.purchaseMysteryBoxPressed();
    }

    public void purchaseGoldMysteryWasBoxPressed()
    {
        MDebug.LogBlue("purchaseGoldMysteryWasBoxPressed");
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
        var wheel = PrizeController.goldenTicketMachine;
        wheel.purchaseMysteryBoxPressed();
    }

    #endregion

    public void replayTutorialWasPressed()
    {
    }

    /// <summary>
    /// Ignored outside game mode. Otherwise it posts the pause notification and swaps the pause
    /// button for the paused panel.
    /// </summary>
    public void pauseGame()
    {
        if (!GameController.instance.isInGameMode())
        {
            return;
        }
        NotificationServer.instance.postNotification("PauseGameNotification");
        hidePanelWithName("PauseButtonPanel");
        showPanelWithName("PausedGamePanel", 0f);
    }

    /// <summary>
    /// Shows the countdown at once but holds the pause button back for 4 s.
    /// </summary>
    public void unpauseGame()
    {

        showPanelWithName("ThreeTwoOneCountdown", 0f);
        showPanelWithName("PauseButtonPanel", 4f);
        hidePanelWithName("PausedGamePanel");

    }

    /// <summary>
    /// doRunMachine is passed to showMysteryBoxBanner to choose between starting the mystery
    /// machine and showing the game over menu directly.
    /// </summary>
    public void skipDeathPressed(bool doRunMachine)
    {
        moveOutAllPanels();
        showMysteryBoxBanner(doRunMachine);
    }

    /// <summary>
    /// Puts the message on the dev error panel and shows it with no delay.
    /// </summary>
    public void showException(string message)
    {
        errorText.text = message;
        showPanelWithName("DevErrorPanel", 0f);
    }

    /// <summary>
    /// The shown flag is stored before the purchase check. A player who has already bought
    /// something is marked as shown and simply sees no popup.
    /// </summary>
    public void showAdFreePopup()
    {
        string stringKey = "ad_free_popup_shown";
        string defaultValue = null;
        var playerPrefString = EconomyController.playerStringForKey(stringKey, defaultValue);

        bool didShowPopup = playerPrefString.parseBool();
        if (!didShowPopup)
        {            
            EconomyController.setPlayerStringForKey(stringKey, "YES");
            if (EconomyController.playerHasPurchasedSomething())
            {
                return;
            }
            showPanelWithName("AdRemovalPopup", globalCoinsPanelMenuTime);
        }
    }

    /// <summary>
    /// Only hides the popup and leaves the rest of the screen as it was.
    /// </summary>
    public void backFromAdFreePopup()
    {
        hidePanelWithName("AdRemovalPopup");
    }
}
