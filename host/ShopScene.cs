using UnityEngine;

// The equipment, charge and package shop views inside the lobby.
public static class ShopScene
{
    public static void Wire(MainLobbyController lobby)
    {
    }
}
