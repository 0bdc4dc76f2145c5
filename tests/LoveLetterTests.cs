using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LoveLetterTests
    {
        static void Push(Game game, int room, int code, string body)
        {
            var msg = new LitJson.JsonData();
            msg["code"] = code;
            msg["body"] = body;
            msg["fromserver"] = true;
            game.Server.Push(room, msg.ToJson());
        }

        [Fact]
        public void RobotRoom()
        {
            using (var game = new Game())
            {
                game.EnterHall(13);
                Assert.Equal("Hall", game.Scene);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.Wait(3);
                int room = NetManager.Instance().userData.curRoomData.roomid;
                int me = NetManager.Instance().userData.userid;
                game.Server.RoomMessage += (r, u, t) => System.Console.WriteLine("SENT " + t);
                Push(game, room, 1000, "{\"gamenum\":1,\"paiduicards\":[1,1,2,3,4,5,6,7,1,1,2],\"removecard\":[8],\"removecardfortwo\":[1,3,5],\"playerhandcards\":{\"" + me + "\":[1],\"0\":[4]},\"playerscore\":[0,0],\"playerisout\":[0,0],\"playeriswudi\":[0,0],\"nowactionuserid\":" + me + "}");
                game.Wait(3);
                System.Console.WriteLine(Player.Commands.Show("/Canvas/GameRoot"));
                Push(game, room, 1005, "{\"userid\":" + me + ",\"cardcode\":3}");
                game.Wait(2);
                System.Console.WriteLine(Player.Commands.Show("/Canvas/GameRoot"));
                Push(game, room, 1007, "{\"nowactionuserid\":" + me + ",\"playerhandcards\":{\"" + me + "\":[1,3],\"0\":[4]}}");
                game.Wait(2);
                System.Console.WriteLine(game.Scene);
                System.Console.WriteLine(Player.Commands.Show());
                System.Console.WriteLine(string.Join("\n", EngineHost.Exceptions.Select(e => e.ToString())));
            }
        }
    }
}
