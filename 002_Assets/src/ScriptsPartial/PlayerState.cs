public enum PlayerState
{
    WAITING,
}
