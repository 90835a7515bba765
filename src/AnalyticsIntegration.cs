/*
 * Provides a static gate and static tracking entry points for game analytics. filterAnalytics
 * decides whether a player is tracked: it checks an environment switch first, then wallet and
 * score limits read from EconomyController.
 */
using System;
using UnityEngine;

public class AnalyticsIntegration
{
		public AnalyticsIntegration ()
		{

		}

		/// <summary>
		/// Returns false at the first rule that matches. A wallet of 25000 or -5 fails, a wallet of
		/// 500 with a score of 9000 fails, and a wallet of 500 with a score of 100 passes.
		/// </summary>
		public static bool filterAnalytics ()
		{

				if (EnvironmentController.boolForKey ("disableGameAnalytics")) {
						return false;
				}
				// Whales
				if (EconomyController.playerWallet() > 20000) {
						return false;
				}
				if (EconomyController.playerWallet()<0) {
						return false;
				}
				if (EconomyController.playerScore () > 8000) {
						return false;
				}
				return true;
		}

		#region API
		public static void trackEvent (string customEventName)
		{
		}

		public static void trackEventWithFloat (string customEventName, float customEventFloat)
		{
		}

		public static void trackEventWithInt (string customEventName, int customEventInt)
		{
		}

		public static void trackResourceEvent (string flowType, string currency, float amount, string itemType, string itemId)
		{
		}

		public static void trackProgressionEventStart (string progress1, string progress2, string progress3, int amount)
		{
		}

		public static void trackProgressionEventComplete (string progress1, string progress2, string progress3, int amount)
		{

		}

		public static void trackProgressionEventFail (string progress1, string progress2, string progress3, int amount)
		{
		}

		public static void trackTransaction (string currency, int amount, string itemType, string itemId, string cartType, string receipt)
		{
		}

		public static void trackHeatmapEvent (String eventName, Vector3 v)
		{
		}

		public static void trackHeatmapEvent (String eventName, Vector2 v)
		{
		}

		public static void trackHeatmapEvent (String eventName, Vector3 v, float time)
		{
		}

		public static void trackHeatmapEvent (String eventName, Vector2 v, float time)
		{
		}

		#endregion
}
