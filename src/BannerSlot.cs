/*
 * Places the banner at slot × slotHeight + yOffset on local Y, for example slot 2 with height 110
 * gives 220. It then sets every RectTransform under this object, its own included, to
 * bannerHeight, and applies topBottomPadding to every child layout group.
 */
using UnityEngine;
using UnityEngine.UI;
using Ellavex;

public class BannerSlot : MonoBehaviour {
	public Transform banner;
	public float yOffset;

	public float slot;
	public float slotHeight = 110;
	public float bannerHeight = 120;
	public int topBottomPadding = 10;
	
	public void setBannerSlot(float theSlot)
	{
        slot = theSlot;
		banner.localPosition = new Vector3(0, slot * slotHeight + yOffset);
		
		RectTransform[] rts = this.transform.GetComponentsInChildren<RectTransform>();
		
		for(int i = 0; i < rts.Length; i++)
		{
			rts[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,bannerHeight);
		}
		
		HorizontalLayoutGroup[] hlgs = this.transform.GetComponentsInChildren<HorizontalLayoutGroup>();
		
		for(int i = 0; i < hlgs.Length; i++)
		{
			hlgs[i].padding.bottom = topBottomPadding;
			hlgs[i].padding.top = topBottomPadding;
		}
	}
}
