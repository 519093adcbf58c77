/// <summary>
/// Arm equipment row: ItemData's shared columns plus a loss bonus and a win bonus.
/// </summary>
public class ArmData : ItemData
{
    public float loseBonus;
    public float winBonus;
}
