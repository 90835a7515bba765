/*
 * Routes UI pointer events on this element to the carousel input handler, splitting them by
 * height. Events above yCutoffForNubbins of the screen height go to the nubbin handlers, and the
 * rest go to the character handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CarouselUIInputCapture : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler, IPointerExitHandler, IMoveHandler 
{
    public CarouselInputHandler inputHandler;
    public RectTransform myRect;
    public float yCutoffForNubbins = 0.66f;

    public void OnPointerUp (PointerEventData eventData)
    {
		if (inputHandler == null) {
			return;
		}
        // For example, on a 1920-pixel-tall screen a touch at y 1400 gives about 0.73, above the
        // 0.66 default, so it goes to the nubbins.
        float yCheck = eventData.position.y / Screen.height;
        if (yCheck > yCutoffForNubbins)
        {
            inputHandler.touchUpNubbins(eventData);
        }
        else
        {
            inputHandler.touchUpCharacters(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
		if (inputHandler == null) {
			return;
		}

        float yCheck = eventData.position.y / Screen.height;
        if (yCheck > yCutoffForNubbins)
        {
            inputHandler.touchDownNubbins(eventData);
        }
        else
        {
            inputHandler.touchDownCharacters(eventData);
        }
    }

    /// <summary>
    /// Leaving the element is reported to the handler as a touch-up.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
		if (inputHandler == null) {
			return;
		}

        float yCheck = eventData.position.y / Screen.height;
        if (yCheck > yCutoffForNubbins)
        {
            inputHandler.touchUpNubbins(eventData);
        }
        else
        {
            inputHandler.touchUpCharacters(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
		if (inputHandler == null) {
			return;
		}

        float yCheck = eventData.position.y / Screen.height;
        if (yCheck > yCutoffForNubbins)
        {
            inputHandler.handleDragNubbins(eventData);
        }
        else
        {
            inputHandler.handleDragCharacters(eventData);
        }
    }

    public void OnMove (AxisEventData eventData)
    {
    }

    /// <summary>
    /// Clearing the handler makes every pointer callback above return early.
    /// </summary>
    public void panelDidMoveOut()
    {
        inputHandler = null;
    }
}
