/*
 * Provides a scene-wide DebugStatusController through the static instance property, which searches
 * the scene on first use and caches the result. If none is found, it logs an error and returns
 * null, and because nothing was cached it searches again on the next access. The static console
 * and status methods can be called without an instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugStatusController : MonoBehaviour {

	private static DebugStatusController sharedInstance;
    public static DebugStatusController instance
    {
        get
        {
            if (sharedInstance == null)
            {
                sharedInstance = FindObjectOfType<DebugStatusController>();
                if (sharedInstance == null)
                {
                    MDebug.LogError("Could not locate a DebugStatusController object. You have to have exactly one DebugStatusController in the scene.");
                    return null;
                }
            }

            return sharedInstance;
        }
    }

    public int maxLines = 20;

    public static void pushConsoleLine( string status ){
    }

    public static void pushConsoleHead( string status ){
	}

    public static void pushConsoleMisc( string status ){
    }
    
    public static void setConsoleEnemies( List<string> enemies ){
    }

    public static void setStatusForSystem(string system, string status) {
    }

    public void bootstrapDidComplete() {
    }
}
