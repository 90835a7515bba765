/*
 * Serializable movement patterns for wave formations, such as straight, wiggle and zone homing.
 */
using System;

[System.Serializable]
public enum WaveFormationMovementType
{
    random,
    straight,
    waitThenTurn,
    outThenBack,
    wiggle,
    zoneJumper,
    frustrum,
    zoneHoming,
}
