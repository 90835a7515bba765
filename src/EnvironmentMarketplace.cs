/// <summary>
/// Identifies the storefront a build runs under, plus an unknown value.
/// </summary>
public enum EnvironmentMarketplace
{
    ios,
    googlePlay,
    amazon,
    steam,
    unknown
}
