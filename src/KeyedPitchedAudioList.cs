/*
 * Serializable pair of a PitchedAudioList and a string key.
 */
using UnityEngine;
using System;

[System.Serializable]
public class KeyedPitchedAudioList
{
	public PitchedAudioList audioList;
	
	public string key = "string_key";
}
