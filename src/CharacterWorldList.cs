/*
 * Keeps a horizontal strip of CharacterWorldSelector blocks in step with the character carousel.
 * setup runs on the first panelWillMoveIn, finds the CharacterSelectionController and collects the
 * selectors under scrollObject; carousel selection changes then scroll the strip to the selected
 * character's block. Dragging the banner moves the strip and makes the carousel jump to the block
 * nearest the centre, and releasing snaps to that block. bannerIsInControl stops carousel-driven
 * moves during a drag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Debug = MDebug;

public class CharacterWorldList : MonoBehaviour {

	CharacterSelectionController carousel;

	public Transform scrollObject;
	public List<CharacterWorldSelector> blocks = new List<CharacterWorldSelector>();
	bool hasBeenSetup;
	/// <summary>
	/// The last block requested; a request for the same ID is skipped.
	/// </summary>
	string blockDestination = string.Empty;

	void setup()
	{
		if (hasBeenSetup)
			return;

		hasBeenSetup = true;

		carousel = FindObjectOfType<CharacterSelectionController>();
		NotificationServer.instance.addObserver(this.gameObject, "CharacterSelectionDidChangeNotification", selectionChanged);

		for (int i = 0; i < scrollObject.childCount; i++)
		{
			Transform scrollKid = scrollObject.GetChild(i);
			CharacterWorldSelector kidcmp = scrollKid.GetComponent<CharacterWorldSelector>();
			if (kidcmp != null)
			{
				blocks.Add(kidcmp);
			}
		}
	}

	/// <summary>
	/// True while the banner is being dragged and during the snap after release, so selection
	/// changes do not move the strip then.
	/// </summary>
	bool bannerIsInControl = false;

	public void selectionChanged(object note)
	{
		if (bannerIsInControl)
			return;
		CarouselItemSlot theSlot = note as CarouselItemSlot;
		moveTo(theSlot.headMeta.characterBlock);
	}

	public void moveTo(string blockID)
	{
		// The destination is recorded even when no block matches, so repeating that ID does
		// nothing. Scrolling by minus the block's x offset over 0.35 seconds brings the block to
		// this object's x.
		if (blockDestination == blockID)
			return;

		if (blockID == null || blockID.Length == 0)
			return;

		CharacterWorldSelector cws = blockWithID(blockID);
		blockDestination = blockID;

		if (cws == null) 
			return;

		Vector3 distance = cws.transform.position - transform.position;
		scroll(-distance.x, .35f);
	}
	
	public CharacterWorldSelector blockWithID(string blockID)
	{
		for (int i = 0; i < blocks.Count; i++)
		{
			if (blocks[i].characterPackID.Equals(blockID, StringComparison.OrdinalIgnoreCase))
				return blocks[i];
		}

		return null;
	}

	public void panelWillMoveIn()
	{
		setup();
	}

	public CharacterWorldSelector closestToCenter()
	{
		if (blocks.Count == 0)
			return null;

		CharacterWorldSelector theBlock = blocks[0];

		// Compares x distance to this object; on a tie the earlier block is kept.
		float distance = Mathf.Abs(blocks[0].transform.position.x - transform.position.x);
		for (int i = 1; i < blocks.Count; i++)
		{
			float d = Mathf.Abs(blocks[i].transform.position.x - transform.position.x);
			Debug.LogLtBlue("CLOSE?"+d + " "+blocks[i].characterPackID);
			if (d < distance)
			{
				theBlock = blocks[i];
				distance = d;
			}
		} 

		return theBlock;
	}

	public void scrollActive(bool fingerIsDown)
	{
		// A press stops any running scroll and takes control. A release snaps to the nearest block
		// and hands control back after 0.4 seconds, once the 0.35 second snap has finished.
		if (fingerIsDown)
		{
			StopAllCoroutines();
			bannerIsInControl = fingerIsDown;
		}
		else
		{

			CharacterWorldSelector cws = closestToCenter();
			Vector3 distance = cws.transform.position - transform.position;
			scroll(-distance.x, .35f);


			AnimationHelper.playAfterDelay(this, .4f, ()=>{
				bannerIsInControl = fingerIsDown;
			});
		}
	}

	public void scrollBanner(float distance)
	{
		scroll(distance);

		CharacterWorldSelector cws = closestToCenter();
		Debug.LogPink("closeBlock "+ cws.characterPackID+ " "+ blockDestination);
		// The carousel jumps only when the nearest block differs from the last destination,
		// compared case-insensitively.
		if (!cws.characterPackID.Equals(blockDestination, StringComparison.OrdinalIgnoreCase))
		{

			carousel.moveToBlock(cws.characterPackID);
			blockDestination = cws.characterPackID;
		}
	}
	public void scroll(float distance,float time=0)
	{
		// Stopping coroutines cancels any scroll in progress, so the new one starts from the
		// current position; a time below 0.001 moves the strip instantly.
		StopAllCoroutines();

		Vector3 start = scrollObject.localPosition;
		Vector3 end = start;
		end.x+=distance;

		//no time, skipping animation
		if (time < .001f)
		{
			scrollObject.localPosition = end;
			return;
		}

		AnimationHelper.lerpMe(this, time, AnimationHelper.Instance.easeOut, (float lerpValue)=>{
			scrollObject.localPosition = Vector3.Lerp(start, end, lerpValue);
		}, ()=>{
			scrollObject.localPosition = end;
		});
	}
}
