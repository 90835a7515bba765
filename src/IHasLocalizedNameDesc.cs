/// <summary>
/// Contract for types exposing localization keys for their name and description.
/// </summary>
public interface IHasLocalizedNameDesc
{
    string localizedNameKey { get; }
    string localizedDescriptionKey { get; }
}
