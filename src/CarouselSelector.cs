/*
 * Picks the current carousel slot from whatever stays inside this object's trigger, running select
 * again on every trigger-stay step, and plays a tick sound when something enters.
 */
using UnityEngine;

public class CarouselSelector : MonoBehaviour
{
    internal CarouselSlot selected;
    internal CarouselItemGroup selectedGroup;

    public SoundEventType carouselScrollTickSound;

    public void select(GameObject theSelection)
    {
        // A null selection deselects the current slot and clears both the slot and the group.
        if (theSelection == null)
        {
            if (selected != null)
            {
                selected.slotWillBeDeselected();
            }
            selected = null;
            selectedGroup = null;
        }
        else
        {
			 //do a quick check for group first
			 //this allows for the addition of groups to disregard their children
			 CarouselSlot slot = theSelection.GetComponent<CarouselSlot>();
			 if (slot.group)
			 {
				 // A group counts as one entry. While the same group stays in the trigger nothing
				 // changes, and entering it selects the group's remembered current slot.
				 if (slot.group == selectedGroup) return;
				 
				 selectedGroup = slot.group;
				 slot = slot.group.slotToShowOnCarouselChange ?? slot;
			 }
             else if (slot == selected)
             {
                 return;
             }
             else
             {
                 // A slot outside any group leaves the group that was selected.
                 selectedGroup = null;
             }
            
            if (selected != null)
            {
                selected.slotWillBeDeselected();
            }
            selected = slot;
            if (selected != null)
            {
                selected.slotWasSelected();
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        SoundController.playSoundEvent(carouselScrollTickSound);
    }
    public void OnTriggerStay(Collider other)
    {
        select(other.gameObject);
    }
}
