using System;

/// <summary>
/// random is 0, so a zeroed field holds random.
/// </summary>
[System.Serializable]
public enum WaveEnemyOrientation
{
    random,
    forward, // Face directly towards the player.
    towardsPlayer, // Can vary in X, but not Y. Makes sure they face towards the gameZone of the player.
    downScreen, // Face down the screen
}
