/*
 * Forces the secret-unlock panel, shown on its own, whenever a secret character ID is stored and
 * that item is still locked. Pressing its button clears the state and asks the coin-machine
 * PrizeController to show the unlock for the stored ID.
 */
using UnityEngine;
using Ellavex;

public class SecretUnlockOffer : OfferPanel
{
	public override void reset()
	{
		MDebug.LogPink("SECRET UNLOCK RESET!!", null);


		currentState = OfferPanelShowState.doNotShow;


		string secretID = EconomyController.playerStringForKey("SecretUnlockCharacterID");if (secretID == null)
		{
			return; 
		}

		if (EconomyController.itemIsUnlocked(secretID))
		{
			return;
		}
		MDebug.LogPink("SECRET UNLOCK READY!! "+secretID, null);
		currentState = OfferPanelShowState.mustShow;
	}

	public override bool mustBeAlone()
	{
		return true;
	}

	public override void offerButtonWasPressed()
	{
		currentState = OfferPanelShowState.doNotShow;

		PrizeController controller = PrizeController.coinMachine;
		string secretID = EconomyController.playerStringForKey("SecretUnlockCharacterID");

		if (controller != null)
		{
			controller.showSecretUnlock(secretID);
		}
	}
}
