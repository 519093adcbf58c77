/// <summary>
/// Declares four main banner kinds, numbered from zero in order.
/// </summary>
public enum CrossMainBannerType
{
    Military,
    ShootingKing,
    SlingShot,
    Archery,
}
