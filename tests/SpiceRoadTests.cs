/*
 * Drives the SpiceRoad game through the engine host in five play modes (tutorial, robot room,
 * two-seat online, watching and replay) and checks the spices, cards, panels and game-over texts
 * that result. Each test enters the game the way the lobby does: the mode or recover action is set
 * first, then the "Switch" scene is loaded so the SpiceRoad scene starts with it. Server-driven
 * tests push JSON envelopes built by Env and Table into a room and then wait, so the client reacts
 * only to what was pushed. The static helpers resolve scene paths, read the shared Spice_Game
 * state and call UI handlers by name, just as a click would.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SpiceRoadTests
    {
        /// <summary>
        /// User id given to the local player in the tutorial and the replay; the tutorial's final
        /// table lists this player under the nickname "me" in seat 0.
        /// </summary>
        const int Me = 7;

        // as the lobby does: the mode set, then the scene through Switch
        static void Start(RunMode mode, System.Action complete = null)
        {
            // The user data must be filled before the scene loads, because the game reads the
            // local user from it while it sets up.
            NetManager.Instance().userData.gameid = (int)GameType.SpiceRoad;
            NetManager.Instance().userData.userid = Me;
            NetManager.Instance().userData.nickname = "me";
            SwitchScene.nextSceneName = GameType.SpiceRoad.ToString();
            // Runs before the SpiceRoad scene loads, so the run mode is already set when the game
            // starts; gameScenceFine is true only for Tutorial.
            SwitchScene.beforeLoadAction = () => { Spice_Game.SetRunMode(mode); Spice_Game.gameScenceFine = mode == RunMode.Tutorial; };
            SwitchScene.completeAction = complete;
            // Loading "Switch" rather than "SpiceRoad" lets SwitchScene run beforeLoadAction, then
            // load nextSceneName, then run completeAction, in that order.
            EngineHost.Build(() => SceneManager.LoadScene("Switch"));
            // Three seconds of engine time lets the switch and the game scene finish loading
            // before the test's first assertion.
            EngineHost.RunFor(3);
        }

        static string Text(string path) => EngineHost.Resolve(path, true).GetComponent<Text>().text;
        static string Message() => EngineHost.Resolve("/Canvas/messageBox", true).GetComponentInChildren<Text>().text;
        /// <summary>
        /// Returns false both when the path resolves to nothing and when the object or one of its
        /// parents is inactive, so a missing panel counts as hidden.
        /// </summary>
        static bool Active(string path) { GameObject go = EngineHost.Resolve(path, true); return go != null && go.activeInHierarchy; }
        /// <summary>
        /// Invokes a component method by its "Type.Method" name on the object at path, passing
        /// string arguments, the same way a button click would.
        /// </summary>
        static void Call(string path, string method, params string[] args) => Player.Commands.Call(path, method, args);

        /// <summary>
        /// Polls the condition between half-second steps of engine time, so a 60-second limit
        /// allows up to 120 steps; the result is the condition checked once more after the loop, so
        /// it stays true even if it is met on the final step.
        /// </summary>
        static bool RunUntil(System.Func<bool> condition, float seconds)
        {
            for (float t = 0; t < seconds && !condition(); t += 0.5f) EngineHost.RunFor(0.5f);
            return condition();
        }

        // the path of the hand card showing that trader card
        static string HandCard(int cardid)
        {
            // Hand cards are looked up for the master user, the seat the local panel shows, not
            // for the user id passed elsewhere; in watch and replay this is whoever the game
            // treats as master.
            int me = Spice_Game.Instance().GetMasterUserid();
            var cards = Spice_Game.Instance().GetPanelPlayerByUserid(me).GetHandTraderCardList();
            // Relies on the panel's hand card list being in the same order as the player's
            // traderCards, so position k in one matches position k in the other; if cardid is not
            // in the hand, k is -1 and the path names no card.
            int k = cards.FindIndex(c => Spice_Game.Instance().GetPlayerDataByUserid(me).traderCards[cards.IndexOf(c)] == cardid);
            // The returned path indexes the k-th cloned hand slot under the first player panel, so
            // it changes whenever the hand is reordered, as happens after resting in the tutorial.
            return "/Canvas/PanelPlayers/PanelPlayer0/Content/Center/Cards/handCardPos(Clone)[" + k + "]/handTraderCard(Clone)";
        }

        static int[] Spices(int userid)
        {
            Spice_SpiceGroup g = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;
            // Order is yellow, red, green, brown; every spice assertion compares against this
            // order, and the upgrade panel's button index follows it too.
            return new[] { g.yellow_num, g.red_num, g.green_num, g.brown_num };
        }

        [Fact]
        public void TutorialPlaysTradesUpgradesAndClaimsToTheFinalScores()
        {
            using (var game = new Game(withServer: false))
            {
                // The guide starts only in the scene's complete action, so the guide notice panel
                // is up once Start returns.
                Start(RunMode.Tutorial, () => Spice_GameGuide.Instance().StartGuide());
                Assert.True(Active("/Canvas/PanelGuideNotice"));
                Call("/Canvas/PanelGuideNotice", "Spice_PanelGameGuideNotice.BtnConfirm");
                EngineHost.RunFor(2);
                Call("/GameGuide", "Spice_GameGuide.OnClickNextStep", "1");
                EngineHost.RunFor(2);

                // step 2: the trader card 18 from the table, paying one spice on the card before it
                Assert.True(Active("/GameGuide/Step_2"));
                // Card1 is the second trader card on the table; confirming it gives the hand [1,
                // 2, 18] and leaves 3 yellow, as the next two assertions show.
                Call("/Canvas/PanelTable/TraderCards/Card1", "Spice_TableTraderCard.OnClickCard");
                Call("/Game/panelActionCard", "Spice_PanelActionCard.OnClickOk");
                EngineHost.RunFor(6);
                Assert.Equal(new[] { 3, 0, 0, 0 }, Spices(Me));
                Assert.Equal(new[] { 1, 2, 18 }, Spice_Game.Instance().GetPlayerDataByUserid(Me).traderCards);

                // steps 3 and 4: trading with card 18, gathering with card 1
                foreach (int card in new[] { 18, 1 })
                {
                    // HandCard is resolved again on each pass because playing a card can move the
                    // slots; after card 18 trades and card 1 gathers, the spices go from [3,0,0,0]
                    // to [3,0,1,0].
                    Call(HandCard(card), "Spice_HandTraderCard.OnClickCard");
                    Call("/Game/panelActionCard", "Spice_PanelActionCard.OnClickOk");
                    EngineHost.RunFor(6);
                }
                Assert.Equal(new[] { 3, 0, 1, 0 }, Spices(Me));

                // step 6: the upgrade card; confirming before upgrading is refused with the hint
                Call(HandCard(2), "Spice_HandTraderCard.OnClickCard");
                // Card 2 opens the upgrade panel instead of the action card panel, so no
                // panelActionCard confirm follows it.
                EngineHost.RunFor(6);
                Assert.True(Active("/Game/panelSpiceUpgrade"));
                // Confirming before any upgrade is refused, and the message box then shows the
                // required upgrades.
                Call("/Game/panelSpiceUpgrade", "Spice_PanelSpiceUpgrade.OnClickOk");
                Assert.Equal("请将1黄升级为红，1绿升级为棕", Message());
                // Index 3 is brown, the last spice, which the panel refuses to upgrade.
                Call("/Game/panelSpiceUpgrade", "Spice_PanelSpiceUpgrade.OnClickSpiceButton", "3");
                Assert.Equal("抱歉，棕色宝石不能升级", Message());
                // Index 0 upgrades a yellow to red and index 2 a green to brown; that uses up both
                // upgrades, so the second click on index 0 is refused as over the limit.
                Call("/Game/panelSpiceUpgrade", "Spice_PanelSpiceUpgrade.OnClickSpiceButton", "0");
                Call("/Game/panelSpiceUpgrade", "Spice_PanelSpiceUpgrade.OnClickSpiceButton", "2");
                Call("/Game/panelSpiceUpgrade", "Spice_PanelSpiceUpgrade.OnClickSpiceButton", "0");
                Assert.Equal("抱歉，您的升级次数已满", Message());
                Call("/Game/panelSpiceUpgrade", "Spice_PanelSpiceUpgrade.OnClickOk");
                EngineHost.RunFor(6);
                // Worked through: [3,0,1,0] with one yellow to red and one green to brown gives
                // [2,1,0,1].
                Assert.Equal(new[] { 2, 1, 0, 1 }, Spices(Me));

                // step 7: the score card 51 for its spices; 8, 9: resting and the notes; 10: the score card 47
                Assert.True(Active("/GameGuide/Step_7"));
                Call("/Canvas/PanelTable/ScoreCards/Card0", "Spice_TableScoreCard.OnClickCard");
                Call("/Game/panelActionCard", "Spice_PanelActionCard.OnClickOk");
                EngineHost.RunFor(6);
                // Score card 51 takes every spice the player held, [2,1,0,1], leaving none.
                Assert.Equal(new[] { 0, 0, 0, 0 }, Spices(Me));
                Assert.Contains(51, Spice_Game.Instance().GetPlayerDataByUserid(Me).scoreCards);
                Call("/GameGuide", "Spice_GameGuide.OnClickNextStep", "8");
                EngineHost.RunFor(6);
                // Resting takes the played cards back into the hand, now ordered [18,1,2]; later
                // HandCard calls depend on this order.
                Assert.Equal(new[] { 18, 1, 2 }, Spice_Game.Instance().GetPlayerDataByUserid(Me).traderCards);
                Call("/GameGuide", "Spice_GameGuide.OnClickNextStep", "9");
                EngineHost.RunFor(6);
                Call("/Canvas/PanelTable/ScoreCards/Card0", "Spice_TableScoreCard.OnClickCard");
                Call("/Game/panelActionCard", "Spice_PanelActionCard.OnClickOk");
                // The longer run covers the claim of score card 47 and the robot's remaining turns
                // up to the game-over screen.
                EngineHost.RunFor(12);

                Assert.Empty(EngineHost.Exceptions);
                // The tutorial always ends with 25 rounds, "me" in slot 0 at 76 points and the
                // robot in slot 1 at 51.
                Assert.Equal("本局游戏共经历 25 轮", Text("/Canvas/GameOver/textRound"));
                Assert.Equal(new[] { "me", "机器人1号" }, new[] { Text("/Canvas/GameOver/nickname0"), Text("/Canvas/GameOver/nickname1") });
                Assert.Equal(new[] { "76分", "51分" }, new[] { Text("/Canvas/GameOver/score0"), Text("/Canvas/GameOver/score1") });
            }
        }
        /// <summary>
        /// Wraps a body in the message envelope the client reads; body is stored as a JSON string
        /// inside the envelope, not as a nested object, and fromserver marks it as coming from the
        /// server.
        /// </summary>
        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        /// <summary>
        /// Builds a table with the given trader card ids in order, then the fixed score cards 51,
        /// 47, 48, 49 and 50 and four coins of each kind; Table(31, 18, 9, 29, 35, 40) puts 31 at
        /// Card0 and 9 at Card2.
        /// </summary>
        static string Table(params int[] traders) =>
            "{\"traderCards\":[" + string.Join(",", traders.Select(id => "{\"ID\":" + id + "}")) + "],\"scoreCards\":[51,47,48,49,50],\"goldCoinNum\":4,\"silverCoinNum\":4}";

        [Fact]
        public void RobotRoomFromTheHallChoosesRobotsAndPlaysTheServersGame()
        {
            using (var game = new Game())
            {
                var sent = new System.Collections.Generic.List<string>();
                // Records every message the client sends to a room; each access to sent takes the
                // same lock.
                game.Server.RoomMessage += (r, u, m) => { lock (sent) sent.Add(m); };
                InRoom.LogIn(game, GameType.SpiceRoad);
                Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "SpiceRoad"));
                game.Wait(0.5f);
                Assert.Equal(RunMode.Single, Spice_Game.runMode);
                // The room just opened by the AI game button is the last one the server holds,
                // read under the server's lock.
                int room; lock (game.Server.Sync) room = game.Server.Rooms.Last().Id;
                int me = InRoom.UserId;

                // the server asks how many robots: the player picks two
                game.Server.Push(room, Env(310, "{\"selectRobotItems\":[{\"robotNum\":1},{\"robotNum\":2},{\"robotNum\":3}]}"));
                game.Wait(1);
                Assert.True(Active("/Game/panelSelectRobot"));
                // Item index 1 is the second entry, robotNum 2, so the client should send a 311
                // carrying robotNum before the server's answer arrives.
                Call("/Game/panelSelectRobot", "Spice_PanelSelectRobot.OnClickedItem", "1");
                Assert.True(InRoom.WaitFor(game, () => { lock (sent) return sent.Any(m => m.Contains("311") && m.Contains("robotNum")); }));
                game.Server.Push(room, Env(311, "{\"robotNum\":2}"));
                game.Wait(1);
                // The panel closes only after the server's 311 reply is pushed, not when the
                // player clicks.
                Assert.False(Active("/Game/panelSelectRobot"));

                // Robot seats use user ids 0 and -1, and the seats take turns in order of
                // actionNo.
                string players = "[{\"userid\":" + me + ",\"nickName\":\"甲\",\"seatNum\":0,\"actionNo\":0,\"spiceGroup\":{\"yellow_num\":3},\"traderCards\":[1,2]}," +
                    "{\"userid\":0,\"nickName\":\"机关人1\",\"seatNum\":1,\"actionNo\":1,\"spiceGroup\":{\"yellow_num\":4},\"traderCards\":[1,2]}," +
                    "{\"userid\":-1,\"nickName\":\"机关人2\",\"seatNum\":2,\"actionNo\":2,\"spiceGroup\":{\"yellow_num\":4,\"red_num\":1},\"traderCards\":[1,2]}]";
                game.Server.Push(room, Env(301, "{\"playerDatas\":" + players + ",\"tableData\":" + Table(31, 18, 9, 29, 35, 40) + "}"));
                game.Wait(6);
                game.Server.Push(room, Env(302, "{\"userid\":" + me + ",\"timeout\":45,\"roundnum\":1}"));
                game.Wait(1);

                // the third trader card costs two spices; with none left on the copy the pick is refused
                Spice_Game.Instance().GetPlayerDataByUserid(me).spiceGroup.yellow_num = 1;
                Call("/Canvas/PanelTable/TraderCards/Card2", "Spice_TableTraderCard.OnClickCard");
                Assert.Equal("需要花费的礼物不够哦!", Message());
                Spice_Game.Instance().GetPlayerDataByUserid(me).spiceGroup.yellow_num = 3;

                // playing the gathering card 1
                Call(HandCard(1), "Spice_HandTraderCard.OnClickCard");
                Call("/Game/panelActionCard", "Spice_PanelActionCard.OnClickOk");
                // The play is sent as a 303 with the card id, and the client's spices change only
                // when the server's own 303 for that action arrives.
                Assert.True(InRoom.WaitFor(game, () => { lock (sent) return sent.Any(m => m.Contains("303") && m.Contains("cardid")); }));
                game.Server.Push(room, Env(303, "{\"userid\":" + me + ",\"actionData\":{\"actionid\":0,\"cardid\":1,\"tableData\":" + Table(31, 18, 9, 29, 35, 40) + "}}"));
                game.Wait(6);
                // Worked through: 3 yellow plus the two yellow that card 1 gathers gives
                // [5,0,0,0].
                Assert.Equal(new[] { 5, 0, 0, 0 }, Spices(me));

                // a robot takes the first trader card
                game.Server.Push(room, Env(302, "{\"userid\":0,\"timeout\":45,\"roundnum\":1}"));
                // After the robot takes 31, the table moves the other cards left and adds 33 at
                // the end.
                game.Server.Push(room, Env(303, "{\"userid\":0,\"actionData\":{\"actionid\":1,\"cardid\":31,\"tableData\":" + Table(18, 9, 29, 35, 40, 33) + "}}"));
                game.Wait(6);
                Assert.Contains(31, Spice_Game.Instance().GetPlayerDataByUserid(0).traderCards);

                game.Server.Push(room, Env(125, "[{\"userid\":" + me + ",\"nickname\":\"甲\",\"score\":20,\"iswin\":1,\"seatnum\":0,\"addGold\":30}," +
                    "{\"userid\":0,\"nickname\":\"机关人1\",\"score\":12,\"iswin\":0,\"seatnum\":1},{\"userid\":-1,\"nickname\":\"机关人2\",\"score\":9,\"iswin\":0,\"seatnum\":2}]"));
                // The game-over panel can take several seconds to show after the 125 result, hence
                // the ten-second wait; slot 0 holds the seat 0 player.
                Assert.True(InRoom.WaitFor(game, () => Active("/Canvas/GameOver"), 10));
                game.Wait(1);
                Assert.Equal("甲", Text("/Canvas/GameOver/nickname0"));
                Assert.Equal("20分", Text("/Canvas/GameOver/score0"));
                Assert.Empty(EngineHost.Exceptions);
            }
        }
        [Fact]
        public void OnlineTwoSeatsAdmitDefeatFromTheTopPanel()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                InRoom.LogIn(game, GameType.SpiceRoad);
                int room = InRoom.Create(game, 2), me = InRoom.UserId;
                game.Server.Push(room, Env(120, "{\"playerlist\":[{\"userid\":" + me + ",\"nickname\":\"甲\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true}," +
                    "{\"userid\":21,\"nickname\":\"乙\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}"));
                // With both seats ready, this message moves the client into SpiceRoad in Online
                // mode; gameid 19 is the same value the replay record uses for this game.
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":19}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "SpiceRoad"));
                game.Wait(0.5f);
                Assert.Equal(RunMode.Online, Spice_Game.runMode);
                game.Server.Push(room, Env(301, "{\"playerDatas\":[{\"userid\":" + me + ",\"nickName\":\"甲\",\"seatNum\":0,\"spiceGroup\":{\"yellow_num\":3},\"traderCards\":[1,2]}," +
                    "{\"userid\":21,\"nickName\":\"乙\",\"seatNum\":1,\"actionNo\":1,\"spiceGroup\":{\"yellow_num\":4},\"traderCards\":[1,2]}],\"tableData\":" + Table(31, 18, 9, 29, 35, 40) + "}"));
                game.Wait(6);
                // In Online mode the top panel shows admit defeat and hides quit; watching shows
                // the reverse.
                Assert.True(Active("/Canvas/PanelTop/BtnAdmitDefeat"));
                Assert.False(Active("/Canvas/PanelTop/BtnQuit"));
                Call("/Canvas/PanelTop", "Spice_PanelTop.OnClickedAdmitDefeat");
                // Admitting defeat must send exactly one 312 message, not one per click or retry.
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 312).Length == 1));
            }
        }

        [Fact]
        public void WatchingShowsTheServersTableAndPlaysAndTakesNoInput()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                InRoom.LogIn(game, GameType.SpiceRoad);
                // All three seats are given to users 21, 22 and 23, so the logged-in user has no
                // seat in this room.
                int room = InRoom.Create(game, 3);
                // the three seats hold others: this user watches
                game.Server.Push(room, Env(120, "{\"playerlist\":[" + string.Join(",", new[] { 21, 22, 23 }.Select((id, seat) =>
                    "{\"userid\":" + id + ",\"nickname\":\"乙" + seat + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}")) + "]}"));
                game.Server.GetRoom(room).Status = 1;
                // as the lobby enters a room already playing: the scene through Switch, then the game asked for
                SwitchScene.nextSceneName = GameType.SpiceRoad.ToString();
                // Entering a game already in play resets the receiver before loading and then asks
                // for the game's state, which is the 320 message waited for below.
                SwitchScene.beforeLoadAction = NetManager.Instance().netRecvMsg.ResetBeforeLoadGameScene;
                SwitchScene.completeAction = NetManager.Instance().RecoverGame;
                EngineHost.Build(() => SceneManager.LoadScene("Switch"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "SpiceRoad"));
                Assert.Equal(RunMode.Watch, Spice_Game.runMode);
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 320).Length > 0));

                // the server's answer: the table in the second player's turn
                string players = string.Join(",", new[] { 21, 22, 23 }.Select((id, seat) =>
                    "{\"userid\":" + id + ",\"nickName\":\"乙" + seat + "\",\"seatNum\":" + seat + ",\"actionNo\":" + seat + ",\"spiceGroup\":{\"yellow_num\":" + (3 + seat) + "},\"traderCards\":[1,2]}"));
                // The recover data puts the table in user 22's turn in round 2, with seat 1
                // holding 3 + 1 = 4 yellow.
                game.Server.Push(room, Env(100, "{\"userid\":" + InRoom.UserId + ",\"gameRecoverData\":{\"currentPlayerId\":22,\"nowMsgCode\":302,\"timeLeft\":30,\"roundNum\":2," +
                    "\"playerDataList\":[" + players + "],\"tableData\":" + Table(31, 18, 9, 29, 35, 40) + "}}"));
                game.Wait(2);
                Assert.Equal(new[] { 4, 0, 0, 0 }, Spices(22));
                // Watching shows no action panel, even during a turn.
                Assert.False(Active("/Game/panelActionCard"));

                // another's gathering card shows; the watcher's clicks send nothing
                game.Server.Push(room, Env(303, "{\"userid\":22,\"actionData\":{\"actionid\":0,\"cardid\":1,\"tableData\":" + Table(31, 18, 9, 29, 35, 40) + "}}"));
                game.Wait(6);
                // Worked through: user 22's 4 yellow plus the two yellow from card 1 gives
                // [6,0,0,0].
                Assert.Equal(new[] { 6, 0, 0, 0 }, Spices(22));
                Call("/Canvas/PanelTable/TraderCards/Card0", "Spice_TableTraderCard.OnClickCard");
                Call(HandCard(1), "Spice_HandTraderCard.OnClickCard");
                game.Wait(1);
                Assert.False(Active("/Game/panelActionCard"));
                // Apart from the 320 request, no message with a code above 300 may have been sent,
                // so the watcher's clicks on the table and hand produced no game message.
                lock (sent) Assert.DoesNotContain(sent, m => (int)LitJson.JsonMapper.ToObject(m)["code"] > 300 && (int)LitJson.JsonMapper.ToObject(m)["code"] != 320);
                Assert.Empty(EngineHost.Exceptions);
                // the watcher leaves from the top panel
                Assert.False(Active("/Canvas/PanelTop/BtnAdmitDefeat"));
                // Quitting from the top panel takes the watcher back to the Hall scene.
                Call("/Canvas/PanelTop", "Spice_PanelTop.OnClickedQuit");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
            }
        }

        [Fact]
        public void ReplayOfARecordShowsThePlaysAndTheScores()
        {
            using (var game = new Game(withServer: false))
            {
                string players = "[{\"userid\":41,\"nickName\":\"丙\",\"seatNum\":0,\"spiceGroup\":{\"yellow_num\":3},\"traderCards\":[1,2]}," +
                    "{\"userid\":42,\"nickName\":\"丁\",\"seatNum\":1,\"actionNo\":1,\"spiceGroup\":{\"yellow_num\":4},\"traderCards\":[1,2]}]";
                // The record holds one JSON line per entry: first the room description without an
                // envelope, then the server envelopes in the order they are replayed.
                string record = string.Join("\n", new[] {
                    "{\"roomid\":6,\"nownum\":2,\"maxnum\":2,\"timeout\":45,\"status\":1,\"gameid\":19}",
                    Env(101, "{\"roomid\":6,\"gameid\":19}"),
                    Env(301, "{\"playerDatas\":" + players + ",\"tableData\":" + Table(31, 18, 9, 29, 35, 40) + "}"),
                    Env(302, "{\"userid\":41,\"timeout\":45,\"roundnum\":1}"),
                    Env(303, "{\"userid\":41,\"actionData\":{\"actionid\":0,\"cardid\":1,\"tableData\":" + Table(31, 18, 9, 29, 35, 40) + "}}"),
                    Env(302, "{\"userid\":42,\"timeout\":45,\"roundnum\":1}"),
                    Env(303, "{\"userid\":42,\"actionData\":{\"actionid\":1,\"cardid\":31,\"tableData\":" + Table(18, 9, 29, 35, 40, 33) + "}}"),
                    Env(125, "[{\"userid\":41,\"nickname\":\"丙\",\"score\":13,\"iswin\":1,\"seatnum\":0},{\"userid\":42,\"nickname\":\"丁\",\"score\":8,\"iswin\":0,\"seatnum\":1}]"),
                });
                // A new GUID in the file name gives each run its own file under the temp folder.
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "spiceroad-record-" + System.Guid.NewGuid().ToString("N") + ".txt");
                System.IO.File.WriteAllText(file, record);
                // The local user id 7 matches neither recorded player, 41 or 42, so the replay is
                // only viewed.
                NetManager.Instance().userData.userid = Me;
                // The replay is loaded from the file by URL with the SpiceRoad game id, and it
                // switches the scene to SpiceRoad itself.
                EngineHost.Build(() => CommonFunc.StartLoadReplay("file://" + file, (int)GameType.SpiceRoad, false));
                game.Wait(1);
                Assert.Equal("SpiceRoad", game.Scene);
                // The last play in the record gives 31 to user 42, so once 42 holds 31 every
                // earlier entry has been applied; the null check covers the time before the 301
                // entry is reached.
                Assert.True(RunUntil(() => Spice_Game.Instance().GetPlayerDataByUserid(42) != null && Spice_Game.Instance().GetPlayerDataByUserid(42).traderCards.Contains(31), 60));
                Assert.Equal(new[] { 5, 0, 0, 0 }, Spices(41));                        // card 1 gathered two yellow
                Call("/Canvas/PanelTable/TraderCards/Card0", "Spice_TableTraderCard.OnClickCard");
                Assert.False(Active("/Game/panelActionCard"));                           // nobody plays in a replay
                // The 125 entry comes last, so the game-over panel shows only after all the plays
                // have run.
                Assert.True(RunUntil(() => Active("/Canvas/GameOver"), 30));
                EngineHost.RunFor(1);
                Assert.Equal(new[] { "丙", "13分" }, new[] { Text("/Canvas/GameOver/nickname0"), Text("/Canvas/GameOver/score0") });
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    }
}
