using UnityEngine;

// Prefabs the lobby instantiates.
public static class LobbyPrefabs
{
    public static GameObject Build(string path)
    {
        return null;
    }
}
