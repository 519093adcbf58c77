/// <summary>
/// Bullet row: ItemData's shared columns plus wind reduction, power and a count.
/// </summary>
public class BulletData : ItemData
{
    public float decreaseWind;
    public float power;
    public int count;
}
