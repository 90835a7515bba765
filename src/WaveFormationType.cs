using System;

/// <summary>
/// random is 0, the value a zeroed field holds.
/// </summary>
[System.Serializable]
public enum WaveFormationType
{
    random,
    cloud, // An oddly sized random grouping of enemies that spawn closely.
    vee,
    square,
    diamond,
    row
}
