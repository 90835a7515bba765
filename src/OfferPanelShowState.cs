/// <summary>
/// Levels of urgency for showing an offer panel, from mustShow down to doNotShow.
/// </summary>
public enum OfferPanelShowState
{
    mustShow,
    needsToShow,
    wantsToShow,
    canShow,
    doNotShow,
}
