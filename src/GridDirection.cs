/// <summary>
/// The two orders for filling a grid: across rows first, or down columns first.
/// </summary>
public enum GridDirection
{
    acrossThenDown,
    downThenAcross,
}
