/*
 * On enable, compares now with the configured date. It activates the enableBeforeDate particle
 * object while the date is ahead, or the enableAfterDate one once the date has arrived.
 */
using System;
using UnityEngine;


public class SwapPooledGameObjectAtTime : MonoBehaviour
{
	public ParticleSystem enableBeforeDate;
	public ParticleSystem enableAfterDate;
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
		this.enableBeforeDate.gameObject.SetActive(isEnabled);
		this.enableAfterDate.gameObject.SetActive(!isEnabled);
	}
}
