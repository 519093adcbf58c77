using UnityEngine;

// The prefab builders: one plain object tree for each Resources path the game instantiates.
public static class Prefabs
{
    public static GameObject Build(string path)
    {
        GameObject root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        return root;
    }
}
