/// <summary>
/// Notification names for the moments before and after a character change.
/// </summary>
public static class NoteString
{
    public const string CharacterWillChangeNotification = "CharacterWillChangeNotification";
    public const string CharacterDidChangeNotification = "CharacterDidChangeNotification";
}
