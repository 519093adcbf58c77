using UnityEngine;
using System;

// World cup round result: the round's spot and whether it was cleared; play on, lobby or menu as the arcade result.
public class InWorldCupRewardResultPanel : ArcadeRewardResultPanel
{
    public UILabel spotLabel;
    public GameObject clearMark;

    /// <summary>
    /// Unlike the arcade panel, both next modes are required, and the inherited stage and mode
    /// labels keep the prefab's values.
    /// </summary>
    public static void Create(WorldCupData data, InGameModeType nextMode, InGameModeType afterNextMode, Action moveGame, Action moveLobby, Action moveMenu)
    {
        Transform rootTransform = GameObject.FindObjectOfType<UIRoot>().transform;
        GameObject instance = GameObject.Instantiate(Common.ResourceLoad("Prefabs/UI/InWorldCupRewardResultPanel", FileType.prefab, true), rootTransform) as GameObject;
        InWorldCupRewardResultPanel panel = instance.GetComponent<InWorldCupRewardResultPanel>();

        // For example, "<spotType> / MODE_HORDE / MODE_BATTLE".
        panel.spotLabel.text = data.spotType + " / " + nextMode + " / " + afterNextMode;
        // The mark shows only for a cleared round.
        panel.clearMark.SetActive(data.clear);

        panel.onMoveGame = moveGame;
        panel.onMoveLobby = moveLobby;
        panel.onMoveMenu = moveMenu;
    }
}
