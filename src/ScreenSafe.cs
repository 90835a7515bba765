using UnityEngine;

/// <summary>
/// Fits its RectTransform to the device's safe area, clear of notches and rounded corners.
/// </summary>
public class ScreenSafe : MonoBehaviour
{
	Rect lastSafeArea;

	void Update()
	{
		Rect safe = Screen.safeArea;
		if (safe == lastSafeArea || Screen.width <= 0 || Screen.height <= 0) { return; }
		lastSafeArea = safe;
		RectTransform rect = GetComponent<RectTransform>();
		rect.anchorMin = new Vector2(safe.xMin / Screen.width, safe.yMin / Screen.height);
		rect.anchorMax = new Vector2(safe.xMax / Screen.width, safe.yMax / Screen.height);
	}
}
