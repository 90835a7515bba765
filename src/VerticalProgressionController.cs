/*
 * Decides whether vertical progression shows in this release by comparing the major release
 * version, parsed as a float, against a cutoff read from the environment under releaseKey.
 */
using UnityEngine;

public class VerticalProgressionController : SingletonMono<VerticalProgressionController>
{
    public const string releaseKey = "VerticalProgression";

    [Header("Debug options")]
    [Tooltip("Until VP has shipped, this should always be unchecked on committing")]
    public bool TurnVerticalProgressionOn;

    public static bool showVerticalProgressionThisRelease()
    {
        float releaseCutOff = EnvironmentController.floatForKey(releaseKey);
        
        string releaseString = ConfigurationController.majorReleaseVersion();
        // Invariant culture makes a string such as "3.1" parse the same on every device locale;
        // with a cutoff of 3.0, release "3.1" returns true and "2.9" returns false.
        float releaseFloat = float.Parse(releaseString, System.Globalization.CultureInfo.InvariantCulture);

        if (releaseFloat >= releaseCutOff)
            return true;

        return false;

    }
}
