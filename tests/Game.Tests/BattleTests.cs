using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests
{
    readonly ITestOutputHelper log;
    public BattleTests(ITestOutputHelper log) { this.log = log; }

    [Fact]
    public void Explore()
    {
        NetworkManager.packetEventHandlers.Clear();
        Play.Start("1_Lobby");
        Play.Run(1);
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Multi");
        Play.Run(1);
        Common.mainUserInfo.gold = 5000;
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        Play.Run(20);
        var igm = Play.Find<InGameManager>();
        for (int i = 0; i < 40 && igm != null; i++)
        {
            Play.Run(3);
            var nm = NetworkManager.Instance;
            log.WriteLine($"t={Time.time} state={igm.gameFlowState} myTurn={nm.isMyTurn} turn={nm.turnCount} set={nm.setTurn} score={nm.myScore}:{nm.rivalScore} win={string.Join(",", nm.turnWinInfo)} main={igm.mainPlayer.isPlayerControl}/{igm.mainPlayer.playerState} rival={igm.rivalPlayer.isPlayerControl}/{igm.rivalPlayer.playerState}");
        }
        var sw = new System.IO.StringWriter();
        GameHost.Show(sw);
        log.WriteLine(sw.ToString());
    }
}
