/// <summary>
/// Damage kinds; None, with value zero, is the only one declared.
/// </summary>
public enum DamageType
{
    None,
}
