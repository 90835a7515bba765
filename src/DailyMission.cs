using UnityEngine;
using System;
using System.Collections.Generic;
using Ellavex;

[Serializable]
public class DailyMission
{
	public const string DAILY_MISSION_COMPLETE_NOTIFICATION = "DailyMissionWasCompleted";

	public DateTime date;

	public List<GameModifier> modifiers = new List<GameModifier>();

	public string quest;

	public Objective objective;

	public GameModifierPack modifierPack;

	public string pilot;

	public string terrain;

	public DailyMission()
	{
	}

	/// <summary>
	/// Columns are read by index: 1 date, 2 pilot, 3 terrain, 4 quest, 5 objective, 6 optional
	/// modifiers. A bad date or objective returns early and leaves pilot, terrain and quest null.
	/// </summary>
	public DailyMission(Command command, DailyMissionController controller)
	{
		// TSV format: DATE, CHARACTER,  TERRAIN,  QUEST,  OBJECTIVE,  MODIFIERPACK, [MODIFIERS]

		if (!DateTime.TryParse(command[1], out date)) {
			MDebug.LogError("Could not parse daily mission date: "+command[1]);
			return;
		}

		// Matching is case-insensitive and does not stop at the first hit, so the last matching
		// objective wins.
		for (int i = 0; i < controller.allObjectives.Count; i++) {
			if (controller.allObjectives[i].name.ToLower() == command[5].ToLower()) {
				objective = controller.allObjectives[i];
			}
		}
		if (objective == null) {
			MDebug.LogError("Could not parse daily mission objective: "+command[5]);
			return;
		}

		// if there are modifiers or modifier packs specified
		if (command.argCount > 6) {
			// Modifier names may be split by commas, spaces or both, and empty entries are
			// dropped.
			string[] split = command[6].Split(new char[]{',',' '}, StringSplitOptions.RemoveEmptyEntries);

			// first we check for modifier packs
			if (split.Length == 1) {
				for (int i = 0; i < controller.allModifierPacks.Count; i++) {
					if (controller.allModifierPacks[i].name.ToLower() == split[0].ToLower()) {
						// we found the modifier pack
						modifierPack = controller.allModifierPacks[i];

						// add all pack modifiers to our modifier list
						for (int j = 0; j < modifierPack.modifiers.Count; j++) {
							modifiers.Add(modifierPack.modifiers[j]);
						}
					}
				}
			}

			// let's see which modifiers there are
			for (int j = 0; j < split.Length; j++) {
				for (int i = 0; i < controller.allModifiers.Count; i++) {
					if (controller.allModifiers[i].name.ToLower() == split[j].ToLower()) {
						modifiers.Add(controller.allModifiers[i]);
					}
				}
			}
		}


		pilot = command[2];
		terrain = command[3];
		quest = command[4];
	}


	/// <summary>
	/// Writes the same tab-separated layout the constructor reads. The last column lists every
	/// modifier, including those that came from a pack, so the pack name itself is not kept. Throws
	/// if objective is null.
	/// </summary>
	public string tsvString
	{
		get
		{
			string[] modifierNames = new string[modifiers.Count];
			for (int i = 0; i < modifiers.Count; i++) {
				modifierNames[i] = modifiers[i].name;
			}

			System.Text.StringBuilder s = new System.Text.StringBuilder();
			s.Append(date.ToString("yyyy-MM-dd"));
			s.Append("\t"+pilot);
			s.Append("\t"+terrain);
			s.Append("\t"+quest);
			s.Append("\t"+objective.name);
			s.Append("\t"+String.Join(", ", modifierNames));

			return s.ToString();
		}
	}


	public void Preview()
	{
		TerrainMachine.instance.replaceTerrainFromTable(terrain);

		CharacterSelectionController selectionController = GameObject.FindObjectOfType<CharacterSelectionController>();

		GameController.instance.currentCharacterKey = pilot;
		SpecialCharacterController.instance.characterDidChange(pilot);
		selectionController.setHeadWithKey(pilot);
	}


