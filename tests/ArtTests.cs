using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class ArtTests
    {
        readonly ITestOutputHelper output;
        public ArtTests(ITestOutputHelper output) { this.output = output; }

        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        [Fact]
        public void Scratch()
        {
            using (var game = new Game())
            {
                game.Server.Logged += s => output.WriteLine("SERVER " + s);
                game.Server.RoomMessage += (r, u, m) => output.WriteLine("SENT " + m);
                InRoom.LogIn(game, GameType.Art);
                int room = InRoom.Create(game, 3);
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":10}"));
                InRoom.WaitFor(game, () => game.Scene == "Art");
                game.Wait(0.5f);
                int me = InRoom.UserId;
                string hands = "[{\"playerId\":" + me + ",\"seatnum\":0,\"money\":100,\"handCard\":[1,102,203,305,415]},{\"playerId\":-101,\"seatnum\":1,\"money\":100,\"handCard\":[2,3,4,5,6]},{\"playerId\":-102,\"seatnum\":2,\"money\":100,\"handCard\":[7,8,9,10,11]}]";
                game.Server.Push(room, Env(201, "{\"nextPlayerId\":" + me + ",\"season\":1,\"initHand\":" + hands + "}"));
                game.Wait(12);
                var item = game.Find("/Game/slideView").transform.GetChild(1).gameObject;
                output.WriteLine("item " + item.name + " " + EngineHost.Drag(item, new Vector2(0, 600)));
                game.Wait(1);
                Player.Commands.Call("/Game", "Art_Game.Btn_HitCard");
                game.Wait(1);
                game.Server.Push(room, Env(203, "{\"nextPlayerId\":-101,\"playerId\":" + me + ",\"auctionWay\":1,\"auctionPrice\":0,\"auctionCard\":[1]}"));
                game.Wait(6);
                output.WriteLine(Player.Commands.Show("/Game/panelBidLandDialog"));
                Player.Commands.Call("/Game/panelBidLandDialog", "Art_PanelBidLandDialog.Confirm_BidPrice");
                Player.Commands.Call("/Game/panelBidLandDialog", "Art_PanelBidLandDialog.OnClickBtnAdd20");
                Player.Commands.Call("/Game/panelBidLandDialog", "Art_PanelBidLandDialog.Confirm_BidPrice");
                game.Wait(1);
                game.Server.Push(room, Env(207, "{\"playerId\":" + me + ",\"auctionPlayerId\":" + me + ",\"unionPlayerId\":-1,\"price\":20,\"auctionCard\":[1],\"biddingMap\":{\"" + me + "\":20},\"nextPlayerId\":-101}"));
                game.Wait(12);
                output.WriteLine(Player.Commands.Show("/Game/panelPlayers0"));
                game.Server.Push(room, Env(208, "{\"playerlist\":[{\"playerId\":" + me + ",\"score\":180,\"addGold\":10,\"addStanding\":3,\"addExp\":20},{\"playerId\":-101,\"score\":100},{\"playerId\":-102,\"score\":90}]}"));
                game.Wait(5);
                output.WriteLine(Player.Commands.Show());
                foreach (var e in EngineHost.Exceptions) output.WriteLine(e.ToString());
            }
        }
    }
}
