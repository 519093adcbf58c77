using UnityEngine;

// The player's input state; WAITING takes no input.
public class FMEngineInput : MonoBehaviour
{
    /// <summary>
    /// Starts as WAITING, the enum's zero and only value.
    /// </summary>
    public PlayerState state;
}
