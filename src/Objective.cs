/*
 * A ScriptableObject asset that sets what a level scores, its goal and spawn timing, failure and
 * continue options, plus tags and a chance exposed through ITagged. Its localization keys are
 * built from the asset name with digits stripped unless fixedNumberInName is set, and the
 * looked-up text has "<1>" replaced by goalScore.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Scriptable Objects/Objective", fileName = "New Objective", order = 1)]
public class Objective : ScriptableObject, IHasLocalizedNameDesc, ITagged {
    /// <summary>
    /// Unity stores enum fields by integer value, so changing these numbers would change what saved
    /// assets mean; the value 5 has no name.
    /// </summary>
    public enum ScoringType {
        Points,
        Coins,
        Kills,
        Collectables,
        Bounces,
        EscortSeconds = 6,
        DefeatWave = 7
    }

    //NOTIFICATIONS
    public const string ESCORT_SCORE_NOTIFICATION = "EscortScoreDidIncrement";
    public const string OBJECTIVE_COMPLETE_NOTIFICATION = "ObjectiveWasCompleted";
    public const string OBJECTIVE_STARTED_NOTIFICATION = "ObjectiveWasStarted";
    public const string OBJECTIVE_FAILED_NOTIFICATION = "ObjectiveWasFailed";

    public ScoringType scoringType;
    public int goalScore;
    public GameObject scoreObject;
    public string icon;
    public bool failOnMiss;
    public bool allowContinue;
    public bool cumulativeScore;
    public bool collectInOrder;
    public bool fixedNumberInName;
    public float minSpawnTime;
    public float maxSpawnTime;
    public List<QuestDefinitionHolder> questBlacklist;
    public List<string> tags = new List<string>();
    public float chance = 1f;
    public List<TagConstraints> modifierTagConstraints = new List<TagConstraints>();
    public List<string> Tags => tags;
    public float Chance => chance;

    /// <summary>
    /// With fixedNumberInName set, "ObjectiveMerc201" keeps its digits and yields the key
    /// objective_name_ObjectiveMerc201.
    /// </summary>
    private string number_stripped_name {
        get {
            //e.g "ObjectiveMerc201" -> "ObjectiveMerc"
            if (fixedNumberInName) {
                return this.name;
            }
            return TagUtils.StripNumbers(name);
        }
    }

    public string localizedNameKey {
        get {
            return "objective_name_" + number_stripped_name;
        }
    }

    public string localizedDescriptionKey {
        get {
            return "objective_hint_" + number_stripped_name;
        }
    }

    /// <summary>
    /// A missing key gives an empty string; with goalScore 25, "Kill &lt;1&gt; enemies" becomes
    /// "Kill 25 enemies".
    /// </summary>
    public string localizedName {
        get {
            string loc_name = LocalizationController.stringForKey(localizedNameKey);

            if (loc_name == null) {
                return string.Empty;
            }

            return loc_name.Replace("<1>", this.goalScore.ToString());
        }
    }

    public string localizedHint {
        get {
            string hint_name = LocalizationController.stringForKey(localizedDescriptionKey);

            if (hint_name == null) {
                return string.Empty;
            }

            return hint_name.Replace("<1>", this.goalScore.ToString());
        }
    }

    /// <summary>
    /// Uses the full asset name, so numbered variants of the same objective track completion
    /// separately.
    /// </summary>
    public string completedStateKey {
        get {
            return "objectivecompleted-" + this.name;
        }
    }

    string ITagged.name => this.name;
}
