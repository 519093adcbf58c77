/*
 * Shows a result panel under the UI root with the stage number and the next two modes. Each button
 * destroys the panel and then runs the action that Create stored for it.
 */
using UnityEngine;
using System;

// Arcade round result: the stage played and the next rounds' modes; play on, lobby or menu.
public class ArcadeRewardResultPanel : MonoBehaviour
{
    public UILabel stageLabel;
    public UILabel nextModeLabel;

    /// <summary>
    /// Protected so that InWorldCupRewardResultPanel.Create can fill them in too.
    /// </summary>
    protected Action onMoveGame;
    protected Action onMoveLobby;
    protected Action onMoveMenu;

    public static void Create(StageData stageData, InGameModeType? nextMode, InGameModeType? afterNextMode, Action moveGame, Action moveLobby, Action moveMenu)
    {
        Transform rootTransform = GameObject.FindObjectOfType<UIRoot>().transform;
        GameObject instance = GameObject.Instantiate(Common.ResourceLoad("Prefabs/UI/ArcadeRewardResultPanel", FileType.prefab, true), rootTransform) as GameObject;
        ArcadeRewardResultPanel panel = instance.GetComponent<ArcadeRewardResultPanel>();

        // Indexes start at zero, so index 0 is shown as "1".
        panel.stageLabel.text = (stageData.index + 1).ToString();
        // With no next mode the label is hidden. Otherwise it reads like "MODE_BIG_WIND /
        // MODE_HORDE", with nothing after the slash when afterNextMode is null.
        panel.nextModeLabel.gameObject.SetActive(nextMode.HasValue);
        if (nextMode.HasValue)
            panel.nextModeLabel.text = nextMode + " / " + afterNextMode;

        panel.onMoveGame = moveGame;
        panel.onMoveLobby = moveLobby;
        panel.onMoveMenu = moveMenu;
    }

    public void OnMoveGame()
    {
        Close(onMoveGame);
    }

    public void OnMoveLobby()
    {
        Close(onMoveLobby);
    }

    public void OnMoveMenu()
    {
        Close(onMoveMenu);
    }

    private void Close(Action action)
    {
        // Destroy is deferred to the end of the frame, so the action still runs. A null action
        // just closes the panel.
        Destroy(gameObject);

        if (null != action)
            action();
    }
}
