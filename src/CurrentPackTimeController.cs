/*
 * Picks the current pack once, at Start, as the index of the nearest pack date not yet passed,
 * cast to PackName. The order of packDates must therefore match that enum.
 */
using System;
using UnityEngine;


public class CurrentPackTimeController : MonoBehaviour
{
	private DateTime now;
	private PackName currentPack;
	private DateTime[] packDates = new DateTime[]
	{
		new DateTime(2015, 10, 10),
		new DateTime(2015, 11, 1),
		new DateTime(2015, 12, 1),
		new DateTime(2016, 1, 1)
	};

	private void Start()
	{
		this.now = DateTime.Now;
		this.currentPack = this.SetCurrentPack(this.now);
	}

	public PackName GetCurrentPack()
	{
		return this.currentPack;
	}

	private PackName SetCurrentPack(DateTime now)
	{
		// If every date is already past, no index qualifies and pack 0 is returned.
		int nearestPackIndex = 0;
		int fewestSecondsAhead = int.MaxValue;
		for (int i = 0; i < this.packDates.Length; i++)
		{
			TimeSpan timeSpan = this.packDates[i] - now;
			int secondsUntilPack = (int)timeSpan.TotalSeconds;
			// A date exactly equal to now counts as upcoming.
			if (secondsUntilPack >= 0)
			{
				if (secondsUntilPack < fewestSecondsAhead)
				{
					nearestPackIndex = i;
					fewestSecondsAhead = (int)timeSpan.TotalSeconds;
				}
			}
		}
		return (PackName)nearestPackIndex;
	}
}
