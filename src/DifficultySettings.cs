/*
 * One row of the difficulty table, filled field by field from a command by DifficultyController;
 * difficultyName starts empty rather than null.
 */
using UnityEngine;

[System.Serializable]
public class DifficultySettings
{
    public DifficultyLevel difficultyLevel;
    public float gameplaySpeed;
    public float waveIncrement;
    public int startQuest;
    public float shotDelay;
    public LODController.DeviceQualityLevel explosionDetail;
    public float experienceEarned;
    public string difficultyName = string.Empty;
}
