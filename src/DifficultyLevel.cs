/// <summary>
/// The four difficulty tiers, ordered from Easy through Medium and Hard to Extreme.
/// </summary>
public enum DifficultyLevel
{
    Easy,
    Medium,
    Hard,
    Extreme,
}
