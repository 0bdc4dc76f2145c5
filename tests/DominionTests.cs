using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DominionTests
    {
        static void Push(Game game, int code, string body)
        {
            var msg = new JsonData();
            msg["code"] = code;
            msg["body"] = body;
            msg["fromserver"] = true;
            game.Server.Push(NetManager.Instance().userData.curRoomData.roomid, msg.ToJson());
        }

        [Fact]
        public void RobotRoomDealsTheSupplyAndSeatsBothPlayers()
        {
            using (var game = new Game())
            {
                var sent = new List<string>();
                game.EnterHall(9);
                game.Server.RoomMessage += (r, u, t) => { lock (sent) sent.Add(t); };
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.WaitForScene("Dominion");
                Assert.Equal("Dominion", game.Scene);
                int me = NetManager.Instance().userData.userid;
                Push(game, 700, "{\"actioncards\":[101,104,107,108,111,115,119,121,124,126],\"actioncardsnum\":[10,10,10,10,10,10,10,10,10,10],\"goldcards\":[127,128,129],\"goldcardsnum\":[46,40,30],\"pointcards\":[130,131,132,133],\"pointcardsnum\":[8,8,8,10],\"players\":[{\"userid\":" + me + ",\"seatNum\":0,\"handCardList\":[127,127,127,130,130],\"readyCardList\":[127,127,127,127,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3},{\"userid\":0,\"seatNum\":1,\"handCardList\":[127,127,127,127,130],\"readyCardList\":[127,127,127,130,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3}],\"nowactionuserid\":" + me + ",\"actionnum\":1,\"buynum\":1,\"goldnum\":0}");
                game.Wait(5);
                System.Console.WriteLine(Player.Commands.Show("/Canvas/HandCardRoot") + Player.Commands.Show("/Canvas/UIRoot/Actions"));
                System.Console.WriteLine("EXC " + string.Join("\n", EngineHost.Exceptions.Select(e => e.ToString())));
                string supply = Player.Commands.Show("/Canvas/PurchaseCardRoot");
                foreach (string card in new[] { "Cellar", "Harbinger", "Village", "Library", "Sentry", "Artisan" })
                    Assert.Contains(card, supply);
                Assert.NotNull(game.Find("/Canvas/CashCardRoot/Gold"));
                Assert.NotNull(game.Find("/Canvas/ScoreCardRoot/Province"));
                string players = Player.Commands.Show("/Canvas/UIRoot/Players");
                Assert.Contains("TextName [Text \"tester\"]", players);
                Assert.Contains("TextName [Text \"机器人\"]", players);
                Assert.Contains("TextScore [Text \"得分: 3\"]", players);
            }
        }
    }
}
