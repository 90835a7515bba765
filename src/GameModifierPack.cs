/*
 * Asset that groups modifiers under one name. When a daily mission names a single pack,
 * DailyMission copies the pack's modifiers into its own list. Tags and chance are exposed through
 * ITagged.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Scriptable Objects/Modifier Pack", fileName="New Modifier Pack", order=1)]
public class GameModifierPack : ScriptableObject, IHasLocalizedNameDesc, ITagged {

	public List<GameModifier> modifiers = new List<GameModifier>();

	public List<string> tags = new List<string>();
	public float chance = 1.0f;

	/// <summary>
	/// A new array is built on each read, in the same order as the modifiers list.
	/// </summary>
	public string[] modifierIDs {
		get {
			string[] modNames = new string[modifiers.Count];
			for (int i = 0; i < modifiers.Count; i++) {
				modNames[i] = modifiers[i].name;
			}
			return modNames;
		}
	}

	public List<string> Tags {
		get { return tags; }
	}

	public float Chance {
		get { return chance; }
	}

	/// <summary>
	/// Unlike GameModifier, there is no override key; the keys always derive from the asset name.
	/// </summary>
	private string number_stripped_name
	{
		get
		{
			return TagUtils.StripNumbers(name);
		}
	}

	public string localizedNameKey {
		get { return "modpack_name_"+number_stripped_name; }
	}

	public string localizedDescriptionKey {
		get { return "modpack_desc_"+number_stripped_name; }
	}

	string ITagged.name
	{
		get
		{
			return name;
		}
	}

	public List<QuestDefinitionHolder> questBlacklist;

}
