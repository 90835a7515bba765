/*
 * Copies each build-time flag that has a non-empty argument into EnvironmentController. The key is
 * the flag name without its first character and the value is the lowercased argument.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildTimePrefabulator : MonoBehaviour
{
    public BuildTimeConfig buildTimeConfigPrefab;

    public void bootstrap()
    {
        List<string> allFlags = buildTimeConfigPrefab.allFlags();
        for (int i = 0; i < allFlags.Count; i++)
        {
            string value = buildTimeConfigPrefab.argStringForFlag(allFlags[i])?.ToLower();
            if (value != null && value.Length > 0)
            {
                // strip '-'
                string key = allFlags[i].Substring(1); 

                // Special case to change log priority
                if (key.ToLower() == "verboselogging")
                {
                    // For example, flag "-VerboseLogging" with argument "YES" becomes key
                    // "VerboseLogging" and value "yes", and selects VERBOSE. Any other argument
                    // selects WARNING, and either way the pair is still stored below.
                    if (value.ToLower() == "yes")
                    {
                        MDebug.SetLogLevel(MDebug.LogLevel.VERBOSE);
                    }
                    else
                    {
                        MDebug.SetLogLevel(MDebug.LogLevel.WARNING);
                    }
                }

                EnvironmentController.addEnvironmentValueForKey(value, key);
                MDebug.Log("Arg: " + value + " key: " + key);
            }
        }

        MDebug.Log("bundleVersion " + EnvironmentController.stringForKey("bundleVersion"));
    }
}
