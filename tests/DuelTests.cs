/*
 * Drives the Duel scene end to end against the server held by Game. Each test logs in, pushes JSON
 * envelopes into the room, presses panels through Player.Commands or EngineHost.Click, and then
 * checks two things: the commands the client sent, recorded by InRoom.Record and filtered by code,
 * and the text the panels show. Two helpers bring a game to my first era-1 turn. One goes through
 * the Hall's AI button with a real wonder draft, and the other goes through a two-player room
 * whose draft result is pushed directly. Every server step is a Push followed by a Wait or
 * WaitFor, because the client applies pushed messages over later frames and an earlier assertion
 * would read the old panel. The remaining tests cover watching, replaying a stored message list,
 * the tutorial (which sends no 302), and the game-over panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its own Game inside a using block and disposes it at the end, so tests
    /// share only the constants and helpers below.
    /// </summary>
    public class DuelTests
    {
        // era 1 table: ids 101..120 in the server's order (the last row, 115..120, lies free)
        const string Era1 = "[101,102,103,104,105,106,107,108,109,110,111,112,113,114,115,116,117,118,119,120]";

        /// <summary>From the Hall's AI button to the first era card: wonders picked, era 1 dealt, my turn.</summary>
        static int RobotGameAtMyFirstTurn(Game game, List<string> sent)
        {
            // Logging in for Duel opens the Hall, whose AI button is pressed next; the wait holds
            // until the Duel scene has loaded.
            InRoom.LogIn(game, GameType.Duel);
            Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Duel"));
            game.Wait(0.5f);
            // The room list is read under game.Server.Sync, the lock the server guards it with;
            // index 0 is taken as the room the AI button opened.
            int room; lock (game.Server.Sync) room = game.Server.Rooms[0].Id;
            int me = InRoom.UserId;
            // Code 350 starts the wonder draft with me as the drafter of turn 1, offering wonders
            // 1..8 and the tokens 401..405.
            game.Server.Push(room, InRoom.Env(350, "{\"playerId\":" + me + ",\"wonders\":[1,2,3,4,5,6,7,8],\"develops\":[401,402,403,404,405],\"turn\":1}"));
            game.Wait(1);
            // turn 1 takes two wonders: one is refused
            Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "0");
            Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_Confirm");
            game.Wait(0.5f);
            // The refusal stays in the client: the message appears and no 301 draft command
            // reaches the sent list.
            Assert.Contains("请选择2张", InRoom.Message());
            Assert.Empty(InRoom.Codes(sent, 301));
            Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "1");
            Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_Confirm");
            game.Wait(0.5f);
            // Selections 0 and 1 map to wonders 1 and 2; the payload is JSON nested as a string
            // inside the envelope, hence the escaped quotes in the match.
            Assert.Contains("\\\"cardNo\\\":[1,2]", Assert.Single(InRoom.Codes(sent, 301)));
            // 351 confirms the draft back to the client; turn -1 is what every test here sends
            // after the last pick.
            game.Server.Push(room, InRoom.Env(351, "{\"playerId\":" + me + ",\"turn\":-1,\"confirmId\":" + me + ",\"cardNo\":[1,2]}"));
            game.Wait(1.5f);
            game.Server.Push(room, InRoom.Env(352, "{\"playerId\":" + me + ",\"eraAge\":1,\"conflictIndicator\":0,\"eraData\":" + Era1 + "}"));
            Assert.True(InRoom.WaitFor(game, () => Duel_Game.Instance().GetTableEraCard(120) != null && Duel_Game.Instance().GetTableEraCard(120).highLightObject.activeSelf, 10));
            return room;
        }

        /// <summary>
        /// Fixed user id of the rival 乙, seated at 1 in every player list built here and used as
        /// the other player in turns and end results.
        /// </summary>
        const int Oppo = 100099;
        // era 1 with the yellow 109 (+4 gold, free), the grey 101 and the red 116 in the free last row
        const string Era1With109 = "[102,103,104,105,106,107,108,110,111,112,113,114,115,117,109,101,116,118,119,120]";

        /// <summary>
        /// One playerlist entry of a 120 room message, marked ready and online; the seat decides
        /// which info panel shows the player, as the watch and replay tests show with seat 0 on the
        /// self panel.
        /// </summary>
        static string Member(int id, string name, int seat) =>
            "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}";

        /// <summary>A room of two started by the server (乙 seated with me); my two wonders drafted, era 1 dealt, my turn.</summary>
        static int OnlineGameAtMyFirstTurn(Game game, int[] myWonders, string wonders)
        {
            InRoom.LogIn(game, GameType.Duel);
            // InRoom.Create makes a room for two; the 120 list then seats me at 0 and 乙 at 1, and
            // 101 starts the game, which switches the scene.
            int room = InRoom.Create(game, 2), me = InRoom.UserId;
            game.Server.Push(room, InRoom.Env(120, "{\"playerlist\":[" + Member(me, "甲", 0) + "," + Member(Oppo, "乙", 1) + "]}"));
            game.Wait(0.5f);
            game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":" + (int)GameType.Duel + "}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Duel"));
            game.Wait(0.5f);
            // Being in the player list makes the run mode Online, unlike the watch test where my
            // id is in no seat.
            Assert.Equal(RunMode.Online, Duel_Game.runMode);
            game.Server.Push(room, InRoom.Env(350, "{\"playerId\":" + me + ",\"wonders\":" + wonders + ",\"develops\":[401,402,403,404,405],\"turn\":1}"));
            game.Wait(1);
            // The draft is not played here: 351 hands me myWonders at once, so no 301 is sent;
            // callers put myWonders first in the wonders array, and the wonders panel's index 0
            // then selects myWonders[0].
            game.Server.Push(room, InRoom.Env(351, "{\"playerId\":" + me + ",\"turn\":-1,\"confirmId\":" + me + ",\"cardNo\":[" + string.Join(",", myWonders) + "]}"));
            game.Wait(1.5f);
            game.Server.Push(room, InRoom.Env(352, "{\"playerId\":" + me + ",\"eraAge\":1,\"conflictIndicator\":0,\"eraData\":" + Era1With109 + "}"));
            Assert.True(InRoom.WaitFor(game, () => Duel_Game.Instance().GetTableEraCard(120) != null && Duel_Game.Instance().GetTableEraCard(120).highLightObject.activeSelf, 10));
            return room;
        }

        /// <summary>
        /// Builds a 358 turn result: eraCard is the card taken, wonderCard is -1 unless a wonder
        /// was built on it, and actionType is 0 to build, 1 to discard or 2 for a wonder in these
        /// tests; action carries a follow-up effect whose own actionType 0 means none.
        /// </summary>
        static string Turn(int player, int eraCard, int wonderCard, int actionType, string action = "{\"actionType\":0}") =>
            InRoom.Env(358, "{\"playerId\":" + player + ",\"eraCard\":" + eraCard + ",\"wonderCard\":" + wonderCard + ",\"actionType\":" + actionType + ",\"action\":" + action + "}");

        const string SelfInfo = "/Canvas/PanelPlayerSelfInfo", OppoInfo = "/Canvas/PanelPlayerOpponentInfo", Wonders = SelfInfo + "/PanelPage/Wonders";
        /// <summary>
        /// Reads the silk count of the self or rival info panel; Silk(OppoInfo) tracks what 乙 owns.
        /// </summary>
        static string Silk(string panel) => TextAt(panel + "/PanelPage/ResourceInfo/Resource/RsSilk/TextNum");
        /// <summary>
        /// Finds the object by hierarchy path and returns the text of its UI Text; a path without a
        /// Text component makes this throw.
        /// </summary>
        static string TextAt(string path) => EngineHost.Resolve(path, true).GetComponent<UnityEngine.UI.Text>().text;
        const string SeeWonder = "/Canvas/PanelSeeOrBuildWonderCard", EraCards = "/Canvas/PanelSeeOrBuildEraCards";

        [Fact]
        public void OnlineWonderIsRefusedShortOfGoldThenBuiltOnATableCardAndAProgressTokenPicked()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // Wonder 6 is my first wonder, so panel index 0 below selects it.
                int room = OnlineGameAtMyFirstTurn(game, new[] { 6, 10 }, "[6,10,3,1,2,4,5,7]"), me = InRoom.UserId;
                // 陕西历史博物馆 wants five resources: 10 gold of my 7
                Player.Commands.Call(Wonders, "Duel_PanelPlayerWondersCard.OnClicked_SelectCard", "0");
                Assert.Contains("TextSpandNum [Text \"无法建造\"]", Player.Commands.Show(SeeWonder));
                // Pressing Build anyway gives a message and sends nothing, so the 109 build below
                // is the only 302 at that point.
                Player.Commands.Call(SeeWonder, "Duel_PanelSeeOrBuildWonderCard.OnClick_Build");
                Assert.Contains("资源不够无法建造奇观", InRoom.Message());
                Player.Commands.Call(SeeWonder, "Duel_PanelSeeOrBuildWonderCard.OnClick_Close");

                // 109 brings 4 gold; the server gives me the next turn
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(109).gameObject);
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Build");
                game.Wait(0.3f);
                Assert.Contains("\\\"eraCard\\\":109", Assert.Single(InRoom.Codes(sent, 302)));
                game.Server.Push(room, Turn(me, 109, -1, 0));
                // Applying the 358 result adds 109's gold: 7 + 4 = 11, enough for the cost of 10.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show(SelfInfo + "/BtnMenu").Contains("TextGold [Text \"11\"]"), 8));
                game.Server.Push(room, InRoom.Env(359, "{\"playerId\":" + me + "}"));
                game.Wait(0.5f);

                // now it costs 10: build it, then pick 120 as its foundation
                Player.Commands.Call(Wonders, "Duel_PanelPlayerWondersCard.OnClicked_SelectCard", "0");
                Assert.Contains("TextSpandNum [Text \"-10金\"]", Player.Commands.Show(SeeWonder));
                Player.Commands.Call(SeeWonder, "Duel_PanelSeeOrBuildWonderCard.OnClick_Build");
                // Building a wonder first asks for a table card to lie under it; the command goes
                // out only after that card is confirmed.
                Assert.Contains("请选择一张卡牌作为奇观的基石", Player.Commands.Show("/Canvas/PanelGameActionHint"));
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(120).gameObject);
                Assert.Contains("eraCards_120", Player.Commands.Show("/Canvas/PanelConfirmWonderFoundation"));
                Player.Commands.Call("/Canvas/PanelConfirmWonderFoundation", "Duel_PanelConfirmWonderFoundation.ConfirmBuildWonder");
                game.Wait(0.3f);
                // The second 302 (index 1, after 109's) carries eraCard 120, wonderCard 6 and
                // actionType 2.
                Assert.Contains("{\\\"eraCard\\\":120,\\\"wonderCard\\\":6,\\\"actionType\\\":2", InRoom.Codes(sent, 302)[1]);

                // the server builds it and offers three of the tokens put aside
                game.Server.Push(room, Turn(me, 120, 6, 2, "{\"actionType\":2,\"develop\":[406,407,408],\"from\":2}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/PanelBuildDevelopCard").activeSelf, 8));
                // Index 2 of the offered [406,407,408] is 407.
                Player.Commands.Call("/Canvas/PanelBuildDevelopCard", "Duel_PanelBuildDevelopCard.DevelopCard_OnClick", "2");
                Player.Commands.Call("/Canvas/PanelBuildDevelopCard", "Duel_PanelBuildDevelopCard.BuildDevelopCard");
                game.Wait(0.3f);
                Assert.Contains("{\\\"develop\\\":407,\\\"from\\\":2", Assert.Single(InRoom.Codes(sent, 303)));
                // 354 confirms the token; the wait holds until the develop page lists it.
                game.Server.Push(room, InRoom.Env(354, "{\"playerId\":" + me + ",\"develop\":407}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show(SelfInfo + "/PanelPage/Develop").Contains("develop"), 5));
                string self = Player.Commands.Show(SelfInfo + "/BtnMenu");
                // 11 - 10 = 1 gold left after the wonder.
                Assert.Contains("TextGold [Text \"1\"]", self);
                Assert.Contains("TextScore [Text \"11\"]", self);    // the wonder's 4 and the token's 7
                Assert.True(Duel_Game.Instance().GetSelfPlayerInfo().wonders[6].isBuilt);
            }
        }

        [Fact]
        public void OnlineWondersDestroyTheRivalsCardRebuildItFromTheDiscardsAndTheNextEraStarterIsChosen()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // Wonders 3 and 10 are mine; here the server acts for me, and the client sends
                // only its answers to the server's prompts.
                int room = OnlineGameAtMyFirstTurn(game, new[] { 3, 10 }, "[3,10,6,1,2,4,5,7]"), me = InRoom.UserId;
                // 乙 builds the grey silk 101; then the server builds my 大唐芙蓉园, which destroys a grey card
                game.Server.Push(room, Turn(Oppo, 101, -1, 0));
                // Silk(OppoInfo) becomes 1 once 101 lands on 乙's side.
                Assert.True(InRoom.WaitFor(game, () => Silk(OppoInfo) == "1", 8));
                // Follow-up action 1 names the rival, the cards that may be destroyed and
                // abandonType 1; the client lists them in the era-cards panel under the title
                // checked below.
                game.Server.Push(room, Turn(me, 120, 3, 2, "{\"actionType\":1,\"rivalId\":" + Oppo + ",\"rivalCards\":[101],\"abandonType\":1}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find(EraCards).activeSelf, 8));
                Assert.Contains("textTitle [Text \"请摧毁对手一张卡牌\"]", Player.Commands.Show(EraCards));
                Player.Commands.Call(EraCards, "Duel_PanelSeeOrBuildEraCards.SelectItem", "0");
                Player.Commands.Call(EraCards, "Duel_PanelSeeOrBuildEraCards.AbandonOppoCard");
                game.Wait(0.3f);
                // The 304 reply carries the card chosen from rivalCards, with the same rivalId and
                // abandonType.
                Assert.Contains("{\\\"rivalId\\\":" + Oppo + ",\\\"cardNo\\\":101,\\\"abandonType\\\":1", Assert.Single(InRoom.Codes(sent, 304)));
                // 357 carries out the destruction: 101 leaves 乙's silk and becomes the only
                // discard.
                game.Server.Push(room, InRoom.Env(357, "{\"playerId\":" + me + ",\"rivalId\":" + Oppo + ",\"cardNo\":101,\"abandonType\":1}"));
                Assert.True(InRoom.WaitFor(game, () => Silk(OppoInfo) == "0", 5));
                Assert.Equal(new[] { 101 }, Duel_Game.Instance().GetTableGameData().abandonEra);

                // my 乾陵 builds a card of the discards for free: I take the silk back
                game.Server.Push(room, Turn(me, 119, 10, 2, "{\"actionType\":4,\"abandonEra\":[101]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find(EraCards).activeSelf, 8));
                Assert.Contains("textTitle [Text \"请从弃牌堆中挑选一张卡牌免费建造\"]", Player.Commands.Show(EraCards));
                Player.Commands.Call(EraCards, "Duel_PanelSeeOrBuildEraCards.SelectItem", "0");
                Player.Commands.Call(EraCards, "Duel_PanelSeeOrBuildEraCards.BuildEraCard");
                game.Wait(0.3f);
                Assert.Contains("{\\\"eraCard\\\":101", Assert.Single(InRoom.Codes(sent, 305)));
                game.Server.Push(room, InRoom.Env(356, "{\"playerId\":" + me + ",\"eraCard\":101,\"action\":{\"actionType\":0}}"));
                Assert.True(InRoom.WaitFor(game, () => Silk(SelfInfo) == "1", 5));
                Assert.Empty(Duel_Game.Instance().GetTableGameData().abandonEra);
                Assert.Contains("TextScore [Text \"5\"]", Player.Commands.Show(SelfInfo + "/BtnMenu"));   // the wonders' 3 and 2

                // era 2: the server asks me who starts it; I let 乙 begin
                game.Server.Push(room, InRoom.Env(353, "{\"playerId\":" + me + ",\"eraAge\":2,\"startType\":1,\"cards\":[201,202,203,204,205,206,207,208,209,210,211,212,213,214,215,216,217,218,219,220]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/PanelSelectNewEraPlayerStart").activeSelf, 12));
                Assert.Contains("请选择先手玩家", InRoom.Message());
                Player.Commands.Call("/Canvas/PanelSelectNewEraPlayerStart", "Duel_PanelSelectNewEraPlayerStart.BtnSelectedPlayerOppoStart");
                game.Wait(0.3f);
                Assert.Contains("{\\\"choiceOne\\\":" + Oppo, Assert.Single(InRoom.Codes(sent, 306)));
                // 355 names who plays next; with 乙 given, the hint shows 乙 as choosing.
                game.Server.Push(room, InRoom.Env(355, "{\"playerId\":" + Oppo + "}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Canvas/PanelGameActionHint").Contains("乙 正在选择卡牌")));
            }
        }

        [Fact]
        public void ConcedingTooEarlyIsRefusedAndTheEndCountScoresGoldAndWar()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineGameAtMyFirstTurn(game, new[] { 1, 2 }, "[1,2,3,4,5,6,7,8]"), me = InRoom.UserId;
                // Conceding is asked from the Game object and then confirmed on its panel, which
                // sends the single 308.
                Player.Commands.Call("/Game", "Duel_Game.SendAdmitGameDefeat");
                Player.Commands.Call("/Canvas/PanelAdmitGameDefeat", "Duel_PanelAdmitGameDefeat.Confirm");
                game.Wait(0.3f);
                Assert.Single(InRoom.Codes(sent, 308));
                // A 500 envelope reports an error to me; errorCode 516 appears as the message that
                // conceding is allowed only five minutes after the start.
                game.Server.Push(room, InRoom.Env(500, "{\"playerId\":" + me + ",\"errorCode\":516}"));
                Assert.True(InRoom.WaitFor(game, () => InRoom.Message().Contains("开局五分钟后方可认输")));

                // 乙 buys a clay for the red 116 (2 of 7 gold) and pushes the war marker one step my way
                game.Server.Push(room, Turn(Oppo, 116, -1, 0));
                // 7 - 2 = 5 gold after the clay.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show(OppoInfo + "/BtnMenu").Contains("TextGold [Text \"5\"]"), 8));
                // The indicator goes from 0 to -1, so negative values count toward my side.
                Assert.Equal(-1, Duel_Game.Instance().GetTableGameData().conflictIndicator);
                // the end of era 3: the count adds gold (a point for 3) and war (2 for the leader)
                game.Server.Push(room, InRoom.Env(360, "{\"winner\":" + Oppo + ",\"winType\":1,\"playerlist\":[{\"playerId\":" + me + ",\"score\":2,\"addExp\":5,\"addGold\":0,\"addStanding\":-2},{\"playerId\":" + Oppo + ",\"score\":3}]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/PanelGameOver").activeSelf, 30));
                Assert.Contains("TextScore [Text \"2\"]", Player.Commands.Show(SelfInfo + "/BtnMenu"));
                Assert.Contains("TextScore [Text \"3\"]", Player.Commands.Show(OppoInfo + "/BtnMenu"));
                string over = Player.Commands.Show("/Canvas/PanelGameOver");
                Assert.Contains("imageLose", over);
                Assert.Contains("textStanding [Text \"-2\"]", over);
            }
        }

        [Fact]
        public void WatchingShowsTheDraftAndTheBuildsOfBothAndTakesNoClick()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                InRoom.LogIn(game, GameType.Duel);
                // a (丙) and Oppo (乙) take both seats, so my own id is in neither.
                int room = InRoom.Create(game, 2), a = 100098;
                // the room's two players are others: I only watch
                game.Server.Push(room, InRoom.Env(120, "{\"playerlist\":[" + Member(a, "丙", 0) + "," + Member(Oppo, "乙", 1) + "]}"));
                game.Wait(0.5f);
                game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":" + (int)GameType.Duel + "}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Duel"));
                game.Wait(0.5f);
                // Being absent from the player list makes the run mode Watch.
                Assert.Equal(RunMode.Watch, Duel_Game.runMode);
                game.Server.Push(room, InRoom.Env(350, "{\"playerId\":" + a + ",\"wonders\":[1,2,3,4,5,6,7,8],\"develops\":[401,402,403,404,405],\"turn\":1}"));
                // The draft is shown under 丙's name, and my clicks on it below are ignored, as the
                // empty 301 list at the end proves.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Canvas/PanelSelectWonderCard").Contains("丙 正在选择奇观卡")));
                Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "0");
                Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "1");
                Player.Commands.Call("/Canvas/PanelSelectWonderCard", "Duel_PanelSelectWonderCard.OnClicked_Confirm");
                game.Server.Push(room, InRoom.Env(351, "{\"playerId\":" + a + ",\"turn\":-1,\"confirmId\":" + a + ",\"cardNo\":[1,2]}"));
                game.Wait(1.5f);
                game.Server.Push(room, InRoom.Env(352, "{\"playerId\":" + a + ",\"eraAge\":1,\"conflictIndicator\":0,\"eraData\":" + Era1With109 + "}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Canvas/PanelGameActionHint").Contains("丙 正在选择卡牌"), 10));
                // Clicking a free card while watching opens no build panel and sends no 302.
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(109).gameObject);
                Assert.False(game.Find("/Canvas/PanelBuildEraCard").activeSelf);
                game.Server.Push(room, Turn(a, 109, -1, 0));
                // The self panel follows seat 0, here 丙, whose gold goes 7 + 4 = 11.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show(SelfInfo + "/BtnMenu").Contains("TextGold [Text \"11\"]"), 8));
                Assert.Empty(InRoom.Codes(sent, 301));
                Assert.Empty(InRoom.Codes(sent, 302));
                // leaving: the scene changes after the frame, so the button's click sound still plays
                Player.Commands.Call("/Game", "Duel_Game.Btn_BackRoom");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
                // Any exception the engine caught during the test fails it here.
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void ReplayOfARecordPlaysTheDraftTheTableAndTheEnd()
        {
            // Without a server, the only messages are those in the replay list that NetManager
            // holds.
            using (var game = new Game(withServer: false))
            {
                int a = 100098;
                // Game id and replay list live on NetManager's user data and are filled before
                // ReplayStart is built; Clear empties the list first, since it belongs to the
                // NetManager instance and not to this test.
                NetManager.Instance().userData.gameid = (int)GameType.Duel;
                var list = NetManager.Instance().userData.replayNetMsgList;
                list.Clear();
                // The first entry is a bare room record, not an envelope; the rest are the same
                // envelopes the online tests push, in play order.
                list.Add("{\"roomid\":5,\"nownum\":2,\"maxnum\":2,\"timeout\":45,\"status\":1,\"gameid\":" + (int)GameType.Duel + "}");
                list.Add(InRoom.Env(120, "{\"playerlist\":[" + Member(a, "丙", 0) + "," + Member(Oppo, "乙", 1) + "]}"));
                list.Add(InRoom.Env(350, "{\"playerId\":" + a + ",\"wonders\":[1,2,3,4,5,6,7,8],\"develops\":[401,402,403,404,405],\"turn\":1}"));
                list.Add(InRoom.Env(351, "{\"playerId\":" + a + ",\"turn\":-1,\"confirmId\":" + a + ",\"cardNo\":[1,2]}"));
                list.Add(InRoom.Env(352, "{\"playerId\":" + a + ",\"eraAge\":1,\"conflictIndicator\":0,\"eraData\":" + Era1With109 + "}"));
                list.Add(Turn(a, 109, -1, 0));
                list.Add(InRoom.Env(360, "{\"winner\":" + a + ",\"winType\":3,\"playerlist\":[{\"playerId\":" + a + ",\"score\":9},{\"playerId\":" + Oppo + ",\"score\":4}]}"));
                EngineHost.Build(CommonFunc.ReplayStart);
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Duel"));
                Assert.Equal(RunMode.Replay, Duel_Game.runMode);
                // The long timeout gives the replay time to reach the 109 turn; 丙 on seat 0 fills
                // the self panel with 7 + 4 = 11 gold.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show(SelfInfo + "/BtnMenu").Contains("TextGold [Text \"11\"]"), 40));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/PanelGameOver").activeSelf, 30));
                Assert.Contains("textSelfScore [Text \"9\"]", Player.Commands.Show("/Canvas/PanelGameOver"));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        /// <summary>
        /// Reads the price shown for buying one silk on a panel, such as "2金".
        /// </summary>
        static string SilkPrice(string panel) => TextAt(panel + "/PanelPage/ResourceInfo/Resource/RsSilk/TextBuyPrice");

        [Fact]
        public void PricesRiseWithTheRivalsResourcesAndADiscardPaysGold()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineGameAtMyFirstTurn(game, new[] { 1, 2 }, "[1,2,3,4,5,6,7,8]"), me = InRoom.UserId;
                // With silk owned by neither player the price is 2 gold.
                Assert.Equal("2金", SilkPrice(SelfInfo));
                // 乙's silk makes mine dearer: 2 + 1; 120 wants one
                game.Server.Push(room, Turn(Oppo, 101, -1, 0));
                Assert.True(InRoom.WaitFor(game, () => SilkPrice(SelfInfo) == "3金", 8));
                Assert.Equal("2金", SilkPrice(OppoInfo));
                // 359 returns the turn to me without a move of 乙.
                game.Server.Push(room, InRoom.Env(359, "{\"playerId\":" + me + "}"));
                game.Wait(0.5f);
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(120).gameObject);
                // 120 wants one silk, now 3 gold instead of the 2 of the robot test.
                Assert.Contains("textBuild [Text \"-3金\"]", Player.Commands.Show("/Canvas/PanelBuildEraCard"));
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Close");

                // a discard pays 2 gold (and 1 more a yellow card owned)
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(109).gameObject);
                Assert.Contains("textAbandon [Text \"+2金\"]", Player.Commands.Show("/Canvas/PanelBuildEraCard"));
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Abandon");
                game.Wait(0.3f);
                // A discard goes out as actionType 1 with wonderCard -1.
                Assert.Contains("{\\\"eraCard\\\":109,\\\"wonderCard\\\":-1,\\\"actionType\\\":1", Assert.Single(InRoom.Codes(sent, 302)));
                game.Server.Push(room, Turn(me, 109, -1, 1));
                // 7 + 2 = 9 gold, and 109 is the only discard.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show(SelfInfo + "/BtnMenu").Contains("TextGold [Text \"9\"]"), 8));
                Assert.Equal(new[] { 109 }, Duel_Game.Instance().GetTableGameData().abandonEra);
            }
        }

        /// <summary>
        /// The guide shows its pages as GameGuide/Step_n; this checks whether page n is active.
        /// </summary>
        static bool Page(Game game, int step) => game.Find("/Canvas/GameGuide/Step_" + step).activeSelf;

        [Fact]
        public void TutorialOnTheFirstStartPlaysAScriptedGameToTheEndCount()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // firstStart makes the login go straight to the Duel scene in tutorial mode,
                // without the Hall.
                InRoom.LogIn(game, GameType.Duel, firstStart: true);
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Duel"));
                game.Wait(0.5f);
                Assert.Equal(RunMode.Tutorial, Duel_Game.runMode);
                Assert.True(game.Find("/Canvas/PanelGuideNotice").activeSelf);
                // The robot drafts first, and the guide notice must be confirmed before page 1
                // shows.
                Assert.Contains("机器人 正在选择奇观卡", Player.Commands.Show("/Canvas/PanelSelectWonderCard"));
                Player.Commands.Call("/Canvas/PanelGuideNotice", "Duel_PanelGuideNotice.BtnConfirm");
                Assert.True(InRoom.WaitFor(game, () => Page(game, 1), 8));

                // the robot took the third wonder: it can't be picked, and one alone is refused
                const string Select = "/Canvas/PanelSelectWonderCard";
                // Index 2 is already the robot's, so only index 0 stays selected and Confirm is
                // refused.
                Player.Commands.Call(Select, "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "2");
                Player.Commands.Call(Select, "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "0");
                Player.Commands.Call(Select, "Duel_PanelSelectWonderCard.OnClicked_Confirm");
                Assert.Contains("请选择2张", InRoom.Message());
                // Adding 3 makes two picks and moves on to page 2; index 0 then takes the one
                // wonder of the next round, which leads to page 3.
                Player.Commands.Call(Select, "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "3");
                Player.Commands.Call(Select, "Duel_PanelSelectWonderCard.OnClicked_Confirm");
                Assert.True(InRoom.WaitFor(game, () => Page(game, 2), 10));
                Player.Commands.Call(Select, "Duel_PanelSelectWonderCard.OnClicked_CardSelected", "0");
                Player.Commands.Call(Select, "Duel_PanelSelectWonderCard.OnClicked_Confirm");
                Assert.True(InRoom.WaitFor(game, () => Page(game, 3), 20));
                var self = Duel_Game.Instance().GetSelfPlayerInfo();
                // The draft leaves me 2, 4, 1, 8 and the robot 5, 3, 6, 7, in this key order;
                // wonders panel index 2 is therefore wonder 1.
                Assert.Equal(new[] { 2, 4, 1, 8 }, self.wonders.Keys);
                Assert.Equal(new[] { 5, 3, 6, 7 }, Duel_Game.Instance().GetOppoPlayerInfo().wonders.Keys);

                // only the card the page points at answers
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(120).gameObject);
                Assert.False(game.Find("/Canvas/PanelBuildEraCard").activeSelf);
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(109).gameObject);
                Assert.True(Page(game, 4));
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Abandon");   // this page builds
                Assert.True(Page(game, 4));
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Build");
                Assert.True(InRoom.WaitFor(game, () => Page(game, 5), 15));
                // Page 5 points at 120 for a discard, after which the guide goes on to page 7.
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(120).gameObject);
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Abandon");
                Assert.True(InRoom.WaitFor(game, () => Page(game, 7), 15));
                Assert.Equal(14, self.rGold);    // 7, +4 for 109, +3 for the discard with one yellow card

                // 华山 on the grey 101
                Player.Commands.Call(Wonders, "Duel_PanelPlayerWondersCard.OnClicked_SelectCard", "2");
                Assert.Contains("textName [Text \"华山\"]", Player.Commands.Show(SeeWonder));
                Assert.Contains("TextSpandNum [Text \"-8金\"]", Player.Commands.Show(SeeWonder));
                Player.Commands.Call(SeeWonder, "Duel_PanelSeeOrBuildWonderCard.OnClick_Build");
                Assert.True(InRoom.WaitFor(game, () => Page(game, 9)));
                // 101 is the foundation page 9 asks for; confirming it builds wonder 1.
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(101).gameObject);
                Player.Commands.Call("/Canvas/PanelConfirmWonderFoundation", "Duel_PanelConfirmWonderFoundation.ConfirmBuildWonder");
                Assert.True(InRoom.WaitFor(game, () => Page(game, 11), 15));
                Assert.True(self.wonders[1].isBuilt);

                // the green 117, then in era 2 its chain 217: two of one science symbol earn a token
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(117).gameObject);
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Build");
                Assert.True(InRoom.WaitFor(game, () => Page(game, 13), 15));
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(217).gameObject);
                // 217 chains from the green 117 built just before, so it is offered for free.
                Assert.Contains("免费", Player.Commands.Show("/Canvas/PanelBuildEraCard"));
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Build");
                Assert.True(InRoom.WaitFor(game, () => Page(game, 15), 15));
                Assert.True(game.Find("/Canvas/PanelBuildDevelopCard").activeSelf);
                // Index 0 takes token 401, which ownDevelop shows once the game has ended.
                Player.Commands.Call("/Canvas/PanelBuildDevelopCard", "Duel_PanelBuildDevelopCard.DevelopCard_OnClick", "0");
                Player.Commands.Call("/Canvas/PanelBuildDevelopCard", "Duel_PanelBuildDevelopCard.BuildDevelopCard");
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/PanelGameOver").activeSelf, 30));
                Assert.Contains(401, self.ownDevelop);
                string over = Player.Commands.Show("/Canvas/PanelGameOver");
                Assert.Contains("imageWin", over);
                Assert.Contains("textSelfScore [Text \"18\"]", over);   // 华山 9, the token 4, 217's 2, 10 gold 3
                Assert.Empty(InRoom.Codes(sent, 302));    // the tutorial plays without the server

                // Finishing the last guide step leaves the Duel scene for the Hall.
                Player.Commands.Call("/Canvas/GameGuide", "Duel_Guide.OnStepFinish");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
            }
        }
        [Fact]
        public void RobotGameFromTheAiButtonBuildsAnEraCardAndEndsOnTheWinPanel()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // The robot game still talks to the server, so its turn results and its end are
                // pushed by hand, as in the online tests.
                int room = RobotGameAtMyFirstTurn(game, sent), me = InRoom.UserId;

                // a free card of the last row: 120 wants one silk, bought for 2 of my 7 gold
                EngineHost.Click(Duel_Game.Instance().GetTableEraCard(120).gameObject);
                game.Wait(0.5f);
                Assert.Contains("textBuild [Text \"-2金\"]", Player.Commands.Show("/Canvas/PanelBuildEraCard"));
                Player.Commands.Call("/Canvas/PanelBuildEraCard", "Duel_PanelBuildEraCard.OnClick_Build");
                game.Wait(0.5f);
                // The 302 lists the resources bought under wanted: one silk.
                Assert.Contains("\\\"eraCard\\\":120,\\\"wonderCard\\\":-1,\\\"actionType\\\":0,\\\"wanted\\\":{\\\"silk\\\":1", Assert.Single(InRoom.Codes(sent, 302)));

                // The turn result for 120, built with no follow-up action.
                game.Server.Push(room, InRoom.Env(358, "{\"playerId\":" + me + ",\"eraCard\":120,\"wonderCard\":-1,\"actionType\":0,\"action\":{\"actionType\":0}}"));
                // 7 - 2 = 5 gold after buying the silk.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Canvas/PanelPlayerSelfInfo").Contains("TextGold [Text \"5\"]"), 8));
                string self = Player.Commands.Show("/Canvas/PanelPlayerSelfInfo");
                Assert.Contains("TextScore [Text \"1\"]", self);
                // 120 counts as one green card on the self panel, and its point makes the score 1.
                Assert.Matches("GreenNum\\s+TextNum \\[Text \"1\"\\]", self);

                // 360 with me as winner and playerId 0 for the robot; addGold appears as "+30" on
                // the game-over panel.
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
