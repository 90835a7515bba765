/*
 * Serializable wave shapes: spline, fleet, boss, command or single enemy.
 */
using System;

[System.Serializable]
public enum WaveShape
{
    spline,
    fleet,
    boss,
    command,
    single
}
