using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class SaboteurTests
    {
        readonly ITestOutputHelper output;
        public SaboteurTests(ITestOutputHelper output) { this.output = output; }

        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        [Fact]
        public void Scratch()
        {
            using (var game = new Game())
            {
                game.Server.Logged += s => output.WriteLine("SERVER " + s);
                game.Server.RoomMessage += (r, u, m) => output.WriteLine("SENT " + m);
                InRoom.LogIn(game, GameType.Saboteur);
                output.WriteLine(game.Scene);
                int room = InRoom.Create(game, 3);
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":17}"));
                InRoom.WaitFor(game, () => game.Scene == "Saboteur");
                game.Wait(0.5f);
                int me = InRoom.UserId;
                string players = "[{\"userid\":" + me + ",\"nickName\":\"甲\",\"role\":0,\"brokenToolList\":[],\"handCardList\":[5,22,25,31,21,6],\"peekList\":[]}," +
                    "{\"userid\":-101,\"nickName\":\"乙\",\"role\":1,\"brokenToolList\":[1],\"handCardList\":[],\"peekList\":[]}," +
                    "{\"userid\":-102,\"nickName\":\"丙\",\"role\":0,\"brokenToolList\":[],\"handCardList\":[],\"peekList\":[]}]";
                var start = new LitJson.JsonData { ["playerdatalist"] = players, ["mapinfo"] = "{\"0\":1,\"2\":1,\"4\":1,\"42\":2}", ["playerscoreslist"] = "[{\"playerId\":" + me + ",\"score\":0},{\"playerId\":-101,\"score\":0},{\"playerId\":-102,\"score\":0}]",
                    ["cardstackcount"] = 40, ["biground"] = 1, ["treasureshownlist"] = "[0,0,0]" };
                game.Server.Push(room, Env(1900, start.ToJson()));
                game.Wait(12);
                var turn = new LitJson.JsonData { ["userid"] = me, ["playerindex"] = 0, ["availabledict"] = "{\"5\":[[37,1,1],[41,1,0]],\"6\":[]}" };
                game.Server.Push(room, Env(1901, turn.ToJson()));
                game.Wait(1);
                EngineHost.Click(game.Find("/Canvas/GameRoot/HandCardRoot/card5"));
                game.Wait(0.2f);
                EngineHost.Click(game.Find("/Canvas/GameRoot/MazeRoot/Pos37"));
                game.Wait(0.2f);
                output.WriteLine(Player.Commands.Show("/Canvas/GameRoot/MazeConfirm"));
                EngineHost.Click(game.Find("/Canvas/GameRoot/MazeConfirm/buttonConfirm"));
                game.Wait(1);
                var act = new LitJson.JsonData { ["userid"] = me, ["playerindex"] = 0, ["round"] = 1, ["cardstackcount"] = 39, ["handcardlist"] = "[22,25,31,21,6,7]", ["getcardid"] = 7,
                    ["action"] = 1, ["cardid"] = 5, ["posindex"] = 37, ["cardindex"] = 0, ["rotate"] = 0 };
                game.Server.Push(room, Env(1903, act.ToJson()));
                game.Wait(4);
                output.WriteLine(Player.Commands.Show("/Canvas/GameRoot"));
                foreach (var e in EngineHost.Exceptions) output.WriteLine(e.ToString());
            }
        }
    }
}
