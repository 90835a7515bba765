/*
 * Groups several pilot variants of one character into a single carousel entry and lays them out
 * relative to each other. AddSlot spawns a slot for each variant and registers this group on that
 * slot's mover. Each mover then calls GetPlacement whenever it moves. GetPlacement hands back an
 * offset position and scale, and on a show/idle switch it pushes the other items into the same
 * state. Rotate and RotateToSlot change which item sits in the main position. A static field
 * remembers the group most recently shown, so the previous group can be sent back to idle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarouselItemGroup : MonoBehaviour
{
	[Serializable]
	private class Item
	{
		public string itemID;
		public CarouselMoveOnSelect mover;
		public CarouselItemSlot itemSlot;

		public PilotVariant variantType;
	}
	
	[Serializable]
	public class Placement
	{
		public Vector3 position = Vector3.zero;
		public Vector3 scale = Vector3.one;
		
		public Vector3 spacing = Vector3.zero;
	}
	
	private List<Item> items = new List<Item>();
	public CarouselItemSlot itemPrefab;
	
	public CarouselItemGroup.Placement idleVariantPlacement;
	public CarouselItemGroup.Placement shownVariantPlacement;
	
	internal string baseItemID;
	
	private int currentMoverIndex;
	
	/// <summary>
	/// Returns null while the group is already shown, so the selector keeps the slot it hit.
	/// Otherwise it returns the current item's slot, so re-entering the group brings back the item
	/// last rotated to.
	/// </summary>
	public CarouselSlot slotToShowOnCarouselChange
	{
		get
		{
			CarouselSlot slot = null;
			if (!lastPlacementWasToShow)
				slot = items[currentMoverIndex].itemSlot.GetComponent<CarouselSlot>();
			return slot;
		}
	}
	
	public CarouselItemSlot AddSlot(CharacterMeta meta, PilotVariant variant = PilotVariant.Normal, CarouselItemSlot slotPrefab = null)
	{
		slotPrefab = slotPrefab ?? itemPrefab;
		CarouselItemSlot newSlot = Instantiate(slotPrefab, transform, false) as CarouselItemSlot;
		CarouselMoveOnSelect mover = newSlot.GetComponent<CarouselMoveOnSelect>();
		string id = meta.characterID;
		if (variant == PilotVariant.Gold) id += "_gold";
		Item newItem = new Item{
			itemID = id, 
			mover = mover, 
			itemSlot = newSlot, 
			variantType = variant
		};
		mover.itemGroup = this;
		items.Add(newItem);
		newSlot.attachHead(meta, variant);
		
		// Snaps every item, the new one included, to its idle offset, because the item count and
		// therefore the spacing indices have changed.
		MoveItemsIntoPosition(false, true);
		
		// The carousel is built while hidden, so the lookup includes inactive objects. Only the first
		// slot keeps its collider enabled, so the group is hit-tested as a single carousel entry.
		var collider = newSlot.GetComponentInChildren<BoxCollider>(true);
		collider.enabled &= items.Count <= 1;
		
		return newSlot;
	}
	
	public bool HasVariant(PilotVariant variant)
	{
		foreach (Item item in items)
		{
			if (item.variantType == variant) return true;
		}
		
		return false;
	}
	
	bool lastPlacementWasToShow;
	public void GetPlacement(CarouselMoveOnSelect mover, bool shown, ref Vector3 position, ref Vector3 scale, bool snap)
	{
		bool dirty = false;
		if (shown != lastPlacementWasToShow)
		{
			lastPlacementWasToShow = shown;
			dirty = true;
		}
		
		if (shown && lastShown != this)
		{
			// Only the latest shown group stays shown. Two frames later the previous group is
			// animated back to idle, but only if it still believes it is shown by then.
			if (lastShown)
			{
				CarouselItemGroup delayedCheckGroup = lastShown;
				AnimationHelper.playAfterFrames(this, 2, delegate ()
				{
					if (delayedCheckGroup.lastPlacementWasToShow)
						delayedCheckGroup.MoveItemsIntoPosition(false, false);
				});
			}
			lastShown = this;
		}
		 
		var variantPlacement = shown ? shownVariantPlacement : idleVariantPlacement;

		int skipMover = -1;
		
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].mover != mover)
				continue;
			
			skipMover = i;
			
			if (i == currentMoverIndex)
				continue;
			
			// Example with three items and currentMoverIndex 1: item 2 gets spaceIndex 0 and item
			// 0 gets 1, so the others line up in wrap-around order after the current one. The
			// current item keeps the caller's own position and scale.
			int spaceIndex = ((i + items.Count) - currentMoverIndex - 1) % items.Count;
			position = variantPlacement.position + variantPlacement.spacing * spaceIndex;
			scale = variantPlacement.scale;
		}
		
		
		// Other items are moved only on a show/idle switch. Their own GetPlacement calls then see
		// no change, which stops the recursion, and the calling mover is skipped because it is
		// already moving.
		if (dirty)
			MoveItemsIntoPosition(shown, snap, skipMover);
	}
	
	public void RotateToSlot(CarouselItemSlot slot)
	{
		for(int i = 0; i < items.Count; i++)
		{
			if (items[i].itemSlot == slot)
			{
				currentMoverIndex = i;
				break;
			}
		}
		
		MoveItemsIntoPosition(true, false);
		
		SendMessageUpwards("carouselSelectionDidChange", items[currentMoverIndex].itemSlot);
	}
	
	public void Rotate()
	{
		// Advances with wrap-around, e.g. with two items index 1 becomes 0.
		currentMoverIndex = (currentMoverIndex + 1) % items.Count;
		
		MoveItemsIntoPosition(true, false);
		SendMessageUpwards("carouselSelectionDidChange", items[currentMoverIndex].itemSlot);
	}
	
	public void MoveItemsIntoPosition(bool selected, bool snap, int skip = -1)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (i == skip)
				continue;
			if (snap)
			{
				if (selected)
				{
					items[i].mover.snapToShowPosition();
				}
				else
				{
					items[i].mover.snapToIdlePosition();
				}
			}
			else
			{
				if (selected)
				{
					items[i].mover.carouselSlotWasSelected();
				}
				else
				{
					items[i].mover.carouselSlotWasDeselected();
				}
			}
		}
	}

	static CarouselItemGroup lastShown = null;
}
