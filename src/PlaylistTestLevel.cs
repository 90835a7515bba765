/// <summary>
/// Granularity for testing a playlist: a whole quest, one chunk, or one wave.
/// </summary>
public enum PlaylistTestLevel
{
    quest,
    chunk,
    wave,
}
