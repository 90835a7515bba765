/*
 * Game-specific analytics. It keeps lifetime counts of games, missions played, won and failed,
 * purchases and app opens in PlayerPrefs. It logs named events with those counts and wallet
 * balances attached. The static accessor finds the scene's single instance and bootstraps it on
 * first use, loading the counts before the base bootstrap runs. Each log method returns early
 * unless ready() holds, then calls initialiseAnalyticsDict, fills the shared analyticsDictCache
 * and passes it to logEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using Ellavex;
using UnityEngine.Purchasing;

public class ShootySkiesAnalyticsController : AnalyticsController
{

	/// <summary>
	/// These are the event names passed to logEvent; the Unity provider matches the
	/// purchase-success name as a literal string.
	/// </summary>
	public class Event
	{
		public const string UNLOCK_MISSION = "EVENT_UNLOCK_MISSION";
		public const string MISSION_STARTED = "EVENT_MISSION_STARTED";
		public const string MISSION_COMPLETED = "EVENT_MISSION_COMPLETED";
		public const string GAME_STARTED = "EVENT_GAME_STARTED";
		public const string TICKET_ACQUIRED = "EVENT_TICKET_ACQUIRED";
		public const string TICKET_SPENT = "EVENT_TICKET_SPENT";
		public const string MISSION_CONTINUE_OFFERED = "EVENT_MISSION_CONTINUE_OFFERED";
		public const string MISSION_CONTINUE_ACCEPTED = "EVENT_MISSION_CONTINUE_ACCEPTED";
		public const string APP_OPEN = "EVENT_APP_OPEN";
		public const string IAP_SUCCESS = "EVENT_IN_APP_PURCHASE_SUCCESS";
		public const string IAP_FAIL = "EVENT_IN_APP_PURCHASE_FAIL";
	}

	private const string PURCHASE_COUNT_KEY = "ALYT_PC";
	private const string OPEN_COUNT_KEY = "ALYT_OC";
	private const string GAMES_PLAYED_KEY = "ALYT_GP";
	private const string MISSIONS_PLAYED_KEY = "ALYT_MP";
	private const string MISSIONS_WON_KEY = "ALYT_MW";
	private const string MISSIONS_FAILED_KEY = "ALYT_MF";

	/// <summary>
	/// Held only in memory, so it resets every time the app process starts.
	/// </summary>
	private bool sentAppOpened = false;

	/// <summary>
	/// In-memory copies of the saved counts, loaded in bootstrap and written back to PlayerPrefs
	/// each time one is incremented.
	/// </summary>
	private int gamesPlayed = 0;
	private int missionsPlayed = 0;
	private int missionsWon = 0;
	private int missionsFailed = 0;

	static private ShootySkiesAnalyticsController sharedInstance;
	static public ShootySkiesAnalyticsController instance
	{
		get
		{
			// Found once and cached. If no instance exists in the scene, an error is logged and
			// null is returned.
			if (sharedInstance == null)
			{
				// find and bootstrap
				sharedInstance = UnityEngine.Object.FindObjectOfType<ShootySkiesAnalyticsController>();
				if (sharedInstance == null)
				{
					MDebug.LogError("[ShootySkiesAnalyticsController] Could not locate an AnalyticsController object. You have to have exactly one ShootySkiesAnalyticsController in the scene.");
					return null;
				}
			}

			// Bootstrapping here means any caller that uses the accessor gets counts loaded from
			// PlayerPrefs.
			if (sharedInstance.bootstrapCompleted == false) sharedInstance.bootstrap();
			return sharedInstance;
		}
	}

	public override void bootstrap()
	{
		MDebug.Log("Bootstrapping Shooty Analytics!!");

		// Keys that are missing read as zero.
		gamesPlayed = PlayerPrefs.GetInt(GAMES_PLAYED_KEY, 0);
		missionsPlayed = PlayerPrefs.GetInt(MISSIONS_PLAYED_KEY, 0);
		missionsWon = PlayerPrefs.GetInt(MISSIONS_WON_KEY, 0);
		missionsFailed = PlayerPrefs.GetInt(MISSIONS_FAILED_KEY, 0);

		base.bootstrap();
	}

	void OnDestroy() {

	}

	public void OnApplicationPause(bool paused)
	{
	}

	public void logEventUnlockedMission(int coinCost)
	{
		// When analytics is not ready, nothing is logged.
		if (ready() == false) return;

		initialiseAnalyticsDict();
		analyticsDictCache["coinCost"] = coinCost;
		analyticsDictCache["coinBalance"] = EconomyController.playerWallet();
		analyticsDictCache["missionsPlayed"] = missionsPlayed;
		analyticsDictCache["missionsWon"] = missionsWon;
		analyticsDictCache["missionsFailed"] = missionsFailed;

		logEvent(Event.UNLOCK_MISSION, analyticsDictCache);
	}

	public void logEventTicketAcquired(int ticketsAcquired, string source)
	{
		if (ready() == false) return;

		initialiseAnalyticsDict();
		analyticsDictCache["ticketsAcquired"] = ticketsAcquired;
		analyticsDictCache["source"] = source;
		analyticsDictCache["ticketBalance"] = EconomyController.playerGoldenTickets();

		logEvent(Event.TICKET_ACQUIRED, analyticsDictCache);
	}

	public void logEventTicketSpent(int ticketCost, string itemPurchased)
	{
		if (ready() == false) return;

		initialiseAnalyticsDict();
		analyticsDictCache["ticketCost"] = ticketCost;
		analyticsDictCache["itemPurchased"] = itemPurchased;
		analyticsDictCache["ticketBalance"] = EconomyController.playerGoldenTickets();

		logEvent(Event.TICKET_SPENT, analyticsDictCache);
	}

	public void logEventGameStarted()
	{
		if (ready() == false) return;

		initialiseAnalyticsDict();
		
		// The count is incremented and saved only after the ready check, so games started while
		// analytics is not ready are not counted.
		gamesPlayed++;
		PlayerPrefs.SetInt(GAMES_PLAYED_KEY, gamesPlayed);
		
		analyticsDictCache["gamesPlayed"] = gamesPlayed;
		analyticsDictCache["missionsPlayed"] = missionsPlayed;
		analyticsDictCache["missionsWon"] = missionsWon;
		analyticsDictCache["missionsFailed"] = missionsFailed;

		logEvent(Event.GAME_STARTED, analyticsDictCache);
	}

	public void logEventMissionStarted(string missionID, string dateID)
	{
		if (ready() == false) return;

		initialiseAnalyticsDict();

		// Starts are counted here and outcomes at completion, so a mission that never completes
		// adds to played only.
		missionsPlayed++;
		PlayerPrefs.SetInt(MISSIONS_PLAYED_KEY, missionsPlayed);
		analyticsDictCache["missionID"] = missionID;
		analyticsDictCache["dateID"] = dateID;
		analyticsDictCache["gamesPlayed"] = gamesPlayed;
		analyticsDictCache["missionsPlayed"] = missionsPlayed;
		analyticsDictCache["missionsWon"] = missionsWon;
		analyticsDictCache["missionsFailed"] = missionsFailed;

		logEvent(Event.MISSION_STARTED, analyticsDictCache);
	}

	public void logEventMissionCompleted(string missionID, string dateID, bool wonMission)
	{
		if (ready() == false) return;

		initialiseAnalyticsDict();

		// Each completion increments exactly one of won or failed.
		if (wonMission)
		{
			missionsWon++;
			PlayerPrefs.SetInt(MISSIONS_WON_KEY, missionsWon);
		}
		else
		{
			missionsFailed++;
			PlayerPrefs.SetInt(MISSIONS_FAILED_KEY, missionsFailed);
		}
		
		analyticsDictCache["missionID"] = missionID;
		analyticsDictCache["dateID"] = dateID;
		analyticsDictCache["wonMission"] = wonMission;
		analyticsDictCache["gamesPlayed"] = gamesPlayed;
		analyticsDictCache["missionsPlayed"] = missionsPlayed;
		analyticsDictCache["missionsWon"] = missionsWon;
		analyticsDictCache["missionsFailed"] = missionsFailed;

		logEvent(Event.MISSION_COMPLETED, analyticsDictCache);
	}

	public void logEventMissionContinueOffered(string missionID, string dateID)
	{
		if (ready() == false) return;

		initialiseAnalyticsDict();

		analyticsDictCache["missionID"] = missionID;
		analyticsDictCache["dateID"] = dateID;
		analyticsDictCache["missionsPlayed"] = missionsPlayed;
		analyticsDictCache["missionsWon"] = missionsWon;
		analyticsDictCache["missionsFailed"] = missionsFailed;

		logEvent(Event.MISSION_CONTINUE_OFFERED, analyticsDictCache);
	}

	public void logEventMissionContinueAccepted(string missionID, string dateID, string continuedWith)
	{
		if (ready() == false) return;

		initialiseAnalyticsDict();

		analyticsDictCache["missionID"] = missionID;
		analyticsDictCache["dateID"] = dateID;
		analyticsDictCache["continuedWith"] = continuedWith;
		analyticsDictCache["missionsPlayed"] = missionsPlayed;
		analyticsDictCache["missionsWon"] = missionsWon;
		analyticsDictCache["missionsFailed"] = missionsFailed;

		logEvent(Event.MISSION_CONTINUE_ACCEPTED, analyticsDictCache);
	}

	public void logIAPFail(Product purchasedItem, string reason)
	{
		if (ready() == false) return;

		initialiseAnalyticsDict();
		
		analyticsDictCache["itemID"] = purchasedItem.definition.id;
		analyticsDictCache["reason"] = reason;
		
		if (purchasedItem != null)
		{
			analyticsDictCache["localizedPrice"] = purchasedItem.metadata.localizedPrice;
			analyticsDictCache["isoCurrencyCode"] = purchasedItem.metadata.isoCurrencyCode;
		}
		
		logEvent(Event.IAP_FAIL, analyticsDictCache);
	}

	public void logIAPSuccess(Product purchasedItem)
	{
		try
		{
			// get purchased count
			int purchaseCount = PlayerPrefs.GetInt(PURCHASE_COUNT_KEY, 1);

			// When analytics is not ready, the stored count is left unchanged and the next logged
			// purchase reuses the same number.
			if (ready() == false) return;
			
			initialiseAnalyticsDict();
			
			analyticsDictCache["itemID"] = purchasedItem.definition.id;
			analyticsDictCache["purcahseNumber"] = purchaseCount;
			
			if (purchasedItem != null)
			{
				analyticsDictCache["localizedPrice"] = purchasedItem.metadata.localizedPrice;
				analyticsDictCache["isoCurrencyCode"] = purchasedItem.metadata.isoCurrencyCode;
				analyticsDictCache["marketplace"] = EnvironmentController.stringForKey("marketplaceForLinking");
				
				// Google receipts are decoded as JSON to extract their json and signature fields;
				// if either field is missing, both are sent empty.
				if(EnvironmentController.stringForKey("marketplaceForLinking") == "google")
				{
					Dictionary<string, object> receipt = GenericsJSONParser.JsonDecode(purchasedItem.receipt) as Dictionary<string, object>;
					if(receipt.ContainsKey("json") && receipt.ContainsKey("signature"))
					{
						analyticsDictCache["receipt"] = receipt["json"];
						analyticsDictCache["signature"] = receipt["signature"];
					}
					else
					{
						analyticsDictCache["receipt"] = string.Empty;
						analyticsDictCache["signature"] = string.Empty;
					}
				}
				else
				{
					// Other marketplaces send the whole receipt string with an empty signature.
					analyticsDictCache["receipt"] = purchasedItem.receipt;
					analyticsDictCache["signature"] = string.Empty;
				}
			}
			else
			{
				analyticsDictCache["receipt"] = string.Empty;
				analyticsDictCache["signature"] = string.Empty;
			}
			
			// The count is saved only after the dictionary is filled, so an exception thrown
			// earlier leaves it unchanged.
			purchaseCount++;
			PlayerPrefs.SetInt(PURCHASE_COUNT_KEY, purchaseCount);
			
			logEvent(Event.IAP_SUCCESS, analyticsDictCache);
		}
		catch(System.Exception exception)
		{
			MDebug.LogError("[CharmingRunesAnalyticsController] Failed to log purchase event: " + exception.Message);
		}
	}

	public void logEventAppOpened()
	{
		if (ready() == false) return;

		// only sent once per session
		if (sentAppOpened) return;

		initialiseAnalyticsDict();
		
		// increment open count and save
		int openCount = PlayerPrefs.GetInt(OPEN_COUNT_KEY, 0) + 1;
		PlayerPrefs.SetInt(OPEN_COUNT_KEY, openCount);
		
		// Seconds since the CloudTime epoch, truncated to an int.
		analyticsDictCache["deviceUTC"] = (int)(System.DateTime.Now.ToUniversalTime() - CloudTime.epoc()).TotalSeconds;
		analyticsDictCache["openCount"] = openCount;
		analyticsDictCache["coinBalance"] = EconomyController.playerWallet();
		analyticsDictCache["ticketBalance"] = EconomyController.playerGoldenTickets();
		
		logEvent(Event.APP_OPEN, analyticsDictCache);
		// The flag is set only after logging, so a call made while not ready can still succeed
		// later in the same run.
		sentAppOpened = true;

	}

}