	public void Start()
	{
		// Assumes the objective was parsed; a mission whose objective failed to parse throws here.
		MDebug.Log("[DAILY MISSION] Start: "+date.ToShortDateString()+" - "+objective.name);
		MDebug.Log("[DAILY MISSION] Am I in game mode? "+GameController.instance.isInGameMode());
		DailyMission existing = SingletonMono<DailyMissionController>.instance.currentDailyMission;
		// Ending a different mission first undoes its loot multipliers and drop rate before this
		// mission changes them.
		if (existing != null && existing != this) {
			MDebug.Log("[DAILY MISSION] Ending existing");
			SingletonMono<DailyMissionController>.instance.EndCurrentDailyMission();
		}
		// This must be set before seeding, because the per-mission PRNG setup returns early when
		// there is no current mission.
		SingletonMono<DailyMissionController>.instance.currentDailyMission = this;

		// "reset" the 'last picks' for the tables - seeds the PRNG to guarantee consistent results on repeatable trials
		LootDropTableController.instance.ResetAllLastPicks();

		// This will seed the PRNG for the date of this daily mission
		SingletonMono<DailyMissionController>.instance.InitialisePRNGsForDate(date);



		if (GameController.instance.isInGameMode()) {
			// Daily missions disables upgrades entirely
			SingletonMono<UpgradeController>.instance.resetUpgrade();

			// we want to show a few panels when the Daily Mission starts 
			GameController.instance.showPanelWithName("BouncingBallController", 2f);
			GameController.instance.showPanelWithName("BallModeScorePanel", 2f);
			GameController.instance.showPanelWithName("BallModeHighScorePanel", 2f);

			NotificationServer.instance.postNotification("ShowStatusBannerNotification", objective.localizedName);
			AnimationHelper.playAfterDelay(SingletonMono<DailyMissionController>.instance, 2.5f, () =>
			{
					// Waits until after the 2.5 second delay. An empty or null hint shows no
					// second banner.
					if (objective.localizedHint == String.Empty || objective.localizedHint == null) {
						return;
					}
					NotificationServer.instance.postNotification("ShowStatusBannerNotification", objective.localizedHint);
			});
		}

		// Setup modifiers
		// Modifiers are scriptable objects
		var powerupAutoDropper = PlaylistController.instance.GetComponent<PowerupAutoDropper>();
		// Drop rate multiples stack: two modifiers at 2 and 0.5 leave the rate unchanged. End puts
		// it back to 1.
		foreach (GameModifier modifier in modifiers) {
			// adjust loot multipliers
			modifier.ApplyLootPointsMultipliers();

			powerupAutoDropper.rateMultiplier *= modifier.powerupDropRateMultiple;
		}

		SingletonMono<ObjectiveController>.instance.StartNewObjective(objective);

		// start the special quest
		PlaylistController.instance.startNewQuestByName(quest);

		// if we're picking a mission from the start, telling PlaylistController
		// to delay starting the game's quest playlist. It'll be enacted here.
		if (GameController.delayStartingPlaylist) {
			GameController.delayStartingPlaylist = false;



			var playlist = GameObject.FindObjectOfType<PlaylistController>();
			playlist.startMainPlaylist(null);
			NotificationServer.instance.postNotification("PlaylistShouldRestartNotification");
		}
	}

