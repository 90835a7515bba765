/*
 * Holds lists of quest, wave and mission definition holders that are edited in the Inspector, and
 * has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class Playbook : MonoBehaviour
{
	public List<QuestDefinitionHolder> questHolders = new List<QuestDefinitionHolder>();
	public List<WaveDefinitionHolder> waveHolders = new List<WaveDefinitionHolder>();
	public List<MissionDefinitionHolder> missionHolders = new List<MissionDefinitionHolder>();
	/// <summary>
	/// These three mission lists sit beside missionHolders, and nothing here links or filters them.
	/// </summary>
	public List<MissionDefinitionHolder> animalMissions = new List<MissionDefinitionHolder>();
	public List<MissionDefinitionHolder> foodMissions = new List<MissionDefinitionHolder>();
	public List<MissionDefinitionHolder> robotMissions = new List<MissionDefinitionHolder>();
}
