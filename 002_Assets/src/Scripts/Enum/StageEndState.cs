/// <summary>
/// Stage outcome so far: not yet ended, success or fail; None equals NotYet.
/// </summary>
public enum StageEndState
{
    NotYet,
    Success,
    Fail,
    None = NotYet,
}
