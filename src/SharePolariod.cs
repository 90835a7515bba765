using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A polaroid on a share panel: shows a rendered photo and its caption; ShareController shares them.
/// </summary>
public class SharePolariod : MonoBehaviour {

	public RawImage photo;
	public Text caption;
	public RenderTexture renderTexture;

	public void SetRenderTexture(RenderTexture texture){
		renderTexture = texture;
		if (photo != null) {
			photo.texture = texture;
		}
	}
}
