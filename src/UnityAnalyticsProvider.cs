/*
 * Sends events to Unity Analytics. It rejects any event whose name or data keys start with the
 * reserved "unity" prefix. Purchase-success events are also reported as transactions, and every
 * accepted event is sent as a custom event. The user ID is passed through, while bootstrap and
 * user properties do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;
using Ellavex;

public class UnityAnalyticsProvider : AnalyticsProvider
{
		

	public override void bootstrap()
	{

	}

	public override void setUserID(string userID)
	{
		Analytics.SetUserId(userID);
	}

	public override void logEvent(string eventName, Dictionary<string, object> eventData)
	{
			// A reserved prefix on the name, or on any single key, drops the whole event rather
			// than just that entry.
			if (eventName.StartsWith ("unity"))
			{
				MDebug.LogError("[UnityAnalyticsProvider] Unable to log event " + eventName + ": unity is a reserved prefix. https://docs.unity3d.com/Manual/UnityAnalyticsCustomEventScripting.html");
				return;
			}

			foreach (KeyValuePair<string, object> entry in eventData) 
			{
				if (entry.Key.StartsWith ("unity"))
				{
					MDebug.LogError("[UnityAnalyticsProvider] Unable to log event data key " + eventName + " " + entry.Key + ": unity is a reserved prefix. https://docs.unity3d.com/Manual/UnityAnalyticsCustomEventScripting.html");
					return;
				}
			}

		

			if (eventName == "EVENT_IN_APP_PURCHASE_SUCCESS") 
			{
				
				// Missing fields fall back to an empty item ID and currency, a zero price, and a
				// null receipt and signature. The casts expect the types the analytics controller
				// stores.
				Analytics.Transaction
				(
					eventData.ContainsKey("itemID") ? (string)eventData["itemID"] : string.Empty,
					eventData.ContainsKey("localizedPrice") ? (decimal)eventData["localizedPrice"] : System.Convert.ToDecimal(0),
					eventData.ContainsKey("isoCurrencyCode") ? (string)eventData["isoCurrencyCode"] : string.Empty,
					eventData.ContainsKey("receipt") ? (string)eventData["receipt"] : null,
					eventData.ContainsKey("signature") ? (string)eventData["signature"] : null        
				);
				
				
			}
			
			// remove duplicate receipt info - need to pass it to Analytics.Transaction so still here for it
			if (eventName == "EVENT_IN_APP_PURCHASE_SUCCESS") 
			{
				// The entries are removed from the caller's own dictionary after Transaction has
				// used them, and only when both are present.
				if (eventData.ContainsKey("receipt") && eventData.ContainsKey("signature"))
				{
					eventData.Remove("receipt");
					eventData.Remove("signature");
				}
			}
				
				AnalyticsResult result = Analytics.CustomEvent (eventName, eventData);
				
				// A result other than Ok is only logged; the event is not retried and no exception
				// is thrown.
				if (result != AnalyticsResult.Ok) 
				{
					MDebug.Log ("[UnityAnalyticsProvider] Unity Analytics error: " + result);
				}

		}

	public override void setUserProperty(string propertyName, string propertyValue)
	{

	}
}
