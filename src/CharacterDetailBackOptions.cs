/// <summary>
/// Where a character detail view returns to: the carousel, the unlock display, or nowhere.
/// </summary>
public enum CharacterDetailBackOptions
{
    carousel,
    unlockDisplay,
    none,    
}
