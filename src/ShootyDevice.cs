/// <summary>
/// Device and platform targets, from Android and iOS devices to PS4 and Steam.
/// </summary>
public enum ShootyDevice
{
    ANDROID,
    IPHONE,
    IPAD,
    IPADPRO,
    APPLETV,
    PS4,
    STEAM
}
