/*
 * Moves a slot's head geometry between an idle spot, parented under this object, and a show spot
 * parented to a fixed ancestor higher up, either instantly or animated. When the slot belongs to a
 * CarouselItemGroup, the group's GetPlacement supplies the target position and scale, so grouped
 * heads are offset from each other. Snapped and animated moves share the same parent and placement
 * rules.
 */
using UnityEngine;

public class CarouselMoveOnSelect : MonoBehaviour
{
	public GameObject geometry;
    public float moveTime = 0.15f;
    public float selectedYPos;
    public float selectedZPos = -1.1f;
    public float selectDelay = 0.1f;
    /// <summary>
    /// Angle passed to the head spinner. Each show snap lowers it by 30 and wraps into 0..360: 250,
    /// 220, … 10, then 340.
    /// </summary>
    float snapPositionRotation = 250;

    internal CarouselItemGroup itemGroup;
    
    public void snapToShowPosition()
    {
        if (itemGroup)
        {
            // Grouped slots sit one level deeper, under the group, so their show parent is one
            // more level up.
            geometry.transform.parent = transform.parent.parent.parent.parent;
        }
        else
        {
            geometry.transform.parent = transform.parent.parent.parent;
        }
        
        Vector3 position = new Vector3(0f, selectedYPos, selectedZPos);
        Vector3 theScale = Vector3.one;
        
        if (itemGroup)
        {
            itemGroup.GetPlacement(this, true, ref position, ref theScale, true);
        }
        
		geometry.transform.localPosition = position;
		geometry.transform.localScale = theScale;

		CharacterHeadSpinner spinner = geometry.GetComponent<CharacterHeadSpinner>();
        if (spinner != null)
        {
            spinner.resetHeadRotation(0, snapPositionRotation);
        }
        snapPositionRotation -= 30;
        if (snapPositionRotation < 0)
        {
            snapPositionRotation += 360;
        }

    }

    public void snapToIdlePosition()
    {
        geometry.transform.parent = transform;
        
        var position = Vector3.zero;
        var theScale = Vector3.one;
        
        if (itemGroup)
        {
            itemGroup.GetPlacement(this, false, ref position, ref theScale, true);
        }

		geometry.transform.localPosition = position;
		geometry.transform.localScale = theScale;

        CharacterHeadSpinner spinner = geometry.GetComponent<CharacterHeadSpinner>();
        if (spinner != null)
        {
            spinner.resetHeadRotation(0, snapPositionRotation);
        }
    }

    public void carouselSlotWasSelected()
    {
        // Stops coroutines running on this component, so an earlier delayed move or lerp does not
        // keep running alongside this one.
        StopAllCoroutines();
		
		var newPosition = new Vector3(0f, selectedYPos, selectedZPos);
		var newScale = Vector3.one;
        
        if (itemGroup)
        {
            // Placement is requested right away, not inside the delay, so the group switches to
            // shown and moves its other items at selection time.
            itemGroup.GetPlacement(this, true, ref newPosition, ref newScale, false);
        }
		
        AnimationHelper.playAfterDelay(this, selectDelay, delegate ()
        {

            CharacterHeadSpinner spinner = geometry.GetComponent<CharacterHeadSpinner>();
            if (spinner != null)
            {
                spinner.resetHeadRotation(0, snapPositionRotation);
            }

            if (itemGroup)
            {
                geometry.transform.parent = transform.parent.parent.parent.parent;
            }
            else
            {
                geometry.transform.parent = transform.parent.parent.parent;
            }

            // Start values are read after reparenting. The parent assignment keeps the world
            // position, so the lerp starts from where the head is and eases to the new local
            // target.
            var startPosition = geometry.transform.localPosition;
            var startScale = geometry.transform.localScale;

			AnimationHelper.lerpMe(this, moveTime, delegate(float lerpValue) 
            {
                geometry.transform.localPosition = Vector3.Lerp(startPosition, newPosition, lerpValue); 
				geometry.transform.localScale = Vector3.Lerp(startScale, newScale, lerpValue);
			}, delegate() {}, Ellavex.SingletonMonobehaviour<AnimationHelper>.Instance.easeIn);
            
        });
    }

	public void carouselSlotWasDeselected()
    {
        StopAllCoroutines();

        // Deselection reparents at once, with no delay, and eases back to the idle offset.
        geometry.transform.parent = transform;
        var startPosition = geometry.transform.localPosition;
		var startScale = geometry.transform.localScale;
        
		var newPosition = Vector3.zero;
		var newScale = Vector3.one;
        
        if (itemGroup)
        {
            itemGroup.GetPlacement(this, false, ref newPosition, ref newScale, false);
        }

		AnimationHelper.lerpMe(this, moveTime, delegate(float lerpValue) 
        {
            geometry.transform.localPosition = Vector3.Lerp(startPosition, newPosition, lerpValue); 
			geometry.transform.localScale = Vector3.Lerp(startScale, newScale, lerpValue);
		}, null, Ellavex.SingletonMonobehaviour<AnimationHelper>.Instance.easeOut);
    }
}
