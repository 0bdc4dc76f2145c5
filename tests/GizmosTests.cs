using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class GizmosTests
    {
        readonly ITestOutputHelper output;
        public GizmosTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>Logs in and enters the game's Hall the way the lobby does (tutorial already seen).</summary>
        static void EnterHall(Game game)
        {
            game.Server.AddUser("gizmo", "pw", "Gizmo");
            game.Wait(2);
            Player.Commands.Call("/Canvas/UIRoot/ReUseUI/Login", "LoginDlg.OnClick_Login", "1", "gizmo", "pw", "0");
            game.Wait(2);
            NetManager.Instance().userData.gameid = (int)GameType.Gizmos;
            PlayerPrefs.SetInt("Gizmos", 1);
            Player.Commands.Call("/Canvas/UIRoot", "UIRootManager.AfterDownloadAction", "false");
            game.Wait(1);
        }

        static int Stock(Gizmos_PlayerBean b) => b.BallNum + b.CardNum + b.wantCards.Count;

        static void WaitForMyTurn(Game game, Gizmos_GameControl gc)
        {
            for (int i = 0; i < 20 && gc.playerActionState != 1; i++) game.Wait(1);
            Assert.Equal(1, gc.playerActionState);
        }

        [Fact]
        public void SinglePlayerTakesABallAndTheRobotPlaysItsTurn()
        {
            using (var game = new Game())
            {
                EnterHall(game);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.Wait(4);
                Assert.Equal("Gizmos", game.Scene);
                var gc = game.Find("/Root").GetComponent<Gizmos_GameControl>();
                int robotSeat = 1 - gc.meSeat;
                Gizmos_PlayerBean me = gc.playerControls[gc.meSeat].playerBean, robot = gc.playerControls[robotSeat].playerBean;
                Assert.Equal("机器人" + (robotSeat + 1) + "号", robot.nickname);
                WaitForMyTurn(game, gc);
                int robotBefore = Stock(robot), balls = me.BallNum;

                Player.Commands.Call("/Root/layer_activeShow/Prefab_Ball(Clone)[0]", "Gizmos_BallControl.Btn_Click");
                game.Wait(2);
                Assert.True(me.BallNum > balls);
                // one ball a turn: a second one is refused
                balls = me.BallNum;
                Player.Commands.Call("/Root/layer_activeShow/Prefab_Ball(Clone)[1]", "Gizmos_BallControl.Btn_Click");
                game.Wait(2);
                Assert.Equal(balls, me.BallNum);

                Player.Commands.Call("/Root", "Gizmos_GameControl.Btn_FinishAction_Click");
                Assert.Equal(0, gc.playerActionState);
                WaitForMyTurn(game, gc);
                Assert.True(Stock(robot) > robotBefore);
                Assert.Equal(balls, me.BallNum);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Gizmos")));
            }
        }

        [Fact]
        public void TwoRobotsPlayAGameToItsEnd()
        {
            var messages = new List<AlvaraBaseMessageBean>();
            var master = new Gizmos_Master { mode = 1 };
            master.callback_SendMsg = m => messages.Add(JsonMapper.ToObject<AlvaraBaseMessageBean>(m));
            var seats = Enumerable.Range(0, 2).Select(i => new AlvaraBasePlayerBean { isrobot = true, playerId = i, seatNum = i, nickname = "R" + i, skinUrlList = new List<string> { "s" } }).ToList();
            master.StartMaster(seats);

            // the robots play at once: the game ends in the round a player reaches four level 3
            // cards or sixteen built ones, winner first
            Assert.Equal(125, messages.Last().code);
            var result = JsonMapper.ToObject<Gizmos_GameOverBean>(messages.Last().body).players;
            Assert.Contains(result, p => p.level3CardsNum > 3 || p.CardNum > 15);
            Assert.True(result[0].AllScore >= result[1].AllScore);
            Assert.Equal(new[] { 1, 2 }, result.Select(p => p.sortnum));
            // every turn is asked for seat by seat, and each ends with the seat's pass
            var turns = messages.Where(m => m.code == 3).Select(m => int.Parse(m.body)).ToList();
            Assert.Equal(Enumerable.Range(0, turns.Count).Select(i => i % 2), turns);
            Assert.Equal(turns.Count, messages.Count(m => m.code == 4 && JsonMapper.ToObject<Gizmos_PlayerActionBean>(m.body).actionType == 7));
        }
    }
}
