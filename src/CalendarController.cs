/*
 * Tracks daily visits and daily-reward collection as per-player strings keyed by year and local
 * day of year, and counts the current streak of consecutive visited days. The constructor marks
 * today first and then recounts daysInARow, so today's visit is part of the count. Both
 * registerDayFromNow and clearRecentRegistrations change the marks and then recount.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Ellavex;

public class CalendarController
{
	public int daysInARow;

    public CalendarController() {

		calculateCalendar();
	}

    void calculateCalendar ()
    {
		registerNow();
		calculateDaysInARow();
    }

	string dayKey (int year, int day)
    {
		return "registered_"+year+"_"+day;
	}

	string collectedDayKey (int year, int day)
    {
		return "collected_"+year+"_"+day;
	}

	string todayCollectedKey ()
    {
		// The local date is derived from CloudTime's offline UTC value, so days turn over at local
		// midnight.
		System.DateTime currentDate = CloudTime.utcTimeOffline().ToLocalTime();
        int currentYear = currentDate.Year;
        int doy = currentDate.DayOfYear;

		return collectedDayKey (currentYear, doy);
	}

	public bool hasCollectedTodaysDailyReward ()
    {
		string collectedValue = EconomyController.playerStringForKey(todayCollectedKey(), null);
		return collectedValue.parseBool();
	}

	public void collectTodaysDailyReward ()
    {
		EconomyController.setPlayerStringForKey(todayCollectedKey(), "YES");
	}

	public void uncollectTodaysDailyReward ()
    {
	}

    void registerNow ()
    {
        System.DateTime currentDate = CloudTime.utcTimeOffline().ToLocalTime();
        int year = currentDate.Year;
        int doy = currentDate.DayOfYear;

		registerDay(year, doy);
    }

	/// <summary>
	/// The offset is added to the day of year without adjusting the year, so day 360 plus 10 writes
	/// the key for day 370 of the same year.
	/// </summary>
	public void registerDayFromNow (int dayOffset)
    {
		System.DateTime currentDate = CloudTime.utcTimeOffline().ToLocalTime();

		int doy = currentDate.DayOfYear;
		int year = currentDate.Year;

		doy += dayOffset;
		
		MDebug.LogPink("REGISTER FAKEY: " + year + " " + doy);

		registerDay(year, doy);
		calculateDaysInARow();
	}

	public void clearRecentRegistrations ()
    {
		System.DateTime currentDate = CloudTime.utcTimeOffline().ToLocalTime();
        int doy = currentDate.DayOfYear;
        int year = currentDate.Year;

		// Walks today and the 19 days before it within the current year, turning marked days to
		// "NO" before the streak is recounted.
		for (int i = 0; i < 20; i ++) {
			int tempDoy = doy-i;

			string hasActivityThatDay = EconomyController.playerStringForKey(dayKey(year, tempDoy), null);
			if (hasActivityThatDay.parseBool()) {
				EconomyController.setPlayerStringForKey(dayKey(year, tempDoy), "NO");
			}
		}

		calculateDaysInARow ();
	}

    void registerDay (int year, int day)
    {
		EconomyController.setPlayerStringForKey(dayKey(year, day), "YES");
	}

	/// <summary>
	/// Counts back from today while each earlier day is marked; the first unmarked day ends the
	/// loop, so an unmarked today gives 0.
	/// </summary>
	void calculateDaysInARow()
	{
        System.DateTime currentDate = CloudTime.utcTimeOffline().ToLocalTime();
        int year = currentDate.Year;
        int doy = currentDate.DayOfYear;

		// we first check if they ever registered for today
		bool registeredToday = didRegisterOnDay(year, doy);

		daysInARow = 0;

		while (registeredToday) {

			daysInARow ++;

			// now, we test for the day before...
			doy--;

			// if we've gone past the beginning of the year, start counting backwards...
			if (doy <= 0) {
				year--;
				//assume a leap year and test the 366th day
				doy = 366;

				registeredToday = didRegisterOnDay(year, doy);
				// if there is no 366th day, increment back to the 365th and test again
				if (!registeredToday) {
					doy = 365;
				}
			}

			registeredToday = didRegisterOnDay(year, doy);
		}
	}

	bool didRegisterOnDay (int year, int day)
	{
		bool registered = EconomyController.playerStringForKey(dayKey(year, day), null).parseBool();
		return registered;
	}
}
