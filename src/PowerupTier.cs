/// <summary>
/// Serializable powerup rarity tiers: normal, rare and epic.
/// </summary>
[System.Serializable]
public enum PowerupTier
{
    normal,
    rare,
    epic
}
