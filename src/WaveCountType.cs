using System;

/// <summary>
/// count is 0, the value an unset serialized field holds.
/// </summary>
[System.Serializable]
public enum WaveCountType
{
    count, // Count of Enemies
    maxHealth, // Sum of enemy maximum Health
}
