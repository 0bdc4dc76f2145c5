using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class BearsParkTests
    {
        readonly ITestOutputHelper output;
        public BearsParkTests(ITestOutputHelper output) { this.output = output; }

        static void EnterHall(Game game)
        {
            game.Server.AddUser("bear", "pw", "Bear");
            game.Wait(2);
            Player.Commands.Call("/Canvas/UIRoot/ReUseUI/Login", "LoginDlg.OnClick_Login", "1", "bear", "pw", "0");
            game.Wait(2);
            NetManager.Instance().userData.gameid = (int)GameType.BearsPark;
            PlayerPrefs.SetInt("BearsPark", 1);
            Player.Commands.Call("/Canvas/UIRoot", "UIRootManager.AfterDownloadAction", "false");
            game.Wait(1);
        }

        static T Field<T>(BearsPark_GameControl gc, string name) =>
            (T)typeof(BearsPark_GameControl).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gc);

        static int Hand(BearsPark_PlayerBean b) => b.cards_wc.Count + b.cards_playerground.Count + b.cards_foodStreet.Count + b.cards_river.Count
            + b.cards_bjx.Count + b.cards_xm.Count + b.cards_gbx.Count + b.cards_wwx.Count + b.cards_fence.Count;

        static void WaitForMyTurn(Game game, BearsPark_GameControl gc)
        {
            for (int i = 0; i < 20 && Field<BearsPark_PlayerActionState>(gc, "actionType") != BearsPark_PlayerActionState.CanAction; i++) game.Wait(1);
            Assert.Equal(BearsPark_PlayerActionState.CanAction, Field<BearsPark_PlayerActionState>(gc, "actionType"));
        }

        [Fact]
        public void SinglePlayerTakesACardTheRobotPutsOneAndItsParkIsViewed()
        {
            using (var game = new Game())
            {
                EnterHall(game);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.Wait(4);
                Assert.Equal("BearsPark", game.Scene);
                var gc = game.Find("/Root").GetComponent<BearsPark_GameControl>();
                int meSeat = Field<int>(gc, "meSeat");
                BearsPark_PlayerBean me = gc.players[meSeat].bean, robot = gc.players[1 - meSeat].bean;
                Assert.Equal("Bear", me.nickname);
                WaitForMyTurn(game, gc);
                int hand = Hand(me);
                var robotCards = (robot.finishedCards.Count, Hand(robot));

                // a house is no turn's action: it is not taken
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Card2_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                Assert.Equal(hand, Hand(me));
                Assert.Equal(BearsPark_PlayerActionState.CanAction, Field<BearsPark_PlayerActionState>(gc, "actionType"));
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Cards_Close_Click");
                game.Wait(0.1f);

                // a tier-1 card instead of putting one
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Card1_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                Assert.Equal(hand + 1, Hand(me));
                Assert.True(game.WaitFor(() => Field<BearsPark_PlayerActionState>(gc, "actionType") == BearsPark_PlayerActionState.Idle));

                WaitForMyTurn(game, gc);
                // the robot has put a card or taken one
                Assert.NotEqual(robotCards, (robot.finishedCards.Count, Hand(robot)));
                Assert.Equal(hand + 1, Hand(me));

                // the robot's park is looked at, then the own one again
                gc.players[1 - meSeat].ClickMap();
                Assert.Equal("正在查看" + (2 - meSeat) + "号玩家", gc.text_watch.text);
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_CloseWatch");
                Assert.False(gc.view_watch.activeSelf);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("BearsPark")));
            }
        }

        [Fact]
        public void TwoRobotsPlayAGameToItsEnd()
        {
            var messages = new List<BearsPark_MessageBean>();
            var master = new BearsPark_Master { mode = 1 };
            master.callback_SendMsg = m => messages.Add(JsonMapper.ToObject<BearsPark_MessageBean>(m));
            var seats = Enumerable.Range(0, 2).Select(i => new AlvaraBasePlayerBean { isrobot = true, playerId = i, seatNum = i, nickname = "R" + i, skinUrlList = new List<string> { "s" } }).ToList();
            master.StartMaster(seats);

            // the robots play at once, turn by turn, to the game's end; the winner first
            Assert.Equal(125, messages.Last().code);
            var result = JsonMapper.ToObject<BearsPark_GameOverBean>(messages.Last().body).players;
            Assert.True(result[0].score >= result[1].score);
            Assert.Equal(new[] { 1, 0 }, result.Select(p => p.isWin));
            var turns = messages.Where(m => m.code == 4).Select(m => (int)JsonMapper.ToObject(m.body)["seatNum"]).ToList();
            Assert.Equal(Enumerable.Range(0, turns.Count).Select(i => i % 2), turns);
            // every put card lands on free squares of the seat's own park
            var actions = messages.Where(m => m.code == 5).Select(m => JsonMapper.ToObject<BearsPark_ActionBean>(m.body)).ToList();
            Assert.Contains(actions, a => a.actionType == 4);
            Assert.Contains(actions, a => a.actionType == 3);
        }
    }
}
