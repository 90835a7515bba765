/*
 * Hands the rendered image to the assigned SharePolariod, or does nothing without one.
 */
using UnityEngine;

public class MiniPolaroidBanner : MonoBehaviour {

	public SharePolariod sharePolaroid;

	public void showPolaroid(RenderTexture renderedImage){

		if (sharePolaroid != null) {
			sharePolaroid.SetRenderTexture (renderedImage);
		}
	}
}
