/*
 * Offers the starter pack on about a third of resets while online, until the pack is unlocked or
 * its persisted countdown runs out; then it deregisters. Each showing decrements the countdown and
 * makes the next reset skip, so the offer never shows on two resets in a row. Demo builds never
 * show it.
 */
using UnityEngine;
using System;
using Ellavex;
public class StarterPackOffer : OfferPanel
{
	private bool wasJustShown = false;
    private string itemIdKey = "itempack_starter_01";

    public override void reset()
	{
		this.currentState = OfferPanelShowState.doNotShow;
        // Don't show the starter pack if it's already been shown this session
        if (wasJustShown){
			wasJustShown = false; // this will reset it for next boot
			return;
		}

		// Don't show the StarterPack offer if there is no internet
		if(!GameController.instance.internetIsAvailable){ return; }

        string countdownKey = itemIdKey + "_starterpackcountdown";
        if (EconomyController.itemIsUnlocked(itemIdKey))
        {
            OfferController.instance.deregisterOffer(this);
            return;
        }

        // The countdown defaults to 0, which deregisters at once, so the offer appears only after
        // a positive value has been stored under this key.
        int countdown = EconomyController.playerIntForKey(countdownKey, 0);
        if (countdown <= 0)
        {
            OfferController.instance.deregisterOffer(this);
            return;
        }

        // Values above 0.33 skip, so the offer goes ahead about a third of the time.
        if (UnityEngine.Random.value > 0.33f)
        {
            return;
        }

        this.currentState = OfferPanelShowState.needsToShow;

        if (GameController.instance.isDemoBuild())
        {
            this.currentState = OfferPanelShowState.doNotShow;
        }
    }
    public override bool mustBeAlone()
    {
        return true;
    }


    public override void offerWasShown()
    {
        wasJustShown = true;
        string countdownKey = itemIdKey + "_starterpackcountdown";
        int countdown = EconomyController.playerIntForKey(countdownKey, 0);
        countdown--;
        MDebug.Log("Decreasing starterCountdown to " + countdown, null);
        EconomyController.setPlayerIntForKey(countdownKey, countdown);
    }
}
