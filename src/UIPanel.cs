/// <summary>
/// Panel movement states, plus the slide directions or fade a panel transition can use.
/// </summary>
public enum PanelMovement
{
    moveIn,
    movingIn,
    none
}

public enum PanelTransitionType
{
    none,
    fromTop,
    fromBottom,
    fromLeft,
    fromRight,
    fadeIn
}
