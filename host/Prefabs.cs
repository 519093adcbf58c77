using UnityEngine;

// The prefab builders: one plain object tree for each Resources path the game instantiates.
public static class Prefabs
{
    public static GameObject Build(string path)
    {
        return LobbyPrefabs.Build(path) ?? StagePrefabs.Build(path) ?? ShopPrefabs.Build(path) ?? (path.StartsWith("Prefabs/") ? new GameObject(path.Substring(path.LastIndexOf('/') + 1)) : null);
    }
}
