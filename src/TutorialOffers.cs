/*
 * Walks the configured tutorial flow one step per showing. Each flow entry is a space-separated
 * list of panel names, and a persisted counter picks the next entry. For example, flow ["A B",
 * "C"] with 1 seen shows panel C, and once the counter reaches the flow length the offer stays
 * off.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ellavex;
public class TutorialOffers : OfferPanel
{	

	public override void bootstrap()
	{	
		OfferController.instance.tutorialOffers = this;
	}
	public override void reset()
	{
		this.currentState = OfferPanelShowState.doNotShow;

		List<string> tutorialFlow = EnvironmentController.stringListForKey("uiTutorialFlow");

		int totalTutorials = tutorialFlow.Count;

		int numberSeen = EconomyController.playerIntForKey("numberOfTutorialPanelsSeen", 0);

		if(numberSeen >= totalTutorials)
		{
			return;
		}

		this.currentState = OfferPanelShowState.mustShow;
		panelsToShow.Clear();

		string[] panelsForSubOffer = tutorialFlow[numberSeen].Split(' ');

		for (int i = 0; i < panelsForSubOffer.Length; i++)
		{
			MDebug.LogRed("PANEL:" + panelsForSubOffer[i], null);
            PanelMover panelWithName = GameController.instance.interfacePanels.panelWithName(panelsForSubOffer[i]);
			panelsToShow.Add(panelWithName);
		}
	}

	public override bool mustBeAlone()
	{
		return true;
	}

	public override void offerWasShown()
	{
		int numberOfTutorialPanelsSeen = EconomyController.playerIntForKey("numberOfTutorialPanelsSeen", 0);

		// Advancing this persisted counter is what moves reset on to the next flow entry.
		numberOfTutorialPanelsSeen++;
		EconomyController.setPlayerIntForKey("numberOfTutorialPanelsSeen", numberOfTutorialPanelsSeen);

	}

}
