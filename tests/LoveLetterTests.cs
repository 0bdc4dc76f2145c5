using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class LoveLetterTests
    {
        static void Push(Game game, int code, string body)
        {
            var msg = new JsonData();
            msg["code"] = code;
            msg["body"] = body;
            msg["fromserver"] = true;
            game.Server.Push(NetManager.Instance().userData.curRoomData.roomid, msg.ToJson());
        }

        static void Invoke(GameObject go, string component, string method, params object[] args)
        {
            Component c = go.GetComponents<Component>().First(x => x != null && x.GetType().Name == component);
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            EngineHost.Build(() => m.Invoke(c, args));
        }

        /// <summary>Drags a hand card onto a seat: the seat's trigger fires while the card is over it.</summary>
        static void DropOnSeat(Game game, string card, int seat)
        {
            GameObject go = game.Find("/Canvas/GameRoot/handCardRoot/" + card);
            var data = new PointerEventData(null);
            Invoke(go, "LLCard", "OnBeginDrag", data);
            Invoke(game.Find("/Canvas/GameRoot/PlayerRoot/" + seat), "LLPlayer", "OnTriggerEnter2D", go.GetComponent<Collider2D>());
            Invoke(go, "LLCard", "OnEndDrag", data);
        }

        /// <summary>Enters the robot room from the Hall's AI button; the server deals: me a Guard, the robot a Handmaid.</summary>
        static int StartRobotGame(Game game, List<string> sent)
        {
            game.EnterHall(13);
            game.Server.RoomMessage += (r, u, t) => { lock (sent) sent.Add(t); };
            Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
            game.WaitForScene("LoveLetter");
            Assert.Equal("LoveLetter", game.Scene);
            int me = NetManager.Instance().userData.userid;
            Push(game, 1000, "{\"gamenum\":1,\"paiduicards\":[1,1,2,3,5,6,7,1,1,2,4],\"removecard\":[8],\"removecardfortwo\":[1,3,5],\"playerhandcards\":{\"" + me + "\":[1],\"0\":[4]},\"playerscore\":[0,0],\"playerisout\":[0,0],\"playeriswudi\":[0,0],\"nowactionuserid\":" + me + "}");
            game.Wait(3);
            Push(game, 1005, "{\"userid\":" + me + ",\"cardcode\":3}");
            Push(game, 1007, "{\"nowactionuserid\":" + me + ",\"playerhandcards\":{\"" + me + "\":[1,3],\"0\":[4]}}");
            game.Wait(2);
            return me;
        }

        [Fact]
        public void RobotRoomGuardGuessesWrongThenTheRobotWinsTheGame()
        {
            using (var game = new Game())
            {
                var sent = new List<string>();
                int me = StartRobotGame(game, sent);
                Assert.Equal("第1轮", game.Find("/Canvas/GameRoot/RoundTextRoot/Text").GetComponent<UnityEngine.UI.Text>().text);
                Assert.NotNull(game.Find("/Canvas/GameRoot/PlayerRoot/1/PlayerCard/Handmaid"));
                Assert.Equal("你的回合，请出牌", game.Find("/Canvas/GameRoot/tipsRoot/Text").GetComponent<UnityEngine.UI.Text>().text);

                // a Baron needs a target: let go away from every seat, it goes back to the hand
                Invoke(game.Find("/Canvas/GameRoot/handCardRoot/Baron"), "LLCard", "OnBeginDrag", new PointerEventData(null));
                Invoke(game.Find("/Canvas/GameRoot/handCardRoot/Baron"), "LLCard", "OnEndDrag", new PointerEventData(null));
                game.Wait(0.5f);
                Assert.DoesNotContain(sent, t => t.Contains("\"code\":1002"));

                // the Guard on the robot, guessing a Prince
                DropOnSeat(game, "Guard", 1);
                game.Wait(1);
                Player.Commands.Call("/Canvas/GameRoot/guardGuessRoot", "LLGuardGuessPanel.CardClick", "5");
                game.Wait(1);
                Assert.Contains(sent, t => t.Contains("\"code\":1002") && t.Contains("\\\"cardcode\\\":1,\\\"touserid\\\":0,\\\"tocardcode\\\":5"));

                // the server: the guess was wrong; the robot plays its Handmaid, the round ends by comparing, the robot wins the game
                Push(game, 1006, "{\"userid\":" + me + ",\"cardcode\":1,\"touserid\":0,\"tocardcode\":5,\"chupaicards\":[1],\"playerhandcards\":{\"" + me + "\":[3],\"0\":[4]}}");
                game.Wait(3);
                Push(game, 1099, "{\"time\":300,\"turnnum\":9,\"exp_" + me + "\":5,\"gold_" + me + "\":-20,\"stand_" + me + "\":0,\"players\":[{\"nickname\":\"tester\",\"userid\":" + me + ",\"iconurl\":\"\",\"skinurl\":[]},{\"nickname\":\"机器人\",\"userid\":0,\"iconurl\":\"\",\"skinurl\":[]}],\"playerscore\":[3,7],\"sort_" + me + "\":2,\"sort_0\":1}");
                game.WaitFor(() => game.Find("/Canvas/GameRoot/GameOver") != null);
                string end = Player.Commands.Show("/Canvas/GameRoot/GameOver");
                Assert.Contains("nickname0 [Text \"机器人\"]", end);
                Assert.Contains("score0 [Text \"7分\"]", end);
                Assert.Contains("score1 [Text \"3分\"]", end);
            }
        }
    }
}
