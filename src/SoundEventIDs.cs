/// <summary>
/// Named sound event values for comparisons; none means no sound.
/// </summary>
public static class SoundEventIDs
{
	public const SoundEventType none = SoundEventType.none;
}
