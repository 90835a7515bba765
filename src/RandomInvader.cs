/*
 * Gives a grid of child blocks a new random left-right mirrored pattern, row by row, each time the
 * enemy resets. The blocks are blockParent's children in row-major order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomInvader : MonoBehaviour
{
	public Transform blockParent;
	public int columns = 5;
	public int rows = 5;
	List<bool> stateList = new List<bool>();
	
	public void enemyDidReset()
	{
		for(int y = 0; y < rows; y++)
		{
			randomizeRow(y);
		}
		gameObject.SendMessage("disableRandomTweakage", SendMessageOptions.DontRequireReceiver);
	}
	
	public void randomizeRow(int y)
	{
		int halfColumns = Mathf.CeilToInt(columns/2.0f);
		stateList.Clear();
		for (int i = 0; i < halfColumns; i++)
		{
			stateList.Add(coinFlip());
		}
		
		// Mirrors the left half: with 5 columns halfColumns is 3 and addAmount starts at 2, so
		// columns 3 and 4 copy 1 and 0; with 4 columns, columns 2 and 3 copy 1 and 0.
		int addAmount = 1 + columns % 2;
		
		for (int i = halfColumns; i < columns; i++)
		{
			stateList.Add(stateList[halfColumns-addAmount]);
			addAmount++;
		}
		
		bool hasSetAtLeastOne = false;
		
		for (int x = 0; x < stateList.Count; x++)
		{
			if (stateList[x])
			{
				hasSetAtLeastOne = true;
			}
			setStateAtXY(x, y, stateList[x]);
		}
		
		// An all-off row gets one more random draw, which may itself come up empty.
		if (!hasSetAtLeastOne)
		{
			stateList.Clear();
			for (int i = 0; i < halfColumns; i++)
			{
				stateList.Add(coinFlip());
			}
			
			addAmount = 1 + columns % 2;
			
			for (int i = halfColumns; i < columns; i++)
			{
				stateList.Add(stateList[halfColumns-addAmount]);
				addAmount++;
			}
			
			for (int x = 0; x < stateList.Count; x++)
			{
				setStateAtXY(x, y, stateList[x]);
			}
		}
	}
	
	public bool coinFlip()
	{
		if (UnityEngine.Random.value > .5f)
		{
			return true;
		}
		
		return false;
	}
	
	public void setStateAtXY(int x, int y, bool state)
	{
		// Row-major index: with 5 columns, (2,1) is child 7, and an index past the child count is
		// ignored.
		int index = x + y * columns;
		if (blockParent.childCount <= index)
		{
			return;
		}
		blockParent.GetChild(index).gameObject.SetActive(state);
	}
}
