/// <summary>
/// Text direction of a localized language, right-to-left or left-to-right.
/// </summary>
public enum LocalizedLanguageDirection
{
    RightToLeft,
    LeftToRight,
}
