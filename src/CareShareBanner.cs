/*
 * When its panel moves in, passes the share RenderTexture from a CarouselShareCameraController in
 * the scene to the polaroid, doing nothing if either is missing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CareShareBanner : MonoBehaviour {

	public SharePolariod sharePolaroid;

	public void panelWillMoveIn(){

		CarouselShareCameraController theController = FindObjectOfType<CarouselShareCameraController> ();

		if (theController == null) {
			return;
		}

		showPolaroid (theController.shareTexture);
	}
		
	public void showPolaroid(RenderTexture renderedImage){

		if (sharePolaroid != null) {
			sharePolaroid.SetRenderTexture (renderedImage);
		}
	}
}
