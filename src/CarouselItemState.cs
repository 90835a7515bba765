/*
 * Serializable states a carousel item can be in, from unlocked and secret to locked.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum CarouselItemState
{
    unknown,
    unlocked,
    secret,
    info,
    defaultUnlocked,
    locked,
}
