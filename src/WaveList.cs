/*
 * Describes one mission slot: how its wave is picked (fixed list, loot table or bag, chunked table
 * or bag, or tags) or a command run instead, plus end-trigger settings that setWaveExitTrigger
 * copies onto the chosen WaveDefinition. chooseWave dispatches on listType. The chunked types turn
 * a loot drop into a comma-separated tag list and pass it to tag matching, and random picks use
 * DeterministicController's stream under WAVE_SELECTION_RANDOM_KEY. Each chooser logs a marker
 * name to DailyMissionController before picking.
 */
using System.Collections.Generic;

[System.Serializable]
public class WaveList {

    public MissionWaveType listType =  new MissionWaveType();
	public List<string> waves =  new List<string>();
	public string lootTable = string.Empty;
	public List<string> tags =  new List<string>();
	public string command = string.Empty;
	public DifficultyCountType chunkedCounter = DifficultyCountType.enemyCount;
	
	public float commandWaitTime = 0f;

	public WaveEndTriggerType waveEndTriggerType = new WaveEndTriggerType();

	public float waveTime = 5f;
	public DifficultyCountType waveTimeDifficultyCountType = DifficultyCountType.missionCount;
	public float waveTimeDifficultyFactor = 0f;
	public bool shortcutWaveTimeForZeroEnemies = true;
	public int minimumUnits = 0;
	public DifficultyCountType minimumUnitsDifficultyCountType = DifficultyCountType.missionCount;
	public float minimumUnitsDifficultyFactor = 0f;
	public float minimumHealth = 0f;
	public DifficultyCountType minimumHealthDifficultyCountType = DifficultyCountType.missionCount;
	public float minimumHealthDifficultyFactor = 0f;
    public bool forceExit = false;
    public float maxWaveTime = -1f;
    
    /// <summary>
    /// Builds a tab-separated summary: type, source, end trigger, its value, then the flags F
    /// (forceExit), S (shortcut) and I (negative maxWaveTime), with "-" for an unset flag. A list
    /// group with wave w1, countDownTimer 5, no forceExit and maxWaveTime -1 gives
    /// "list\tw1\tcountDownTimer\t5.00\t-SI\t". List groups need at least one wave.
    /// </summary>
    public string dumpToString() {
		string dump = "\t";
		string data = string.Empty;

		// Command groups stop here with the trimmed command in brackets and the wait time to two
		// decimals.
		if( listType == MissionWaveType.command ) {
			data += "command" + dump;
			data += "["+command.Trim( )+"]" + dump;
			data += commandWaitTime.ToString( "F2" );
			return data;
		}

		if( listType == MissionWaveType.list ) {
			data += "list" + dump;
			data += waves[0] + dump;
		}

		if( listType == MissionWaveType.lootTable ) {
			data += "lootTable" + dump;
			data += lootTable + dump;
		}

		if( listType == MissionWaveType.tags ) {
			data += "tags" + dump;
			data += Ellavex.SystemHelper.listToString( tags ) + dump;
		}

		data += waveEndTriggerType.ToString() + dump;

		if( waveEndTriggerType == WaveEndTriggerType.lessThanHealth ) {
			data += minimumHealth.ToString( "F2" ) + dump;
		}

		if( waveEndTriggerType == WaveEndTriggerType.lessThanUnits ) {
			data += minimumUnits.ToString( ) + dump;
		}

		if( waveEndTriggerType == WaveEndTriggerType.countDownTimer ) {
			data += waveTime.ToString( "F2" ) + dump;
		}

        if (forceExit) {
            data += "F";
        }
        else {
            data += "-";
        }

        if (shortcutWaveTimeForZeroEnemies) {
            data += "S";
        }
        else {
            data += "-";
        }

        if(maxWaveTime < 0) {
            data += "I";
        } else {
            data += "-";
        }

        data += dump;

        // The timer value is only appended when it is set (zero or more).
        if (maxWaveTime >= 0) {
            data += maxWaveTime + dump;
        }
        return data;
	}

	public void reset( PlaylistController playlist ) {
	}

	/// <summary>
	/// Overwrites the shared WaveDefinition's exit settings on each call, so the values from the
	/// group that last played it are the ones in effect; the difficulty factors and count types are
	/// copied raw.
	/// </summary>
	public void setWaveExitTrigger( WaveDefinition theWave ) {
		theWave.waveEndTriggerType = waveEndTriggerType;
		theWave.waveTimeDifficultyFactor = waveTimeDifficultyFactor;
		theWave.waveTime = waveTime;
		theWave.waveTimeDifficultyCountType = waveTimeDifficultyCountType;
		theWave.shortcutWaveTimeForZeroEnemies = shortcutWaveTimeForZeroEnemies;
		theWave.minimumUnits = minimumUnits;
		theWave.minimumUnitsDifficultyFactor = minimumUnitsDifficultyFactor;
		theWave.minimumUnitsDifficultyCountType = minimumUnitsDifficultyCountType;
		theWave.minimumHealth = minimumHealth;
		theWave.minimumHealthDifficultyFactor = minimumHealthDifficultyFactor;
		theWave.minimumHealthDifficultyCountType = minimumHealthDifficultyCountType;
        theWave.forceExit = forceExit;
        theWave.maxWaveTime = maxWaveTime;
	}