	public void Complete()
	{
		// The stored completed flag guards against paying tickets twice for the same date.
		if (isCompleted) {
			return;
		}
			
		NotificationServer.instance.postNotification("DailyMissionsProgressControllerGrabInfo");
		// completed state...
		EconomyController.setPlayerStringForKey(completedStateKey, "true");
		SingletonMono<DailyMissionController>.instance.completedDailyMissionCount++;

		// do we have to update our cleared months score?
		SingletonMono<DailyMissionController>.instance.CheckMonthsCleared();

		// yay
		NotificationServer.instance.postNotification(DAILY_MISSION_COMPLETE_NOTIFICATION);

		// give ticket rewards
		int ticketRewards = 1;
		string coinDoubler = PowerupController.instance.coinDoublerItemID+"_gold";
		if (EconomyController.itemIsUnlocked(coinDoubler)) {
			ticketRewards = ticketRewards * 2;
		}

		// extra tickets!!!!
		ticketRewards = ticketRewards + SingletonMono<DailyMissionController>.instance.ticketBonusForDifficultyLevel();
		EconomyController.incrementGoldenTickets(ticketRewards, "dailyMissionWin");
		NotificationServer.instance.postNotification("IncrementGoldenTicketAchievemnt", ticketRewards);

		SingletonMono<ObjectiveController>.instance.TicketExplosion(ticketRewards);
	}

	public void End()
	{
		// Only the current mission can end itself, so an old mission object cannot clear the state
		// of a newer one.
		if (SingletonMono<DailyMissionController>.instance.currentDailyMission != this) {
			return;
		}
		NotificationServer.instance.postNotification("DailyMissionsProgressControllerGrabInfo");
		// reset anything that we've adjusted for this mission
		foreach (GameModifier modifier in modifiers) {
			// adjust loot multipliers
			modifier.ResetLootPointsMultipliers();
		}

		var powerupAutoDropper = PlaylistController.instance.GetComponent<PowerupAutoDropper>();
		powerupAutoDropper.rateMultiplier = 1.0f;

		SingletonMono<ObjectiveController>.instance.EndObjective();



		// Randomness stops being repeatable once the mission ends.
		SingletonMono<DailyMissionController>.instance.ResetPRNGsToUnknownKeys();
		SingletonMono<DailyMissionController>.instance.lastDailyMission = SingletonMono<DailyMissionController>.instance.currentDailyMission; // so we can go back to the button
		SingletonMono<DailyMissionController>.instance.currentDailyMission = null;

	}

	private string cumulativeScoreKey
	{
		get
		{
			// Score is stored per date and objective, so a different objective on the same date
			// keeps a separate total.
			return "DailyMissionCumulativeScore"+date.Year+"-"+date.Month+"-"+date.Day+"-"+objective.name;
		}
	}
	public int cumulativeScore
	{
		get
		{
			return EconomyController.playerIntForKey(cumulativeScoreKey, 0);
		}
		set
		{
			EconomyController.setPlayerIntForKey(cumulativeScoreKey, value);
		}
	}

	public string completedStateKey
	{
		get
		{
			// Month and day have no leading zeros, so a date is 2024-3-5, not 2024-03-05.
			return "dailymissioncompleted-"+date.Year+"-"+date.Month+"-"+date.Day;
		}
	}
	public string unlockedStateKey
	{
		get
		{
			return "dailymissionunlocked-"+date.Year+"-"+date.Month+"-"+date.Day;
		}
	}

	public bool isCompleted
	{
		get
		{
			return MathfExtensions.parseBool(EconomyController.playerStringForKey(completedStateKey, null));
		}
	}
	public bool isUnlocked
	{
		get
		{
			return MathfExtensions.parseBool(EconomyController.playerStringForKey(unlockedStateKey, null));
		}
	}
		
	// ensures that the pilot and terrain are set for this daily mission.
	// DOES NOT start the daily mission (temporarily ends existing daily mission)
	public void setupMission () {

		setPilot();
		setTerrain();

		UpgradeController.suppressUpgradeStatus = true;

		// ensures that the Daily Mission gets to set the starting playlist
		GameController.delayStartingPlaylist = true;
	}

	private void setPilot() {
		// set pilot
		GameController.instance.currentCharacterKey = pilot;
		NotificationServer.instance.postNotification("CharacterHeadShouldUpdate");
		GameController.instance.player.swapper.startAnimation();

		SpecialCharacterController.instance.characterDidChange(pilot);
	}

	private void setTerrain() {

		SpecialCharacterController.instance.setTerrain(terrain);
		NotificationServer.instance.postNotification("TerrainLightsNeedUpdateNotification");
	}
}
