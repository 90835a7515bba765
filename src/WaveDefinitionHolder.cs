/*
 * Holds one WaveDefinition as the content of a ScriptableObject.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WaveDefinitionHolder : ScriptableObject
{
	public WaveDefinition content;

	public WaveDefinitionHolder(WaveDefinition content)
	{
		this.content = content;
	}
}
