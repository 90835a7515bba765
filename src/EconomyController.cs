/*
 * Keeps the player's economy as string key/value pairs in one static EconomyStateHolder, loaded
 * from disk on first use or in Awake, with int, float and bool readers built on that string store.
 * Wallet, tickets, high score, unlock flags, counters and popup gates all go through those static
 * helpers, while per-run values live on the scene instance. bootstrap registers the defineItemPack
 * and defineDailyReward commands and reports booted only once the cloud load calls back. Packs
 * defined by command become non-consumable products for startBiller, and a purchase holds one
 * pending id with its callbacks until ProcessPurchase or OnPurchaseFailed clears them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;
using Ellavex;

/// <summary>
/// The player's coins, tickets, scores, unlocks and counters (kept in stateHolder and saved under the data
/// path), the daily reward and the store biller.
/// </summary>
public class EconomyController : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// sharedInstance caches the scene component for instance; state is static so the static
	/// key/value helpers work even when no EconomyController is in the scene.
	/// </summary>
	static EconomyController sharedInstance;
	static EconomyStateHolder state;

	/// <summary>
	/// FindObjectOfType runs only while the cache is null, and Awake fills it directly; a scene
	/// without the component yields null, which is why callers here check instance before using it.
	/// </summary>
	public static EconomyController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType<EconomyController>();
			}
			return sharedInstance;
		}
	}

	public EconomyStateHolder stateHolder { get { return holder(); } }
	public CalendarController daysInARowCalendar;
	public int soonToBeGiftWalletAmount;
	public int _playerCurrentScore;
	public bool billerIsReady;

	/// <summary>
	/// Per-run values, zeroed by resetRoundWallet and never written to the key/value store.
	/// </summary>
	int roundWallet;
	int currentBallScore;
	int roundBossesKilled;
	bool finishedBooting;

	/// <summary>
	/// itemPacks and iapProducts are keyed by lower-cased id; defineItemPack fills both, so every
	/// pack is also registered as a non-consumable product.
	/// </summary>
	Dictionary<string, iapItemPack> itemPacks = new Dictionary<string, iapItemPack>();
	List<DailyReward> dailyRewards = new List<DailyReward>();
	Dictionary<string, ProductType> iapProducts = new Dictionary<string, ProductType>();
	IStoreController storeController;
	IExtensionProvider storeExtensions;
	/// <summary>
	/// A non-null pendingID means a purchase is in flight and makes inAppPurchase refuse new ones
	/// until clearPending runs.
	/// </summary>
	string pendingID;
	Action<string> pendingSuccess;
	Action<string> pendingFail;

	/// <summary>
	/// Loaded lazily so the static helpers can run before Awake; once loaded, the same holder is
	/// reused.
	/// </summary>
	static EconomyStateHolder holder()
	{
		if (state == null) {
			state = EconomyStateHolder.loadFromDisk();
		}
		return state;
	}

	void Awake()
	{
		sharedInstance = this;
		// Loads the state from disk again here, replacing any holder that holder() loaded before
		// Awake ran.
		state = EconomyStateHolder.loadFromDisk();
	}

	public void bootstrap()
	{
		// finishedBooting stays false until the cloud load callback below runs;
		// economyControllerHasFinishedBooting reports it.
		finishedBooting = false;
		CommandDispatch.dispatcher.registerFunction("defineItemPack", defineItemPack);
		CommandDispatch.dispatcher.registerFunction("defineDailyReward", defineDailyReward);
		NotificationServer.instance.addObserver(gameObject, "FreeGiftWasCollectedNotification", () => {
			incrementPlayerIntForKey("playerTotalFreeGifts", 1);
		});
		// The calendar and the playerwallet environment value are set inside the callback, so they
		// are made only after loadFromCloud finishes.
		PlatformSpecificCloudSave.instance.loadFromCloud(() => {
			daysInARowCalendar = new CalendarController();
			EnvironmentController.addEnvironmentValueForKey(playerWallet().ToString(), "playerwallet");
			MDebug.Log("[ECONOMY] wallet " + playerWallet() + ", high score " + playerHighScore());
			finishedBooting = true;
		});
	}

	public bool economyControllerHasFinishedBooting()
	{
		return finishedBooting;
	}

	// defineItemPack <packID> <itemID> [<itemID> ...]
	void defineItemPack(Command theCommand)
	{
		// The pack id is lower-cased while the item ids after it are stored as given:
		// "defineItemPack Starter a b" stores pack "starter" holding a and b, and registers
		// "starter" as a non-consumable.
		string packID = theCommand[1].ToLower();
		iapItemPack pack = new iapItemPack(packID);
		for (int i = 2; i < theCommand.argCount; i++) {
			pack.addItem(theCommand[i]);
		}
		itemPacks[packID] = pack;
		addIAP("non-consumable", packID);
	}

	// defineDailyReward <coins> [<mysteryID>], one line per day of the streak in order
	void defineDailyReward(Command theCommand)
	{
		DailyReward reward = new DailyReward();
		// dayIndex is the reward's position among the defineDailyReward lines, so the order the
		// commands run sets the streak order.
		reward.dayIndex = dailyRewards.Count;
		reward.coinAmount = theCommand.intForArg(1);
		// Only a present, non-empty third argument makes a mystery reward; otherwise isMystery and
		// mysteryID keep whatever the new DailyReward sets.
		if (theCommand.argCount > 2 && theCommand[2].Length > 0) {
			reward.isMystery = true;
			reward.mysteryID = theCommand[2];
		}
		dailyRewards.Add(reward);
	}

	public List<string> itemsInPack(string packID)
	{
		iapItemPack pack;
		if (packID != null && itemPacks.TryGetValue(packID.ToLower(), out pack)) {
			// Returns a copy, so callers can change the list without touching the pack; a null or
			// unknown id gives an empty list.
			return new List<string>(pack.itemsInPack);
		}
		return new List<string>();
	}

	public DailyReward rewardForDay(int day)
	{
		// With no rewards defined, a blank reward carrying the requested day is returned rather
		// than indexing an empty list.
		if (dailyRewards.Count == 0) {
			DailyReward none = new DailyReward();
			none.dayIndex = day;
			return none;
		}
		// Days beyond the last reward reuse the last one and negative days use the first: with 7
		// rewards, day 10 gives index 6 and day -1 gives index 0.
		return dailyRewards[Mathf.Clamp(day, 0, dailyRewards.Count - 1)];
	}

	#region player key/value store

	public static string playerStringForKey(string key, string def = null)
	{
		// A null from the holder falls back to def.
		string v = holder().stringForKey(key);
		return v ?? def;
	}

	public static void setPlayerStringForKey(string key, string value)
	{
		holder().setStringForKey(key, value);
	}

	public static int playerIntForKey(string key, int def = 0)
	{
		int i;
		string v = playerStringForKey(key);
		// Ints are stored as invariant-culture text; a missing value or text that doesn't parse as
		// an integer, such as "3.5", returns def.
		return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : def;
	}

	public static void setPlayerIntForKey(string key, int value)
	{
		setPlayerStringForKey(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static int incrementPlayerIntForKey(string key, int by)
	{
		// Read, add, write: a missing key counts as 0, so the first increment by 5 stores 5; no
		// bounds apply, so a negative by can take the value below zero.
		int value = playerIntForKey(key, 0) + by;
		setPlayerIntForKey(key, value);
		return value;
	}

	public static float playerFloatForKey(string key, float def)
	{
		float f;
		string v = playerStringForKey(key);
		return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : def;
	}

	public static void setPlayerFloatForKey(string key, float value)
	{
		// "R" formatting keeps the float's full precision, so playerFloatForKey reads back the
		// same value.
		setPlayerStringForKey(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	/// <summary>Writes the save to disk and to the cloud.</summary>
	public static void save()
	{
		// Local write first, then the cloud save; saveLocalEconomicState does only the local
		// write.
		holder().save();
		PlatformSpecificCloudSave.instance.saveToCloud();
	}

	public void saveLocalEconomicState()
	{
		holder().save();
	}

	#endregion

	#region unlocks

	static string unlockKey(string itemID)
	{
		// The item id is lower-cased, so "Hero" and "hero" share the key "herounlocked"; expiryKey
		// follows the same rule.
		return itemID.ToLower() + "unlocked";
	}

	static string expiryKey(string itemID)
	{
		return itemID.ToLower() + "unlockexpiry";
	}

	public static bool itemIsUnlocked(string itemID)
	{
		// The flag is stored as text ("YES" from unlockItem, "NO" from lockItem) and read through
		// MathfExtensions.parseBool; a null id counts as locked.
		return itemID != null && MathfExtensions.parseBool(playerStringForKey(unlockKey(itemID)));
	}

	/// <summary>Unlocking a pack also unlocks everything in it.</summary>
	public static void unlockItem(string itemID)
	{
		if (itemID == null) {
			return;
		}
		// The flag is written first; for a time-limited item the expiry is stored as UTC ticks of
		// offline cloud time plus the configured seconds, so 3600 gives an expiry one hour ahead.
		setPlayerStringForKey(unlockKey(itemID), "YES");
		if (itemIsTimeLimited(itemID)) {
			int seconds = EnvironmentController.intForKey("limited time item unlock duration seconds");
			setPlayerStringForKey(expiryKey(itemID), CloudTime.utcTimeOffline().AddSeconds(seconds).Ticks.ToString());
		}
		// Pack contents are found through the scene instance's itemPacks, so with no instance only
		// the id itself is flagged; contained items get the flag but no expiry.
		if (instance != null) {
			List<string> items = instance.itemsInPack(itemID);
			for (int i = 0; i < items.Count; i++) {
				setPlayerStringForKey(unlockKey(items[i]), "YES");
			}
		}
	}

	public static void lockItem(string itemID)
	{
		setPlayerStringForKey(unlockKey(itemID), "NO");
		// The expiry key is set to null along with the "NO" flag.
		setPlayerStringForKey(expiryKey(itemID), null);
	}

	public static void unlockEverything()
	{
		SpecialCharacterController special = SpecialCharacterController.instance;
		if (special != null) {
			for (int i = 0; i < special.orderedCharacters.Count; i++) {
				unlockItem(special.orderedCharacters[i].characterID);
			}
			for (int i = 0; i < special.enabledItems.Count; i++) {
				unlockItem(special.enabledItems[i]);
			}
		}
		if (instance != null) {
			foreach (string packID in instance.itemPacks.Keys) {
				unlockItem(packID);
			}
		}
		save();
	}

	/// <summary>
	/// With "limited time item unlock duration seconds" set, the enabled (slot) items are rented: an unlock
	/// stores its expiry (UTC ticks) beside the unlock flag.
	/// </summary>
	public static bool itemIsTimeLimited(string itemID)
	{
		// An item that already has a stored expiry counts as time-limited, whatever the duration
		// setting is now.
		if (playerStringForKey(expiryKey(itemID)) != null) {
			return true;
		}
		if (EnvironmentController.intForKey("limited time item unlock duration seconds") <= 0) {
			return false;
		}
		// The enabled items are matched against the id ignoring case on both sides.
		SpecialCharacterController special = FindObjectOfType<SpecialCharacterController>();
		return special != null && special.enabledItems.Exists((string id) => id.ToLower() == itemID.ToLower());
	}

	public static TimeSpan timeToLimitedLock(string itemID)
	{
		long ticks;
		// No stored expiry, or text that doesn't parse, gives zero; otherwise the result is the
		// expiry minus offline cloud time, which is negative once the expiry has passed.
		if (!long.TryParse(playerStringForKey(expiryKey(itemID)), out ticks)) {
			return TimeSpan.Zero;
		}
		return new DateTime(ticks, DateTimeKind.Utc) - CloudTime.utcTimeOffline();
	}

	public static string timeToString(TimeSpan time)
	{
		// Shows the two or three largest units: 26h 5m prints "1d 2h 5m", 90 minutes prints "1h
		// 30m", and a negative span prints "0m 0s".
		if (time.TotalDays >= 1) {
			return string.Format("{0}d {1}h {2}m", (int)time.TotalDays, time.Hours, time.Minutes);
		}
		if (time.TotalHours >= 1) {
			return string.Format("{0}h {1}m", (int)time.TotalHours, time.Minutes);
		}
		return string.Format("{0}m {1}s", Math.Max(0, (int)time.TotalMinutes), Math.Max(0, time.Seconds));
	}

	public static string timeToSimpleString(TimeSpan time)
	{
		if (time < TimeSpan.Zero) {
			time = TimeSpan.Zero;
		}
		// Hours are total hours, so 26 hours prints "26:00:00" rather than wrapping at 24; a
		// negative span is shown as "00:00:00".
		return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	#endregion

	#region wallet, tickets and score

	public int playerWalletAmount {
		get { return playerIntForKey("playerWallet", 0); }
		set { setPlayerIntForKey("playerWallet", value); }
	}

	public static int playerWallet()
	{
		return playerIntForKey("playerWallet", 0);
	}

	/// <summary>A negative amount spends coins.</summary>
	public static void incrementWallet(int amount)
	{
		// The new total is mirrored into the playerwallet environment value, while the
		// notification carries the change rather than the total.
		int wallet = incrementPlayerIntForKey("playerWallet", amount);
		EnvironmentController.addEnvironmentValueForKey(wallet.ToString(), "playerwallet");
		NotificationServer.instance.postNotification("PlayerWalletDidChange", amount);
	}

	/// <summary>Coins earned this run (they are also added to the wallet).</summary>
	public static void incrementRoundWallet(int amount)
	{
		if (instance != null) {
			instance.roundWallet += amount;
		}
	}

	/// <summary>The reset between runs: the round's coins, score, ball score and boss count.</summary>
	public static void resetRoundWallet()
	{
		if (instance == null) {
			return;
		}
		instance.roundWallet = 0;
		instance._playerCurrentScore = 0;
		instance.currentBallScore = 0;
		instance.roundBossesKilled = 0;
	}

	public static int playerGoldenTickets()
	{
		return playerIntForKey("playerGoldenTickets", 0);
	}

	/// <summary>postNow posts PlayerGoldenTicketsDidChange at once; otherwise an animation posts it later.</summary>
	public static void incrementGoldenTickets(int amount, string source, bool postNow = false)
	{
		// Analytics split on the sign: +3 logs 3 acquired, -2 logs 2 spent, and 0 is logged as
		// acquired.
		incrementPlayerIntForKey("playerGoldenTickets", amount);
		ShootySkiesAnalyticsController analytics = ShootySkiesAnalyticsController.instance;
		if (analytics != null) {
			if (amount >= 0) {
				analytics.logEventTicketAcquired(amount, source);
			} else {
				analytics.logEventTicketSpent(-amount, source);
			}
		}
		if (postNow) {
			NotificationServer.instance.postNotification("PlayerGoldenTicketsDidChange", amount);
		}
	}

	public static bool goldenTicketsUnlocked {
		get { return MathfExtensions.parseBool(playerStringForKey("goldenTicketMachineIsAvailable")); }
	}

	public static int playerScore()
	{
		return instance != null ? instance._playerCurrentScore : 0;
	}

	public static int playerHighScore()
	{
		return playerIntForKey("playerHighScore", 0);
	}

	public static void incrementCurrentScore(int amount)
	{
		if (instance == null) {
			return;
		}
		instance._playerCurrentScore += amount;
		// The high score is written as soon as the running score passes it, so it is stored even
		// if the run is cut short.
		if (instance._playerCurrentScore > playerHighScore()) {
			setPlayerIntForKey("playerHighScore", instance._playerCurrentScore);
		}
		NotificationServer.instance.postNotification("PlayerScoreDidChange", amount);
	}

	public void enemyDidDie(EnemyController enemy)
	{
		incrementCurrentScore(enemy.scoreValue);
	}

	public void incrementRoundBossesKilled()
	{
		roundBossesKilled++;
		// Counts toward both the run total and the saved lifetime total.
		incrementPlayerIntForKey("playerTotalBossesKilled", 1);
	}

	public static int maxBallScore()
	{
		return playerIntForKey("playerMaxBallScore", 0);
	}

	public static void incrementCurrentBallScore(int amount)
	{
		if (instance != null) {
			instance.currentBallScore += amount;
		}
	}

	public static void setCurrentBallScore(int score)
	{
		if (instance != null) {
			instance.currentBallScore = score;
		}
	}

	public static void syncTopBallScore()
	{
		// Only a ball score above the saved maximum replaces it.
		if (instance != null && instance.currentBallScore > maxBallScore()) {
			setPlayerIntForKey("playerMaxBallScore", instance.currentBallScore);
		}
	}

	public static bool ballModeActive()
	{
		// These mode flags are read from PlayerPrefs rather than the economy key/value store.
		return PlayerPrefs.GetInt("BallMode", 0) == 1;
	}

	public static bool proModeActive()
	{
		return PlayerPrefs.GetInt("ProMode", 0) == 1;
	}

	#endregion

	#region daily reward and popups

	static CalendarController calendar()
	{
		// Without a scene instance every call gets a fresh calendar; otherwise the instance's
		// calendar is created on demand and kept, since bootstrap creates it only after the cloud
		// load.
		if (instance == null) {
			return new CalendarController();
		}
		if (instance.daysInARowCalendar == null) {
			instance.daysInARowCalendar = new CalendarController();
		}
		return instance.daysInARowCalendar;
	}

	public static bool dailyRewardAvailable()
	{
		return !calendar().hasCollectedTodaysDailyReward();
	}

	public static int hoursToNextDailyReward()
	{
		// Rounds the time left until local midnight up: at 21:30 that is 2.5 hours, giving 3; one
		// second after midnight it gives 24.
		DateTime now = CloudTime.utcTimeOffline().ToLocalTime();
		return (int)Math.Ceiling((now.Date.AddDays(1) - now).TotalHours);
	}

	public static void dailyRewardDidActivate()
	{
		calendar().collectTodaysDailyReward();
		incrementPlayerIntForKey("playerTotalDailyRewards", 1);
		// Saves locally and to the cloud at once, so the collected day and the new count both
		// persist.
		save();
	}

	public static int playerTotalDailyRewards()
	{
		return playerIntForKey("playerTotalDailyRewards", 0);
	}

	public static int playerTotalFreeGifts()
	{
		return playerIntForKey("playerTotalFreeGifts", 0);
	}

	static bool aDaySince(string dateKey)
	{
		DateTime then;
		// With no date under the key, the first-start time is used instead; no parsable date at
		// all returns false.
		string stored = playerStringForKey(dateKey) ?? playerStringForKey("time_game_first_started");
		if (stored == null || !DateTime.TryParse(stored, out then)) {
			return false;
		}
		// Offline cloud time in local time is compared with the parsed date, which TryParse reads
		// in the current culture.
		return (CloudTime.utcTimeOffline().ToLocalTime() - then).TotalDays >= 1;
	}

	public static bool showVoteYesPopup()
	{
		// All five conditions must hold; the rated flag's key includes the major version, so a new
		// major version has its own flag.
		return !MathfExtensions.parseBool(playerStringForKey("HasShownVoteYesPopup"))
			&& !MathfExtensions.parseBool(playerStringForKey("player_has_rated" + ConfigurationController.majorVersion()))
			&& EnvironmentController.stringForKey("ratingurl") != null
			&& totalPlaySeconds() > EnvironmentController.floatForKey("uiRateUsDelayMinutes") * 60f
			&& !GameController.instance.isDemoBuild();
	}

	public static bool ifShareWithFriendsAvailable()
	{
		// The shared flag is also per major version, and the popup needs a day since its stored
		// date or the first start.
		return !MathfExtensions.parseBool(playerStringForKey("shared_with_friend" + ConfigurationController.majorVersion()))
			&& aDaySince("tell your friends popup")
			&& !GameController.instance.isDemoBuild();
	}

	public static bool latestThingPopupAvailable()
	{
		return !MathfExtensions.parseBool(playerStringForKey("player_has_seen_questy"))
			&& !MathfExtensions.parseBool(playerStringForKey("LatestThingStopShowing" + ConfigurationController.majorVersion()))
			&& EnvironmentController.stringForKey("questy_url") != null
			&& aDaySince("last latest thing popup")
			&& !GameController.instance.isDemoBuild();
	}

	public static bool playerHasPurchasedSomething()
	{
		return MathfExtensions.parseBool(playerStringForKey("playerHasPurchasedItem"));
	}

	#endregion

	#region counters

	public static void incrementAdsPerSession() { incrementPlayerIntForKey("playerSessionAdCount", 1); }
	public static void incrementRoundsPerSession() { incrementPlayerIntForKey("playerSessionRoundCount", 1); }
	public static void incrementContinuesPurchasedPerSession() { incrementPlayerIntForKey("playerContinuePurchasedCount", 1); }
	public static void incrementContinuesWithAdsPerSession() { incrementPlayerIntForKey("playerContinueWithAdCount", 1); }
	public static void incrementBoostsPurchasedPerSession() { incrementPlayerIntForKey("playerBoostPurchasedCount", 1); }
	public static void incrementBoostsWithAdsPerSession() { incrementPlayerIntForKey("playerBoostWithAdCount", 1); }
	public static void incrementMysteryBoxPurchasedPerSession() { incrementPlayerIntForKey("playerMysteryBoxPurchasedCount", 1); }
	public static void incrementBoostsActivated() { incrementPlayerIntForKey("playerBoostsActivatedCount", 1); }
	public static void incrementCharactersPurchased() { incrementPlayerIntForKey("playerCharactersPurchasedCount", 1); }
	public static void incrementTotalDeaths(int count) { incrementPlayerIntForKey("playerTotalDeaths", count); }
	public static void incrementPlayerCharacterDeaths(string characterID, int count) { incrementPlayerIntForKey("deaths" + characterID, count); }

	public static float totalPlaySeconds()
	{
		return playerFloatForKey("totalPlaySeconds", 0f);
	}

	public static void incremenTotalPlaySeconds(float seconds)
	{
		setPlayerFloatForKey("totalPlaySeconds", totalPlaySeconds() + seconds);
	}

	#endregion

	#region biller

	public void addIAP(string type, string productID)
	{
		// Any type other than "consumable" becomes non-consumable; ids are lower-cased to match
		// productForItem's lookup.
		iapProducts[productID.ToLower()] = type == "consumable" ? ProductType.Consumable : ProductType.NonConsumable;
	}

	public void startBiller(Action onDone)
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (KeyValuePair<string, ProductType> p in iapProducts) {
			builder.AddProduct(p.Key, p.Value);
		}
		// The callback is held until OnInitialized or OnInitializeFailed; billerFinishedStarting
		// runs it and drops it.
		billerDidStart = onDone;
		UnityPurchasing.Initialize(this, builder);
	}

	Action billerDidStart;

	void billerFinishedStarting()
	{
		// The field is cleared before invoking, so a repeated store callback finds nothing to run
		// and a startBiller called from inside done keeps its new callback.
		Action done = billerDidStart;
		billerDidStart = null;
		if (done != null) {
			done();
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		storeExtensions = extensions;
		billerIsReady = true;
		billerFinishedStarting();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		MDebug.Log("[ECONOMY] biller failed to start: " + error);
		// Failure still finishes startup so the caller's onDone runs; billerIsReady stays false,
		// which makes inAppPurchase and restorePurchases fail at once.
		billerFinishedStarting();
	}

	static Product productForItem(string itemID)
	{
		if (itemID == null || instance == null || instance.storeController == null) {
			return null;
		}
		// Looks the product up by lower-cased id, matching how addIAP registered it; null until
		// the store has initialized.
		return instance.storeController.products.WithID(itemID.ToLower());
	}

	public static string priceStringForItem(string itemID)
	{
		Product p = productForItem(itemID);
		return p != null ? p.metadata.localizedPriceString : string.Empty;
	}

	public static decimal priceForItem(string itemID)
	{
		Product p = productForItem(itemID);
		return p != null ? p.metadata.localizedPrice : 0m;
	}

	public static void purchaseAnalyticEvent(string itemID)
	{
		Product p = productForItem(itemID);
		if (p != null && ShootySkiesAnalyticsController.instance != null) {
			ShootySkiesAnalyticsController.instance.logIAPSuccess(p);
		}
	}

	/// <summary>Both callbacks get the id as the caller passed it.</summary>
	public void inAppPurchase(string itemID, Action<string> success, Action<string> fail)
	{
		Product p = productForItem(itemID);
		// Refuses when the store isn't ready, the product is unknown or unavailable, or another
		// purchase is still pending; fail then gets the id straight away.
		if (!billerIsReady || p == null || !p.availableToPurchase || pendingID != null) {
			MDebug.Log("[ECONOMY] cannot purchase " + itemID);
			if (fail != null) {
				fail(itemID);
			}
			return;
		}
		pendingID = itemID;
		pendingSuccess = success;
		pendingFail = fail;
		// ProcessPurchase or OnPurchaseFailed later clears the pending id and callbacks.
		storeController.InitiatePurchase(p.definition.id);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product p = e.purchasedProduct;
		// Definition ids are lower-case because addIAP registered them so, hence the lower-cased
		// pending id. A match goes to the caller's success callback, cleared from pending first so
		// it can start another purchase; a non-consumable arriving with no matching pending
		// purchase is unlocked here and marks the player as a buyer.
		if (pendingID != null && pendingID.ToLower() == p.definition.id) {
			string id = pendingID;
			Action<string> success = pendingSuccess;
			clearPending();
			if (success != null) {
				success(id);
			}
		} else if (p.definition.type == ProductType.NonConsumable) {
			// a restored purchase
			unlockItem(p.definition.id);
			setPlayerStringForKey("playerHasPurchasedItem", "YES");
		}
		// Every purchase event is saved and reported Complete, telling the store the purchase has
		// been handled.
		save();
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		MDebug.Log("[ECONOMY] purchase failed: " + reason);
		if (product != null && ShootySkiesAnalyticsController.instance != null) {
			ShootySkiesAnalyticsController.instance.logIAPFail(product, reason.ToString());
		}
		// Taken before clearPending; with no purchase pending, fail receives a null id.
		string id = pendingID;
		Action<string> fail = pendingFail;
		clearPending();
		if (fail != null) {
			fail(id);
		}
	}

	void clearPending()
	{
		pendingID = null;
		pendingSuccess = null;
		pendingFail = null;
	}

	public void restorePurchases(Action success, Action fail)
	{
		if (!billerIsReady) {
			if (fail != null) {
				fail();
			}
			return;
		}
		// Restore uses the Apple store extension, and the store's success flag picks which
		// callback runs.
		storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool ok) => {
			Action done = ok ? success : fail;
			if (done != null) {
				done();
			}
		});
	}

	#endregion
}
