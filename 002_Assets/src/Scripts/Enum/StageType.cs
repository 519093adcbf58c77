// Stage indexes compared with the ObscuredInt UserInfo.currentStageIndex, so plain int constants.
public static class StageType
{
    public const int Stage1 = 0;
}
