/*
 * Keeps an orthographic camera's view height matched to a UI rect, in edit mode as well as in
 * play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrthoCameraToUICameraSizeMatcher : MonoBehaviour {

    public Camera theCamera;
    public RectTransform uiRect;

    void Update() {
        // orthographicSize is half the visible height, so a rect 1080 high at scale 0.5 gives 270.
        theCamera.orthographicSize = (uiRect.rect.height * uiRect.localScale.x) / 2f;
    }
}
