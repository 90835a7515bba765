/*
 * Serializable quest themes: animals, bots and food.
 */
using UnityEngine;

[System.Serializable]
public enum QuestTheme
{
    animals,
    bots,
    food,
}
