/*
 * Decides at each reset whether to ask for a rating. The first two resets are skipped, and so are
 * the two after each showing. It shows only if the player has not rated this major version, the
 * last game had a good score, and total play time exceeds the configured minutes; demo builds
 * never show it.
 */
using UnityEngine;
using Ellavex;
public class RateUsOffer : OfferPanel {
	private int offerShowCountdown;
	private int resetCountdown = 3;
	public override void reset()
	{
		currentState = OfferPanelShowState.doNotShow;

		resetCountdown--;


		if (resetCountdown > 0)
		{
			return;
		}

		offerShowCountdown--;
		if (offerShowCountdown > 0)
		{
			return;
		}

		string version = ConfigurationController.majorVersion();

		// The key includes the major version, so a rating is recorded per version.
		var hasRated = EconomyController.playerStringForKey("player_has_rated" + version, null);
		bool playerHasRated = hasRated.parseBool();
		if (playerHasRated == true)
		{
			OfferController.instance.deregisterOffer(this);
			return;
		}
	
		bool gotGoodScore = GameController.instance.gotGoodScore;
		if (gotGoodScore == true)
		{
			float playSeconds = EconomyController.totalPlaySeconds();
			float minimumTime = EnvironmentController.floatForKey("uiRateUsDelayMinutes") * 60f;
			if (playSeconds > minimumTime)
			{
				MDebug.Log("SHOWOFFERS : GameOverRateUs", null);

				currentState = OfferPanelShowState.needsToShow;
			}
		}

		if (GameController.instance.isDemoBuild())
		{
			currentState = OfferPanelShowState.doNotShow;
		}
	}

	public override bool mustBeAlone()
	{
		return false;
	}
	public override void offerWasShown()
	{
		offerShowCountdown = 3;
	}
}
