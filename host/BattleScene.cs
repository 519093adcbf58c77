using UnityEngine;

// The battle parts: the lobby's battle tab and a stage's battle objects.
public static class BattleScene
{
    public static void WireLobby(MainLobbyController lobby)
    {
    }

    public static void WireStage(GameObject stageRoot)
    {
    }
}
