using UnityEngine;

// Prefabs a stage instantiates.
public static class StagePrefabs
{
    public static GameObject Build(string path)
    {
        return null;
    }
}
