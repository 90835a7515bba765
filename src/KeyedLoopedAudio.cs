/*
 * Serializable pair of a LoopedAudio and a string key.
 */
using UnityEngine;
using System;

[System.Serializable]
public class KeyedLoopedAudio
{
	public LoopedAudio audio;
	
	public string key = "string_key";
}
