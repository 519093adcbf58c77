public static class StageIndex
{
    // The first stage with wind.
    public const int NormalMode_WindFin = 1;
}
