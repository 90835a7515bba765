/*
 * Positions for Play Games popups, the type SetGravityForPopups takes; each member has a fixed
 * integer value.
 */
namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}
