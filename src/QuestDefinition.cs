/*
 * Defines a quest as an ordered list of MissionList blocks, with a pass count, theme flags and
 * runtime cursors. restart resets the cursors and block counters; nextMission then walks the
 * blocks in order. It runs command blocks at once and stays on a mission block until its counter
 * reaches its repeatCount. After missionCount blocks it wraps and uses up one pass, returning null
 * once no passes remain. completionPercent reads repeatMIndex, which MissionList.chooseMission
 * raises, and validate samples every block to report ones that yield no mission.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class QuestDefinition 
{	
    [SerializeField]	
    public string name = "untitled quest";
	
    [SerializeField]	
    public List<string> tags = new List<string>();
	
    [SerializeField]	
    public List<MissionList> missionLists = new List<MissionList>();

    [SerializeField]
    public int missionCount = 0;
    
    [SerializeField]
    public int repeatCount = 10;

	[SerializeField]
    public bool robots = true;
    [SerializeField]
    public bool animals = false;
    [SerializeField]
    public bool food = false;

	[SerializeField]
 	public bool testQuest = true;
 	
 	public List<string> enemyTags = new List<string>();
 	public QuestTheme currentTheme = QuestTheme.bots;
 	public List<TagConstraints> objectiveConstraints = new List<TagConstraints>();
 	
	PlaylistController myController;
	/// <summary>
	/// missionIndex is the next block to visit, activeMissionIndex the block last entered (-1
	/// before the first nextMission), and repeatIndex the passes left.
	/// </summary>
	int missionIndex = 0;
	int activeMissionIndex = -1;
	int repeatIndex = 0;
	
	/// <summary>
	/// Sum of repeatCount over mission blocks, rebuilt by completionPercent whenever addRepeats is
	/// set.
	/// </summary>
	int totalMissionCount = 0;
	public int RepeatMIndex
	{
		get
		{
			return repeatMIndex;
		}
		set
		{
			repeatMIndex = value;
		}
	}
	int repeatMIndex = 0;
	
	bool addRepeats = true;
	
	public QuestDefinition ()
	{
	}
	
	public string dumpToString()
	{
		string tab = "\t";
		string result = "defineQuest" + tab + name + tab;
		return result;
	}
	
	public void restart()
	{	
		MDebug.Log("[QUEST] Quest did start: " + name);

		if(EnvironmentController.boolForKey("developmentBuild"))
		{
			DebugStatusController.pushConsoleMisc("[QUEST] Start: " + name);
		}
		
		// Without restart, repeatIndex stays 0 and the quest ends at its first wrap.
		repeatIndex = repeatCount;
		missionIndex = 0;
		activeMissionIndex = -1;
		repeatMIndex = 0;
		
		totalMissionCount = 0;
		addRepeats = true;
		
		for(int i = 0; i < missionLists.Count; i++)
		{
			missionLists[i].missionCounter = 1;
		}
		
		currentTheme = randomTheme();
	}
	
	public QuestTheme randomTheme()
	{
		List<QuestTheme> themes = new List<QuestTheme>();
		if(robots)
		{
			themes.Add(QuestTheme.bots);
		}
		if(animals)
		{
			themes.Add(QuestTheme.animals);
		}
		if(food)
		{
			themes.Add(QuestTheme.food);
		}
		return Ellavex.SystemHelper.randomElement<QuestTheme>(themes);
	}
	
	public void validate(PlaylistController playlist)
	{
		// Each pass draws fresh random picks, so repeating it tries many different selections per
		// block.
		for(int i = 0; i < 500; i++)
		{
			validationPass(playlist);
		}
	}
	
	public void validationPass(PlaylistController playlist)
	{
		currentTheme = randomTheme();
		for(int i = 0; i < missionLists.Count; i++)
		{
			MissionList currentList = missionLists[i];
			
			if(currentList.isCommand)
			{
				continue;
			}
			
			MissionDefinition mission = currentList.chooseMission(playlist, this, true);
			
			if(mission == null)
			{
				playlist.addValidationError(this, "Cannot Find Mission: MissionIndex: " + i + " " + currentList.description());
				continue;
			}
			mission.validationPass(playlist, this);
		}
	}
	
	public float completionPercent()
	{
		if(addRepeats)
		{
			for(int i = 0; i < missionLists.Count; i++)
			{
				if(!missionLists[i].isCommand)
				{
					totalMissionCount += missionLists[i].repeatCount;
				}
				
				
				if(i == missionLists.Count - 1)
				{
					addRepeats = false;
				}
			}
		}
		
		// Example: two mission blocks with repeatCount 3 and 2 give a total of 5. After the first
		// pick RepeatMIndex is 1, giving 0/4 = 0; after the fifth it gives 4/4 = 1. A total of 1
		// divides 0 by 0, which is NaN in float arithmetic.
		return ((float)repeatMIndex - 1f) / ((float)totalMissionCount - 1f);
    }
    
    public int currentMissionIndex()
    {
   		// missionIndex may already have moved past the block in use, so the block is recorded separately.
   		return activeMissionIndex;
    }
    
	public MissionDefinition nextMission(PlaylistController playlist)
	{
		// Example: with repeatCount 10, restart sets repeatIndex to 10. The wraps down to 1 each
		// start another pass, so 10 passes run before the wrap to 0 returns null.
		if(missionIndex >= missionCount)
		{
			missionIndex = 0;
			repeatIndex--;
			repeatMIndex = 0;
			totalMissionCount = 0;
			addRepeats = true;
			
		
			if(repeatIndex <= 0)
			{
				return null;
			}
			else
			{
				for(int i = 0; i < missionLists.Count; i++)
				{
					missionLists[i].missionCounter = 1;
				}
				
				playlist.questCount++;
				
				MDebug.Log("Quest will repeat: " + name);
				NotificationServer.instance.postNotification("QuestCompleted");
			}
		}
		
		MissionList currentList = missionLists[missionIndex];
		activeMissionIndex = missionIndex;
		// Command blocks run immediately and recursion moves to the next block, so consecutive
		// commands all fire within one call.
		if(currentList.isCommand)
		{
			missionIndex++;
			currentList.executeCommand(playlist);
			return nextMission(playlist);
		}
		else if(currentList.missionCounter >= currentList.repeatCount)
		{
			MDebug.Log("[QUEST] This is the last run of chunk: " + missionIndex);
			missionIndex++;
		}

		return currentList.chooseMission(playlist, this, false);
	}
	
	public void updateName(string newName)
	{
		tags.Clear();
		
		// Example: "Robot_Rush" replaces the old tags with robot and rush.
		string[] parsed = newName.Split('_');
		for(int i = 0; i < parsed.Length; i++)
		{
			tags.Add(parsed[i].ToLower());
		}
		
		name = newName;
	}

	public bool matchesTag(string checkTag)
	{
		if(!tags.Contains(checkTag))
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Every checked tag must be present; an empty list matches.
	/// </summary>
	public bool matchesTags(List<string> checkTags)
	{
		for(int i = 0; i < checkTags.Count; i++)
		{
			if(!tags.Contains(checkTags[i]))
			{
				return false;
			}
		}
		return true;
	}
	
	public void adjustMissionCount(int newCount)
	{
		missionCount = newCount;
		if(missionCount < 0)
		{
			missionCount = 0;
		}
		
		// Grows the list to newCount+1 blocks, then the next loop trims it to the clamped count.
		// Example: newCount 3 on one block grows to 4, then trims to 3; a negative count empties
		// the list.
		while(missionLists.Count <= newCount)
		{
			missionLists.Add(new MissionList());
		}
		
		while(missionLists.Count > missionCount)
		{
			missionLists.RemoveAt(missionLists.Count - 1);
		}
	}
	
	public void insertNewAt(int index)
	{
		missionLists.Insert(index, new MissionList());
		// missionCount follows the list size after inserts and removals.
		missionCount = missionLists.Count;
	}
	
	public void removeAt(int index)
	{
		missionLists.RemoveAt(index);
		missionCount = missionLists.Count;
	}
}
