/*
 * Runs the Stones game in the engine host and checks it end to end. The cases are a local game
 * against the bot, the guide, and online games whose server side is played by pushing message
 * envelopes into the test server's room and reading back what the client sent. Each test owns a
 * Game for its whole body and ends by asserting that no recorded engine exception came from Stones
 * code. Helpers read the controller's private fields by reflection and address table objects by
 * the indexed paths Player.Commands takes. OnlineRoom with SeatOnServer seats the room before the
 * scene loads, so its members are known when START, DEALCARD or DATASYN arrive. Deal builds the
 * table those messages carry from the guide's first table.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StonesTests
    {
        /// <summary>
        /// Reads an instance field of any visibility by its exact name; for a name that does not
        /// exist GetField returns null and the call fails with a null reference.
        /// </summary>
        static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        // as the Hall's AI button and tutorial start it: the rule setting, then the Switch scene
        static Stones.StonesGame Start(Game game, GameMode mode)
        {
            // Half a second of game time before the switch and again after it, before the scene
            // name is checked.
            game.Wait(0.5f);
            EngineHost.Build(() =>
            {
                // Set inside EngineHost.Build: the game id, the mode, the rule from player2Mode
                // and the next scene are in place before Switch loads and hands on to the Stones
                // scene.
                NetManager.Instance().userData.gameid = (int)GameType.Stones;
                Stones.GameRuleSetting.instance().mode = mode;
                Stones.GameRuleSetting.instance().gameRule = Stones.DataResources.instance().player2Mode;
                SwitchScene.nextSceneName = GameType.Stones.ToString();
                SceneManager.LoadScene("Switch");
            });
            game.Wait(0.5f);
            Assert.Equal("Stones", game.Scene);
            return game.Find("/Canvas/Root").GetComponent<Stones.StonesGame>();
        }

        /// <summary>
        /// The controller's private state field compared by name, e.g. PlayerTurn, ChooseNoble,
        /// PullStones, ChooseExtStone, Wait or End as used below.
        /// </summary>
        static string State(Stones.StonesGame control) => Field(control, "state").ToString();

        static void WaitForMyTurn(Game game, Stones.StonesGame control)
        {
            // Polls once per game second for at most thirty seconds, then asserts, so a turn that
            // never comes fails here showing the state it saw.
            for (int i = 0; i < 30 && State(control) != "PlayerTurn"; i++) game.Wait(1);
            Assert.Equal("PlayerTurn", State(control));
        }

        // the top stone of a colour on the table (15 white ... 19 brown, 20 gold)
        static string TableStone(int index)
        {
            var stones = Player.Commands.Find("/Canvas/Root/stonesLayer").GetComponentsInChildren<Stones.Stone>().ToList();
            // The list is in hierarchy order and the path counts same-named children, so the
            // position matches only while every stone is a direct child named Prefab_stone(Clone);
            // the last matching stone not yet chosen is picked, and with none left the index
            // becomes -1.
            return "/Canvas/Root/stonesLayer/Prefab_stone(Clone)[" + stones.FindLastIndex(s => s.index == index && !s.choosed) + "]";
        }

        [Fact]
        public void SingleGameTakesThreeGemsAndTheBotPlaysItsTurn()
        {
            using (var game = new Game())
            {
                var control = Start(game, GameMode.Single);
                WaitForMyTurn(game, control);
                // The controller's own seat; the bot is the first seat that is not it.
                var me = ((GameObject)Field(control, "me")).GetComponent<Stones.Player>();
                var bot = ((GameObject[])Field(control, "players")).Select(p => p.GetComponent<Stones.Player>()).First(p => p != me);
                // Sums the bot's gems, its reserved cards weighted ten, and its owned cards of
                // each colour, taken before the user's move to compare after the bot's turn.
                int botGems = bot.bean.stones.allStoneNum() + bot.bean.wanteds.Count * 10 + bot.bean.whiteCards.Count + bot.bean.blueCards.Count
                    + bot.bean.greenCards.Count + bot.bean.redCards.Count + bot.bean.brownCards.Count;

                // Each click gets a second of game time so the pick is handled before the next
                // one.
                Player.Commands.Click(TableStone(15));
                game.Wait(1);
                Player.Commands.Click(TableStone(16));
                game.Wait(1);
                // a second white after two colours: the rules refuse it
                Player.Commands.Click(TableStone(15));
                game.Wait(1);
                // Two picks, white and blue: the refused white added nothing.
                Assert.Equal(2, me.actionBean.stones_click.Count);
                Player.Commands.Click(TableStone(17));
                game.Wait(1);
                // The submit button is shown once three different colours are picked.
                Assert.True(game.Find("/Canvas/Root/btn_submit").activeSelf);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(2);

                // The three picks arrive as one gem each of white, blue and green, none of red or
                // brown.
                Assert.Equal(new[] { 1, 1, 1, 0, 0 }, new[] { me.bean.stones.white, me.bean.stones.blue, me.bean.stones.green, me.bean.stones.red, me.bean.stones.brown });
                // Waits through the bot's whole turn until the user's next one.
                WaitForMyTurn(game, control);
                // The bot's holdings, counted the same way, must now exceed the count from before
                // its turn.
                Assert.True(bot.bean.stones.allStoneNum() + bot.bean.wanteds.Count * 10 + bot.bean.whiteCards.Count + bot.bean.blueCards.Count
                    + bot.bean.greenCards.Count + bot.bean.redCards.Count + bot.bean.brownCards.Count > botGems);
                // Only exceptions whose stack trace mentions Stones fail the test; others recorded
                // by the host are ignored.
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }
    
        [Fact]
        public void GuideTakesTheShownGemsThenWinsTheSecondTableWithACardAndANoble()
        {
            using (var game = new Game())
            {
                var control = Start(game, GameMode.Guide);
                game.Wait(1);
                // The first guide step comes before any pick; the stones are clicked while the
                // guide shows its gems.
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_click_guide");
                var me = ((GameObject)Field(control, "me")).GetComponent<Stones.Player>();
                // the guide shows white, blue, green in turn: red is refused
                Player.Commands.Click(TableStone(18));
                game.Wait(1);
                // The red click added no pick.
                Assert.Empty(me.actionBean.stones_click);
                foreach (int stone in new[] { 15, 16, 17 })
                {
                    Player.Commands.Click(TableStone(stone));
                    game.Wait(1);
                }
                Assert.Equal(3, me.actionBean.stones_click.Count);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(2);
                // Three picks submitted become three gems held.
                Assert.Equal(3, me.bean.stones.allStoneNum());

                // on through the pages to the second table
                for (int i = 0; i < 7; i++) Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_click_guide");
                game.Wait(1);
                // Read again after the pages change, so the assertions below look at the object
                // the field holds on the second table.
                me = ((GameObject)Field(control, "me")).GetComponent<Stones.Player>();
                // The second table starts the user at 11 points; buying the shown card at index 4
                // and submitting brings 15, the End state and the game-over view.
                Assert.Equal(11, me.bean.score);
                Player.Commands.Click("/Canvas/Root/showCardsLayer/Prefab_card(Clone)[4]");
                game.Wait(2);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(4);
                Assert.Equal(15, me.bean.score);
                Assert.Equal("End", State(control));
                Assert.True(game.Find("/Canvas/Root/view_gameOver").activeInHierarchy);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }
    
        /// <summary>
        /// Wraps a body string in the envelope the client receives: the code, the body as a JSON
        /// string, and fromserver true. Messages the client sends carry their body the same way, so
        /// checks on sent messages look for escaped keys such as \"white\":1.
        /// </summary>
        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        [Fact]
        public void OnlineGameDealsTheServersTableSendsTheGemsTakenAndShowsTheOthersMoveAndTheEnd()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Stones);
                int room = InRoom.Create(game, 2);
                // The user sits at seat 0; the other player is made on the server and seated at 1
                // by SeatOnServer.
                int me = InRoom.UserId, other = game.Server.AddUser("13800000002", "secret", "乙").Id;
                var sent = new System.Collections.Generic.List<string>();
                // Records every message the client sends to the room; the handler and every check
                // that reads the list take its lock.
                game.Server.RoomMessage += (r, u, m) => { lock (sent) sent.Add(m); };
                // the second player sits and the server starts the game
                SeatOnServer(game, room, other, "乙", 1);
                Assert.True(InRoom.SeatPlayers(game, room, (me, "甲"), (other, "乙")));
                // Code 101 names the room and the game, and the client then moves into the Stones
                // scene.
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":" + (int)GameType.Stones + "}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Stones"));
                game.Wait(0.5f);
                var control = game.Find("/Canvas/Root").GetComponent<Stones.StonesGame>();

                // the table the server deals: the guide's first table
                var table = LitJson.JsonMapper.ToObject<Stones.SynData>(Stones.DataResources.instance().guideStrings[0]).game;
                table.cardList.levelOne.InsertRange(0, table.frontCard.GetRange(8, 4));
                table.cardList.levelTwo.InsertRange(0, table.frontCard.GetRange(4, 4));
                table.cardList.levelThree.InsertRange(0, table.frontCard.GetRange(0, 4));
                // START, the deal and the user's turn at seat 0 lead to PlayerTurn; a failing wait
                // reports the state it saw.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_START, "{}"));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_DEALCARD, LitJson.JsonMapper.ToJson(table)));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKCARD, "{\"userid\":" + me + ",\"seatnum\":0}"));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "PlayerTurn", 10), State(control));
                Assert.Equal(12, Player.Commands.Find("/Canvas/Root/showCardsLayer").transform.Cast<Transform>().Count(t => t.name == "Prefab_card(Clone)"));

                foreach (int stone in new[] { 15, 16, 17 })
                {
                    Player.Commands.Click(TableStone(stone));
                    game.Wait(1);
                }
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(1);
                // The sent move names one white, one blue and one green.
                lock (sent) Assert.Contains(sent, m => m.Contains("\\\"white\\\":1") && m.Contains("\\\"blue\\\":1") && m.Contains("\\\"green\\\":1"));

                // the server passes the user's move back, then the other player's: two reds
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_POST_PICKCARD, "{\"userid\":" + me + ",\"action\":2,\"white\":1,\"blue\":1,\"green\":1}"));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKCARD, "{\"userid\":" + other + ",\"seatnum\":1}"));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_POST_PICKCARD, "{\"userid\":" + other + ",\"action\":2,\"red\":2}"));
                var them = ((GameObject[])Field(control, "players")).Select(p => p.GetComponent<Stones.Player>()).First(p => p.bean.userid == other);
                // Either the two reds have reached the other player's gems or they are still among
                // the clicks being shown for the move.
                Assert.True(InRoom.WaitFor(game, () => them.bean.stones.red == 2 || them.actionBean.stones_click.Count(g => g.GetComponent<Stones.Stone>().index == 18) == 2, 10));
                Assert.Equal(3, ((GameObject)Field(control, "me")).GetComponent<Stones.Player>().bean.stones.allStoneNum());

                // Game over with the other player as the one who surrendered; the game-over view
                // must open.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_GAMEOVER, "{\"surrenderPlayerId\":" + other + ",\"gamecosttime\":60,\"countor\":1,\"playerlist\":[{\"userid\":" + me + ",\"nickname\":\"甲\",\"seatnum\":0,\"score\":0},{\"userid\":" + other + ",\"nickname\":\"乙\",\"seatnum\":1,\"score\":0}]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/Root/view_gameOver").activeInHierarchy, 10));

                // the server keeps the game: its record holds the server's messages, and the replay asks for each to the end
                Assert.True(game.Server.EndGame(room));
                InRoom.ReplayLastRecord(game, GameType.Stones);
                // The replay's counter must reach 7/7, within sixty seconds.
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/Views/Replay/num")?.GetComponent<UnityEngine.UI.Text>().text == "7/7", 60));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/Root/view_gameOver").activeInHierarchy, 10));
                // The replayed scene has a new controller, found again, and the other player's two
                // reds are rebuilt from the record.
                Assert.Equal(2, Seat(game.Find("/Canvas/Root").GetComponent<Stones.StonesGame>(), other).bean.stones.red);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }
    
        // a room of that many seats and that game mode, seated by the user (seat 0) and others, loaded as the server's start loads it
        static Stones.StonesGame OnlineRoom(Game game, int maxNum, int gameMode, int teamMode, out int room, out int[] users, out System.Collections.Generic.List<string> sent)
        {
            InRoom.LogIn(game, GameType.Stones);
            // Asks to create a room of that game mode, team mode and seat count; clearing
            // NetManager's room first lets the wait below see the new room rather than one left
            // from before.
            WebSendMessage.Instance().SendCreateRoomService("房间", gameMode, -1, teamMode, maxNum, 60, string.Empty);
            NetManager.Instance().room = null;
            InRoom.WaitFor(game, () => NetManager.Instance().room != null && game.Find("/Canvas/Room")?.activeSelf == true);
            // The room just created is the server's last one, read under the server's lock.
            lock (game.Server.Sync) room = game.Server.Rooms.Last().Id;
            users = new int[maxNum];
            users[0] = InRoom.UserId;
            for (int seat = 1; seat < maxNum; seat++)
            {
                // The user at each further seat gets a number ending in the seat plus one and the
                // name 玩家 followed by the seat number.
                users[seat] = game.Server.AddUser("1380000000" + (seat + 1), "secret", "玩家" + seat).Id;
                SeatOnServer(game, room, users[seat], "玩家" + seat, seat);
            }
            // the server's list of the room's players, after its own on the user's joining
            Assert.True(InRoom.SeatPlayers(game, room, users.Select((id, seat) => (id, seat == 0 ? "甲" : "玩家" + seat)).ToArray()));
            // A lambda cannot capture an out parameter, so the handler captures the local list and
            // the out parameter holds the same list.
            var list = sent = new System.Collections.Generic.List<string>();
            game.Server.RoomMessage += (r, u, m) => { lock (list) list.Add(m); };
            EngineHost.Build(() =>
            {
                // Resets the Stones receiver for online play before the scene loads.
                NetRecvMsgStones.ResetBeforeLoadStones(GameMode.Online);
                SwitchScene.nextSceneName = GameType.Stones.ToString();
                SceneManager.LoadScene("Switch");
            });
            // Both the scene and the Stones message receiver must be in place before the caller
            // pushes any game message.
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Stones" && NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgStones));
            game.Wait(0.5f);
            return game.Find("/Canvas/Root").GetComponent<Stones.StonesGame>();
        }

        // the server's room holds the other player too, so a refresh of the room's members keeps them
        static void SeatOnServer(Game game, int room, int userid, string nickname, int seat)
        {
            // Adds a ready member under the server's lock; nothing checks for a member already
            // there, so a second call adds a second entry.
            lock (game.Server.Sync) game.Server.GetRoom(room).Members.Add(new GameServer.Member { UserId = userid, Nickname = nickname, Seat = seat, Ready = true });
        }

        // the guide's first table as the server deals it, with stones and nobles for that many players
        static string Deal(int stones, int nobles)
        {
            var table = LitJson.JsonMapper.ToObject<Stones.SynData>(Stones.DataResources.instance().guideStrings[0]).game;
            table.cardList.levelOne.InsertRange(0, table.frontCard.GetRange(8, 4));
            table.cardList.levelTwo.InsertRange(0, table.frontCard.GetRange(4, 4));
            table.cardList.levelThree.InsertRange(0, table.frontCard.GetRange(0, 4));
            // Each of the five colours gets that many gems on the table, and gold is five; the
            // nobles are the first ones of the game's data, so asking for more than exist throws.
            table.chips = new Stones.StonesBean { white = stones, blue = stones, green = stones, red = stones, brown = stones, gold = 5 };
            table.nobleList = Stones.DataResources.instance().nobleDatas.GetRange(0, nobles);
            return LitJson.JsonMapper.ToJson(table);
        }

        // the player's path of an object among siblings of the same name
        static string PathOf(GameObject go)
        {
            // The index is the position among the parent's children of exactly this name, in
            // transform order, which is how the player's paths count duplicates.
            var same = go.transform.parent.Cast<Transform>().Where(t => t.name == go.name).ToList();
            return EngineHost.PathOf(go.transform.parent.gameObject) + "/" + go.name + "[" + same.IndexOf(go.transform) + "]";
        }

        /// <summary>
        /// Finds a seat by user id; First throws when no seat holds that id.
        /// </summary>
        static Stones.Player Seat(Stones.StonesGame control, int userid) =>
            ((GameObject[])Field(control, "players")).Select(p => p.GetComponent<Stones.Player>()).First(p => p.bean.userid == userid);

        [Fact]
        public void TwoOnTwoRoomSeatsFourAndPlaysTheRoundInTheServersOrder()
        {
            using (var game = new Game())
            {
                // Four seats, game mode 0 and team mode 1.
                var control = OnlineRoom(game, 4, 0, 1, out int room, out int[] users, out var sent);
                Assert.Equal(4, ((GameObject[])Field(control, "players")).Length);
                // a surrender is only offered to one of two players
                Assert.False(control.btn_surrender.activeSelf);
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_START, "{}"));
                // Seven of each gem and five nobles; seats 1 to 3 each take two reds in turn,
                // leaving one of seven.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_DEALCARD, Deal(7, 5)));
                for (int seat = 1; seat < 4; seat++)
                {
                    game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKCARD, "{\"userid\":" + users[seat] + ",\"seatnum\":" + seat + "}"));
                    if (seat == 1)
                    {
                        // out of turn the user takes nothing
                        Assert.True(InRoom.WaitFor(game, () => (int)Field(control, "index_turn") == 1, 10));
                        Player.Commands.Click(TableStone(15));
                        game.Wait(1);
                        Assert.Empty(Seat(control, users[0]).actionBean.stones_click);
                    }
                    game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_POST_PICKCARD, "{\"userid\":" + users[seat] + ",\"action\":2,\"red\":2}"));
                }
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKCARD, "{\"userid\":" + users[0] + ",\"seatnum\":0}"));
                // The user's turn at seat 0 comes last; twenty seconds allow the three moves to
                // play out.
                Assert.True(InRoom.WaitFor(game, () => State(control) == "PlayerTurn", 20), State(control));
                // the others' moves as the server passed them: two reds each, of seven on the table
                Assert.Equal(new[] { 2, 2, 2 }, users.Skip(1).Select(u => Seat(control, u).bean.stones.red));
                // All five dealt nobles are on the table.
                Assert.Equal(5, Player.Commands.Find("/Canvas/Root/stonesLayer").GetComponentsInChildren<Stones.Noble>().Length);
                // the last red, a white and a blue
                Player.Commands.Click(TableStone(18));
                game.Wait(1);
                Player.Commands.Click(TableStone(15));
                game.Wait(1);
                Player.Commands.Click(TableStone(16));
                game.Wait(1);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(1);
                // The sent move names one each of white, blue and red.
                lock (sent) Assert.Contains(sent, m => m.Contains("\\\"white\\\":1") && m.Contains("\\\"blue\\\":1") && m.Contains("\\\"red\\\":1"));

                // the server's result: the team of seats 1 and 3 first
                string Line(int seat, int score) => "{\"userid\":" + users[seat] + ",\"nickname\":\"" + seat + "\",\"seatnum\":" + seat + ",\"score\":" + score + "}";
                // The result lists seats 1, 3, 0, 2 with 16, 9, 12 and 8 points, and the rows keep
                // that order, so the user with 12 stands below seat 3 with 9. The names shown come
                // from the room, not from the message, whose nicknames are the seat numbers.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_GAMEOVER, "{\"surrenderPlayerId\":0,\"gamecosttime\":600,\"countor\":9,\"playerlist\":[" + Line(1, 16) + "," + Line(3, 9) + "," + Line(0, 12) + "," + Line(2, 8) + "]}"));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "End", 10));
                var rows = control.view_gameOver.GetComponent<Stones.GameResult>().playerResultGroup.transform;
                Assert.Equal(new[] { "玩家1", "玩家3", "甲", "玩家2" }, Enumerable.Range(0, 4).Select(i => rows.GetChild(i).GetChild(3).GetComponent<UnityEngine.UI.Text>().text));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }

        [Fact]
        public void SurrenderIsAskedTwiceSentAsCode13RefusedTooEarlyThenEndsTheGame()
        {
            using (var game = new Game())
            {
                var control = OnlineRoom(game, 2, 0, 0, out int room, out int[] users, out var sent);
                // Reads the text of the controller's toast for the checks below.
                System.Func<string> toast = () => control.toast.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text;
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_START, "{}"));
                // Four of each gem and three nobles for two players; seat 1 moves first, so the
                // surrender is asked outside the user's turn.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_DEALCARD, Deal(4, 3)));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKCARD, "{\"userid\":" + users[1] + ",\"seatnum\":1}"));
                Assert.True(InRoom.WaitFor(game, () => (int)Field(control, "index_turn") == 1, 10));

                // the alert: cancelled it sends nothing
                Assert.True(control.btn_surrender.activeSelf);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_SurrenderGame");
                Assert.True(control.view_SureSurrender.activeSelf);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_CancelSurrender_Click");
                Assert.False(control.view_SureSurrender.activeSelf);
                game.Wait(1);
                // Codes picks the sent messages of code 13: none after cancelling, and one whose
                // body is the user's id after confirming.
                Assert.Empty(InRoom.Codes(sent, 13));
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_SurrenderGame");
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_SureSurrender_Click");
                game.Wait(1);
                Assert.Contains(InRoom.Codes(sent, 13), m => m.Contains("\"body\":\"" + users[0] + "\""));

                // too early: the server says how long to wait, and only to the one who asked
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_SURRENDER, "{\"playerId\":" + users[0] + ",\"leftTime\":3725}"));
                Assert.True(InRoom.WaitFor(game, () => toast() == "1小时2分5秒才允许认输"));
                // The same message for the other player leaves the user's toast unchanged.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_SURRENDER, "{\"playerId\":" + users[1] + ",\"leftTime\":60}"));
                game.Wait(1);
                Assert.Equal("1小时2分5秒才允许认输", toast());

                // The user surrendered: the toast says so, the user's row shows standings -10, and
                // the duration line reads the same 3725 seconds with countor 1 as the round count.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_GAMEOVER, "{\"surrenderPlayerId\":" + users[0] + ",\"gamecosttime\":3725,\"countor\":1,\"playerlist\":[{\"userid\":" + users[1] + ",\"nickname\":\"乙\",\"seatnum\":1,\"score\":0,\"standings\":10},{\"userid\":" + users[0] + ",\"nickname\":\"甲\",\"seatnum\":0,\"score\":0,\"standings\":-10}]}"));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "End", 10));
                Assert.Equal("你认输了", toast());
                Assert.Equal("-10", control.view_gameOver.transform.GetChild(0).GetChild(3).GetChild(2).GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("本局游戏历时1小时2分钟5秒   1轮次", control.view_gameOver.transform.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }

        [Fact]
        public void ThreePlayersGemsAboveTenAreGivenBackThenACardBringingTwoNoblesLetsTheUserChooseOne()
        {
            using (var game = new Game())
            {
                var control = OnlineRoom(game, 3, 0, 0, out int room, out int[] users, out var sent);
                var data = Stones.DataResources.instance();
                // the server's table: 9 gems, 4 white, 3 blue and 4 green cards; nobles white+blue, blue+green, green+red, red+brown
                var table = LitJson.JsonMapper.ToObject<Stones.GameData>(Deal(5, 4));
                var sync = new Stones.SynData
                {
                    game = table, userid = users[0], action = 8, timeout = 60, firstseat = 2,
                    player = new Stones.PlayerBean { userid = users[0], seatnum = 0 },
                    players = Enumerable.Range(0, 3).Select(seat => new Stones.PlayerData { userid = users[seat], seatnum = seat }).ToList(),
                };
                sync.game.nobleList = new[] { 0, 2, 4, 6 }.Select(i => data.nobleDatas[i]).ToList();
                // The user's 2 + 1 + 2 + 2 + 2 = 9 gems, with four white, three blue and four
                // green level-one cards.
                sync.players[0].chips = new Stones.StonesBean { white = 2, blue = 1, green = 2, red = 2, brown = 2 };
                sync.players[0].white = new[] { 20, 25, 30, 35 }.Select(i => data.level1CardDatas[i]).ToList();
                sync.players[0].blue = new[] { 21, 26, 31 }.Select(i => data.level1CardDatas[i]).ToList();
                sync.players[0].green = new[] { 22, 27, 32, 37 }.Select(i => data.level1CardDatas[i]).ToList();
                // the round began at seat 2, which has 15 points: the final round
                sync.players[2].score = 15;
                // the seats' covers start hidden, as in the panel
                var seats = (GameObject[])Field(control, "players");
                // Every seat's fourth child is hidden first, so the check below sees only what the
                // sync turns on.
                foreach (var seat in seats) seat.transform.GetChild(3).gameObject.SetActive(false);
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_DATASYN, LitJson.JsonMapper.ToJson(sync)));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "PlayerTurn", 10), State(control));
                var me = Seat(control, users[0]);
                // seat 2 has played its last turn and the user plays his: both covered, seat 1 not yet
                Assert.Equal(new[] { true, false, true }, seats.Select(p => p.transform.GetChild(3).gameObject.activeSelf));

                foreach (int stone in new[] { 15, 16, 17 })
                {
                    Player.Commands.Click(TableStone(stone));
                    game.Wait(1);
                }
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(1);
                // Nine gems plus the three taken make 12, two above the ten the give-back keeps.
                Assert.Equal(12, me.bean.stones.allStoneNum());
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_POST_PICKCARD, "{\"userid\":" + users[0] + ",\"action\":2,\"white\":1,\"blue\":1,\"green\":1}"));
                // After the echo of the move, PRO_PUllSTONE with the user's id as its whole body
                // starts the give-back.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PUllSTONE, users[0].ToString()));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "PullStones", 10), State(control));

                // no gold to give back; two whites bring the gems to ten, a third gem is not taken
                Player.Commands.Click(EngineHost.PathOf(control.stoneBox_gold));
                Player.Commands.Click(EngineHost.PathOf(control.stoneBox_white));
                Player.Commands.Click(EngineHost.PathOf(control.stoneBox_white));
                Player.Commands.Click(EngineHost.PathOf(control.stoneBox_blue));
                game.Wait(1);
                // After giving back: white 2 + 1 − 2 = 1, blue 1 + 1 = 2 because the third click
                // was not taken, green 3, red 2, brown 2, gold 0, ten in all.
                Assert.Equal(new[] { 1, 2, 3, 2, 2, 0 }, new[] { me.bean.stones.white, me.bean.stones.blue, me.bean.stones.green, me.bean.stones.red, me.bean.stones.brown, me.bean.stones.gold });
                Assert.True(control.btn_submit.activeSelf);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(1);
                // The give-back is sent as action 6 with two whites and no blue.
                lock (sent) Assert.Contains(sent, m => m.Contains("\\\"action\\\":6") && m.Contains("\\\"white\\\":2") && m.Contains("\\\"blue\\\":0"));
                // The table's whites: five dealt, one taken and two returned make six.
                Assert.Equal(6, ((System.Collections.Generic.List<GameObject>)Field(control, "whiteStones")).Count);

                // next round: the blue card of level 1 (white, green, brown 1, red 2) brings white+blue and blue+green at once
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKCARD, "{\"userid\":" + users[0] + ",\"seatnum\":0}"));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "PlayerTurn", 10), State(control));
                // The shown card with the id of level-one card 6, which the user now buys.
                var blueCard = Player.Commands.Find("/Canvas/Root/showCardsLayer").GetComponentsInChildren<Stones.Card>().First(c => c.name == "Prefab_card(Clone)" && c.bean.id == data.level1CardDatas[6].id);
                Player.Commands.Click(PathOf(blueCard.gameObject));
                game.Wait(1);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(2);
                // With it the user holds four blue cards, yet no noble is taken by itself while
                // two are due.
                Assert.Equal(4, me.bean.blueCards.Count);
                Assert.Empty(me.bean.nobles);
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_POST_PICKCARD, "{\"userid\":" + users[0] + ",\"action\":1,\"cardid\":9}"));
                // The echo of the purchase, then PRO_PICKNOBEL with the user's id, lead to the
                // choice.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKNOBEL, users[0].ToString()));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "ChooseNoble", 10), State(control));
                var offered = control.view_chooseNoble.GetComponentsInChildren<Stones.Noble>();
                // Only nobles 1 and 3 are offered.
                Assert.Equal(new[] { 1, 3 }, offered.Select(n => n.bean.id).OrderBy(i => i));
                // a noble not due stays where it is
                var notDue = Player.Commands.Find("/Canvas/Root/stonesLayer").GetComponentsInChildren<Stones.Noble>().First(n => n.bean.id == 5);
                Player.Commands.Click(PathOf(notDue.gameObject));
                Assert.Equal("ChooseNoble", State(control));
                var chosen = offered.First(n => n.bean.id == 3);
                Player.Commands.Click(PathOf(chosen.gameObject));
                game.Wait(2);
                // The choice is sent as action 5; the comma after the id keeps, e.g., 1 from
                // matching 10.
                lock (sent) Assert.Contains(sent, m => m.Contains("\\\"action\\\":5") && m.Contains("\\\"cardid\\\":" + chosen.index + ","));
                Assert.False(control.view_chooseNoble.activeSelf);
                Assert.Equal(3, me.bean.nobles.Single().id);
                Assert.Equal(3, me.bean.score);
                // Noble 1, offered but not chosen, is back on the table, and the user holds only
                // noble 3 with its three points.
                Assert.Contains(Player.Commands.Find("/Canvas/Root/stonesLayer").GetComponentsInChildren<Stones.Noble>(), n => n.bean.id == 1);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }

        [Fact]
        public void CityRoomDealsTheServersCitiesAndTheUserChoosesOneOfTwoDue()
        {
            using (var game = new Game())
            {
                // the room's game mode 1: the cities (终极成就)
                var control = OnlineRoom(game, 2, 1, 0, out int room, out int[] users, out var sent);
                // Game mode 1 selects the city version of the rules.
                Assert.Equal(Stones.StoneGameVersion.CityExpand, Stones.GameRuleSetting.instance().stoneVersion);
                var data = Stones.DataResources.instance();
                // No nobles are dealt; the three cities take their place.
                var table = LitJson.JsonMapper.ToObject<Stones.GameData>(Deal(4, 0));
                table.cityList = new System.Collections.Generic.List<Stones.CityCardBean>
                {
                    new Stones.CityCardBean { id = 11, score = 16, white = 4 },
                    new Stones.CityCardBean { id = 12, score = 16, blue = 4 },
                    // the smith's city: 7 white, 5 red and 5 of a colour other than those
                    new Stones.CityCardBean { id = (int)Stones.HeroCard.CitySmiter1, score = 16, white = 7, red = 5, any = 5 },
                };
                // the user at 16 points with 5 white and 4 blue cards: two cities are due, the smith's not
                var sync = new Stones.SynData
                {
                    game = table, userid = users[0], action = 8, timeout = 60, firstseat = 0,
                    player = new Stones.PlayerBean { userid = users[1], seatnum = 1 },
                    players = Enumerable.Range(0, 2).Select(seat => new Stones.PlayerData { userid = users[seat], seatnum = seat }).ToList(),
                };
                sync.players[0].score = 16;
                // Five white and four blue cards meet city 11 (four white) and city 12 (four
                // blue), but not the smith's seven white and five red.
                sync.players[0].white = new[] { 15, 20, 25, 30, 35 }.Select(i => data.level1CardDatas[i]).ToList();
                sync.players[0].blue = new[] { 21, 26, 31, 36 }.Select(i => data.level1CardDatas[i]).ToList();
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_DATASYN, LitJson.JsonMapper.ToJson(sync)));
                // All three cities are laid out, and no noble.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Find("/Canvas/Root/stonesLayer").GetComponentsInChildren<Stones.CityCard>().Length == 3, 10));
                Assert.Empty(Player.Commands.Find("/Canvas/Root/stonesLayer").GetComponentsInChildren<Stones.Noble>());

                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKNOBEL, users[0].ToString()));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "ChooseNoble", 10), State(control));
                var offered = control.view_chooseNoble.GetComponentsInChildren<Stones.CityCard>();
                // The two due cities move into the choice view, so the stones layer then holds one
                // city, the smith's.
                Assert.Equal(new[] { 11, 12 }, offered.Select(c => c.bean.id).OrderBy(i => i));
                // the smith's city is not due: its click does nothing
                var notDue = Player.Commands.Find("/Canvas/Root/stonesLayer").GetComponentsInChildren<Stones.CityCard>().Single();
                Player.Commands.Click(PathOf(notDue.gameObject));
                Assert.Equal("ChooseNoble", State(control));
                var chosen = offered.First(c => c.bean.id == 12);
                Player.Commands.Click(PathOf(chosen.gameObject));
                game.Wait(2);
                // Sent with code 9 and action 5, naming the chosen city's index.
                lock (sent) Assert.Contains(sent, m => m.Contains("\"code\":9") && m.Contains("\\\"action\\\":5") && m.Contains("\\\"cardid\\\":" + chosen.index + ","));
                var me = Seat(control, users[0]);
                Assert.Equal(12, me.bean.citys.Single().id);
                Assert.True(me.bean.isGetCityCard);
                // City 11, not chosen, returns to the table beside the smith's, two in all.
                Assert.Equal(2, Player.Commands.Find("/Canvas/Root/stonesLayer").GetComponentsInChildren<Stones.CityCard>().Length);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }

        [Fact]
        public void TotemRoomShowsTheSkillsAndTheSkillsExtraGemRefusesTheNamedColour()
        {
            using (var game = new Game())
            {
                // the room's game mode 4: the skills (领悟图腾)
                var control = OnlineRoom(game, 2, 4, 0, out int room, out int[] users, out var sent);
                // Game mode 4 selects the skills version.
                Assert.Equal(Stones.StoneGameVersion.TradeWayExpand, Stones.GameRuleSetting.instance().stoneVersion);
                var table = LitJson.JsonMapper.ToObject<Stones.GameData>(Deal(4, 3));
                // Five skills, ids 1 to 5, each needing three of one colour in the order white,
                // blue, green, red, brown.
                table.skillList = Enumerable.Range(1, 5).Select(id => new Stones.SkillCardBean { id = id, white = id == 1 ? 3 : 0, blue = id == 2 ? 3 : 0, green = id == 3 ? 3 : 0, red = id == 4 ? 3 : 0, brown = id == 5 ? 3 : 0 }).ToList();
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_START, "{}"));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_DEALCARD, LitJson.JsonMapper.ToJson(table)));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKCARD, "{\"userid\":" + users[0] + ",\"seatnum\":0}"));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "PlayerTurn", 10), State(control));
                // All five skills are shown.
                Assert.Equal(5, ((GameObject[])Field(control, "showSkills")).Length);
                foreach (int stone in new[] { 15, 16, 17 })
                {
                    Player.Commands.Click(TableStone(stone));
                    game.Wait(1);
                }
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(1);

                // the skill gives one more gem, not a white
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_POST_PICKCARD, "{\"userid\":" + users[0] + ",\"action\":2,\"white\":1,\"blue\":1,\"green\":1}"));
                // CHOOSEEXTSTONE with reject 1 asks for one more gem, and here the white is the
                // colour refused.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_CHOOSEEXTSTONE, "{\"userid\":" + users[0] + ",\"reject\":1}"));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "ChooseExtStone", 10), State(control));
                var me = Seat(control, users[0]);
                Player.Commands.Click(TableStone(15));
                game.Wait(1);
                Assert.Empty(me.actionBean.stones_click);
                // The refusal shows a toast and adds no pick.
                Assert.Equal("请选择其他宝石", control.toast.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
                Player.Commands.Click(TableStone(18));
                game.Wait(1);
                Assert.True(control.btn_submit.activeSelf);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(1);
                // The extra gem goes out as action 13 with one red and no white, leaving one gem
                // of each colour but brown and the state Wait.
                lock (sent) Assert.Contains(sent, m => m.Contains("\\\"action\\\":13") && m.Contains("\\\"red\\\":1") && m.Contains("\\\"white\\\":0"));
                Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { me.bean.stones.white, me.bean.stones.blue, me.bean.stones.green, me.bean.stones.red, me.bean.stones.brown });
                Assert.Equal("Wait", State(control));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }

        [Fact]
        public void EastBoardRoomDealsEighteenCardsAndTakesGemsFromItsOwnPiles()
        {
            using (var game = new Game())
            {
                // the room's game mode 3: the new battlefield (全新战场), a board with a row of its own cards
                var control = OnlineRoom(game, 2, 3, 0, out int room, out int[] users, out var sent);
                // Game mode 3 selects the east board version.
                Assert.Equal(Stones.StoneGameVersion.EastDoorExpand, Stones.GameRuleSetting.instance().stoneVersion);
                var data = Stones.DataResources.instance();
                var table = LitJson.JsonMapper.ToObject<Stones.GameData>(Deal(4, 3));
                // Copies the first four cards through JSON before setting fnum to 2, so the shared
                // card data stays unchanged.
                System.Func<System.Collections.Generic.List<Stones.CardBean>, System.Collections.Generic.List<Stones.CardBean>> doubles = deck =>
                    LitJson.JsonMapper.ToObject<System.Collections.Generic.List<Stones.CardBean>>(LitJson.JsonMapper.ToJson(deck.GetRange(0, 4))).Select(c => { c.fnum = 2; return c; }).ToList();
                // Each level's east row gets four doubled cards from its own range of the data.
                table.cardList.levelOneEast = doubles(data.level1CardDatas.GetRange(30, 4));
                table.cardList.levelTwoEast = doubles(data.level2CardDatas.GetRange(20, 4));
                table.cardList.levelThreeEast = doubles(data.level3CardDatas.GetRange(10, 4));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_START, "{}"));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_DEALCARD, LitJson.JsonMapper.ToJson(table)));
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_PRO_PICKCARD, "{\"userid\":" + users[0] + ",\"seatnum\":0}"));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "PlayerTurn", 10), State(control));
                // The east card group replaces the usual one.
                Assert.True(control.cardGroup_east.activeSelf);
                Assert.False(control.cardGroup.activeSelf);
                var shown = (GameObject[])Field(control, "showCards");
                // Eighteen of the shown card slots are filled, and slot 16 holds a doubled card.
                Assert.Equal(18, shown.Count(c => c != null));
                Assert.Equal(2, shown[16].GetComponent<Stones.Card>().bean.fnum);

                // a double card of the east row costs gems the user has not got
                Player.Commands.Click(PathOf(shown[16]));
                game.Wait(1);
                Assert.Equal("宝石不足", control.toast.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
                foreach (int stone in new[] { 15, 16, 17 })
                {
                    Player.Commands.Click(TableStone(stone));
                    game.Wait(1);
                }
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(1);
                // The gems taken are sent as action 2.
                lock (sent) Assert.Contains(sent, m => m.Contains("\\\"action\\\":2") && m.Contains("\\\"white\\\":1") && m.Contains("\\\"green\\\":1"));
                Assert.Equal(3, Seat(control, users[0]).bean.stones.allStoneNum());
                // The east group's counter reads 3/10 with the user's three gems.
                Assert.Equal("3/10", control.cardGroup_east.transform.GetChild(35).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }

        [Fact]
        public void FortressRoomsAwardRoundTakesOnlyTheCardTheUserHoldsWithThreeFortresses()
        {
            using (var game = new Game())
            {
                // the room's game mode 2: the fortresses (元素争夺)
                var control = OnlineRoom(game, 2, 2, 0, out int room, out int[] users, out var sent);
                // Game mode 2 selects the fortress version.
                Assert.Equal(Stones.StoneGameVersion.HonourExPand, Stones.GameRuleSetting.instance().stoneVersion);
                var table = LitJson.JsonMapper.ToObject<Stones.GameData>(Deal(4, 3));
                // Card 9 carries three of the user's fortresses, card 10 one of the other
                // player's, and card 0 one of the user's.
                table.frontCard[9].fortresses = new System.Collections.Generic.List<int> { users[0], users[0], users[0] };
                table.frontCard[10].fortresses = new System.Collections.Generic.List<int> { users[1] };
                table.frontCard[0].fortresses = new System.Collections.Generic.List<int> { users[0] };
                // the server's resync: the user's award round (17) with gems for any level 1 card
                var sync = new Stones.SynData
                {
                    game = table, userid = users[0], action = 17, timeout = 10, firstseat = 0,
                    player = new Stones.PlayerBean { userid = users[0], seatnum = 0 },
                    players = Enumerable.Range(0, 2).Select(seat => new Stones.PlayerData { userid = users[seat], seatnum = seat, fortresses = 3 }).ToList(),
                };
                sync.players[0].chips = new Stones.StonesBean { white = 2, blue = 2, green = 2, red = 2, brown = 2 };
                // the other player holds a reserved white card and the gems for it
                sync.players[1].book = new System.Collections.Generic.List<Stones.CardBean> { Stones.DataResources.instance().level1CardDatas[0] };
                sync.players[1].chips = new Stones.StonesBean { white = 4, blue = 4, green = 4, red = 4, brown = 4 };
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_DATASYN, LitJson.JsonMapper.ToJson(sync)));
                Assert.True(InRoom.WaitFor(game, () => State(control) == "PlayerTurn", 10), State(control));
                // The toast asks for the award round.
                Assert.Equal("请执行奖励回合", control.toast.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
                var shown = (GameObject[])Field(control, "showCards");
                var me = Seat(control, users[0]);

                // a card without the user's three fortresses is not taken
                Player.Commands.Click(PathOf(shown[8]));
                game.Wait(1);
                Assert.Null(me.actionBean.card_click);
                Player.Commands.Click(PathOf(shown[9]));
                game.Wait(1);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(2);
                lock (sent) Assert.Contains(sent, m => m.Contains("\\\"action\\\":11") && m.Contains("\\\"cardid\\\":9,"));
                // Card 9 becomes the user's one blue card.
                Assert.Equal(1, me.bean.blueCards.Count);

                // the other player puts a fortress on the card in slot 4
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_POST_PICKCARD, "{\"userid\":" + users[1] + ",\"action\":8,\"cardid\":4}"));
                Assert.True(InRoom.WaitFor(game, () => ((GameObject[])Field(control, "showCards"))[4].GetComponent<Stones.Card>().bean.fortresses.Contains(users[1]), 10));
                Assert.Equal(2, Seat(control, users[1]).bean.fortressNum);

                // he buys his reserved card: the user's fortress on the card in slot 0 is not his
                var them = Seat(control, users[1]);
                // Action 4 with cardid 0 buys the reserved card: the other player gains one white
                // card, the user's fortress on shown card 0 stays single, and the count stays two.
                game.Server.Push(room, Env((int)Stones.ReceiveMessageType.MessageType_POST_PICKCARD, "{\"userid\":" + users[1] + ",\"action\":4,\"cardid\":0}"));
                Assert.True(InRoom.WaitFor(game, () => them.bean.whiteCards.Count == 1, 10));
                Assert.Single(((GameObject[])Field(control, "showCards"))[0].GetComponent<Stones.Card>().bean.fortresses);
                Assert.Equal(2, them.bean.fortressNum);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }

        [Fact]
        public void ReplayDealsTheRecordedTableAndPlaysAMoveToTheEnd()
        {
            using (var game = new Game())
            {
                // The scene is set up in History mode with two recorded members, 501 and 502, so
                // the user only watches.
                game.Wait(0.5f);
                // a record of two players' game, watched by a third: the replay feeds the messages to the room handler
                EngineHost.Build(() =>
                {
                    NetManager.Instance().userData.gameid = (int)GameType.Stones;
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 501, nickName = "甲", seatNum = 0 });
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 502, nickName = "乙", seatNum = 1 });
                    NetManager.Instance().userData.curRoomData.maxNum = 2;
                    NetRecvMsgStones.ResetBeforeLoadStones(GameMode.History);
                    SwitchScene.nextSceneName = GameType.Stones.ToString();
                    SceneManager.LoadScene("Switch");
                });
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Stones"));
                game.Wait(0.5f);
                var control = game.Find("/Canvas/Root").GetComponent<Stones.StonesGame>();
                // Each recorded message goes straight to NetManager's receiver inside
                // EngineHost.Build, without the server.
                System.Action<Stones.ReceiveMessageType, string> replay = (code, body) => EngineHost.Build(() => NetManager.Instance().netRecvMsg.RecvMessageInGame(Env((int)code, body)));

                // The same dealt table as in the online test.
                var table = LitJson.JsonMapper.ToObject<Stones.SynData>(Stones.DataResources.instance().guideStrings[0]).game;
                table.cardList.levelOne.InsertRange(0, table.frontCard.GetRange(8, 4));
                table.cardList.levelTwo.InsertRange(0, table.frontCard.GetRange(4, 4));
                table.cardList.levelThree.InsertRange(0, table.frontCard.GetRange(0, 4));
                replay(Stones.ReceiveMessageType.MessageType_START, "{}");
                replay(Stones.ReceiveMessageType.MessageType_DEALCARD, LitJson.JsonMapper.ToJson(table));
                replay(Stones.ReceiveMessageType.MessageType_PRO_PICKCARD, "{\"userid\":501,\"seatnum\":0}");
                replay(Stones.ReceiveMessageType.MessageType_POST_PICKCARD, "{\"userid\":501,\"action\":2,\"white\":1,\"blue\":1,\"red\":1}");
                var first = ((GameObject[])Field(control, "players")).Select(p => p.GetComponent<Stones.Player>()).First(p => p.bean.userid == 501);
                // Either the three gems have reached player 501 or they are still among the clicks
                // being shown.
                Assert.True(InRoom.WaitFor(game, () => first.bean.stones.allStoneNum() == 3 || first.actionBean.stones_click.Count == 3, 10));
                // a viewer takes nothing
                Player.Commands.Click(TableStone(19));
                // The viewer's click leaves the state at Wait, checked at once without waiting.
                Assert.Equal("Wait", State(control));

                // The game over opens the result view for the viewer too.
                replay(Stones.ReceiveMessageType.MessageType_GAMEOVER, "{\"surrenderPlayerId\":502,\"gamecosttime\":60,\"countor\":1,\"playerlist\":[{\"userid\":501,\"nickname\":\"甲\",\"seatnum\":0,\"score\":0},{\"userid\":502,\"nickname\":\"乙\",\"seatnum\":1,\"score\":0}]}");
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/Root/view_gameOver").activeInHierarchy, 10));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }
    }
}
