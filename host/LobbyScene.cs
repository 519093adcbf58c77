using UnityEngine;

// The 1_Lobby scene: the lobby controller and the views it opens.
public static class LobbyScene
{
    public static void Build()
    {
        GameObject root = Wiring.Root("MainLobby");
        MainLobbyController lobby = Wiring.Add<MainLobbyController>(root);
        ShopScene.Wire(lobby);
        BattleScene.WireLobby(lobby);
        root.SetActive(true);
    }
}
