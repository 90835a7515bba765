/*
 * Holds a serializable mission made of an ordered list of wave groups and plays them one at a time
 * against a PlaylistController. playMission starts at index 0. playWave then either runs a command
 * group and waits commandWaitTime, or picks a wave from the group, copies the group's exit
 * settings onto it and plays it. Each finished wave calls playWave on the next index until
 * waveCount is reached and the stored completion runs. continueMission resumes from the
 * controller, completion and last-played state kept in the private fields, and the text helpers
 * turn tag and wave lists into newline-separated strings and back for editing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MissionDefinition {

	[SerializeField]
	public string name = "untitled mission";
	[SerializeField]
	public List<string> tags =  new List<string>();
	[SerializeField]
	public List<WaveList> waveGroups =  new List<WaveList>();

	/// <summary>
	/// playWave reads waveGroups at every index below this count, so waveGroups needs at least
	/// waveCount entries; adjustWaveCount keeps the two equal.
	/// </summary>
	[SerializeField]
	public int waveCount = 5;

	[SerializeField]
	public bool pickNextMissionFromSameGroup = true;
	
	[SerializeField]
	public string nextMissionLootTable;

	[SerializeField]
	public MissionWaveType nextMissionlistType = MissionWaveType.tags;

	[SerializeField]
	public List<string> nextMissionTags = new List<string>();

	[SerializeField]
	public List<string> nextMissionList = new List<string>();

	[SerializeField]
	public string missionCompleteCommand = string.Empty;

	[SerializeField]
	public string missionFailCommand = string.Empty;

	/// <summary>
	/// Resets every group before clearing the run state, so a replay starts from scratch rather
	/// than from a previous run's lastIndexPlayed.
	/// </summary>
	public void playMission(PlaylistController controller, Action completion) {
		for( int i=0;i<waveGroups.Count;i++ ) {
			waveGroups[i].reset( controller );
		}

		missionIsActive = true;

		lastWavePlayed = null;
		missionCompletion = completion;
		myController = controller;
		lastIndexPlayed = -1;
		playWave( 0 );
	}

	/// <summary>
	/// Three cases: nothing played yet (index -1) starts at wave 0. An index with no wave behind
	/// it, as left when a null pick was skipped, only runs missionCompleted. Otherwise the last
	/// wave resumes, and its callback plays the index after it.
	/// </summary>
	public void continueMission(PlaylistController controller, Action completion) {
		missionIsActive = true;
		missionCompletion = completion;
		myController = controller;

		Action continueMissionCompletion = delegate(){
			playWave( lastIndexPlayed + 1 );
		};

		if( lastIndexPlayed < 0 ) {
			playWave( 0 );
			return;
		}

		if( lastWavePlayed == null ) {
			missionCompleted( );
			return;
		}

		lastWavePlayed.continueWave( myController, continueMissionCompletion );
	}

	/// <summary>
	/// Tries one pick from each non-command group and records an error, with the group index and
	/// description, for each group that yields no wave.
	/// </summary>
	public void validationPass( PlaylistController playlist, QuestDefinition quest ) {
		for( int i=0; i<waveGroups.Count; i++ ) {
			if( waveGroups[i].listType == MissionWaveType.command ) {
				continue;
			}

			WaveDefinition wave = waveGroups[i].chooseWave( playlist );

			if( wave == null ) { 
				playlist.addValidationError( quest, this, "Cannot Find Wave: WaveIndex: " + i + " " + waveGroups[i].description( playlist ) );
			} else {
				wave.validationPass( playlist, quest, this );
			}
		}
	}

	public void missionFailed( ) {
		if( missionFailCommand.Length > 0 ) {
			CommandDispatch.splitAndExecute( missionFailCommand );
		}
	}

	/// <summary>
	/// Runs missionCompleteCommand when it is non-empty; this differs from the completion Action
	/// given to playMission, which only playWave invokes.
	/// </summary>
	public void missionCompleted( ) {
		if( missionCompleteCommand.Length > 0 ) {
			MDebug.Log("missionCompleted calling command " + missionCompleteCommand );
			// DO NOT INVOKE MISSION COMPLETE NEXT LEVEL IF OBJECTIVE CONTROLLER HAD A DEFEATWAVE OBJECTIVE AS THIS IS CALLED
			// BY THE EVENT THAT WILL ALSO CALL THE MISSION COMPLETE NEXT LEVEL STATUS
			if(SingletonMono<ObjectiveController>.instance.currentObjective 
				&& SingletonMono<ObjectiveController>.instance.currentObjective.scoringType == Objective.ScoringType.DefeatWave
				&& missionCompleteCommand.ToLower().EndsWith("boss_kill_success")) {
				MDebug.Log("Aborted showing next level status in defeat wave objective");
				return;
			}
			CommandDispatch.splitAndExecute( missionCompleteCommand );
		}
	}

	/// <summary>
	/// Progress is the last played index over waveCount; with waveCount 5 and index 2 it returns
	/// 0.4, and after the final wave (index 4) it returns 0.8.
	/// </summary>
	public float missionCompletionPercent( ) {
		if( lastIndexPlayed < 0 )
			return 0f;
		return ((float)lastIndexPlayed)/((float)waveCount);
	}

	/// <summary>
	/// Plays the wave at the specified waveIndex, and plays the next one at the end of the current wave.
	/// </summary>
	/// <param name="waveIndex">Wave index.</param>
	private void playWave(int waveIndex) {

		// Running past the last index ends the mission through the completion Action stored by
		// playMission or continueMission.
		if( waveIndex >= waveCount ) {
			missionCompletion( );
			return;
		}

		Action nextWaveAction = delegate(){
			playWave( waveIndex + 1 );
		};

		WaveList groupObj = waveGroups[waveIndex];

		// Command groups leave lastWavePlayed and lastIndexPlayed unchanged, so progress and
		// continueMission still refer to the last real wave.
		if( groupObj.listType == MissionWaveType.command ) {
			MDebug.Log("RUN COMMAND THING! " + groupObj.command );
			CommandDispatch.splitAndExecute( groupObj.command );
			AnimationHelper.playAfterDelay( myController, groupObj.commandWaitTime, nextWaveAction );
			return;
		}

		lastWavePlayed = groupObj.chooseWave( myController );
		lastIndexPlayed = waveIndex;
		
		// lastIndexPlayed has already moved to this index, so a skipped null pick still counts
		// toward progress.
		if( lastWavePlayed == null ) {
			MDebug.LogRed("NULL WAVE! AGH! " + groupObj.description( myController ));
			MDebug.LogRed("SKIPPING THIS WAVE!");
			playWave( waveIndex + 1 );
			return;
		}
		
		// The chosen WaveDefinition comes from the playlist, so the group's end-trigger settings
		// are written onto it right before it plays.
		groupObj.setWaveExitTrigger( lastWavePlayed );
		myController.waveCount++;
		
		SingletonMono<DailyMissionController>.instance.LogNewWaveName(lastWavePlayed.name);
		SingletonMono<DailyMissionController>.instance.SetPRNGsForNextWave();
		lastWavePlayed.play( myController, nextWaveAction );
	}

	/// <summary>
	/// Rebuilds tags from the underscore-separated parts of the name, lowercased; "Desert_Boss"
	/// gives tags desert and boss, while name keeps its case. "a__b" also adds an empty tag.
	/// </summary>
	public void updateName( string newName ) {

		tags.Clear( );
		string[] nameParts = newName.Split( '_' );
		
		for( int i=0;i<nameParts.Length;i++ ) {
			tags.Add( nameParts[i].ToLower( ) );
		}
		name = newName;
	}

	/// <summary>
	/// Uses an exact, case-sensitive comparison, while updateName stores lowercase tags.
	/// </summary>
	public bool matchesTag( string checkTag ) {
		if( !( tags.Contains( checkTag ) ) )
			return false;
		
		return true;
	}

	/// <summary>
	/// Every tag given must be present; an empty list matches any mission.
	/// </summary>
	public bool matchesTags( List<string> checkTags ) {

		for( int i=0;i<checkTags.Count;i++ ) {
			if( !tags.Contains( checkTags[i] ) )
				return false;
		}
		
		return true;
	}

	public void adjustWaveCount( int newCount ) {
		waveCount = newCount;
		if( waveCount < 0 )
			waveCount = 0;

		while( waveGroups.Count <= newCount ) {
			waveGroups.Add( new WaveList( ) );
		}

		while( waveGroups.Count > waveCount ){
			waveGroups.RemoveAt( waveGroups.Count - 1 );
		}
	}

	/// <summary>
	/// Replaces the list contents with each non-empty line; itemsAsText output "a\nb\n" splits into
	/// a, b and an empty string, and the empty one is dropped, so the round trip is exact.
	/// </summary>
	public void setItemsFromText( List<string> theList, string raw ) {
		theList.Clear( );
		string[] items = raw.Split( '\n' );

		for( int i=0;i<items.Length;i++ ) {
			if( items[i].Length < 1 )
				continue;
			theList.Add( items[i] );
		}
	}

	public string itemsAsText( List<string> theList ) {
		
		string str = string.Empty;
		
		for( int i=0;i<theList.Count;i++ ) {
			str += theList[i]+"\n";
		}

		return str;
	}

	/// <summary>
	/// This and the three methods below first build the groups from waveCount when none exist, then
	/// ignore an out-of-range groupIndex.
	/// </summary>
	public void setWaveGroupFromText(string raw, int groupIndex) {
		if( waveGroups.Count == 0 ) {
			adjustWaveCount( waveCount );
		}
		if( waveGroups.Count <= groupIndex ) 
			return;
		setItemsFromText( waveGroups[groupIndex].waves, raw );
	}

	public string waveGroupAsText( int groupIndex ) {
		if( waveGroups.Count == 0 ) {
			adjustWaveCount( waveCount );
		}
		if( waveGroups.Count <= groupIndex ) 
			return string.Empty;
		return itemsAsText( waveGroups[groupIndex].waves );
	}
	
	public void setWaveTagsFromText( string raw, int groupIndex ) {
		if( waveGroups.Count == 0 ) {
			adjustWaveCount( waveCount );
		}
		if( waveGroups.Count <= groupIndex ) 
			return;
		setItemsFromText( waveGroups[groupIndex].tags, raw );
	}

	public string waveTagsAsText( int groupIndex ) {
		if( waveGroups.Count == 0 ) {
			adjustWaveCount( waveCount );
		}
		if( waveGroups.Count <= groupIndex ) 
			return string.Empty;
		return itemsAsText( waveGroups[groupIndex].tags );
	}

	/// <summary>
	/// Run state set by playMission and continueMission and read by playWave; lastIndexPlayed of -1
	/// means no wave has been picked yet.
	/// </summary>
	private PlaylistController myController;
	private Action missionCompletion;
	private WaveDefinition lastWavePlayed;
	private int lastIndexPlayed;
	public bool missionIsActive = false;
}

/// <summary>
/// Wraps one MissionDefinition in a ScriptableObject; content is its only field.
/// </summary>
[Serializable]
public class MissionDefinitionHolder : ScriptableObject {
    public MissionDefinition content;

    public MissionDefinitionHolder(MissionDefinition content) {
        this.content = content;
    }
}
