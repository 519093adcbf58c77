using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Issue 6: playing a stage.
public class StageTests
{
    readonly ITestOutputHelper output;
    public StageTests(ITestOutputHelper output) { this.output = output; }

    static InGameManager Enter(int stage)
    {
        MainLobbyController lobby = Play.ToLobby();
        lobby.OnEnterStage(GameDataBase.GetInstance().stageDatase[stage]);
        Play.Run(5);
        return Common.InGmaeManager;
    }

    [Fact]
    public void Explore()
    {
        List<string> log = new List<string>();
        Engine.Log = log.Add;
        InGameManager game = Enter(0);
        Assert.NotNull(Camera.main);
        Assert.True(game.tutorial_1_EquipRifle_Desc.activeSelf);
        Play.Do("press 360 300");
        Play.Run(3);
        output.WriteLine("state " + game.mainPlayer.playerState + " fov " + game.mainPlayer.playerCamera.fieldOfView + " t2 " + game.tutorial_2_Aim_Desc.activeSelf+ " t3 " + game.tutorial_3_Shot_Desc.activeSelf);
        Play.Do("drag 362 300");
        output.WriteLine("rot " + game.mainPlayer.transform.rotation.eulerAngles + " t3 " + game.tutorial_3_Shot_Desc.activeSelf);
        Play.Do("release");
        for (int i = 0; i < 20; i++) { Play.Run(0.1f); output.WriteLine(game.gameFlowState + " score " + game.stageController.currentScore); }
        Play.Run(3);
        output.WriteLine(game.gameFlowState + " score " + game.stageController.currentScore + " bullets " + game.mainPlayer.equipGunController.remainBulletCount);
        foreach (string l in log) output.WriteLine(l);
    }
}
