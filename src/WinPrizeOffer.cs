/*
 * Pushes the prize offer while the wallet or pending gift is strictly above the mystery box cost,
 * for up to three showings since the last button press. After that, or when the player cannot
 * afford it, the offer is only allowed.
 */
using UnityEngine;
using Ellavex;

public class WinPrizeOffer : OfferPanel
{
	private int showCount = 0;
	public override void reset()
	{
		int playerWinCost = EnvironmentController.intForKey("mystery box cost");
		bool playerCanWin = EconomyController.playerWallet() > playerWinCost || (EconomyController.instance.soonToBeGiftWalletAmount > playerWinCost);
		if(playerCanWin )
		{
			if(showCount > 2)
			{
				currentState = OfferPanelShowState.canShow;
			}
			else
			{
				currentState = OfferPanelShowState.needsToShow;
			}

		}
		else
		{
			currentState = OfferPanelShowState.canShow;
		}
	}

	public override bool mustBeAlone()
	{
		return false;
	}

	public override void offerWasShown()
	{
		showCount++;
	}

	public override void offerButtonWasPressed()
	{
		this.showCount = 0;
	}
}
