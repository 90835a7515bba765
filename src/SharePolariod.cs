using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A polaroid on a share panel: its photo shows a rendered texture, which ShareController shares
/// with the caption.
/// </summary>
public class SharePolariod : MonoBehaviour {

	public RawImage photo;
	public Text caption;

	public void SetRenderTexture(RenderTexture texture){
		photo.texture = texture;
	}
}
