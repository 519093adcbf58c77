/// <summary>
/// Star counts from zero to three; each name's value equals its count.
/// </summary>
public enum StarStepType
{
    Zero,
    One,
    Two,
    Three,
}
