using System;

/// <summary>
/// timedWave is 0 and the default for unset fields.
/// </summary>
[System.Serializable]
public enum WaveEndTriggerType
{
    timedWave, // Count up to a certain time
    lessThanUnits, // When a given number of enemies left
    lessThanHealth, // When enemy count reaches a certain health threshold
}
