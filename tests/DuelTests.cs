using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class DuelTests
    {
        readonly ITestOutputHelper output;
        public DuelTests(ITestOutputHelper output) { this.output = output; }

        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        [Fact]
        public void Scratch()
        {
            using (var game = new Game())
            {
                game.Server.Logged += s => output.WriteLine("SERVER " + s);
                InRoom.LogIn(game, GameType.Duel);
                output.WriteLine(game.Scene);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                InRoom.WaitFor(game, () => game.Scene == "Duel");
                game.Wait(0.5f);
                output.WriteLine(game.Scene);
                int room; lock (game.Server.Sync) room = game.Server.Rooms[0].Id;
                game.Server.RoomMessage += (r, u, m) => output.WriteLine("SENT " + m);
                int me = InRoom.UserId;
                game.Server.Push(room, Env(350, "{\"playerId\":" + me + ",\"wonders\":[1,2,3,4,5,6,7,8],\"develops\":[401,402,403,404,405],\"turn\":1}"));
                game.Wait(2);
                var pw = game.Find("/Canvas/PanelSelectWonderCard").GetComponent<Duel_PanelSelectWonderCard>();
                output.WriteLine("CB " + (((NetRecvMsgDuel)NetManager.Instance().netRecvMsg.gameRecvMsg).recvMessageCallback == (object)Duel_Game.Instance()) + " " + EngineHost.PathOf(((Duel_Game)((NetRecvMsgDuel)NetManager.Instance().netRecvMsg.gameRecvMsg).recvMessageCallback).gameObject) + " alive " + (((Duel_Game)((NetRecvMsgDuel)NetManager.Instance().netRecvMsg.gameRecvMsg).recvMessageCallback) != null));
                output.WriteLine("N " + game.Find("/Canvas/PanelSelectWonderCard").GetComponents<Duel_PanelSelectWonderCard>().Length + " same " + (pw == Duel_Game.Instance().panelSelectWonderCard) + " " + Duel_Game.runMode + " " + Duel_Game.gameScenceFine);
                foreach (var f in typeof(Duel_PanelSelectWonderCard).GetFields(System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance)) output.WriteLine("F " + f.Name + "=" + f.GetValue(pw));
                Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "0");
                Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_Confirm");
                Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "1");
                Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_Confirm");
                game.Wait(1);
                game.Server.Push(room, Env(351, "{\"playerId\":" + me + ",\"turn\":-1,\"confirmId\":" + me + ",\"cardNo\":[1,2]}"));
                game.Wait(2);
                game.Server.Push(room, Env(352, "{\"playerId\":" + me + ",\"eraAge\":1,\"conflictIndicator\":0,\"eraData\":[101,102,103,104,105,106,107,108,109,110,111,112,113,114,115,116,117,118,119,120]}"));
                game.Wait(8);
                var card = Duel_Game.Instance().GetTableEraCard(120);
                output.WriteLine("card " + card.EnableSelected() + " " + card.gameObject.activeInHierarchy);
                EngineHost.Click(card.gameObject);
                game.Wait(0.5f);
                output.WriteLine(Player.Commands.Show("/Canvas/PanelBuildEraCard"));
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Build");
                game.Wait(1);
                game.Server.Push(room, Env(358, "{\"playerId\":" + me + ",\"eraCard\":120,\"wonderCard\":-1,\"actionType\":0,\"action\":{\"actionType\":0}}"));
                game.Wait(4);
                output.WriteLine(Player.Commands.Show("/Canvas/PanelPlayerSelfInfo"));
                game.Server.Push(room, Env(360, "{\"winner\":" + me + ",\"winType\":2,\"playerlist\":[{\"playerId\":" + me + ",\"score\":12,\"addExp\":20,\"addGold\":30,\"addStanding\":5},{\"playerId\":0,\"score\":3,\"addExp\":0,\"addGold\":0,\"addStanding\":0}]}"));
                game.Wait(3);
                output.WriteLine(Player.Commands.Show("/Canvas/PanelGameOver"));
                foreach (var e in EngineHost.Exceptions) output.WriteLine(e.ToString());
            }
        }
    }
}
