public enum PlayerActionState
{
    Wait,
    Reload,
    Equip,
    Zoom,
    FireReady,
    FireZoomReady,
}
