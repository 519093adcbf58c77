using UnityEngine;

// The 1_Lobby scene: the lobby controller and the views it opens.
public static class LobbyScene
{
    public static void Build()
    {
        GameObject root = Wiring.Root("MainLobby");
        Wiring.Add<MainLobbyController>(root);
        root.SetActive(true);
    }
}
