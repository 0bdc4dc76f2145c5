using System.Collections.Generic;
using System.Linq;
using CatanIsland;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.InRoom;

namespace Tests
{
    public class CatanIslandTests
    {
        const string Buy = "/Root/Canvas/ViewBuyResource", Choose = "/Root/Canvas/ViewChooseResources";

        static string Label(Game game, string button) => game.Find(button + "/1").GetComponent<Text>().text;

        static string Toast(GameControl control) => control.toast.transform.Find("Text").GetComponent<Text>().text;

        /// <summary>The table the server restores: each seat's resources by type (wood..stone) and the ports it reaches.</summary>
        static string Table(int me, int awaited, params (int seat, int id, int[] resource, int[] ports)[] seats) =>
            "{\"playerId\":" + me + ",\"currentSeatNum\":" + awaited + ",\"actionType\":6,\"playerTableInfos\":[" + string.Join(",", seats.Select(s =>
                "{\"seatNum\":" + s.seat + ",\"playerId\":" + s.id + ",\"resource\":[" + string.Join(",", s.resource) + "],\"reachPorts\":[" + string.Join(",", s.ports) + "]}")) + "]}";

        /// <summary>A room of two as the lobby holds it once the server starts the game: the scene loads Online.</summary>
        static (int room, int me, int other, GameControl control) StartOnline(Game game)
        {
            LogIn(game, GameType.CatanIsland);
            int room = Create(game, 2);
            int other = game.Server.AddUser("13800000002", "secret", "乙").Id;
            NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = other, nickName = "乙", seatNum = 1 });
            EngineHost.Build(() =>
            {
                NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.Online);
                SwitchScene.nextSceneName = GameType.CatanIsland.ToString();
                SceneManager.LoadScene("Switch");
            });
            Assert.True(WaitFor(game, () => game.Scene == "CatanIsland"));
            game.Wait(0.5f);
            return (room, UserId, other, game.Find("/Root").GetComponent<GameControl>());
        }

        [Fact]
        public void OnlineTradeWithTheBankIsSentAndTheServersResultChangesTheHand()
        {
            using (var game = new Game())
            {
                var (room, me, other, control) = StartOnline(game);
                var sent = Record(game);
                Assert.Equal(0, control.meSeat);
                Assert.Equal("乙", control.playerControls[1].bean.nickname);
                game.Server.Push(room, Env(100, Table(me, 1, (0, me, new[] { 5, 1, 0, 2, 3 }, new[] { 6 }), (1, other, new[] { 0, 0, 4, 0, 0 }, new int[0]))));
                game.Wait(0.5f);

                // out of turn the bank is closed
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Trade_Click");
                Assert.False(game.Find(Buy).activeSelf);
                Assert.Equal("还没轮到你", Toast(control));

                game.Server.Push(room, Env(201, "{\"nextSeatNum\":0,\"nextPlayerId\":" + me + ",\"actionType\":6}"));
                game.Wait(0.5f);
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Trade_Click");
                Assert.Equal("5", Label(game, Buy + "/Copys/1"));
                // one brick cannot pay even the common port's 3:1; five wood can
                Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.ResourceClick", "5");
                Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.ResourceCopyClick", "2");
                Assert.False(game.Find(Buy + "/img_own").activeSelf);
                Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.ResourceCopyClick", "1");
                Assert.Equal("3:1", game.Find(Buy + "/text_percent").GetComponent<Text>().text);
                Assert.Equal("2", Label(game, Buy + "/Copys/1"));
                Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.Btn_sure_Click");
                game.Wait(0.5f);
                Assert.False(game.Find(Buy).activeSelf);
                Assert.Single(Codes(sent, 301), m => m.Contains("\\\"actionType\\\":6") && m.Contains("\\\"castoff\\\":[1,1,1]") && m.Contains("\\\"resource\\\":[5]"));

                // the server's result: three wood paid, a stone bought
                game.Server.Push(room, Env(202, "{\"seatNum\":0,\"playerId\":" + me + ",\"actionType\":6,\"castoff\":[1,1,1],\"resource\":[5]}"));
                game.Wait(0.5f);
                Assert.Equal((2, 4), (control.playerControls[0].wood, control.playerControls[0].stone));

                game.Server.Push(room, Env(125, "{\"winnerId\":" + other + ",\"playerlist\":[]}"));
                game.Wait(0.5f);
                Assert.Equal("乙 获胜", Toast(control));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("CatanIsland")));
            }
        }

        [Fact]
        public void ADiscardAskedByTheServerTakesHalfTheHandAndNoMore()
        {
            using (var game = new Game())
            {
                var (room, me, other, control) = StartOnline(game);
                var sent = Record(game);
                game.Server.Push(room, Env(100, Table(me, 1, (0, me, new[] { 1, 0, 2, 0, 2 }, new int[0]), (1, other, new[] { 1, 1, 1, 1, 1 }, new int[0]))));
                // a 7: the server asks this player to give up half of five cards
                game.Server.Push(room, Env(201, "{\"nextSeatNum\":0,\"actionType\":9}"));
                game.Wait(0.5f);
                Assert.True(game.Find(Choose).activeSelf);
                Assert.Equal("请弃掉2张资源", game.Find(Choose + "/text_info").GetComponent<Text>().text);

                // no brick to give; a third card is refused
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "2");
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "3");
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "5");
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "5");
                Assert.Equal(("0", "1", "1"), (Label(game, Choose + "/Copys/2"), Label(game, Choose + "/Copys/3"), Label(game, Choose + "/Copys/5")));
                Assert.Equal("1", Label(game, Choose + "/Btns/5"));
                // taken back, then the second stone again
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceCopyClick", "3");
                Assert.False(game.Find(Choose + "/Btn_Sure").GetComponent<Button>().interactable);
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "5");
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.Btn_sure_Click");
                game.Wait(0.5f);
                Assert.Single(Codes(sent, 301), m => m.Contains("\\\"actionType\\\":9") && m.Contains("\\\"castoff\\\":[5,5]"));

                game.Server.Push(room, Env(202, "{\"seatNum\":0,\"actionType\":9,\"castoff\":[5,5]}"));
                game.Server.Push(room, Env(202, "{\"seatNum\":1,\"actionType\":9,\"castoff\":[1,3]}"));
                game.Wait(0.5f);
                Assert.Equal(0, control.playerControls[0].stone);
                Assert.Equal((0, 0, 1), (control.playerControls[1].wood, control.playerControls[1].sheep, control.playerControls[1].rice));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("CatanIsland")));
            }
        }

        [Fact]
        public void TheBankRateFollowsThePortsTheHandReaches()
        {
            using (var game = new Game())
            {
                var (room, me, other, control) = StartOnline(game);
                game.Server.Push(room, Env(100, Table(me, 0, (0, me, new[] { 4, 2, 3, 1, 0 }, new[] { 2 }), (1, other, new[] { 3, 0, 0, 0, 0 }, new int[0]))));
                game.Wait(0.5f);
                // brick at its own port 2:1, sheep at no port 4:1 (three are too few), wood 4:1
                Assert.Equal(new[] { 4, 2, -1, -1, -1 }, Enumerable.Range(1, 5).Select(t => control.JudgeBuyResourcePayNum(0, t)).ToArray());
                Assert.Equal(-1, control.JudgeBuyResourcePayNum(1, 1));
                // the view shows the brick port only
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Trade_Click");
                Assert.Equal(new[] { false, true, false, false, false }, Enumerable.Range(0, 5).Select(i => game.Find(Buy + "/Icons/" + i).activeSelf).ToArray());
            }
        }

        [Fact]
        public void ReplayShowsTheRecordedActionsAndOpensNoPickerForTheViewer()
        {
            using (var game = new Game())
            {
                game.Wait(0.5f);
                // the record of two players' game, replayed by one who watched it: no seat, no input
                EngineHost.Build(() =>
                {
                    NetManager.Instance().userData.userid = 900;
                    NetManager.Instance().userData.gameid = (int)GameType.CatanIsland;
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 501, nickName = "甲", seatNum = 0 });
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 502, nickName = "乙", seatNum = 1 });
                    NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.History);
                    SwitchScene.nextSceneName = GameType.CatanIsland.ToString();
                    SceneManager.LoadScene("Switch");
                });
                Assert.True(WaitFor(game, () => game.Scene == "CatanIsland"));
                game.Wait(0.5f);
                var control = game.Find("/Root").GetComponent<GameControl>();
                System.Action<int, string> replay = (code, body) => EngineHost.Build(() => NetManager.Instance().netRecvMsg.RecvMessageInGame(Env(code, body)));
                replay(100, Table(900, 0, (0, 501, new[] { 4, 0, 2, 0, 2 }, new int[0]), (1, 502, new[] { 0, 3, 0, 0, 0 }, new[] { 2 })));
                replay(201, "{\"nextSeatNum\":0,\"actionType\":9}");
                game.Wait(2.5f);
                Assert.False(game.Find(Choose).activeSelf);
                Assert.Equal("等待1号玩家执行", Toast(control));
                replay(202, "{\"seatNum\":0,\"actionType\":9,\"castoff\":[1,1,3,5]}");
                replay(202, "{\"seatNum\":1,\"actionType\":6,\"castoff\":[2,2],\"resource\":[4]}");
                replay(125, "{\"winnerId\":502,\"playerlist\":[]}");
                game.Wait(7);
                Assert.Equal(new[] { 2, 0, 1, 0, 1 }, new[] { control.playerControls[0].wood, control.playerControls[0].brick, control.playerControls[0].sheep, control.playerControls[0].rice, control.playerControls[0].stone });
                Assert.Equal((1, 1), (control.playerControls[1].brick, control.playerControls[1].rice));
                Assert.Equal("乙 获胜", Toast(control));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("CatanIsland")));
            }
        }
    }
}
