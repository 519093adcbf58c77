/// <summary>
/// Equipment tabs; Riffle shares Rifle's value, so both names mean tab 0.
/// </summary>
public enum MainMenuTab
{
    Rifle,
    Bullet,
    Gear,
    HelpItem,
    Riffle = Rifle,
}
