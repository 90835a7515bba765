/// <summary>
/// Names of content packs: the launch pack and three seasonal packs.
/// </summary>
public enum PackName
{
    LAUNCH,
    HALLOWEEN_2015,
    BLACKFRIDAY_2015,
    CHRISTMAS_2015,
}
