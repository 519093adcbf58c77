/// <summary>
/// The steps of a round, from initializing through the bullet's flight to its end.
/// </summary>
public enum InGameFlowState
{
    Initilaize,
    Start,
    Wait,
    Network_Wait,
    Network_TurnTimeOut,
    FlyBullet,
    ReachedBullet,
    End,
    Network_End,
    SUCCESS,
}
