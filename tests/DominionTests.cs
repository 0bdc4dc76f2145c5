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
        public void RobotRoomPlaysTreasuresRefusesAProvinceBuysASilverAndEnds()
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
                Assert.Contains("ZiDongDaChuQianBi [Button]", Player.Commands.Show("/Canvas/UIRoot/Actions"));
                Assert.NotNull(game.Find("/Canvas/HandCardRoot/Copper"));
                Assert.NotNull(game.Find("/Canvas/HandCardRoot/Estate"));
                string supply = Player.Commands.Show("/Canvas/PurchaseCardRoot");
                foreach (string card in new[] { "Cellar", "Harbinger", "Village", "Library", "Sentry", "Artisan" })
                    Assert.Contains(card, supply);
                string players = Player.Commands.Show("/Canvas/UIRoot/Players");
                Assert.Contains("TextName [Text \"机器人\"]", players);

                // all treasures out: the server counts 3 coins
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_DAJIN");
                game.Wait(0.5f);
                Assert.Contains(sent, t => t.Contains("\"code\":706"));
                Push(game, 706, "{\"userid\":" + me + ",\"goldnum\":3,\"actionnum\":1,\"buynum\":1,\"nowactionuserid\":" + me + ",\"players\":[{\"userid\":" + me + ",\"handCardList\":[130,130],\"shownCardList\":[127,127,127],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3},{\"userid\":0,\"handCardList\":[127,127,127,127,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3}]}");
                game.Wait(3);

                // a Province costs 8: not bought with 3 coins
                Player.Commands.Click("/Canvas/ScoreCardRoot/Province/front");
                game.Wait(0.5f);
                Assert.DoesNotContain(sent, t => t.Contains("\"code\":703"));
                Player.Commands.Click("/Canvas/CashCardRoot/Silver/front");
                game.Wait(0.5f);
                Assert.Contains(sent, t => t.Contains("\"code\":703") && t.Contains("\\\"cardcode\\\":128"));
                Push(game, 703, "{\"userid\":" + me + ",\"cardcode\":128,\"goldnum\":0,\"buynum\":0,\"goldcardsnum\":[46,39,30],\"nowactionuserid\":" + me + "}");
                game.Wait(2);
                Assert.Contains("Num [Text \"39\"]", Player.Commands.Show("/Canvas/CashCardRoot/Silver"));

                // end of the turn; the robot's turn; the robot ends the game ahead
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_JIESHUGOUMAI");
                game.Wait(0.5f);
                Assert.Contains(sent, t => t.Contains("\"code\":712"));
                Push(game, 712, "{\"nowactionuserid\":0,\"actionnum\":1,\"buynum\":1,\"goldnum\":0}");
                game.Wait(1);
                Push(game, 799, "{\"usersort\":[0," + me + "],\"players\":[{\"userid\":0,\"nickname\":\"机器人\",\"iconurl\":\"\"},{\"userid\":" + me + ",\"nickname\":\"tester\",\"iconurl\":\"\"}],\"gameinfo\":\"{\\\"userpoints\\\":{\\\"0\\\":9,\\\"" + me + "\\\":3}}\",\"userturnnums\":{\"0\":12,\"" + me + "\":12},\"exp_" + me + "\":5,\"gold_" + me + "\":-20}");
                game.WaitFor(() => game.Find("/Canvas/GameEnd") != null && game.Find("/Canvas/GameEnd").activeSelf);
                string end = Player.Commands.Show("/Canvas/GameEnd");
                Assert.Contains("Text [Text \"机器人\"]\n    ScoreText [Text \"9分 12回合\"]", end);
                Assert.Contains("Text [Text \"tester\"]\n    ScoreText [Text \"3分 12回合\"]", end);
                Assert.Contains("textAwards0 [Text \"+5\"]", end);
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Dominion"));
            }
        }
    }
}
