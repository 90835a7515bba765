/*
 * Base provider whose virtual hooks are all empty. AnalyticsController calls bootstrap, logEvent
 * and setUserID on each registered instance, and subclasses override the hooks they support.
 */
using System.Collections.Generic;

public class AnalyticsProvider {

	public AnalyticsProvider() {
				
	}

	public virtual void bootstrap () {
	}

	public virtual void setUserID(string userID) {
	}


	public virtual void logEvent(string eventType, Dictionary<string, object> eventData) {
	}

	public virtual void setUserProperty (string propertyName, string propertyValue) {
	}
}
