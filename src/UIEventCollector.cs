/*
 * Relays UI event system callbacks to the scene's TouchEventCollector. A press maps to touchDown,
 * a release or pointer exit to touchUp, and a drag or navigation move to pointerDidMove. Each
 * handler looks up the collector lazily, caches it and does nothing while none exists.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class UIEventCollector : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler, IPointerExitHandler, IMoveHandler
{
	private TouchEventCollector eventCollector;

	public void OnPointerUp(PointerEventData eventData)
	{
		if(this.eventCollector == null)
		{
			this.eventCollector = FindObjectOfType<TouchEventCollector>();
		}

		if(this.eventCollector == null)
		{
			return;
		}

		this.eventCollector.touchUp();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if(this.eventCollector == null)
		{
			this.eventCollector = FindObjectOfType<TouchEventCollector>();
		}

		if(this.eventCollector == null)
		{
			return;
		}

		this.eventCollector.touchDown();
	}

	/// <summary>
	/// Leaving the element counts as a release, so sliding off ends the press.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		if(this.eventCollector == null)
		{
			this.eventCollector = FindObjectOfType<TouchEventCollector>();
		}

		if(this.eventCollector == null)
		{
			return;
		}

		this.eventCollector.touchUp();
	}

	public void OnDrag (PointerEventData eventData)
	{
		if(this.eventCollector == null)
		{
			this.eventCollector = FindObjectOfType<TouchEventCollector>();
		}

		if(this.eventCollector == null)
		{
			return;
		}

		this.eventCollector.pointerDidMove();
	}

	/// <summary>
	/// Navigation moves are treated like a drag, so one can start a press through pointerDidMove.
	/// </summary>
	public void OnMove(AxisEventData eventData)
	{
		if(this.eventCollector == null)
		{
			this.eventCollector = FindObjectOfType<TouchEventCollector>();
		}

		if(this.eventCollector == null)
		{
			return;
		}

		this.eventCollector.pointerDidMove();
	}
}
