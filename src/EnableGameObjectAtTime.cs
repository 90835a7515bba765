/*
 * Each time it is enabled, compares the current local time with the configured date. While the
 * date is still ahead it activates the enableBeforeDate objects; once the date has arrived it
 * activates the enableAfterDate objects. The check does not repeat while the component stays
 * enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class EnableGameObjectAtTime : MonoBehaviour
{
	public List<GameObject> enableBeforeDate;
	public List<GameObject> enableAfterDate;
	public int day = 1;
	public int month = 11;
	public int year = 2015;

	private void OnEnable()
	{
		this.CheckTime();
	}

	private void CheckTime()
	{
		DateTime dateTime = new DateTime(this.year, this.month, this.day);
		DateTime now = DateTime.Now;
		TimeSpan timeSpan = dateTime - now;
		bool isEnabled = timeSpan.TotalMinutes > 0.0;
		this.SetEnabled(isEnabled);
	}

	private void SetEnabled(bool isEnabled)
	{
		for (int i = 0; i < this.enableBeforeDate.Count; i++)
		{
			this.enableBeforeDate[i].SetActive(isEnabled);
		}
		for (int j = 0; j < this.enableAfterDate.Count; j++)
		{
			this.enableAfterDate[j].SetActive(!isEnabled);
		}
	}
}
