/*
 * Wraps one QuestDefinition in a ScriptableObject so a quest can be kept as an asset.
 */
using System;
using Ellavex;
using UnityEngine;

[System.Serializable]
public class QuestDefinitionHolder : ScriptableObject
{
	public QuestDefinition content;
	
	public QuestDefinitionHolder(QuestDefinition content)
	{
		this.content = content;
	}
}
