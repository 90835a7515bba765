/*
 * Drives achievements: it counts gameplay events from notifications in persisted player counters,
 * unlocks achievements at thresholds and reports progress to Google Play Games, and queues unlock
 * banners for display. bootstrap registers the observers, the definition commands and the
 * persisted set of counted unique items. Achievement groups come from "defineAchievement"
 * commands, and each "defineAchievementLevel" command attaches only to a group already defined
 * with a matching id, so group commands must run first. InitializeAchievements is meant to follow
 * the definitions. Banner data passes through queuedAchievementDisplays, which
 * HandleAchievementNotification fills and ShowNextAchievement drains one entry at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class AchievementLevel
{
	/// <summary>
	/// Score a group must reach for this level.
	/// </summary>
	public int requiredScore;
	public string googlePlayAchievementID;
	public string storeID;
	public bool isOnPlatform; 
}


public struct AchievementDisplayData
{
	public AchievementGroup group;
	public int level;

	public override string ToString()
	{
		return "AchievementDisplayData: " + group.id + " lvl " + level;
	}
}
	
public class AchievementController : SingletonMono<AchievementController>
{
	public List<AchievementGroup> achievementGroups = new List<AchievementGroup>();

	public List<Sprite> allIcons;

	/// <summary>
	/// Seconds the unlock banner stays up before ShowNextAchievement hides it.
	/// </summary>
	public float popupDisplayTime = 3f;

	/// <summary>
	/// Each of these ids serves as the economy item key passed to EconomyController and as the
	/// achievement id reported to the social platform.
	/// </summary>
	string mysteryMachineID = "achievement_mysteryboxes";
	string sherlockID = "achievement_sherlock";
	string giftsID = "achievement_freegifts";
	string treasureMasterID = "achievement_treasureMaster";
	string bossMasterID = "achievement_bossMaster";
	string tycoonID = "achievement_tycoon";
	string treasureHunterID = "achievement_treasureHunter";
	string bossHunterID = "achievement_bossHunter";
	string collectorID = "achievement_collector";
	string fanaticID = "achievement_fanatic";

	#region social
	void bootstrap()
	{
		// Event observers and platform id mappings are set up only on the Google Play marketplace.
		// The command functions and the unique-item set below are set up on every marketplace.
		if (EnvironmentController.marketplace () == EnvironmentMarketplace.googlePlay) {

			NotificationServer.instance.addObserver (gameObject, "ItemWasUnlockedNotification", itemWasUnlocked);
			// The coin observer is skipped once tycoon is unlocked, so later pickups no longer
			// touch its counter.
			if (EconomyController.itemIsUnlocked (tycoonID) == false) {
				NotificationServer.instance.addObserver (gameObject, "CoinWasPickedUpNotification", coinWasPickedUp);
				
			}
			NotificationServer.instance.addObserver (gameObject, "CharacterShouldUnlockNotification", clawMachineBoxOpened);
			NotificationServer.instance.addObserver (gameObject, "BossDidDieNotification", bossDidDie);
			NotificationServer.instance.addObserver (gameObject, "SecretCharacterShouldUnlockNotification", secretCharacterDidUnlock);
			NotificationServer.instance.addObserver (gameObject, "FreeGiftWasCollectedNotification", freeGiftWasCollected);
			NotificationServer.instance.addObserver (gameObject, "QuestGiftWasCollectedNotification", mysteryMachineWasCollected);
			
			// AddIdMapping lets the string ids above be passed to the Play Games calls in place of
			// the platform's own achievement ids.
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (mysteryMachineID, "PLAY_GAMES_ACHIEVEMENT_ID_MYSTERYBOXES");
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (sherlockID, "PLAY_GAMES_ACHIEVEMENT_ID_SHERLOCK");
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (giftsID, "PLAY_GAMES_ACHIEVEMENT_ID_FREEGIFTS");
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (treasureMasterID, "PLAY_GAMES_ACHIEVEMENT_ID_TREASUREMASTER");
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (bossMasterID, "PLAY_GAMES_ACHIEVEMENT_ID_BOSSMASTER");
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (collectorID, "PLAY_GAMES_ACHIEVEMENT_ID_COLLECTOR");
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (tycoonID, "PLAY_GAMES_ACHIEVEMENT_ID_TYCOON");
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (treasureHunterID, "PLAY_GAMES_ACHIEVEMENT_ID_TREASUREHUNTER");
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (bossHunterID, "PLAY_GAMES_ACHIEVEMENT_ID_BOSSHUNTER");
			GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping (fanaticID, "PLAY_GAMES_ACHIEVEMENT_ID_FANATIC");
		}


		CommandDispatch.dispatcher.registerFunction("defineAchievement", delegate(Command command) {
			achievementGroups.Add(new AchievementGroup(command));
			
		});

		CommandDispatch.dispatcher.registerFunction("defineAchievementLevel", DefineAchievementLevel);

		uniqueItemsString = EconomyController.playerStringForKey ("countedforachievements", string.Empty);
		
		// The persisted comma-joined string is split back into the set that CountUniqueItem
		// checks, so items counted in earlier sessions stay counted.
		uniqueItemsCounted = new HashSet<string> (uniqueItemsString.Split (new char[]{ ',' }));

		NotificationServer.instance.addObserver(gameObject, "AchievementUnlockedNotification",  HandleAchievementNotification);
		NotificationServer.instance.addObserver(gameObject,
			"AchievementDisplayFinishedNotification", ShowNextAchievement);
	}

	/// <summary>
	/// Banners waiting to be shown, in arrival order, holding at most one entry per group.
	/// </summary>
	List<AchievementDisplayData> queuedAchievementDisplays = new List<AchievementDisplayData>();

	void HandleAchievementNotification(object obj)
	{
		// Notifications are dropped, not queued, while the achievements panel is open or before
		// golden tickets unlock.
		if (AchievementsPanel.isShowing)
			return;

		//don't handle these notifications until the tickets have been unlocked. 
		if (!EconomyController.goldenTicketsUnlocked || ConfigurationController.PaxMode)
			return;

		AchievementDisplayData newDisplayData = (AchievementDisplayData)obj;
		MDebug.Log("Handling achievement notification: " + newDisplayData);

		// See if we already have an achievement display that hasn't been shown yet
		for (int i = 0; i < queuedAchievementDisplays.Count; i++)
		{
			AchievementDisplayData displayData = queuedAchievementDisplays[i];

			if (displayData.group == newDisplayData.group)
			{
				if (newDisplayData.level > displayData.level)
				{
					queuedAchievementDisplays[i] = newDisplayData;
				}
				MDebug.Log("Found queued achievement");
				return;
			}
		}


		queuedAchievementDisplays.Add((AchievementDisplayData)obj);

		// The check waits a frame so that notifications arriving together are merged into the
		// queue first. Nothing starts if a banner is showing or a display is pending, because the
		// finished notification drains the rest.
		AnimationHelper.playOnNextFrame(this, () => {
			if (!AchievementDisplay.isShowing && AchievementDisplay.achievementToShow == null)
			{
				MDebug.Log("Now showing new unlocks; from call: " + newDisplayData);
				ShowNextAchievement();
			}
		});
	}
	/// <summary>
	/// Runs from the display-finished notification as well as from HandleAchievementNotification,
	/// so each banner's end pulls the next queued entry.
	/// </summary>
	void ShowNextAchievement()
	{
		if (queuedAchievementDisplays.Count == 0)
			return;

		// The entry is removed before the panel opens, so a repeat notification for the same group
		// queues a new banner instead of merging into the one on screen.
		AchievementDisplay.achievementToShow = queuedAchievementDisplays[0];
		queuedAchievementDisplays.RemoveAt(0);

		MDebug.Log("ShowNextAchievement: " + AchievementDisplay.achievementToShow);

		GameController.instance.showPanelWithName("AchievementUnlockedBanner", 0);

		AnimationHelper.playAfterDelay(this, popupDisplayTime, () => {
			GameController.instance.hidePanelWithName("AchievementUnlockedBanner");
		});
	}

	public HashSet<string> uniqueItemsCounted;
	string uniqueItemsString;
	
	/// <summary>
	/// Returns true only the first time an item id is seen after golden tickets unlock, and it
	/// persists the id at once. For example, counting "a" then "b" saves "a,b".
	/// </summary>
	public bool CountUniqueItem(string itemID)
	{
		if (!EconomyController.goldenTicketsUnlocked)
			return false;

		if (uniqueItemsCounted.Contains (itemID)) {
			return false;
		} else {
			uniqueItemsCounted.Add (itemID);
			
			if (!string.IsNullOrEmpty (uniqueItemsString)) {
				itemID = "," + itemID;
			}
			uniqueItemsString += itemID;
			
			EconomyController.setPlayerStringForKey ("countedforachievements", uniqueItemsString);
			return true;
		}
			
	}

	void DefineAchievementLevel(Command command)
	{
		
		// The level id is reduced to its group id. One trailing digit and then one trailing
		// underscore are removed, so "tycoon_3" becomes "tycoon".
		string id = command[1];

		
		if (char.IsDigit(id[id.Length - 1]))
		{
			// clear the number from the end
			id = id.Substring(0, id.Length - 1);
		}
		if (id[id.Length - 1] == '_')
		{
			// clear the last underscore
			id = id.Substring(0, id.Length - 1);
		}
		
		// Only the first group with a matching id receives the level. With no match, the command
		// has no effect.
		for (int i = 0; i < achievementGroups.Count; i++)
		{
			if (achievementGroups[i].id == id)
			{
				achievementGroups[i].DefineLevel(command);
				break;
			}
		}
	}

	#endregion
	#region public methods

	public void InitializeAchievements()
	{
		
		for (int i = 0; i < achievementGroups.Count; i++)
		{
			achievementGroups[i].Initialize();
		}
	}
	
	// utility to zero out all achievements;
	public void ResetAll()
	{
		// Groups are zeroed first. The unique-item set and its persisted string are then cleared
		// together so they stay in step before the save.
		foreach(AchievementGroup a in achievementGroups)
		{
			a.ResetToZero ();
		}
		uniqueItemsCounted.Clear();
		uniqueItemsString = string.Empty;
		EconomyController.setPlayerStringForKey ("countedforachievements", uniqueItemsString);
		EconomyController.save ();
	}

	public static void showAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// With incrementOnAndroid, steps are added to the achievement's existing count. Without it,
	/// steps/max is sent as a percentage floor, for example 12 of 30 gives 40. Nothing is sent
	/// while leaderboards are unavailable.
	/// </summary>
	public void ReportProgress (string achievementID, int steps, int max, bool incrementOnAndroid = false)
	{	
		if (!LeaderboardController.instance.leaderboardsAreAvailable())
			return;

		if (incrementOnAndroid)
		{
			GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievementID, steps, (bool success) => 
			{
			});
		}
		else
		{
			
			GooglePlayGames.PlayGamesPlatform.Instance.SetStepsAtLeast(achievementID, (int)(((float)steps / (float)max) * 100), (bool success) => 
			{
			});
		}
		

	}
	
	public void unlockAchievement (string econID, bool unlockInEconomyController = true)
	{
		if (!LeaderboardController.instance.leaderboardsAreAvailable())
			return;
		
		// The economy unlock happens before the authentication check, so the item is recorded
		// locally even when the report to the platform is skipped.
		if (unlockInEconomyController) 
		{
			EconomyController.unlockItem(econID);
		}
		
		if  (!Social.localUser.authenticated)
			return;
		
		if (Social.localUser.authenticated)
		{
			//report the relevant achievement

			Social.ReportProgress(econID, 100, (bool success) =>{
			});
			
		}

	}

	/// <summary>
	/// Counts unlocked levels, not groups. A group with three levels, two of them unlocked, adds 2.
	/// </summary>
	public int numberOfAchievementsClaimed()
	{
		int claimedCount = 0;
		for (int i = 0; i < achievementGroups.Count; i++)
		{
			for (int level = 0; level < achievementGroups[i].levels.Count; level++)
			{
				if (achievementGroups[i].LevelUnlocked(level))
				{
					claimedCount++;
				}
			}
		}
		return claimedCount;
	}

	#endregion
	#region Registered Callbacks
	/// <summary>
	/// The persisted counter grows by one per pickup. Below 1000, each pickup reports a single
	/// increment. At 1000 or more, the achievement is unlocked.
	/// </summary>
	void coinWasPickedUp(object note)
	{
		int count = EconomyController.incrementPlayerIntForKey ("TycoonAchievementUnlockCounter", 1);
		if (count >= 1000)
		{
			unlockAchievement(tycoonID);
		}
		else
		{
			ReportProgress(tycoonID, 1, 1000, true);
		}
	}
	/// <summary>
	/// Only the change since the last stored total is reported. For example, a stored 4 and a
	/// current 6 send an increment of 2 toward collector and a total of 6 toward fanatic.
	/// </summary>
	void itemWasUnlocked()
	{
		//this saves how many normal characters were unlocked last time
		int storedcount = EconomyController.playerIntForKey ("NewCharacterUnlockProgress", 0);
		
		SpecialCharacterController specialController = GameObject.FindObjectOfType<SpecialCharacterController>();
		int wonumber = specialController.totalNormalCharactersUnlocked();
		
		//if current count is the same as count in store then no count is done
		if (wonumber == storedcount) 
		{
			return;
		}

		// The new total is stored before reporting, so the next call measures its difference from
		// this point.
		EconomyController.setPlayerIntForKey ("NewCharacterUnlockProgress", wonumber);

		
		//10 normal characters unlocked
		if(EconomyController.itemIsUnlocked (collectorID) == false)
		{
			if (wonumber >= 10) 
			{
				unlockAchievement (collectorID);
			} else 
			{
				int diff = wonumber - storedcount;
				ReportProgress (collectorID, diff, 10, true);
			}
		}

		//30 normal characters unlocked
		
		if(EconomyController.itemIsUnlocked (fanaticID) == false)
		{
			if (wonumber >= 30) 
			{
				unlockAchievement (fanaticID);
			} else 
			{
				// This path sets a percentage rather than incrementing, so it is passed the total.
				ReportProgress (fanaticID, wonumber, 30, false);
			}
		}

	}
	//called every time a box opens
	void clawMachineBoxOpened()
	{
		
		// A single box counter feeds two tiers. Below 20 it adds one step toward treasure hunter,
		// at 20 it unlocks treasure hunter, and at 50 it unlocks treasure master. Treasure master
		// gets no progress reports.
		int achievementFormerBoxquantity = EconomyController.incrementPlayerIntForKey ("ClawMachineAchievementUnlockCounter", 1);
		
		if (achievementFormerBoxquantity >= 20)
		{
			if(EconomyController.itemIsUnlocked (treasureHunterID) == false)
			{
				unlockAchievement(treasureHunterID);
			}
		}
		else
		{
			ReportProgress(treasureHunterID, 1, 20, true);		
		}
		
		if (achievementFormerBoxquantity >= 50)
		{
			if(EconomyController.itemIsUnlocked (treasureMasterID) == false)
			{
				unlockAchievement(treasureMasterID);
			}			
		}
		
	}
	
	
	//called every time a boss dies
	void bossDidDie()
	{
		
		// The first counted kill meets the first threshold, so boss hunter unlocks on the first
		// boss. Boss master unlocks at 20.
		int achievementFormerBossDeathquantity = EconomyController.incrementPlayerIntForKey ("BossKillerAchievementUnlockCounter", 1);
		if (achievementFormerBossDeathquantity >= 1)
		{
			if(EconomyController.itemIsUnlocked (bossHunterID) == false)
			{
				unlockAchievement(bossHunterID);
			}
			
		}
		
		if (achievementFormerBossDeathquantity >= 20)
		{
			if(EconomyController.itemIsUnlocked (bossMasterID) == false)
			{
				unlockAchievement(bossMasterID);
			}
			
		}
		
	}
	
	void secretCharacterDidUnlock()
	{

		// Sherlock unlocks when either the event counter or the controller's count of secret
		// characters reaches 5.
		int secretCharUnlock = EconomyController.incrementPlayerIntForKey ("SecretUnlockAchievementUnlockCounter", 1);
		
		if (secretCharUnlock >= 5 && EconomyController.itemIsUnlocked (sherlockID) == false)
		{
			unlockAchievement(sherlockID);
			return;
		}

		SpecialCharacterController specialController = GameObject.FindObjectOfType<SpecialCharacterController>();
		
		int wonumber = specialController.totalSecretCharactersUnlocked();
		if (wonumber >= 5) 
		{
			if (EconomyController.itemIsUnlocked (sherlockID) == false) 
			{
				unlockAchievement (sherlockID);
			} 
		}
	}
	
	void freeGiftWasCollected()
	{
		
		// Progress is not reported. Only the unlock at seven collections reaches the platform.
		int freegiftquantity = EconomyController.incrementPlayerIntForKey ("FreeGiftAchievementUnlockCounter", 1);
		if (freegiftquantity >= 7)
		{
			if(EconomyController.itemIsUnlocked (giftsID) == false)
			{
				unlockAchievement(giftsID);
			}
			
		}
	}
	
	void mysteryMachineWasCollected()
	{
		
		// This counts quest gift collections under the mystery boxes achievement, unlocking it at
		// seven.
		int mysteryMachiney = EconomyController.incrementPlayerIntForKey ("MysteryMachineAchievementUnlockCounter", 1);
		
		if (mysteryMachiney >= 7)
		{
			if(EconomyController.itemIsUnlocked (mysteryMachineID) == false)
			{
				unlockAchievement(mysteryMachineID);
			}
			
		}
	}
	#endregion
}
