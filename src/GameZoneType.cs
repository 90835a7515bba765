/// <summary>
/// Ordinals are implicit from any = 0, and spawn and boss zones share one numbering; append new
/// zones.
/// </summary>
public enum GameZoneType
{
    any,
    back, // Back
    midHorizontal, // Center
    front, // Front
    left, // Left
    midVertical, // Mid
    right, // Right
    plus, // Front Right
    corners, // Third and Fifth
    diagLeftToRight,
    diagRightToLeft,

    // Non-Wave spawning zone. Used to determine where a given pickup drops.
    backSix,
    frontSix,
    leftSix,
    rightSix,

    // Zones for bosses, used to position them
    backCenter,
    backOuter,
    midCenter,
    midOuter,
    frontCenter,
    frontOuter,
    
    backWall,

    surrounded,

    bossCenterZone,
}
