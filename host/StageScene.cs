using UnityEngine;

// The map scenes a stage loads.
public static class StageScene
{
    public static bool Build(string name)
    {
        return false;
    }
}
