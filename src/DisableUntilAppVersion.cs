/*
 * Stores an inspector-set combined version threshold as an integer, defaulting to zero.
 */
using UnityEngine;

public class DisableUntilAppVersion : MonoBehaviour 
{
	[TooltipAttribute("Compares against the two digit version number for the app so 2.1 == 21 etc")]
	public int combinedVersionNumberToShow  = 0;
}
