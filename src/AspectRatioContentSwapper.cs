/*
 * Each time the panel moves in, activates exactly one of two content objects, chosen by the
 * screen's width-to-height ratio.
 */
using UnityEngine;

public class AspectRatioContentSwapper : MonoBehaviour {

	public GameObject contentFor9by16;
	public GameObject contentFor3by4;

	void panelWillMoveIn()
	{
		float currAspectRatio = (float)Screen.width / (float)Screen.height;

		// About 0.65, which lies between 9:16 (0.5625) and 3:4 (0.75).
		float desiredAspectRatio = 0.75f * Mathf.Sqrt(0.75f);

		contentFor9by16.SetActive(currAspectRatio < desiredAspectRatio);
		contentFor3by4.SetActive(currAspectRatio >= desiredAspectRatio);
	}
}
