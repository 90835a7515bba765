/*
 * Asset for one daily-mission modifier. It holds loot-table multipliers, a powerup drop-rate
 * factor, starting difficulty counts, a quest blacklist, and tags and a chance exposed through
 * ITagged. DailyMission.Start calls ApplyLootPointsMultipliers on each of its modifiers and
 * multiplies powerupDropRateMultiple into the powerup auto dropper's rate. DailyMission.End calls
 * ResetLootPointsMultipliers and sets that rate back to 1. Localization keys come from the asset
 * name or an override, with numbers stripped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Scriptable Objects/Game Modifier", fileName="New Game Modifier", order=1)]
public class GameModifier : ScriptableObject, IHasLocalizedNameDesc, ITagged
{
	public List<GameModifier> dontIncludeWithModifiers = new List<GameModifier>();
	[Serializable]
	public class LootPointsMultiplier
	{
		public string lootTable;
		public string lootKey;
		public float multiplier;
	}
	public List<LootPointsMultiplier> lootPointsMultipliers = new List<LootPointsMultiplier>();
	/// <summary>
	/// Factors compound: two modifiers of 0.5 and 2 leave the rate unchanged.
	/// </summary>
	public float powerupDropRateMultiple = 1.0f;
	public int difficultyInitialQuestCount = 0;
	public int difficultyInitialMissionCount = 0;
	public int difficultyInitialWaveCount = 0;

	public List<QuestDefinitionHolder> questBlacklist;

	public List<string> tags = new List<string>();
	public float chance = 1.0f;

	public List<string> Tags {
		get { return tags; }
	}

	public float Chance {
		get { return chance; }
	}

	#region String localization management

	public const string BOOST_NONE = "BoostNone";
	public const string BOOST_GENEROUS = "BoostGenerous";
	public const string BOOST_STINGY = "BoostStingy";
	public const string BOOST_SIDEKICKS_ONLY = "BoostSidekicksOnly";
	public const string BOOST_BOSOM_BUDDIES = "BoostBosomBuddies";
	public const string BOOST_START_WITH_CHAINSAW = "BoostStartWithChainsaw";
	public const string BOOST_START_WITH_ANY = "BoostStartWithAny";
	public const string BOOST_START_WITH_SIDEKICK_ANY = "BoostStartWithSidekickAny";

	public const string DIFFICULTY_ACCELERATION = "DifficultyAcceleration";

	public const string GUN_NONE = "GunNone";
	public const string GUN_NONE_TO_START = "GunNoneToStart";
	public const string GUN_SUPER_SHOOTY = "GunSuperShooty";
	public const string MISSILES_DOUBLE_DAMAGE = "MissilesDoubleDamage";
	public const string MISSILES_FAST_CHARGE = "MissilesFastCharge";
	public const string SHIELD_START_WITH = "ShieldStartWith";

	public string localizedNameKey {
		get { return "mod_name_"+number_stripped_name; }
	}
	public string localizedDescriptionKey {
		get { return "mod_desc_"+number_stripped_name; }
	}

	#endregion

	public string overrideLocNameKey;

	/// <summary>
	/// Explicit interface member that exposes the Unity object name to ITagged users.
	/// </summary>
	string ITagged.name
	{
		get
		{
			return name;
		}
	}

	private string number_stripped_name
	{
		get
		{
			// A non-empty overrideLocNameKey takes precedence over the asset name when forming
			// both localization keys.
			if (!String.IsNullOrEmpty(overrideLocNameKey)) {
				return TagUtils.StripNumbers(overrideLocNameKey);
			} else {
				return TagUtils.StripNumbers(name);
			}
		}
	}

	public void ApplyLootPointsMultipliers()
	{
		foreach (var multiplier in lootPointsMultipliers)
		{
			LootDropTableController.instance.AdjustLootMultiplier(multiplier.lootTable, multiplier.lootKey, multiplier.multiplier);
		}
	}

	public void ResetLootPointsMultipliers()
	{
		foreach (var multiplier in lootPointsMultipliers)
		{
			// Only the table name is passed, not lootKey, so the reset works per table.
			LootDropTableController.instance.ResetTableMultipliers(multiplier.lootTable);
		}
	}
}
