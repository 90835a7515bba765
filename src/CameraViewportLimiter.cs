/*
 * Letterboxes or pillarboxes every listed camera so that the visible area's aspect stays between
 * minAspect and maxAspect. It recomputes whenever the screen size changes and hands the resulting
 * horizontal edges to the backdrop camera. It does nothing when LODController reports IsIPhoneX.
 */
using UnityEngine;

public class CameraViewportLimiter : MonoBehaviour {

	public Camera[] cameras;
	public BackdropCam backdropCam;
	public float minAspect;
	public float maxAspect;

	[Range(0f, 1f)]
	public float horizontalAlignment;
 
	[Range(0f, 1f)]
	public float verticalAlignment;
 
	int lastWidth;
	int lastHeight;

	public void Awake() {
		if(LODController.instance.IsIPhoneX() == true) {
			return;
		}
		
		UpdateViewport();
	}
 
	public void Update() {
		if(LODController.instance.IsIPhoneX() == true) {
			return;
		}
		
		if(Screen.width != lastWidth || Screen.height != lastHeight) {
			UpdateViewport();
		}
	}
 
	void UpdateViewport() {
		lastWidth = Screen.width;
		lastHeight = Screen.height;
 
		float screenAspect = Screen.width / (float)Screen.height;
		float targetAspect = Mathf.Clamp(screenAspect, minAspect, maxAspect);
 
		// Example: a 2000x1000 screen (aspect 2) with maxAspect 1.5 gives width 0.75, height 1,
		// and horizontal padding 0.25 times horizontalAlignment, so an alignment of 0.5 centers
		// the view. Padding is only applied on the axis that was clamped.
		float horizontalPadding = screenAspect > targetAspect ? (1 - targetAspect / screenAspect) * horizontalAlignment : 0;
		float verticalPadding = screenAspect < targetAspect ? (1 - screenAspect / targetAspect) * verticalAlignment : 0;
 
		float width = Mathf.Min(targetAspect / screenAspect, 1);
		float height = Mathf.Min(screenAspect / targetAspect, 1);
 
		Rect r = new Rect(horizontalPadding, verticalPadding, width, height);
 
		for(int i = 0; i < cameras.Length; ++i) {
			cameras[i].rect = r;
		}

		MDebug.Log("screen aspect: " + screenAspect);
		MDebug.Log("cam aspect: " + targetAspect);
		MDebug.Log("rect: " + r);

		// Passes the left and right viewport x of the rect.
		backdropCam.SetEdgePoints(horizontalPadding, horizontalPadding + width);
	}
}
