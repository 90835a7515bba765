/*
 * Copies a template banner's height onto this RectTransform, and when both banners have a
 * HorizontalLayoutGroup, copies its padding, spacing, alignment and force-expand settings.
 */
using UnityEngine;
using UnityEngine.UI;
using Ellavex;

public class Banner : MonoBehaviour {
	
	public float normalizedYPosition;
	public float height = 100;
	
	public void copyTemplate(Banner templateBanner)
	{
		height = templateBanner.height;
		
		RectTransform rt = GetComponent<RectTransform>();
		
		// sizeDelta is a struct, so it is copied, changed and assigned back.
		Vector2 rs = rt.sizeDelta;
		rs.y = height;
		rt.sizeDelta = rs;
		
		updateHorizontalLayout(templateBanner.GetComponent<HorizontalLayoutGroup>());
	}
	
	void updateHorizontalLayout(HorizontalLayoutGroup template) {
		// Does nothing unless both this banner and the template have a layout group.
		if (template == null)
			return;
		HorizontalLayoutGroup hLay = GetComponent<HorizontalLayoutGroup>();
		if (hLay == null)
			return;
		
		hLay.padding = template.padding;
		hLay.spacing = template.spacing;
		hLay.childAlignment = template.childAlignment;
		hLay.childForceExpandHeight = template.childForceExpandHeight;
		hLay.childForceExpandWidth = template.childForceExpandWidth;
	}
	
}
