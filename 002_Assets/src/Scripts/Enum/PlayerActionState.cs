public enum PlayerActionState
{
    Wait,
    Equip,
    Reload = Equip,     // holding to reload is the equip state
    Zoom,
    FireReady,
    FireZoomReady,
}
