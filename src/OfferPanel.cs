using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An offer shown after a game. reset decides currentState; the OfferController shows the
/// panelsToShow of the offers it picks.
/// </summary>
public class OfferPanel : MonoBehaviour
{
	public List<PanelMover> panelsToShow = new List<PanelMover>();
	public OfferPanelShowState currentState = OfferPanelShowState.doNotShow;

	public virtual void bootstrap()
	{
	}

	public virtual void reset()
	{
		currentState = OfferPanelShowState.canShow;
	}

	public virtual bool mustBeAlone()
	{
		return false;
	}

	public virtual void offerWasShown()
	{
	}

	public virtual void offerButtonWasPressed()
	{
	}
}
