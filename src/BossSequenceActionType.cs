/// <summary>
/// Lists step kinds for a boss sequence, such as waiting, shooting, model swaps and sounds.
/// </summary>
public enum BossSequenceActionType
{
    wait,
    animate,
    shoot,
    changeModels,
    animateSecondaryModels,
    swapSecondaryModels,
    playExplosions,
    playSound,
    stopLoopingSound,
}
