/*
 * Shows how many coins the player lacks to reach 100; a wallet of 35 puts 65 into the "<1>" slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsToGoBanner : MonoBehaviour {

	public Text label;

	void panelWillMoveIn()
	{
		string locString = LocalizationController.stringForKey("COINS_TO_GO");

		int coinsToGo = 100 - EconomyController.playerWallet();
		locString = locString.Replace("<1>", System.String.Format(coinsToGo.ToString()));

		label.text = locString;
	}
}
