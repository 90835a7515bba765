/*
 * An empty poolable component, so a character head object can be handled through
 * MonoBehaviourThatPools.
 */
using UnityEngine;

public class CharacterHead : MonoBehaviourThatPools
{
}