    public const string WAVE_SELECTION_RANDOM_KEY = "WaveSelection";
	/// <summary>
	/// Returns null for command and any other unmatched type; playWave handles command groups
	/// before calling this and validationPass skips them.
	/// </summary>
	public WaveDefinition chooseWave(PlaylistController playlist) {
		if( listType == MissionWaveType.list ) {
			return chooseWaveFromList( playlist );
		}

		if( listType == MissionWaveType.lootTable ) {
			return chooseWaveFromLootTable( playlist );
		}

		if( listType == MissionWaveType.tags ) {
			return chooseWaveFromTags( playlist );
		}

		if( listType == MissionWaveType.chunkedLootTable ) {
			return chooseWaveFromChunkedLootTable( playlist );
		}

		if( listType == MissionWaveType.chunkedLootBag ) {
			return chooseWaveFromChunkedLootBag( playlist );
		}

		if( listType == MissionWaveType.lootBag ) {
			return chooseWaveFromLootBag( playlist );
		}
		return null;
	}

	/// <summary>
	/// Builds a label of the type and its source for validation errors and the null-wave log.
	/// Chunked types also perform a drop without a random key.
	/// </summary>
	public string description( PlaylistController playlist ) {

		System.Text.StringBuilder theString = new System.Text.StringBuilder( );

		theString.Append(" type:");
		theString.Append( listType.ToString() );
		theString.Append(" ");

		if( listType == MissionWaveType.chunkedLootTable || listType == MissionWaveType.chunkedLootBag ) {
			theString.Append( lootTable );
			string rawLootString = LootDropTableController.instance.dropChunkedLoot( lootTable, playlist.valueForCountType( chunkedCounter ), null );
			List<string> lootList =  new List<string>();
			lootList.AddRange( rawLootString.Split( ',' ) );
			theString.Append( Ellavex.SystemHelper.listToString( tags ) );
		}

		if( listType == MissionWaveType.lootTable || listType == MissionWaveType.lootBag ) {
			theString.Append( lootTable );
		}

		if( listType == MissionWaveType.tags ) {
			theString.Append( Ellavex.SystemHelper.listToString( tags ) );
		}

		if( listType == MissionWaveType.list ) {
			theString.Append( Ellavex.SystemHelper.listToString( waves ) );
		}

		if( listType == MissionWaveType.command ) {
			theString.Append( command );
		}

		return theString.ToString();
	}

	/// <summary>
	/// Picks one name from waves through the deterministic stream and resolves it through the
	/// playlist; an unknown name or an empty list gives null, which playWave skips.
	/// </summary>
	private WaveDefinition chooseWaveFromList( PlaylistController playlist ) {
		SingletonMono<DailyMissionController>.instance.LogNewWaveName("<list>");
		if( waves.Count > 0 ) {
			string result = waves[DeterministicController.instance.RandomForKey( WAVE_SELECTION_RANDOM_KEY ).Range( 0, waves.Count )];
			return playlist.waveWithName( result );
		}
		return null;
	}

	/// <summary>
	/// One draw from the named table; the result is looked up as a wave name.
	/// </summary>
	private WaveDefinition chooseWaveFromLootTable( PlaylistController playlist ) {
		SingletonMono<DailyMissionController>.instance.LogNewWaveName("<table>");
		string result = LootDropTableController.instance.dropLoot( lootTable, WAVE_SELECTION_RANDOM_KEY );
		return playlist.waveWithName( result );
	}

	private WaveDefinition chooseWaveFromLootBag( PlaylistController playlist ) {
		SingletonMono<DailyMissionController>.instance.LogNewWaveName("<bag>");
		string result = LootDropTableController.instance.dropLootFromBag( lootTable, WAVE_SELECTION_RANDOM_KEY );
		return playlist.waveWithName( result );
	}

	/// <summary>
	/// The playlist's value for chunkedCounter selects the chunk; a drop such as "desert,hard"
	/// becomes the tags a wave needs to carry, so only waves tagged with both qualify.
	/// </summary>
	private WaveDefinition chooseWaveFromChunkedLootTable( PlaylistController playlist ) {
		SingletonMono<DailyMissionController>.instance.LogNewWaveName("<chunked table>");

		string rawLootString = LootDropTableController.instance.dropChunkedLoot( lootTable, playlist.valueForCountType( chunkedCounter ), WAVE_SELECTION_RANDOM_KEY );
		List<string> lootList =  new List<string>();
		lootList.AddRange( rawLootString.Split( ',' ) );
		return chooseWaveFromTags( playlist, lootList );
	}

    private WaveDefinition chooseWaveFromChunkedLootBag(PlaylistController playlist) {
		SingletonMono<DailyMissionController>.instance.LogNewWaveName("<chunked bag>");

        string rawLootString = LootDropTableController.instance.dropChunkedLootFromBag(lootTable, playlist.valueForCountType(chunkedCounter), WAVE_SELECTION_RANDOM_KEY);
        List<string> lootList = new List<string>();
        lootList.AddRange(rawLootString.Split(','));
        return chooseWaveFromTags(playlist, lootList);
    }

	private WaveDefinition chooseWaveFromTags( PlaylistController playlist ) {
		SingletonMono<DailyMissionController>.instance.LogNewWaveName("<tags>");
		return chooseWaveFromTags( playlist, tags );
	}

	/// <summary>
	/// Gathers every playlist wave that carries all given tags and picks one through the
	/// deterministic stream; no match gives null. The tags parameter hides the field of the same
	/// name.
	/// </summary>
	private WaveDefinition chooseWaveFromTags( PlaylistController playlist, List<string> tags ) {
		SingletonMono<DailyMissionController>.instance.LogNewWaveName("<tags>");
		List<WaveDefinition> activeWaves = new List<WaveDefinition>();

		List<WaveDefinition> allWaves = playlist.allWaves();

		for( int i=0;i<allWaves.Count;i++ ) {
			if( allWaves[i].matchesTags( tags ) ) {
				activeWaves.Add( allWaves[i] );
			}
		}

		if( activeWaves.Count == 0 ) 
			return null;
		
		return activeWaves[DeterministicController.instance.RandomForKey(WAVE_SELECTION_RANDOM_KEY).Range( 0, activeWaves.Count )];
	}
}
