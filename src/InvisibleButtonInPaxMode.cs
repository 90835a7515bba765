/*
 * In PaxMode, makes every child Image transparent as the panel moves in; Color.clear leaves their
 * raycast targets in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvisibleButtonInPaxMode : MonoBehaviour
{

	private void panelWillMoveIn()
	{
		if (ConfigurationController.PaxMode)
		{
			Image[] imagesToHide = GetComponentsInChildren<Image>();
			foreach (Image i in imagesToHide)
			{
				i.color = Color.clear;
			}
		}
	}
}
