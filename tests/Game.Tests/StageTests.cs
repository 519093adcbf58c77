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

    // Press, hold until the scope is up, drag until the muzzle points at the point, release.
    static void Fire(InGameManager game, Vector3 at)
    {
        PlayerManager player = game.mainPlayer;
        Play.Do("press 360 300");
        for (int i = 0; i < 200 && player.playerState != PlayerActionState.FireReady; i++) Play.Run(0.03f);
        for (int i = 0; i < 200; i++)
        {
            Transform muzzle = player.shootPosition;
            Vector3 err = at - (muzzle.position + muzzle.forward * ((at.z - muzzle.position.z) / muzzle.forward.z));
            if (err.magnitude < 0.03f) break;
            Play.Do("drag " + (360 + (int)(err.x * 300)) + " " + (300 + (int)(err.y * 300)));
        }
        Play.Do("release");
        for (int i = 0; i < 300 && game.gameFlowState != InGameFlowState.Wait && game.gameFlowState != InGameFlowState.End; i++) Play.Run(0.1f);
    }

    [Fact]
    public void Explore()
    {
        List<string> log = new List<string>();
        Engine.Log = log.Add;
        Play.ToLobby();
        Common.mainUserInfo.currentStageIndex = 1;
        MainLobbyController._instance.OnEnterStage(GameDataBase.GetInstance().stageDatase[0]);
        Play.Run(5);
        InGameManager game = Common.InGmaeManager;
        for (int i = 0; i < 5; i++)
        {
            Fire(game, new Vector3(3, 0, 15));
            output.WriteLine(game.gameFlowState + " score " + game.stageController.currentScore + " bullets " + game.mainPlayer.equipGunController.remainBulletCount + " " + game.stageController.stageEndState);
        }
        Play.Run(3);
        Play.Output.GetStringBuilder().Clear();
        Play.Do("show");
        output.WriteLine(Play.Output.ToString());
        output.WriteLine("cash " + (int)Common.mainUserInfo.cash);
        Play.Do("tap InGameManager.OnStageContinueUseCash");
        Play.Run(1);
        Play.Output.GetStringBuilder().Clear();
        Play.Do("show");
        output.WriteLine(Play.Output.ToString());
        foreach (string l in log) output.WriteLine(l);
    }
}
