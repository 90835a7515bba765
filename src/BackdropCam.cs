/*
 * Publishes the most recently awakened instance through a static field, finds backdrop objects by
 * name, and places two edge markers at fractions of the canvas width.
 */
using UnityEngine;

public class BackdropCam : MonoBehaviour 
{
	public static BackdropCam camera;
	public GameObject[] camBackdrops;
	public RectTransform leftEdge;
	public RectTransform rightEdge;
	public Canvas canvas;

	void Awake()
	{
		camera = this;
	}

	public GameObject GetCamBackdrop(string name)
	{
		for(var i=0; i<camBackdrops.Length; i++)
		{
			// Returns the first backdrop whose name matches, or null if none does.
			if (camBackdrops[i].name == name) return camBackdrops[i];
		}

		return null;
	}

	public void SetEdgePoints(float leftEdgePoint, float rightEdgePoint)
	{
		var canvasRect = canvas.GetComponent<RectTransform>().rect;
		var screenWidth = canvasRect.width;

		// Edge points are fractions of the width, so 0.25 on a 1000-unit-wide canvas puts the left
		// marker 250 units from its anchor.
		leftEdge.anchoredPosition = new Vector2(leftEdgePoint * screenWidth, 0);
		rightEdge.anchoredPosition = new Vector2(rightEdgePoint * screenWidth, 0);
	}

}
