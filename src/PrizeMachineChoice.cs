/*
 * Runs the screen where the player picks between the coin machine and the golden ticket machine.
 * It reaches both through PrizeController's static fields, so both machines must have run Awake
 * first. When golden tickets are unlocked, ShowPrizeMachine puts both machines into waiting mode;
 * otherwise it shows only the coin machine for purchase. A tap on a waiting machine calls
 * ChooseMachine, which hides the other machine and slides the chosen one into place, then AutoPick
 * buys a box.
 */
using UnityEngine;
using UnityEngine.UI;
using Ellavex;

/// <summary>
/// Shows and hides a pair of PrizeMachine objects between which the player can choose
/// </summary>
public class PrizeMachineChoice : SingletonMono<PrizeMachineChoice> {

    /// <summary>
    /// Set while both machines wait for a tap; either Choose method clears it.
    /// </summary>
    internal bool waitingForChoice;

    public void Hide() {
        MDebug.Log("PrizeMachineChoice.Hide()");
        PrizeController.coinMachine.hidePrizes();
        PrizeController.coinMachine.StopWaiting();
        PrizeController.goldenTicketMachine.hidePrizes();
        PrizeController.goldenTicketMachine.StopWaiting();
        GameController.instance.hidePanelWithName("PrizeBackButton");
        GameController.instance.hidePanelWithName("PrizeChoiceButtons");
    }

    public void ShowPrizeMachine() {
        PrizeController.coinMachine.UpdatePriceLabels();
        if (EconomyController.goldenTicketsUnlocked) {
            waitingForChoice = true;
            PrizeController.coinMachine.prizeCamera.enabled = true;
            PrizeController.coinMachine.background.gameObject.SetActive(true);
            PrizeController.coinMachine.WaitForChoice();
            PrizeController.coinMachine.choiceButton.interactable = true;
            int coinMachinePrice = EnvironmentController.intForKey("mystery box cost");
            int playerMoney = EconomyController.playerWallet();

            // A machine the player cannot use stays visible but loses its button and tap action.
            // E.g. with a cost of 100 and 80 coins, or with every coin-machine character already
            // unlocked, the coin machine only shakes.
            if (playerMoney < coinMachinePrice || SpecialCharacterController.instance.unlockedAllPrizeMachineCharacters()) {
                PrizeController.coinMachine.choiceButton.interactable = false;
                PrizeController.coinMachine.tapControl.tapAction = null;
                PrizeController.coinMachine.tapControl.shakeOnTap = true;
            }
            // The golden machine is disabled here only when all gold characters are unlocked; the
            // ticket balance is checked later, in ChooseGoldenTicketMachine.
            PrizeController.goldenTicketMachine.WaitForChoice();
            PrizeController.goldenTicketMachine.UpdatePriceLabels();
            PrizeController.goldenTicketMachine.choiceButton.interactable = true;
            if (SpecialCharacterController.instance.unlockedAllGoldPrizeMachineCharacters()) {
                PrizeController.goldenTicketMachine.choiceButton.interactable = false;
                PrizeController.goldenTicketMachine.tapControl.tapAction = null;
                PrizeController.goldenTicketMachine.tapControl.shakeOnTap = true;
            }
            PrizeController.visitedPrizesFromCarousel = true;
            GameController.instance.menuController.hidePanelWithName("CarouselEventDrop");
            GameController.instance.moveOutAllPanels();
            GameController.instance.showPanelWithName("CoinsPanel", 0);
            GameController.instance.showPanelWithName("TicketsPanel", 0);
            GameController.instance.showPanelWithName("PrizeBackButton", 0.1f);
            GameController.instance.showPanelWithName("PrizeChoiceButtons", 0.5f);
        }
        else
        {
            // Without golden tickets, the golden machine's tap controller is switched off and the
            // coin machine goes straight to purchase mode.
            PrizeController.goldenTicketMachine.tapControl.gameObject.SetActive(false);
            PrizeController.coinMachine.showForPurchaseFromVendingList();
        }
    }

    public void ChooseCoinMachine() {
        waitingForChoice = false;
        PrizeController.goldenTicketMachine.hidePrizes();
        PrizeController.goldenTicketMachine.StopWaiting();
        PrizeController.goldenTicketMachine.tapControl.gameObject.SetActive(false);
        PrizeController.coinMachine.MoveToNormalPosition(PrizeController.coinMachine.AutoPick);
    }

    public void ChooseGoldenTicketMachine() {
        waitingForChoice = false;

        // The entry minimum defaults to 5 tickets and is replaced by the environment value only
        // when the key exists. E.g. 3 tickets against the default shows NotEnoughTicketsPanel and
        // leaves both machines on screen.
        int machinePrice = 5;
        string goldMachineKey = "goldenTicketMachineMinPrice";
        if (EnvironmentController.objectForLowercaseKey(goldMachineKey) != null) {
            machinePrice = EnvironmentController.intForKey(goldMachineKey);
        }
		if (EconomyController.playerGoldenTickets() < machinePrice)
        {
            GameController.instance.showPanelWithName("NotEnoughTicketsPanel");
        }
        else
        {
            PrizeController.coinMachine.hidePrizes();
            PrizeController.coinMachine.StopWaiting();
            PrizeController.goldenTicketMachine.prizeCamera.enabled = true;
            PrizeController.goldenTicketMachine.background.gameObject.SetActive(true);
            PrizeController.goldenTicketMachine.MoveToNormalPosition(PrizeController.goldenTicketMachine.AutoPick);
        }
    }

    /// <summary>
    /// Compares the argument with each static machine in turn; a controller that matches neither
    /// does nothing.
    /// </summary>
    public void ChooseMachine(PrizeController prizes) {
        MDebug.Log("PrizeMachineChoice.ChooseMachine(): " + prizes.name);
        if (prizes == PrizeController.coinMachine) {
            ChooseCoinMachine();
        }
        if (prizes == PrizeController.goldenTicketMachine) {
            ChooseGoldenTicketMachine();
        }
    }
}
