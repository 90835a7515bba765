/*
 * Records a mover's request for a zone of a given type, with its chosen zone index and a callback
 * that receives the zone's target transform. ZoneBucket groups these records per zone and hands
 * each new item the bucket's target.
 */
using System;
using Ellavex;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LookingForZone {
	public Movement theMover;
	public GameZoneType zoneType;
	public Action<Transform> setTargetAction;
	/// <summary>
	/// -1 means no zone is chosen yet, and the zone controller picks a fresh random index for it.
	/// </summary>
	public int zoneIndex = -1;

	public LookingForZone(Movement mover, GameZoneType zone, System.Action<Transform> targetAction, int startingIndex) {
		theMover = mover;
		zoneType = zone;
		setTargetAction = targetAction;
		zoneIndex = startingIndex;
	}

	public void updateTarget(Transform newTarget) {
		if (setTargetAction == null) {
			return;
		}

		setTargetAction(newTarget);
	}	
}

[System.Serializable]
public class ZoneBucket {
	public Transform zoneTarget;
	public List<LookingForZone> items = new List<LookingForZone>();

	public ZoneBucket() {
	}


	public void empty() {
		items.Clear();	
	}

	public void addItem(LookingForZone theItem) {
		theItem.updateTarget(zoneTarget);

		items.Add(theItem);
		// Every item after the first in a bucket is reset to -1, so only the first arrival keeps
		// this zone and the rest draw new random zones on the next pass.
		if (items.Count < 2) {
			return;
		}

		for (int i = 1; i < items.Count; i++) {
			items[i].zoneIndex = -1; // will randomize on next frame.
		}
	}
}
