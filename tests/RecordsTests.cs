using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The lobby's records: a game's record kept by the server, my records, the featured list, replays, achievements, ranks.</summary>
    public class RecordsTests
    {
        const string Records = "/Canvas/RecordInfo/Scroll View/Viewport/Content";
        const string Item = Records + "/RecordInfoItem(Clone)";

        static UserData Me => NetManager.Instance().userData;

        static string Env(int code, string body) => InRoom.Env(code, body);

        static string Members(int me) => "{\"playerlist\":[" + string.Join(",", new[] { me, -201, -202 }.Select((u, i) =>
            "{\"userid\":" + u + ",\"nickname\":\"" + (u == me ? "甲" : "乙" + i) + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}")) + "]}";

        /// <summary>
        /// A game of Uno played in a room here, the server's part pushed: the deal, my turn, my blue 3 cast, the end.
        /// The server is told the game is over with the scores (乙1 wins); the player leaves for the hall.
        /// </summary>
        static int PlayUno(Game game, bool play = true)
        {
            InRoom.LogIn(game, GameType.Uno);
            int room = InRoom.Create(game, 3), me = InRoom.UserId;
            game.Server.Push(room, Env(1, Members(me)));
            game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":16}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno"));
            game.Wait(0.5f);
            game.Server.Push(room, Env(301, "[{\"userid\":" + me + ",\"cardList\":[1,2,3,4,5,6,31]},{\"userid\":-201,\"cardList\":[13,14,15,16,17,18,19]},{\"userid\":-202,\"cardList\":[39,40,41,42,43,44,45]},{\"userid\":-1,\"cardList\":[9]}]"));
            if (play) game.Wait(6);
            game.Server.Push(room, Env(302, "{\"userid\":" + me + "}"));
            if (play)
            {
                game.Wait(0.5f);
                Transform hand = game.Find("/Canvas/CardsBtm").transform;
                int slot = Enumerable.Range(0, hand.childCount).First(i => hand.GetChild(i).gameObject.activeSelf && hand.GetChild(i).GetComponent<Uno_CardInHand>().GetCardID() == 3);
                Player.Commands.Drag("/Canvas/CardsBtm/prefab_cardBtm(Clone)[" + slot + "]", 0, 1000);
                game.Wait(0.5f);
            }
            game.Server.Push(room, Env(304, "{\"userid\":" + me + ",\"cardid\":3,\"drawcardidlist\":\"[]\",\"unodrawcards\":\"\"}"));
            if (play) game.Wait(1);
            game.Server.Push(room, Env(125, "[{\"userid\":-201,\"nickname\":\"乙1\",\"sortnum\":1,\"score\":60},{\"userid\":" + me + ",\"nickname\":\"甲\",\"sortnum\":2,\"score\":0},{\"userid\":-202,\"nickname\":\"乙2\",\"sortnum\":3,\"score\":0}]"));
            game.Wait(1);
            Assert.True(game.Server.EndGame(room, new Dictionary<int, int> { [-201] = 60, [me] = 0, [-202] = 0 }));
            game.Run("call /Canvas/GameController Uno_GameController.OnClick_Quit");
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
            game.Wait(1);
            return room;
        }

        static string Step(Game game) => game.Find("/Canvas/Replay/num").GetComponent<UnityEngine.UI.Text>().text;

        static void OpenMyRecords(Game game)
        {
            game.Run("call /Canvas/HallBottom HallBottomDlg.OnClick_Personal");
            game.Run("call /Canvas/Personal PersonalDlg.OnClick_RecordInfo");
            Assert.True(game.WaitFor(() => game.Find(Item) != null, 5));
        }

        [Fact]
        public void AGamePlayedHereIsKeptAndItsRecordReplaysInTheGameToTheSameEnd()
        {
            using (var game = new Game())
            {
                PlayUno(game);
                var record = Assert.Single(game.Server.Records);
                Assert.Equal(7, record.Lines.Count);       // the room, its players, the deal, the turn, my cast as sent, the cast, the end

                OpenMyRecords(game);
                string shown = game.Run("show " + Item);
                Assert.Contains("乙1", shown);
                Assert.Contains("60", shown);
                game.Run("call \"" + Item + "\" RecordInfoItem.OnClick_WatchRecord");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno" && game.Find("/Canvas/Replay") != null, 8));
                Assert.Equal(RunMode.Replay, Uno_GameController.runMode);
                Uno_GameController ctl = Uno_GameController.Instance();

                // paused, the record stays at its step; next plays one message; play goes on, four times as fast
                Assert.True(InRoom.WaitFor(game, () => Step(game) == "1/5", 10));
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Pause");
                game.Wait(5);
                Assert.Equal("1/5", Step(game));
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_PlayNext");
                Assert.Equal("2/5", Step(game));
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_SpeedUp4Times");
                Assert.Equal(4, Time.timeScale);
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Play");
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameOver") != null, 20));
                Assert.Equal("5/5", Step(game));
                Assert.Contains("sprBlue3", game.Run("show /Canvas/GameController/imgRevealCard"));
                Assert.Equal(new[] { 6, 7, 7 }, ctl.GetPlayerList().Select(p => p.cardIDList.Count));
                string end = game.Run("show /Canvas/GameOver");
                Assert.Contains("nickname0 [Text \"乙1\"]", end);
                Assert.Contains("score0 [Text \"60分\"]", end);

                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Return");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
                Assert.True(NetManager.Instance().enterRecordMode);
                Assert.Equal(1, Time.timeScale);
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    }
}
