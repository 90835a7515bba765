/*
 * During a character tryout, forces a game-over purchase panel chosen by the remaining try count;
 * otherwise the offer stays off. Counts of 0 and 1 each have their own panel, anything above 1
 * shares a third panel, and a negative count adds no panel.
 */
using UnityEngine;
using System;
using Ellavex;
public class TryCharacterOffer : OfferPanel
{
	public override void reset()
	{
		panelsToShow.Clear();
		this.currentState = OfferPanelShowState.doNotShow;

		if(!inTheMiddleOfCharacterTryout())
		{
			// Outside a tryout the list holds only this object's own panel, but the state stays
			// doNotShow.
			panelsToShow.Add(this.GetComponent<PanelMover>());
			return;
		}

		this.currentState = OfferPanelShowState.mustShow;

		int tryCountdown = EconomyController.playerIntForKey("tryCharacterCountdown", 0);

		if(tryCountdown == 0)
		{
			MDebug.LogRed("SHOWOFFERS : GAME OVER Buy the Try "+tryCountdown, null);
			var gameOverBuyTheTry0 = GameController.instance.interfacePanels.panelWithName("GameOverBuyTheTry_0");
			panelsToShow.Add(gameOverBuyTheTry0);
		}
		else if(tryCountdown == 1)
		{
			MDebug.LogRed("SHOWOFFERS : GAME OVER Buy the Try "+tryCountdown, null);
			var gameOverBuyTheTry1 = GameController.instance.interfacePanels.panelWithName("GameOverBuyTheTry_1");
			panelsToShow.Add(gameOverBuyTheTry1);

		}
		else if(tryCountdown > 1)
		{
			MDebug.LogRed("SHOWOFFERS : GAME OVER Buy the Try "+tryCountdown, null);
			var gameOverBuyTheTry2 = GameController.instance.interfacePanels.panelWithName("GameOverBuyTheTry_2");
			panelsToShow.Add(gameOverBuyTheTry2);
		}
	}

	public override bool mustBeAlone()
	{
		return true;
	}

	private bool inTheMiddleOfCharacterTryout()
	{
		string currentTryKey = EconomyController.playerStringForKey("currentTryCharacterKey");

		// Null, empty or "none" in any letter case all mean no tryout.
		if (currentTryKey == null || currentTryKey.Length == 0 || (currentTryKey.ToLower() == "none"))
		{
			return false;
		}

		return true;
	}
}
