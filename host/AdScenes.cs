using UnityEngine;

// The ad and billing test scenes.
public static class AdScenes
{
    public static bool Build(string name)
    {
        return false;
    }
}
