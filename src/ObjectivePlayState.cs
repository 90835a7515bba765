/// <summary>
/// Progress of an objective: none, playing, completed or failed.
/// </summary>
public enum ObjectivePlayState
{
    None,
    Playing,
    Completed,
    Failed
}
