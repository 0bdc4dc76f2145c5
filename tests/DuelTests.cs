using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DuelTests
    {
        // era 1 table: ids 101..120 in the server's order (the last row, 115..120, lies free)
        const string Era1 = "[101,102,103,104,105,106,107,108,109,110,111,112,113,114,115,116,117,118,119,120]";

        /// <summary>From the Hall's AI button to the first era card: wonders picked, era 1 dealt, my turn.</summary>
        static int RobotGameAtMyFirstTurn(Game game, List<string> sent)
        {
            InRoom.LogIn(game, GameType.Duel);
            Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Duel"));
            game.Wait(0.5f);
            int room; lock (game.Server.Sync) room = game.Server.Rooms[0].Id;
            int me = InRoom.UserId;
            game.Server.Push(room, InRoom.Env(350, "{\"playerId\":" + me + ",\"wonders\":[1,2,3,4,5,6,7,8],\"develops\":[401,402,403,404,405],\"turn\":1}"));
            game.Wait(1);
            // turn 1 takes two wonders: one is refused
            Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "0");
            Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_Confirm");
            game.Wait(0.5f);
            Assert.Contains("请选择2张", InRoom.Message());
            Assert.Empty(InRoom.Codes(sent, 301));
            Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "1");
            Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_Confirm");
            game.Wait(0.5f);
            Assert.Contains("\\\"cardNo\\\":[1,2]", Assert.Single(InRoom.Codes(sent, 301)));
            game.Server.Push(room, InRoom.Env(351, "{\"playerId\":" + me + ",\"turn\":-1,\"confirmId\":" + me + ",\"cardNo\":[1,2]}"));
            game.Wait(1.5f);
            game.Server.Push(room, InRoom.Env(352, "{\"playerId\":" + me + ",\"eraAge\":1,\"conflictIndicator\":0,\"eraData\":" + Era1 + "}"));
            Assert.True(InRoom.WaitFor(game, () => Duel_Game.Instance().GetTableEraCard(120) != null && Duel_Game.Instance().GetTableEraCard(120).highLightObject.activeSelf, 10));
            return room;
        }

        [Fact]
        public void RobotGameFromTheAiButtonBuildsAnEraCardAndEndsOnTheWinPanel()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = RobotGameAtMyFirstTurn(game, sent), me = InRoom.UserId;

                // a free card of the last row: 120 wants one silk, bought for 2 of my 7 gold
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(120).gameObject);
                game.Wait(0.5f);
                Assert.Contains("textBuild [Text \"-2金\"]", Player.Commands.Show("/Canvas/PanelBuildEraCard"));
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Build");
                game.Wait(0.5f);
                Assert.Contains("\\\"eraCard\\\":120,\\\"wonderCard\\\":-1,\\\"actionType\\\":0,\\\"wanted\\\":{\\\"silk\\\":1", Assert.Single(InRoom.Codes(sent, 302)));

                game.Server.Push(room, InRoom.Env(358, "{\"playerId\":" + me + ",\"eraCard\":120,\"wonderCard\":-1,\"actionType\":0,\"action\":{\"actionType\":0}}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Canvas/PanelPlayerSelfInfo").Contains("TextGold [Text \"5\"]"), 8));
                string self = Player.Commands.Show("/Canvas/PanelPlayerSelfInfo");
                Assert.Contains("TextScore [Text \"1\"]", self);
                Assert.Matches("GreenNum\\s+TextNum \\[Text \"1\"\\]", self);

                game.Server.Push(room, InRoom.Env(360, "{\"winner\":" + me + ",\"winType\":2,\"playerlist\":[{\"playerId\":" + me + ",\"score\":12,\"addExp\":20,\"addGold\":30,\"addStanding\":5},{\"playerId\":0,\"score\":3}]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/PanelGameOver").activeSelf));
                string over = Player.Commands.Show("/Canvas/PanelGameOver");
                Assert.Contains("imageWin", over);
                Assert.DoesNotContain("imageLose", over);
                Assert.Contains("textSelfScore [Text \"12\"]", over);
                Assert.Contains("textOppoScore [Text \"3\"]", over);
                Assert.Contains("textGold [Text \"+30\"]", over);
            }
        }
    }
}
