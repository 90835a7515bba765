/*
 * On the first move-in of the daily missions panel it marks the panel viewed, shows the info
 * panel, hides the back button shortly after, and grants a one-time golden ticket gift. The gift
 * text on the info panel is shown only when the gift was given this time, and then the player data
 * is saved.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Ellavex;

public class DailyMissionsFirstTimeCheck : MonoBehaviour 
{
	void panelWillMoveIn()
	{
		if(EconomyController.playerStringForKey("hasViewedDailyMissions", null).parseBool() == false)
		{
			//Mark viewed before showing, because we're about to animate
			//away to the info panel
			//prevent a recursion loop
			EconomyController.setPlayerStringForKey("hasViewedDailyMissions", "true");
			GameController.instance.showPanelWithName("DailyMissionsInfoPanel", .5f);
			AnimationHelper.playAfterDelay(this, .1f, delegate {
				GameController.instance.hidePanelWithName("DailyMissionsBackButton");
			});

			//Give a new free ticket to the player
			bool giveTicketReward = !(EconomyController.playerStringForKey("hasReceivedFirstTimeTicketsGift", null).parseBool());

			// The gift has its own flag, so it is given at most once even when the viewed flag is
			// not yet set.
			if(giveTicketReward)
			{
				EconomyController.setPlayerStringForKey("hasReceivedFirstTimeTicketsGift", "true");


				int ticketsGiven = EnvironmentController.intForKey("goldenTicketsToGiveFirstPlay");

				EconomyController.incrementGoldenTickets(ticketsGiven, "firstPlayGift", true);
			}

			PanelMover info = GameController.instance.interfacePanels.panelWithName("DailyMissionsInfoPanel");

			GameObject textThing = info.GetComponent<FreeTicketsTextReference>().theThing;

			MDebug.Log("gift text: " + textThing);
			if(textThing)
				textThing.SetActive(giveTicketReward);

			EconomyController.save();

		}
	}
}
