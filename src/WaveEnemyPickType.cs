using System;

/// <summary>
/// sequential is 0, the default for unset fields.
/// </summary>
[System.Serializable]
public enum WaveEnemyPickType
{
    sequential,
    random, // Picks from all enemies randomly
    shuffle, // Shuffles all enemies and spawns each of them sequentially.
    pickOne, // Pick one of the enemy options by weighting
}
