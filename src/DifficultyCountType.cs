using System;
using UnityEngine;

/// <summary>
/// Unity saves enum fields as integers; removing waveCount would renumber the rest.
/// </summary>
[Serializable]
public enum DifficultyCountType
{
    waveCount, // Deprecated, but used to pick off playlists
    missionCount,
    questCount,
    enemyCount,
}
