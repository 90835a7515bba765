/*
 * Inspector settings for a test quest, its repeat flag, starting count offsets and a starting
 * score.
 */
using UnityEngine;

public class PlaylistTester : MonoBehaviour
{

	public bool testActive;
	
	public bool repeatTestQuest = true;

	public QuestDefinitionHolder testQuest;

	public int initialChunkCountOffset;

	public int initialQuestCountOffset;

	public int startingScore;
	
	
}
