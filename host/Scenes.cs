using UnityEngine;

// The scene builders: each creates the objects and components the scene's scripts reference.
public static class Scenes
{
    public static void Build(string name)
    {
        switch (name)
        {
            case "0_Intro": Intro(); break;
            case "1_Lobby": Lobby(); break;
            default: Debug.LogWarning("no builder for scene " + name); break;
        }
    }

    static void Intro()
    {
        GameObject root = Wiring.Root("IntroLoading");
        Wiring.Add<IntroLoading>(root);
        root.SetActive(true);
    }

    static void Lobby()
    {
        GameObject root = Wiring.Root("MainLobby");
        Wiring.Add<MainLobbyController>(root);
        root.SetActive(true);
    }
}
