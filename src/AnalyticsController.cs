/*
 * Sends analytics through a list of providers and gives each player an A/B group that is saved
 * between sessions. bootstrap reads the sendAnalytics flag, registers a Unity provider, boots each
 * provider and then sets bootstrapCompleted. logEvent and setUserID pass calls on only once
 * ready() holds. getGroupID loads and caches the group, and initialiseAnalyticsDict stores it in
 * analyticsDictCache together with a bucketed boot count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[Serializable]
public class AnalyticsController : MonoBehaviour
{
		public enum Group
		{
				UNDEFINED,
				A=10,
				B=20,
				C=30,
				D=40,
				E=50,
				F=60
		};

		public Group forceEditorGroup;
		public bool bootstrapCompleted;		

		const string AB_GROUP_SAVE_STRING = "aabg";

		public bool sendAnalytics=false;

		/// <summary>
		/// Zero is UNDEFINED, which getGroupID treats as not yet loaded.
		/// </summary>
		Group abGroup=0;
		public Dictionary<string, object> analyticsDictCache = new Dictionary<string, object>();

		List<AnalyticsProvider> providers = new List<AnalyticsProvider>();

		public class Event
		{
				
		}
		
		public Group getGroupID() {
				if (abGroup == Group.UNDEFINED) {
						// GenerateGroup runs on every first call, but its result is used only as
						// the default when nothing is saved. Writing the group back makes a newly
						// rolled one, say C (30), stick across sessions.
						abGroup = (Group)((int)EconomyController.playerIntForKey(AB_GROUP_SAVE_STRING,(int)GenerateGroup()));
						EconomyController.setPlayerIntForKey(AB_GROUP_SAVE_STRING,(int)abGroup);
				}
				return abGroup;
		}
	
		Group GenerateGroup() {
				
				Group[] values = (Group[])Enum.GetValues(typeof(Group));						
				// GetValues returns the enum sorted by value with UNDEFINED first, and the integer
				// Range excludes its upper bound. With 7 values, indices 1 to 6 pick A through F
				// and never UNDEFINED.
				Group random = (Group)values.GetValue(UnityEngine.Random.Range(1,values.Length));

				return random;
		}



		public int groupIntToIncrement(float seconds)
		{
				// Square-root buckets grow slowly: 3 gives 1, 10 gives 3, 16 gives 4.
				return Mathf.FloorToInt(Mathf.Sqrt(seconds));			
		}
	
		public void initialiseAnalyticsDict()
		{
				analyticsDictCache.Clear();
				analyticsDictCache["group"] = getGroupID();
				analyticsDictCache["bootCounterIncrement"] = this.groupIntToIncrement(PlayerPrefs.GetInt("bootCounter",0));
		}
				
		public virtual void bootstrap ()
		{				
				// Enable or disable analytics
				sendAnalytics = EnvironmentController.boolForKey("sendAnalytics");
				MDebug.Log("sendAnalytics " + sendAnalytics, null);
				
				

				// Get the list of providers we can use
				providers.Add(new UnityAnalyticsProvider());
								
				// Init the providers
				if (providers.Count > 0) {
						foreach (AnalyticsProvider provider in providers) {
								
								// Each provider boots inside its own try, so one failure is logged
								// without stopping the rest. bootstrapCompleted is set afterwards
								// either way.
								try {
										provider.bootstrap();
								} catch (Exception e) {						
										MDebug.LogError("[AnalyticsController] Error booting " + provider.GetType() + ": " + e, null);
								}				
						}
				}

				this.bootstrapCompleted = true;
		}

		protected bool ready() {
				// Events are refused if analytics are disabled, bootstrap has not finished, or no
				// provider was added.
				return sendAnalytics && bootstrapCompleted && providers.Count>0;
		}

		public void logEvent(string eventName, Dictionary<string, object> eventData) {
				if (!ready()) {
						MDebug.LogError("[AnalyticsController] Unable to log event '" + eventName + "' - The analytics controller is not ready yet", null);
						return;
				}
			
				// Iterate through all the providers
				foreach (AnalyticsProvider provider in providers) {				
						try {
								// Send the event to a given provider
								MDebug.Log("[AnalyticsController] " + provider.GetType() + " Logging " + eventName, null);
								provider.logEvent(eventName,eventData);
						} catch (Exception e) {						
								MDebug.LogError("[AnalyticsController] Error logging " + eventName + " " + provider.GetType() + ": " + e, null);
						}				
				}
				   
		}

		public void setUserID(string newUserID) {
				if (!ready()) {
						MDebug.LogError("[AnalyticsController] Unable to set user ID '" + newUserID + "' - The analytics controller is not ready yet", null);
						return;
				}
			
				// Iterate through all the providers
				foreach (AnalyticsProvider provider in providers) {				
						// This loop has no try, so an exception from one provider propagates and
						// the later providers are skipped.
						provider.setUserID(newUserID);			
				}
		}


}
