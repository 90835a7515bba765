/// <summary>
/// Pilot appearance variants: the normal version and a gold one.
/// </summary>
public enum PilotVariant
{
    Normal,
    Gold
}
