/*
 * Works on iOS only, listening for completed free gifts and collected daily rewards. On each event
 * it either shows the notification opt-in panel or, once the player has opted in, reschedules the
 * daily reminder. Prompt state is read from player storage on the first event and written back
 * when the player answers yes or no. Answering later saves nothing, so the panel returns on the
 * next event.
 */
using UnityEngine;
using UnityEngine.iOS;
using Ellavex;

public class LocalNotificationController : MonoBehaviour {
	public string localNotificationSoundName = "ShootyAlarm.caf";
	private bool displayedPrompt;
	private bool userAgreedToNotifications;
	private bool didLoad;

	void bootstrap() {	
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			return;
		}
		
		NotificationServer.instance.addObserver(gameObject, "FreeGiftDidEnd", freeGiftDidComplete);
		NotificationServer.instance.addObserver(gameObject, "DailyRewardWasCollected", dailyRewardDidComplete);
	}	
	

	public void freeGiftDidComplete(object note) {	
		
		// Reads stored state once per instance; after that the fields are kept current by the
		// prompt handlers.
		if(!didLoad){
			loadPrefs();
		}
		
		didLoad = true;
		
		
		int giftCount = EconomyController.playerTotalFreeGifts ();
		int promptAfterGiftCount = EnvironmentController.intForKey("local notify after gift count");
		
		// Strictly greater: with a threshold of 3 the panel first appears on the fourth gift.
		if (!displayedPrompt && giftCount > promptAfterGiftCount) {
			GameController.instance.menuController.showLocalNotificationsPanel (2f);
		} else {
			if (userAgreedToNotifications) {
				registerTheNotification ();
			}
		}
	}

	
	public void dailyRewardDidComplete(object note) {
		
		if(!didLoad){
			loadPrefs();
		}
		
		didLoad = true;
		
		// Unlike gifts, a daily reward shows the prompt with no count threshold.
		if (!displayedPrompt) {
			GameController.instance.menuController.showLocalNotificationsPanel (2f);
		} else {
			if (userAgreedToNotifications) {
				registerTheNotification ();
			}
		}
	}

	public void userPromptYes() {
		displayedPrompt = true;
		userAgreedToNotifications = true;
		savePrefs ();
		hidePrompt ();
		registerTheNotification();
	}
	
	
	public void userPromptNo() {
		displayedPrompt = true;
		savePrefs ();
		hidePrompt ();
	}

	public void userPromptLater() {
		hidePrompt ();
	}

	
	void hidePrompt() {
		GameController.instance.menuController.hideLocalNotificationsPanel ();
	}


	/// <summary>
	/// Replaces the scheduled reminder with one for the next daily reward, at the next local midnight.
	/// </summary>
	void registerTheNotification() {
		NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
		// Cancelling first keeps at most one pending reminder, since each event schedules a new
		// one.
		NotificationServices.CancelAllLocalNotifications();
		LocalNotification reminder = new LocalNotification();
		reminder.fireDate = CloudTime.utcTimeOffline().ToLocalTime().Date.AddDays(1);
		reminder.alertBody = LocalizationController.stringForKey("DAILY_REWARD");
		reminder.soundName = localNotificationSoundName;
		NotificationServices.ScheduleLocalNotification(reminder);
		MDebug.Log("[LOCAL NOTIFICATIONS] daily reward reminder at " + reminder.fireDate);
	}
	
	
	void loadPrefs() {
		displayedPrompt = EconomyController.playerStringForKey("MIGHTY_LOCAL_NOTIFICATIONS_DISPLAYED", null).parseBool();
		userAgreedToNotifications= EconomyController.playerStringForKey("MIGHTY_LOCAL_NOTIFICATIONS_AGREED", null).parseBool();
	}
	
	
	
	
	void savePrefs() {
		// Bools are stored as their ToString text, "True" or "False".
		EconomyController.setPlayerStringForKey ("MIGHTY_LOCAL_NOTIFICATIONS_DISPLAYED", displayedPrompt.ToString());
		EconomyController.setPlayerStringForKey ("MIGHTY_LOCAL_NOTIFICATIONS_AGREED", userAgreedToNotifications.ToString());		
		EconomyController.save ();
	}	
	
}
