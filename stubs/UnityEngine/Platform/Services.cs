// Stands in for UnityEngine.Analytics and RemoteSettings (each call is logged, nothing is sent) and AndroidJavaClass/AndroidJavaObject (which throw off a device).
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		public static AnalyticsResult SetUserId(string userId)
		{
			Debug.Log("[Analytics] SetUserId " + userId);
			return AnalyticsResult.Ok;
		}

		/// <summary>
		/// This returns Ok for any event data. Unity's Analytics rejects an event that goes over
		/// its parameter or size limits with TooManyItems or SizeLimitReached.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> fields = new List<string>();
			if (eventData != null) foreach (KeyValuePair<string, object> e in eventData) fields.Add(e.Key + "=" + e.Value);
			Debug.Log("[Analytics] CustomEvent " + customEventName + " {" + string.Join(", ", fields) + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Debug.Log("[Analytics] Transaction " + productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine
{
	public static class RemoteSettings
	{
		public static void ForceUpdate() => Debug.Log("[RemoteSettings] ForceUpdate");
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) => throw NotOnDevice(className);
		protected AndroidJavaObject() { }
		internal static Exception NotOnDevice(string className) => new Exception("AndroidJavaObject " + className + ": Java is only available on an Android device");
		public T GetStatic<T>(string fieldName) => throw NotOnDevice(fieldName);
		public T Call<T>(string methodName, params object[] args) => throw NotOnDevice(methodName);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) => throw NotOnDevice(className);
	}
}
