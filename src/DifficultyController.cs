/*
 * Holds the difficulty table loaded from command rows and the current level, persisted as an int
 * under DifficultyLevel through EconomyController. Gameplay values come from accessors that find
 * the row for the current level and fall back to fixed defaults when none was loaded. Changing
 * difficulty may also change explosion detail in LODController, guarded by two persisted flags.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Ellavex;

public class DifficultyController : MonoBehaviour
{
    static DifficultyController sharedInstance = null;

    /// <summary>
    /// Cached after the first find; when absent, it logs an error and returns null.
    /// </summary>
    public static DifficultyController instance
    {
        get
        {
            if (sharedInstance == null)
            {
                sharedInstance = FindObjectOfType<DifficultyController>();
                if (sharedInstance == null)
                {
                    MDebug.LogError("Could not locate a DifficultyController object. You have to have exactly one DifficultyController in the scene.");
                    return null;
                }
            }
            return sharedInstance;
        }
    }

    public DifficultyLevel currentDifficulty;
    public List<DifficultySettings> difficultySettings = new List<DifficultySettings>();

    void bootstrap()
    {
        loadCurrentDifficulty();
    }
    
    /*
     * Public API
    */
    
    public void loadDifficultySettings(Command theCommand)
    {
        DifficultySettings tmp = new DifficultySettings();

        // Fields are read by position, indexes 1 to 8. The invariant culture makes "1.5" parse the
        // same on every locale, and a malformed number throws before the row is added. Unknown
        // level names become Hard.
        tmp.difficultyLevel = getDifficultyFromString(theCommand[1]);
        tmp.difficultyName = theCommand[2];
        tmp.gameplaySpeed = float.Parse(theCommand[3], CultureInfo.InvariantCulture);
        tmp.shotDelay = float.Parse(theCommand[4], CultureInfo.InvariantCulture);
        tmp.startQuest = int.Parse(theCommand[5], CultureInfo.InvariantCulture);
        tmp.experienceEarned = float.Parse(theCommand[6], CultureInfo.InvariantCulture);
        tmp.waveIncrement = float.Parse(theCommand[7], CultureInfo.InvariantCulture);
        tmp.explosionDetail = LODController.instance.getLODFromString(theCommand[8]);
        
        // Rows are appended without a duplicate check, and lookups return the first row for a
        // level.
        difficultySettings.Add(tmp);
    }
    
    public void changeDifficulty(DifficultyLevel difficulty)
    {
        currentDifficulty = difficulty;
        EconomyController.setPlayerIntForKey("DifficultyLevel", (int)currentDifficulty);
        
        adjustExplosionSettings();
    }
    
    void loadCurrentDifficulty()
    {
        // With nothing saved, the level starts as Hard.
        int currentDifficultyInt = EconomyController.playerIntForKey("DifficultyLevel", (int)DifficultyLevel.Hard);
        currentDifficulty = (DifficultyLevel)currentDifficultyInt;
    }
    
    public float gameplaySpeed()
    {
        if (currentDifficultySettings() != null)
        {
            return currentDifficultySettings().gameplaySpeed;
        }
        // This default applies when the table has no row for the current level, like the other
        // accessors' fallbacks.
        return 1.3f;
    }
    
    public float waveIncrement()
    {
        if (currentDifficultySettings() != null)
        {
            return currentDifficultySettings().waveIncrement;
        }
        return 1f;
    }
    
    public int startQuest()
    {
        if (currentDifficultySettings() != null)
        {
            return currentDifficultySettings().startQuest;
        }
        return 1;
    }
    
    public float shotDelayMultiplier()
    {
        if (currentDifficultySettings() != null)
        {
            return currentDifficultySettings().shotDelay;
        }
        return 1;
    }
    
    public LODController.DeviceQualityLevel explosionDetail()
    {
        if (currentDifficultySettings() != null)
        {
            return currentDifficultySettings().explosionDetail;
        }
        return LODController.DeviceQualityLevel.High;
    }

    public float experienceMultiplier()
    {
        if (currentDifficultySettings() != null)
        {
            return currentDifficultySettings().experienceEarned;
        }
        
        return 1;
    }
    
    // Private

    private DifficultySettings currentDifficultySettings()
    {
        // A linear scan returning the first matching row, or null when the level has no row; each
        // accessor calls this twice.
        for (int i = 0; i < difficultySettings.Count; i++)
        {
            if (difficultySettings[i].difficultyLevel == currentDifficulty)
            {
                return difficultySettings[i];
            }
        }
        return null;
    }
    
    public DifficultySettings getDifficultySettings(string setting)
    {		
        for (int i = 0; i < difficultySettings.Count; i++)
        {
            // The name is converted on each pass, and an unrecognised name maps to Hard, so the
            // method returns Hard's row rather than null.
            if (difficultySettings[i].difficultyLevel == getDifficultyFromString(setting.ToLower()))
            {
                return difficultySettings[i];
            }
        }
        return null;
    }

    public DifficultyLevel getDifficultyFromString(string key)
    {
        // Case-insensitive match on four names; anything else, including an empty string, returns
        // Hard.
        if (key.ToLower() == "easy")
        {
            return DifficultyLevel.Easy;
        }
        else if (key.ToLower() == "medium")
        {
            return DifficultyLevel.Medium;
        }
        else if (key.ToLower() == "hard")
        {
            return DifficultyLevel.Hard;
        }
        else if (key.ToLower() == "extreme")
        {
            return DifficultyLevel.Extreme;
        }
        
        return DifficultyLevel.Hard; // Hard by default
    }
    
    public DifficultyLevel getLowerDifficulty()
    {
        if (currentDifficulty == DifficultyLevel.Medium)
        {
            return DifficultyLevel.Easy;
        }
        else if (currentDifficulty == DifficultyLevel.Hard)
        {
            return DifficultyLevel.Medium;
        }
        else if (currentDifficulty == DifficultyLevel.Extreme)
        {
            return DifficultyLevel.Hard;
        }
        
        // Reached only from Easy, which logs an error and stays at Easy.
        MDebug.LogError("[DifficultyController] Tried to get a lower difficulty that doesn't exist");
        return DifficultyLevel.Easy;
    }
    
    public DifficultyLevel getHigherDifficulty()
    {
        if (currentDifficulty == DifficultyLevel.Easy)
        {
            return DifficultyLevel.Medium;
        }
        else if (currentDifficulty == DifficultyLevel.Medium)
        {
            return DifficultyLevel.Hard;
        }
        else if (currentDifficulty == DifficultyLevel.Hard)
        {
            return DifficultyLevel.Extreme;
        }
        
        // Reached only from Extreme, which logs an error and returns Medium.
        MDebug.LogError("[DifficultyController] Tried to get a higher difficulty that doesn't exist");
        return DifficultyLevel.Medium;
    }

    void adjustExplosionSettings()
    {
        var currentQuality = LODController.instance.ExplosionQuality;

        // With explosions switched off, difficulty changes never turn them back on.
        if (currentQuality == LODController.DeviceQualityLevel.Off)
        {
            return;
        }

        string hasChangedString = EconomyController.playerStringForKey("HasChangedExplosionDifficultyByPlayer", null);
        bool hasChangedPref = Ellavex.MathfExtensions.parseBool(hasChangedString);
        // Once the HasChangedExplosionDifficultyByPlayer flag parses as true, difficulty changes
        // leave explosion quality as it is.
        if (hasChangedPref == true)
        {
            return;
        }

        string hasDifficultyChangedString = EconomyController.playerStringForKey("HasChangedExplosionDetailByDifficulty", null);
        bool hasChangedByDifficulty = Ellavex.MathfExtensions.parseBool(hasDifficultyChangedString);
        // After one difficulty-driven change has been recorded, every later change applies the new
        // level's detail.
        if (hasChangedByDifficulty == true)
        {
            LODController.instance.ExplosionQuality = explosionDetail();
        }
        else // Override with the user's choice at loading screen
        {
            // On the first difficulty-driven pass, Low and Medium are kept. Only High is replaced
            // by the level's detail, which also sets the flag so later changes take the branch
            // above.
            if (currentQuality == LODController.DeviceQualityLevel.Low || currentQuality == LODController.DeviceQualityLevel.Medium)
            {
                return;
            }
            else if (currentQuality == LODController.DeviceQualityLevel.High)
            {
                LODController.instance.ExplosionQuality = explosionDetail();
                EconomyController.setPlayerStringForKey("HasChangedExplosionDetailByDifficulty", "YES");
            }
        }
    }
}
