using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Ellavex;

/// <summary>
/// Picks the game-over offers by show state (mustShow first) and shows them in banner slots.
/// An offer that must be alone is shown by itself.
/// </summary>
public class OfferController : MonoBehaviour
{
	static OfferController sharedInstance;
	public static OfferController instance
	{
		get
		{
			if (sharedInstance == null) { sharedInstance = FindObjectOfType<OfferController>(); }
			return sharedInstance;
		}
	}

	public TutorialOffers tutorialOffers;
	// Set by the scene; when empty, the active offers and those on the interface panels.
	public List<OfferPanel> offers = new List<OfferPanel>();
	public int maxOffers = 2;
	public float panelInterval = 0.1f;

	List<OfferPanel> currentOffers = new List<OfferPanel>();
	bool registered;
	HashSet<OfferPanel> shown = new HashSet<OfferPanel>();

	void register()
	{
		if (registered) { return; }
		registered = true;
		if (offers.Count == 0)
		{
			offers.AddRange(FindObjectsOfType<OfferPanel>());
			foreach (PanelMover panel in GameController.instance.interfacePanels.panels)
			{
				OfferPanel offer = panel.GetComponent<OfferPanel>();
				if (offer != null && !offers.Contains(offer)) { offers.Add(offer); }
			}
		}
		foreach (OfferPanel offer in offers)
		{
			PanelMover mover = offer.GetComponent<PanelMover>();
			if (offer.panelsToShow.Count == 0 && mover != null) { offer.panelsToShow.Add(mover); }
			offer.bootstrap();
		}
	}

	public void deregisterOffer(OfferPanel theOffer)
	{
		offers.Remove(theOffer);
		currentOffers.Remove(theOffer);
	}

	public void calculateOffers()
	{
		register();
		currentOffers.Clear();
		shown.Clear();
		foreach (OfferPanel offer in new List<OfferPanel>(offers))
		{
			offer.reset();
		}

		// OrderBy is stable, so offers of the same state keep the scene order.
		List<OfferPanel> ranked = offers.Where(o => o.currentState != OfferPanelShowState.doNotShow && o.panelsToShow.Count > 0).OrderBy(o => o.currentState).ToList();
		if (ranked.Count == 0) { return; }

		if (ranked[0].mustBeAlone())
		{
			currentOffers.Add(ranked[0]);
			return;
		}
		foreach (OfferPanel offer in ranked)
		{
			if (currentOffers.Count < maxOffers && !offer.mustBeAlone()) { currentOffers.Add(offer); }
		}
		MDebug.Log("[OFFERS] picked " + currentOffers.Count);
	}

	public void showOffers(MenuController menu)
	{
		float slot = 1;
		foreach (OfferPanel offer in currentOffers)
		{
			if (offer.currentState == OfferPanelShowState.doNotShow) { continue; }
			menu.showOfferPanel(offer, panelInterval, slot);
			slot--;
			if (shown.Add(offer)) { offer.offerWasShown(); }
		}
	}

	public void hideOffers(MenuController menu)
	{
		foreach (OfferPanel offer in currentOffers)
		{
			menu.hideOfferPanel(offer);
		}
	}

	/// <summary>
	/// Coins are about to be given: the prize offer may now be affordable, so it joins the offers
	/// unless an offer that must be alone is up.
	/// </summary>
	public void checkForWinAPrize()
	{
		register();
		if (currentOffers.Count > 0 && currentOffers[0].mustBeAlone()) { return; }
		foreach (OfferPanel offer in offers)
		{
			if (!(offer is WinPrizeOffer) || currentOffers.Contains(offer)) { continue; }
			offer.reset();
			if (offer.currentState < OfferPanelShowState.canShow && offer.panelsToShow.Count > 0)
			{
				currentOffers.Insert(0, offer);
				if (currentOffers.Count > maxOffers) { currentOffers.RemoveAt(currentOffers.Count - 1); }
			}
		}
	}
}
