// The points the player has made safe in the round being played.
public static class FMPlayer
{
    public static float GetSafetyPoints()
    {
        InGameManager inGameManager = Common.InGameManager;

        // Outside a round there is no manager or stage controller, and the result is 0.
        if (null == inGameManager || null == inGameManager.stageController)
            return 0f;

        return inGameManager.stageController.currentScore;
    }
}
