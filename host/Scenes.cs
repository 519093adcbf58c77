using UnityEngine;

// The scene builders: each creates the objects and components the scene's scripts reference.
public static class Scenes
{
    public static void Build(string name)
    {
        if (name == "0_Intro") Intro();
        else if (name == "1_Lobby") LobbyScene.Build();
        else if (!StageScene.Build(name) && !AdScenes.Build(name)) Debug.LogWarning("no builder for scene " + name);
    }

    static void Intro()
    {
        GameObject root = Wiring.Root("IntroLoading");
        IntroLoading intro = Wiring.Add<IntroLoading>(root);
        Wiring.Under(intro.initLoadingUIGroup, intro.loadingLabel, intro.loadingLabelDesc);
        root.SetActive(true);
    }
}
