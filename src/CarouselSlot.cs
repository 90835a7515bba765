/*
 * Sends selection and deselection as messages to every component on the same object, such as its
 * mover and item slot, and caches its parent CarouselItemGroup lookup, a null result included.
 */
using UnityEngine;

public class CarouselSlot : MonoBehaviour 
{
    private string selectionMessage = "carouselSlotWasSelected";
    private string deselectionMessage = "carouselSlotWasDeselected";

    private CarouselItemGroup _group;
    private bool checkedForGroup;
    public CarouselItemGroup group {
        get {
            if (!checkedForGroup) {
                _group = GetComponentInParent<CarouselItemGroup>();
                checkedForGroup = true;
            }
            return _group;
        }
    }
    
	public void slotWasSelected()
    {
        gameObject.SendMessage(selectionMessage, SendMessageOptions.DontRequireReceiver);
    }

    public void slotWillBeDeselected ()
    {
        gameObject.SendMessage(deselectionMessage, SendMessageOptions.DontRequireReceiver);
    }
}
