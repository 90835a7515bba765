/*
 * Loads localized strings into a lowercase-keyed dictionary from per-language JSON text assets,
 * then lets a tab-separated "languagePatch" script overwrite entries. The language comes from the
 * saved PlayerPrefs value, then the device language, then the first supported language;
 * setLanguage stores the choice and reloads the dictionary. Filling the current dictionary posts
 * "LanguageDidChange", which UI components observe to refresh text and fonts. Arabic text is
 * passed through ArabicFixer and switches the layout direction to right-to-left. Lookups for other
 * languages build a temporary dictionary on each call.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

using UnityEngine;
using Ellavex;


public class LocalizationController : MonoBehaviour
{
	/// <summary>
	/// Cached scene instance; instance fills it lazily with FindObjectOfType.
	/// </summary>
	private static LocalizationController			sharedInstance			= null;

	public	GoogleDocUri[]							configGoogleDocIDs;
	public	string									configID				= "config";
	public	TextAsset								englishJSON;
	public	JSONForLanguage[]						jsonFiles;
	public	List<SystemLanguage>					supportedLanguages		= new List<SystemLanguage>();
	public	string									configurationUrl;
	public	SystemLanguage							currentLanguage;
	
	/// <summary>
	/// Dictionary for currentLanguage; stringForKey and stringForLowercaseKey read from it.
	/// </summary>
	private Dictionary<string, object>	currentLanguageDictionary	= new Dictionary<string, object>();
	private Dictionary<string, Font>	fontMap						= new Dictionary<string, Font>();
	/// <summary>
	/// Keys added by loadLineIntoDictionary from patch lines; loadLanguage empties it on every
	/// load, including loads into temporary dictionaries.
	/// </summary>
	private List<string>				allKeys						= new List<string>();

	public LocalizedLanguageDirection		fontDirection	= LocalizedLanguageDirection.LeftToRight;
	public	List<FontForLanguage>			fontsForLanguages	= new List<FontForLanguage>();
	public	Font							interfaceFont;
	
	public string 						configurationName					{ get { return "localization"; } }
	public void 						loadConfiguration () 				{ this.loadSystemLanguage(); }
	
	
	
	
	#region instance manager
	public static LocalizationController instance
	{
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType<LocalizationController>();
				
				if(sharedInstance == null)
				{
					MDebug.LogError("Could not locate a LocalizationController object. You have to have exactly one LocalizationController in the scene.");
					// Returns null without caching, so the next access searches the scene again.
					return null;
				}
			}
			return sharedInstance;
		}
	}
	

	public static LocalizedLanguageDirection layoutDirection()
	{
		return instance.fontDirection;
	}
	
	public static Font currentFont()
	{
		return instance.interfaceFont;
	}

	/// <summary>
	/// Looks up the map built in loadSystemLanguage by the enum name, falling back to interfaceFont
	/// when no entry exists.
	/// </summary>
	public static Font fontForLanguage(SystemLanguage language)
	{
		if (instance.fontMap.ContainsKey(language.ToString()))
		{
			return instance.fontMap[language.ToString()];
		}
			
		return instance.interfaceFont;
	}
	
	
	public static string stringForKeyInLanguage(string key, SystemLanguage language)
	{
		LocalizationController lc = LocalizationController.instance;
		return lc.stringInLanguage(key, language);
	}
	
	
	/// <summary>
	/// Reparses and repatches the language on every call. If the language is unsupported,
	/// loadLanguage leaves the temporary dictionary empty and the result is null.
	/// </summary>
	public string stringInLanguage(string key, SystemLanguage language)
	{
		Dictionary<string, object>	tempDictionary	= new Dictionary<string, object>();
		loadLanguage(language, tempDictionary);

		checkForPatchOnLanguage(language, tempDictionary);
		
		object outObject = null;

		if(language == SystemLanguage.Arabic)
		{
			if(tempDictionary.TryGetValue(key.ToLower(), out outObject))
			{
				// Arabic values pass through ArabicFixer.Fix, which reshapes the text for display.
				return ArabicFixer.Fix(outObject as string);
			}
		}

		else if(tempDictionary.TryGetValue(key.ToLower(), out outObject))
		{
			return outObject as string;
		}
		
		return null;
	}
	
	
	
	public static string stringForKey(string key)
	{
		if(LocalizationController.instance.currentLanguage == SystemLanguage.Arabic)
		{
			// After ArabicFixer.Fix the markers are matched in the mirrored form ">br<" instead of
			// "<br>", and the gold markers are removed rather than replaced.
			string tempString = stringForLowercaseKey(key.ToLower());

			if (tempString == null)
			{
				return string.Empty;
			}
			
			string preString = ArabicFixer.Fix(tempString);

			preString = preString.Replace(">br<", System.Environment.NewLine);
			preString = preString.Replace(">goldopen<", string.Empty );
			preString = preString.Replace(">goldclose<", string.Empty );
			preString = preString.Replace(">١<", "<1>");
			
			return preString;
		}
		
		else
		{
			string tempString = stringForLowercaseKey(key.ToLower());

			if (tempString == null)
			{
				return string.Empty;
			}
			
			tempString = tempString.Replace("<br>", System.Environment.NewLine);
			
			return tempString;
		}
	}



	/// <summary>
	/// Expects an already lowercased key. A miss falls back to the English text unless
	/// developmentBuild is set; there it returns null, which stringForKey turns into an empty
	/// string.
	/// </summary>
	public static string stringForLowercaseKey(string lowerKey)
	{
		LocalizationController lc = LocalizationController.instance;
		object outObject = null;
		
		if(lc.currentLanguageDictionary.TryGetValue(lowerKey, out outObject))
		{
			return outObject as string;
		}

		if(!EnvironmentController.boolForKey("developmentBuild"))
		{
			string tempString = stringForKeyInLanguage(lowerKey, SystemLanguage.English);
			return tempString;
		}
		
		return null;
	}
	
	
	#endregion	
	
	
	private bool languageIsSupported(SystemLanguage language)
	{
		if(supportedLanguages.Contains(language))
		{
			return true;
		}
		return false;
	}
	
	
	
	
	/// <summary>
	/// Fills fontMap first, then picks the language. Each successful branch calls setLanguage
	/// before starting the glyph precache, because setLanguage stops all coroutines.
	/// </summary>
	private void loadSystemLanguage()
	{
		for (int i = 0; i < fontsForLanguages.Count; i++)
		{
			MDebug.Log("font map: " + fontsForLanguages[i].language.ToString());
			fontMap[fontsForLanguages[i].language.ToString()] = fontsForLanguages[i].font;
		}

		string languageString = PlayerPrefs.GetString("MIGHTY_PLAYER_LANGUAGE");
		
		MDebug.LogYellow ("[LOCALIZATION] try load previousLanguage (" + languageString + ")");

		if (languageString.Length > 0)
		{
			// The saved value is written by setLanguage from language.ToString(), so it parses
			// back with Enum.Parse; a name that is not a SystemLanguage would throw there.
			if (languageIsSupported(systemLanguageFromString(languageString)))
			{
				this.setLanguage(systemLanguageFromString(languageString));
				StartCoroutine(precacheFontGlyphs());
				return;
			}
			else
			{
				MDebug.LogError("[LOCALIZATION] Previous language no longer supported");
			}
		}

		SystemLanguage nativeLanguage = Application.systemLanguage;

		// The device can report plain Chinese, which is mapped to ChineseSimplified before the
		// supported-list check.
		if (nativeLanguage == SystemLanguage.Chinese)
		{
			nativeLanguage = SystemLanguage.ChineseSimplified;
		}

		MDebug.LogYellow ("[LOCALIZATION] try load language again " + nativeLanguage);

		if (languageIsSupported(nativeLanguage))
		{
			setLanguage(nativeLanguage);
			StartCoroutine(precacheFontGlyphs());
			return;
		}

		// Needs supportedLanguages to hold at least one entry; an empty list throws here.
		setLanguage(supportedLanguages[0]); // defaulted to first language in supported languages
		StartCoroutine(precacheFontGlyphs());
		return;
	}
	
	
	/// <summary>
	/// The patch is applied after setLanguage because loadLanguage replaces the whole dictionary
	/// and would drop earlier patch entries.
	/// </summary>
	public void userRequestLanguageChange(SystemLanguage language)
	{
		this.setLanguage(language);
		this.checkForPatch();
	}
	
	
	public void setLanguage(SystemLanguage language)
	{
		MDebug.LogPink("SET LANGUAGE: " + language);
		
		// Stops a running precacheFontGlyphs coroutine, which would otherwise keep walking keys
		// from the previous language.
		StopAllCoroutines();

		currentLanguage = language;

		string languageString = language.ToString();
		
		PlayerPrefs.SetString("MIGHTY_PLAYER_LANGUAGE", languageString);

    loadLanguage(language, currentLanguageDictionary);
		
		// Reset on every call so that switching away from Arabic returns to left-to-right.
		fontDirection = LocalizedLanguageDirection.LeftToRight;

		if(language == SystemLanguage.Arabic)
		{
			fontDirection = LocalizedLanguageDirection.RightToLeft;
		}
	}

	/// <summary>
	/// English always comes from englishJSON; other languages use the first jsonFiles entry whose
	/// language matches, and otherwise fall back to English.
	/// </summary>
	private string rawJSONForLanguage(SystemLanguage language)
	{
		if (language == SystemLanguage.English)
		{
			return englishJSON.text;
		}
		for (int i = 0; i < jsonFiles.Length; ++i)
		{
			if (jsonFiles[i].language == language)
			{
				return jsonFiles[i].jsonFile.text;
			}
		}
		MDebug.LogYellow("CANNOT FIND A FILE FOR LANGUAGE: " + language);
		MDebug.LogYellow("FALLING BACK TO ENGLISH");
		return englishJSON.text;
	}

	/// <summary>
	/// Unsupported languages leave the dictionary untouched. Otherwise the dictionary is cleared
	/// and refilled with every key lowercased, so lookups must lowercase too.
	/// </summary>
	private void loadLanguage(SystemLanguage language, Dictionary<string, object> dictionary)
	{
		if(!languageIsSupported(language))
		{
			MDebug.LogError("Language not supported!");
			return;
		}

		dictionary.Clear();
		allKeys.Clear();

		string rawJSON = rawJSONForLanguage(language);

		Dictionary<string, System.Object>	rawDict		= GenericsJSONParser.JsonDecode(rawJSON) as Dictionary<string, System.Object>; 
    List<string>											keyList		= new List<string>(rawDict.Keys);
	
		for (int i = 0; i < keyList.Count; ++i)
		{
			dictionary[keyList[i].ToLower()] = rawDict[keyList[i]];
		}
		
		// The notification is tied to the target dictionary, so temporary lookups from
		// stringInLanguage do not refresh the UI.
		if (dictionary == currentLanguageDictionary)
		{
			NotificationServer.instance.postNotification("LanguageDidChange");
		}
	}
	
	public void checkForPatchOnLanguage(SystemLanguage language, Dictionary<string, object> dictionary)
	{
		List<string> patch = ConfigurationController.instance.scriptWithName("languagePatch");
		
		// A count above 1 means a header row plus at least one entry row.
		if (patch.Count > 1)
		{
			patchLanguage(patch, language, dictionary);
		}
	}
	
	public void checkForPatch()
	{
		List<string> patch = ConfigurationController.instance.scriptWithName("languagePatch");
		
		if (patch.Count > 1)
		{
			patchLanguage(patch, currentLanguage, currentLanguageDictionary);
		}
	}
	
	/// <summary>
	/// Row 0 is a tab-separated header naming a column per language, matched case-insensitively,
	/// with an "english" column as fallback. Example: header "key\tEnglish\tFrench" gives French
	/// index 2, and "play\tPlay\tJouer" stores "Jouer" under "play". The header row is loaded as
	/// well, because the loop starts at 0.
	/// </summary>
	public void patchLanguage(List<string> lines, SystemLanguage language, Dictionary<string, object> dictionary)
	{
		if(!languageIsSupported(language))
		{
			MDebug.LogError("Language not supported!");
			return;
		}
		
		string languageString = language.ToString();
		int languageIndex = languageIndexInLine(languageString, lines[0]);

		if (languageIndex < 0)
		{
			MDebug.LogGreen("CANNOT FIND LANGUAGE! " + languageString);
			languageIndex = languageIndexInLine("english", lines[0]);
		}

		for (int i = 0; i < lines.Count; ++i)
		{
			loadLineIntoDictionary(lines[i],languageIndex, dictionary);
		}
	}
	
	/// <summary>
	/// Requests one key's characters per frame, spreading glyph rendering over frames. Only patched
	/// keys are in allKeys, and the font is interfaceFont.
	/// </summary>
	private IEnumerator precacheFontGlyphs ()
	{
		Font theFont = currentFont();
	
		for(int i=0;i<allKeys.Count;i++)
		{
			theFont.RequestCharactersInTexture(LocalizationController.stringForLowercaseKey(allKeys[i]));
			yield return null;
		}
	}
	
	/// <summary>
	/// Empty lines are skipped. The key is column 0, lowercased, and languageIndex must point to a
	/// column that exists in this line.
	/// </summary>
	public void loadLineIntoDictionary(string line, int languageIndex, Dictionary<string, object> dictionary)
	{
		if(line == null || line.Length < 1)
		{
			return;
		}
		
		string[] lineBits = line.Split('\t');
		
		string key = lineBits[0].ToLower();
		string lang = lineBits[languageIndex];
		
		dictionary[key] = lang;
		
		allKeys.Add(key);
	}
	
	/// <summary>
	/// Returns the first matching column index, or -1 when no header cell matches the key.
	/// </summary>
	public int languageIndexInLine(string key, string line)
	{
		key = key.ToLower();
		string[] lineBits = line.Split('\t');

		for (int i = 0; i < lineBits.Length; ++i)
		{
			if (lineBits[i].ToLower() == key)
			{
				return i;
			}
		}
		
		return -1;
	}

	public static SystemLanguage systemLanguageFromString(string languageString)
	{
		SystemLanguage lang = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), languageString);

		return lang;
	}

	/// <summary>
	/// Returns "N" for Unknown and for any language not listed.
	/// </summary>
	public static string languageCodeForSystemLanguage(SystemLanguage name)
	{
		if(name == SystemLanguage.Afrikaans){return "AF";}else
		if(name == SystemLanguage.Arabic){return "AR";}else
		if(name == SystemLanguage.Basque){return "BA";}else
		if(name == SystemLanguage.Belarusian){return "BE";}else
		if(name == SystemLanguage.Bulgarian){return "BG";}else
		if(name == SystemLanguage.Catalan){return "CA";}else
		if(name == SystemLanguage.Chinese){return "ZH";}else
		if(name == SystemLanguage.ChineseSimplified){return "ZH-CN";}else
		if(name == SystemLanguage.ChineseTraditional){return "ZH-TW";}else
		if(name == SystemLanguage.Czech){return "CS";}else
		if(name == SystemLanguage.Danish){return "DA";}else
		if(name == SystemLanguage.Dutch){return "NL";}else
		if(name == SystemLanguage.English){return "EN";}else
		if(name == SystemLanguage.Estonian){return "ET";}else
		if(name == SystemLanguage.Farsi){return "FA";}else
		if(name == SystemLanguage.Finnish){return "FI";}else
		if(name == SystemLanguage.French){return "FR";}else
		if(name == SystemLanguage.German){return "DE";}else
		if(name == SystemLanguage.Greek){return "EL";}else
		if(name == SystemLanguage.Hebrew){return "HE";}else
		if(name == SystemLanguage.Hungarian){return "HU";}else
		if(name == SystemLanguage.Icelandic){return "IS";}else
		if(name == SystemLanguage.Indonesian){return "ID";}else
		if(name == SystemLanguage.Italian){return "IT";}else
		if(name == SystemLanguage.Japanese){return "JA";}else
		if(name == SystemLanguage.Korean){return "KO";}else
		if(name == SystemLanguage.Latvian){return "LA";}else
		if(name == SystemLanguage.Lithuanian){return "LT";}else
		if(name == SystemLanguage.Norwegian){return "NO";}else
		if(name == SystemLanguage.Polish){return "PL";}else
		if(name == SystemLanguage.Portuguese){return "PT-BR";}else
		if(name == SystemLanguage.Romanian){return "RO";}else
		if(name == SystemLanguage.Russian){return "RU";}else
		if(name == SystemLanguage.SerboCroatian){return "SH";}else
		if(name == SystemLanguage.Slovak){return "SK";}else
		if(name == SystemLanguage.Slovenian){return "SL";}else
		if(name == SystemLanguage.Spanish){return "ES";}else
		if(name == SystemLanguage.Swedish){return "SW";}else
		if(name == SystemLanguage.Thai){return "TH";}else
		if(name == SystemLanguage.Turkish){return "TR";}else
		if(name == SystemLanguage.Ukrainian){return "UK";}else
		if(name == SystemLanguage.Vietnamese){return "VI";}else
		if(name == SystemLanguage.Hungarian){return "HU";}else
		if(name == SystemLanguage.Unknown){return "N";}else		
		return "N";
	}


	
		
}
