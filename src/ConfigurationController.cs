/*
 * Splits configuration text into named scripts, each a list of lines stored under its lowercased
 * name, and hands them back through scriptWithName. The component is located in the scene once and
 * cached in a static field, which PaxMode and runEditorScript reach through instance.
 * runEditorScript reloads the scripts before it registers shared commands and runs one, so the
 * command sees the current text. Static helpers derive short version strings from the bundle
 * version and delete cached files beside the documents directory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ellavex;
using System.IO;

public class ConfigurationController : ShootyGoogleDocConfig {
    
    [SerializeField]
    private bool paxMode;
    public string appleIAPSku = "2015001";
    private Dictionary<string, List<string>>  configurationScripts = new Dictionary<string, List<string>>();
    
    public static bool PaxMode
    {
        get
        {
            // Either the environment key or the serialized inspector flag is enough to turn the
            // mode on.
            return EnvironmentController.boolForKey("ispaxdemo") || ConfigurationController.instance.paxMode;
        }
    }

    public override string configurationName {
        get { return "configuration"; }
    }

    protected override bool shouldLoadFromCloud() {
        return false;
    }

    protected override string bundleVersion() {
        return EnvironmentController.stringForKey("bundleVersion");
    }

    protected override string currentPlatform() {
        // A trailing slash is appended, so a value "X" becomes "X/".
        return EnvironmentController.stringForKey("targetPlatform") + '/';
    }

    private static ConfigurationController sharedInstance = null;
    public static ConfigurationController instance {
        get {
            if (sharedInstance == null) {
                // The first access searches the scene and later ones reuse the cached result; if
                // nothing is found it logs and returns null, and the next access searches again.
                sharedInstance = FindObjectOfType (typeof(ConfigurationController)) as ConfigurationController;
                
                if (sharedInstance == null) {
                    MDebug.LogError ("Could not locate a ConfigurationController object. You have to have exactly one ConfigurationController in the scene.");
                    return (null);
                }
            }
            return sharedInstance;
        }
    }
    
    public void runEditorScript(string scriptName) {
        this.loadConfiguration();
        SharedCommands.registerSharedCommands();
        CommandDispatch.run(scriptName);
    }

    protected override void loadConfiguration() {
        string       configFile = this.configFile();
        string[]     lines = configFile.Split("\n"[0]);
        
        this.configurationScripts.Clear();
        List <string> currScript = new List<string>();
        string  currName = string.Empty;
        
        for (int i = 0;i < lines.Length; i++) {
            // Lines shorter than two characters, "//" comment lines and tab-indented lines are all
            // skipped.
            if (lines[i].Length < 2) continue;
            if (lines[i][0] == '/' && lines[i][1] == '/') continue;
            if (lines[i][0] == '\t') continue;
            if (lines[i].StartsWith("::")) {
                MDebug.LogGreen("load: " + currName);
                // A script is stored only if it has a name and at least one line, so lines before
                // the first "::" header are dropped, and a repeated name replaces the earlier
                // script.
                if (currName.Length > 0 && currScript.Count > 0) {
                    this.configurationScripts[currName.ToLower()] = currScript;
                }
                currScript = new List<string>();
                currName = this.scriptNameFromLine(lines[i]);
            } else {
                currScript.Add(lines[i]);
            }
        }
        // The last script has no header after it, so it is flushed here once the loop ends.
        MDebug.LogGreen("load: " + currName);
        if (currName.Length > 0 && currScript.Count > 0) {
            this.configurationScripts[currName.ToLower()] = currScript;
        }
    }
    
    public string scriptNameFromLine(string line) {
        string[] scriptSplit = line.Split("\t"[0]);
        // Only the text before the first tab counts, so ":: Intro\tnotes" yields "Intro".
        string scriptName = scriptSplit[0].Replace(":: ", string.Empty).Replace("::", string.Empty);
        return scriptName;
    }
    public List<string> scriptWithName(string scriptName) {
        List<string>   retVal = new List<string>();
        // Unknown names get a fresh empty list; a known name returns the stored list itself, so
        // edits by the caller change the loaded script.
        if (!this.configurationScripts.ContainsKey(scriptName.ToLower())) return retVal;
        return this.configurationScripts[scriptName.ToLower()];
    }
    
    public static void sandblastCachedConfig() {
        // Only top-level files in the parent of the documents directory are deleted; names
        // starting with "." and subdirectories are left alone.
        string desktopFiles = Path.GetDirectoryName(SystemHelper.documentsDirectory());
        Debug.Log("Directory: " + desktopFiles);
        string[] cachedFiles = Directory.GetFiles(desktopFiles);
        foreach (string file in cachedFiles) {
            if (Path.GetFileName(file).StartsWith(".")) continue;
            Debug.Log("Deleting: " + file);
            File.Delete(file);
        }
    }

    public static string majorVersion() {
        string bundleVersion = EnvironmentController.stringForKey("bundleversion");
        if (bundleVersion == null) {
            return "0.000";
        }
        string[] items = bundleVersion.Split("."[0]);
        if (items.Length < 2) {
            return "0.000";
        }
        // "1.23.4" gives "1.23"; a missing value or one with no dot gives "0.000".
        return items[0] + "." + items[1];
    }
    public static string majorReleaseVersion() {
        string bundleVersion = EnvironmentController.stringForKey("bundleversion");
        if (bundleVersion == null) {
            return "0.000";
        }
        string[] items = bundleVersion.Split('.');
        if (items.Length < 2 || items[1].Length == 0) {
            return "0.000";
        }
        // Only the first character of the second part is kept, so "1.23.4" gives "1.2".
        return items[0] + "." + items[1][0]; 
    }
}
