/// <summary>
/// Input state for FMEngineInput; WAITING is its only value.
/// </summary>
public enum PlayerState
{
    WAITING,
}
