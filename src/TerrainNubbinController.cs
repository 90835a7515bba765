/*
 * Reorders the TerrainNubbin children of the spacer's transform to follow
 * SpecialCharacterController's orderedCharacterBlocks, then has the spacer lay them out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainNubbinController : MonoBehaviour
{
	public ObjectSpacer nubbinSpacer;
	List<TerrainNubbin> nubbinList = new List<TerrainNubbin>();

	List<TerrainNubbin> allNubbins()
	{
		Transform nubbinHolder = nubbinSpacer.transform;

		// The list is filled from the children only when it is empty, and children without a
		// TerrainNubbin are skipped.
		if(nubbinList.Count == 0)
		{
			for(int i = 0; i < nubbinHolder.childCount; i++)
			{
				TerrainNubbin thisNub = nubbinHolder.GetChild(i).GetComponent<TerrainNubbin>();
				if(thisNub != null)
				{
					nubbinList.Add(thisNub);
				}
			}
		}

		return nubbinList;
	}

	public void reorderNubbins()
	{
		// Clearing first makes allNubbins rescan the children.
		nubbinList.Clear();
		nubbinList.AddRange(allNubbins());

		List<string> characterBlocks = SpecialCharacterController.instance.orderedCharacterBlocks;

		for(int i = 0; i < characterBlocks.Count; i++)
		{
			TerrainNubbin thisNubbin = nubbinWithID(characterBlocks[i]);

			if(thisNubbin != null)
			{
				// Each match is moved to the end in block order, so matched nubbins end up last,
				// in that order. Unmatched nubbins stay ahead of them.
				thisNubbin.transform.SetAsLastSibling();
			}
		}

		nubbinSpacer.spaceObjects();
	}

	TerrainNubbin nubbinWithID(string theID)
	{
		// Matching ignores case, the first match wins, and null comes back when none match.
		string lowerCaseID = theID.ToLower();

		for(int i = 0; i < nubbinList.Count; i++)
		{
			if(nubbinList[i].characterPackID.ToLower() == lowerCaseID)
			{
				return nubbinList[i];
			}
		}

		return null;
	}
}
