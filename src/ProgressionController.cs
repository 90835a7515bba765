/*
 * Stores XP per character in EconomyController under "xp" plus the ID, and maps it to levels. The
 * level table is built from "defineProgressionLevel" commands, one entry per command in the order
 * received. levelForXP finds the first entry that is at least the XP, and xpAtLevel sums the
 * entries below a level. The static progress methods combine both through the scene instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Ellavex;

public class ProgressionController : MonoBehaviour
{
	/// <summary>
	/// One XP entry per level. It stays empty until bootstrap has registered the command and the
	/// commands have run.
	/// </summary>
	private List<int> levelXP = new List<int>();

	private static ProgressionController sharedInstance = null;
	public static ProgressionController instance
	{
		get 
		{
			if(sharedInstance == null)
			{
				sharedInstance =  GameObject.FindObjectOfType<ProgressionController>();
				if(sharedInstance == null)
				{
					MDebug.LogError("Could not locate a ProgressionController. Add one to the scene.",null); 
				}
			}
			
			return sharedInstance;
		}
	}

	public void bootstrap()
	{
		CommandDispatch.dispatcher.registerFunction("defineProgressionLevel" , defineProgressionLevel);
	}

	public static void awardXP(string characterID , int amount)
	{
		EconomyController.incrementPlayerIntForKey("xp" + characterID, amount);
	}
	
	public static int getXP(string characterID)
	{
		return EconomyController.playerIntForKey("xp" + characterID);
	}

	public static int getXPToNextLevel(string characterID)
	{
		int currentXP = getXP(characterID);
		// For example, with entries [100, 200, 300] and 150 XP, levelForXP gives 2 and
		// xpAtLevel(2) sums 100+200 = 300, so 150 remains.
		return instance.xpAtLevel(instance.levelForXP(currentXP)) - currentXP;
	}

	public static float getProgressToNextLevel(string characterID)
	{
		int currentXP = getXP(characterID);
		int currentLevel = instance.levelForXP(currentXP);
		int lastLevelAwardedXP = instance.xpAtLevel(currentLevel - 1);
		int nextLevelAwardedXP = instance.xpAtLevel(currentLevel);

		int xpIntoCurrentCycle = currentXP - lastLevelAwardedXP;
		int totalXPForCurrentCycle = nextLevelAwardedXP - lastLevelAwardedXP;

		// Same example: xpAtLevel(1) = 100, so (150-100)/(300-100) = 0.25.
		float percentToNextLevel = (float)xpIntoCurrentCycle / (float)totalXPForCurrentCycle;

		return percentToNextLevel;
	}


	private void defineProgressionLevel(Command theCommand)
	{
		int xpNeeded = theCommand.intForArg(1);
		levelXP.Add(xpNeeded);
	}

	public int levelForXP(int characterXP)
	{
		
		for (int i = 0; i < levelXP.Count; i++)
		{
			if(characterXP <= levelXP[i])
			{
				return i+1;
			}
		}
		// XP above every entry reports the last level, which equals the number of entries.
		return levelXP.Count;
	}

	public int xpAtLevel(int level)
	{
		
		int xp = 0;
		for (int i = 0; i < levelXP.Count; i++)
		{
			if(i == level)
			{
				return xp;
			}
			xp += levelXP[i];
		}
		return xp;
	}
}
