/*
 * Drives the LoveLetter table end to end through a simulated server: tests push server envelopes
 * carrying deals, draws, plays and results, then drag or click UI objects and check both the scene
 * hierarchy and the messages the client sent back. Card codes match the hand objects the tests
 * look for: 1 Guard, 2 Priest, 3 Baron, 4 Handmaid, 5 Prince, 6 King. Online rooms come from
 * OnlineRoom, with Members and Deal building their JSON bodies, while the robot room is reached
 * through the Hall. Sent traffic is captured before the room starts, so checks on code 1002 (a
 * played card) and 1009 see everything the client emitted.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LoveLetterTests
    {
        /// <summary>Drags a hand card onto a seat: the seat's trigger fires while the card is over it.</summary>
        static void DropOnSeat(Game game, string card, int seat)
        {
            // The offset is the seat's world position minus the card's, so a drag by its x and y
            // ends with the card over the seat wherever the layout placed either object; z is
            // dropped.
            Vector3 by = game.Find("/Canvas/GameRoot/PlayerRoot/" + seat).transform.position - game.Find("/Canvas/GameRoot/HandCardRoot/" + card).transform.position;
            Player.Commands.Drag("/Canvas/GameRoot/HandCardRoot/" + card, by.x, by.y);
        }

        /// <summary>Enters the robot room from the Hall's AI button; the server deals: me a Guard, the robot a Handmaid.</summary>
        static int StartRobotGame(Game game, List<string> sent)
        {
            // The Hall must be loaded before its AI button handler can be called below.
            game.EnterHall(13);
            // Unlike InRoom.Record, this keeps the raw text of every room message under a lock on
            // the list, so later checks match an unescaped "code":1002 while the card fields
            // inside the body stay escaped.
            game.Server.RoomMessage += (r, u, t) => { lock (sent) sent.Add(t); };
            Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
            game.WaitForScene("LoveLetter");
            Assert.Equal("LoveLetter", game.Scene);
            game.Wait(2);   // the room's channel is joined
            int me = NetManager.Instance().userData.userid;
            // The deal gives me a single Guard and the robot, whose user id is 0, a Handmaid, with
            // me first to act; unlike Deal, this body also carries removecardfortwo.
            InRoom.Push(game, 1000, "{\"gamenum\":1,\"paiduicards\":[1,1,2,3,5,6,7,1,1,2,4],\"removecard\":[8],\"removecardfortwo\":[1,3,5],\"playerhandcards\":{\"" + me + "\":[1],\"0\":[4]},\"playerscore\":[0,0],\"playerisout\":[0,0],\"playeriswudi\":[0,0],\"nowactionuserid\":" + me + "}");
            game.Wait(3);
            InRoom.Push(game, 1005, "{\"userid\":" + me + ",\"cardcode\":3}");
            InRoom.Push(game, 1007, "{\"nowactionuserid\":" + me + ",\"playerhandcards\":{\"" + me + "\":[1,3],\"0\":[4]}}");
            game.Wait(2);
            return me;
        }

        /// <summary>
        /// Seats follow argument order, so the first id sits in seat 0 as 甲 and the others become
        /// 乙1, 乙2 and so on; e.g. Members(me, -201, -202) puts -201 in seat 1 as 乙1. Every member
        /// is marked ready and online.
        /// </summary>
        static string Members(int me, params int[] others) => "{\"playerlist\":[" + string.Join(",", new[] { me }.Concat(others).Select((u, i) =>
            "{\"userid\":" + u + ",\"nickname\":\"" + (u == me ? "甲" : "乙" + i) + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true}")) + "]}";

        /// <summary>The server's deal of a round for these seats (one card each, in seat order); scores are the tokens so far.</summary>
        static string Deal(int round, int first, int[] seats, int[] cards, string scores) => "{\"gamenum\":" + round + ",\"paiduicards\":[1,1,2,3,5,6,7,1,1,2],\"removecard\":[8],\"playerhandcards\":{" +
            string.Join(",", seats.Select((u, i) => "\"" + u + "\":[" + cards[i] + "]")) + "},\"playerscore\":" + scores + ",\"playerisout\":[" + string.Join(",", seats.Select(u => 0)) +
            "],\"playeriswudi\":[" + string.Join(",", seats.Select(u => 0)) + "],\"nowactionuserid\":" + first + "}";

        /// <summary>A room of the lobby with these other seats, started by the server.</summary>
        static int OnlineRoom(Game game, params int[] others)
        {
            // Logging in and creating a room with one seat per player come before the member list
            // (120) and the start message (101); the scene switch is polled rather than given a
            // fixed wait.
            InRoom.LogIn(game, GameType.LoveLetter);
            int room = InRoom.Create(game, others.Length + 1);
            game.Server.Push(room, InRoom.Env(120, Members(InRoom.UserId, others)));
            game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":13}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "LoveLetter"));
            game.Wait(0.5f);
            return room;
        }

        /// <summary>
        /// The null-conditional turns a missing object into null instead of an exception, so this
        /// can be polled inside WaitFor before the text exists.
        /// </summary>
        static string Text(Game game, string path) => game.Find(path)?.GetComponent<UnityEngine.UI.Text>().text;

        [Fact]
        public void OnlineThreeSeatsBaronComparesKnocksOutAndTheRoundsTokenCarriesToTheNextRound()
        {
            using (var game = new Game())
            {
                // Recording starts before the room exists, so every envelope the client sends is
                // kept; InRoom.Codes later picks them out by code.
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, -201, -202), me = InRoom.UserId;
                int[] seats = { me, -201, -202 };
                game.Server.Push(room, InRoom.Env(1000, Deal(1, -201, seats, new[] { 3, 2, 4 }, "[0,0,0]")));
                game.Wait(3);
                Assert.Equal(LLRunMode.Net, LLData.runMode);
                Assert.Equal("第1轮", Text(game, "/Canvas/GameRoot/RoundTextRoot/Text"));
                // 乙1's turn: my Baron dropped on 乙2 does not leave the hand
                DropOnSeat(game, "Baron", 2);
                // 乙1 draws and plays a Handmaid on itself; then my turn: I draw a Prince
                game.Server.Push(room, InRoom.Env(1005, "{\"userid\":-201,\"cardcode\":4}"));
                // The play result reports the Handmaid both on the pile and as 乙1's protection
                // flag, leaving its hand as the Priest alone.
                game.Server.Push(room, InRoom.Env(1006, "{\"userid\":-201,\"cardcode\":4,\"chupaicards\":[4],\"playeriswudi\":[0,1,0],\"playerhandcards\":{\"-201\":[2]}}"));
                game.Server.Push(room, InRoom.Env(1005, "{\"userid\":" + me + ",\"cardcode\":5}"));
                game.Server.Push(room, InRoom.Env(1007, "{\"nowactionuserid\":" + me + ",\"playerhandcards\":{\"" + me + "\":[3,5]}}"));
                Assert.True(InRoom.WaitFor(game, () => Text(game, "/Canvas/GameRoot/tipsRoot/Text") == "你的回合，请出牌", 15));
                // The earlier drop happened on 乙1's turn, so that out-of-turn drop produced no
                // server message.
                Assert.Empty(InRoom.Codes(sent, 1002));
                // 乙1's played Handmaid has left its seat for the pile: the seat holds its Priest alone
                Assert.Equal(new[] { "Priest" }, game.Find("/Canvas/GameRoot/PlayerRoot/1/PlayerCard").transform.Cast<Transform>().Select(t => t.name));

                // the Baron on 乙2: the server compares, Baron's holder keeps the Prince (5 > 4), 乙2 is out
                DropOnSeat(game, "Baron", 2);
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 1002).Length > 0));
                // Each sent body is a JSON string nested in the envelope, hence the escaped
                // quotes; the target is the seat's user id, not its seat number.
                Assert.Contains("\\\"cardcode\\\":3,\\\"touserid\\\":-202", InRoom.Codes(sent, 1002)[0]);
                // The answer puts both played cards on the pile, cuts my hand to the Prince and
                // leaves 乙2 holding its Handmaid for the comparison.
                game.Server.Push(room, InRoom.Env(1006, "{\"userid\":" + me + ",\"cardcode\":3,\"touserid\":-202,\"chupaicards\":[4,3],\"playerhandcards\":{\"" + me + "\":[5],\"-202\":[4]}}"));
                // A Text reading ">" anywhere under GameRoot shows the comparison is on screen; it
                // is polled before the out messages are pushed.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Canvas/GameRoot").Contains("Text [Text \">\"]"), 10));
                game.Server.Push(room, InRoom.Env(1001, "{\"outuserid\":-202}"));
                // The out state reaches the player data through this message's playerisout list,
                // where 乙2's index 2 is 1.
                game.Server.Push(room, InRoom.Env(1004, "{\"userid\":-202,\"cardcode\":4,\"playerisout\":[0,0,1],\"playerhandcards\":{\"-202\":[]}}"));
                game.Wait(5);
                Assert.Equal(1, LLData.Instance().GetPlayerDataWithUserid(-202).playerisout);
                Assert.Contains("SeatBg [Image seatBgOut]", Player.Commands.Show("/Canvas/GameRoot/PlayerRoot/2"));

                // the deck runs out: hands shown and compared, I hold the Prince against 乙1's Priest and take a token; round 2
                game.Server.Push(room, InRoom.Env(1012, "{\"iscompare\":0,\"gamenum\":2,\"scoreuserids\":[" + me + "],\"playerscore\":[1,0,0]}"));
                // The round-end message just pushed names me the scorer with scores [1,0,0]; the
                // next deal is pushed only after a fixed wait.
                game.Wait(8);
                // Round 2 is dealt with me first and the score list carried forward; the round
                // title polled next confirms this deal was handled.
                game.Server.Push(room, InRoom.Env(1000, Deal(2, me, seats, new[] { 1, 6, 7 }, "[1,0,0]")));
                Assert.True(InRoom.WaitFor(game, () => Text(game, "/Canvas/GameRoot/RoundTextRoot/Text") == "第2轮", 15));
                Assert.Equal(1, LLData.Instance().GetPlayerDataWithUserid(me).playerscore);
                // my token fills my first pip; three players play to 5 tokens
                string pips = Player.Commands.Show("/Canvas/GameRoot/PlayerRoot/0/Score");
                // Each seat has five pips here: Image1 is full for my one token, Image5 is empty
                // and there is no Image6.
                Assert.Contains("Image1 [Image scoreFull]", pips);
                Assert.Contains("Image5 [Image scoreEmpty]", pips);
                Assert.DoesNotContain("Image6", pips);
                Assert.DoesNotContain("scoreFull", Player.Commands.Show("/Canvas/GameRoot/PlayerRoot/1/Score"));
                // Any exception whose stack trace mentions LL fails the test, even if every UI
                // check passed.
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("LL"));
            }
        }

        /// <summary>
        /// Builds a two-player game-over body: time 300, turn 6, scores [7,2] in list order, and a
        /// sort_&lt;id&gt; rank for each, 1 for the winner, who is listed first.
        /// </summary>
        static string GameOver(int winner, int loser, string winnerName, string loserName) => "{\"time\":300,\"turnnum\":6,\"players\":[{\"nickname\":\"" + winnerName + "\",\"userid\":" + winner + ",\"iconurl\":\"\",\"skinurl\":[]},{\"nickname\":\"" + loserName + "\",\"userid\":" + loser +
            ",\"iconurl\":\"\",\"skinurl\":[]}],\"playerscore\":[7,2],\"sort_" + winner + "\":1,\"sort_" + loser + "\":2}";

        [Fact]
        public void OnlineTwoSeatsPriestRevealsTheOthersCardThenGiveUpAsksAndSends()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, -201), me = InRoom.UserId;
                game.Server.Push(room, InRoom.Env(1000, Deal(1, me, new[] { me, -201 }, new[] { 2, 1 }, "[0,0]")));
                game.Wait(3);
                game.Server.Push(room, InRoom.Env(1005, "{\"userid\":" + me + ",\"cardcode\":6}"));
                game.Server.Push(room, InRoom.Env(1007, "{\"nowactionuserid\":" + me + ",\"playerhandcards\":{\"" + me + "\":[2,6]}}"));
                // Waiting for the King in the hand shows the draw is laid out before the Priest is
                // dragged.
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameRoot/HandCardRoot/King") != null, 10));
                DropOnSeat(game, "Priest", 1);
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 1002).Length > 0));
                Assert.Contains("\\\"cardcode\\\":2,\\\"touserid\\\":-201", InRoom.Codes(sent, 1002)[0]);
                // the Priest shows me 乙1's Guard face up for a while
                game.Server.Push(room, InRoom.Env(1006, "{\"userid\":" + me + ",\"cardcode\":2,\"touserid\":-201,\"chupaicards\":[2],\"playerhandcards\":{\"" + me + "\":[6],\"-201\":[1]}}"));
                // back is captured by the poll so the check sees the card back switched off,
                // meaning the Guard is face up and not merely present.
                GameObject back = null;
                Assert.True(InRoom.WaitFor(game, () => (back = game.Find("/Canvas/GameRoot/PlayerRoot/1/PlayerCard/Guard/ImageBack")) != null && !back.activeSelf, 5));

                LLGame llGame = LLGame.GetLLGameScript();
                // GiveUp opens a confirmation panel; cancelling must send nothing, and only the
                // confirmed second attempt sends exactly one 1009.
                EngineHost.Build(llGame.GiveUp);
                EngineHost.Click(game.Find("/Canvas/GameRoot/ConfirmPanel(Clone)/ButtonCancel"));
                game.Wait(0.5f);
                Assert.Empty(InRoom.Codes(sent, 1009));
                EngineHost.Build(llGame.GiveUp);
                Assert.Equal("确定要认输吗？", Text(game, "/Canvas/GameRoot/ConfirmPanel(Clone)/Content"));
                EngineHost.Click(game.Find("/Canvas/GameRoot/ConfirmPanel(Clone)/ButtonConfirm"));
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 1009).Length == 1));
                // The winner -201 is listed first with rank 1, so 乙1's name fills row 0 of the
                // result.
                game.Server.Push(room, InRoom.Env(1099, GameOver(-201, me, "乙1", "甲")));
                Assert.True(game.WaitFor(() => game.Find("/Canvas/GameRoot/GameOver") != null));
                Assert.Contains("nickname0 [Text \"乙1\"]", Player.Commands.Show("/Canvas/GameRoot/GameOver"));
            }
        }

        [Fact]
        public void OnlineTheKingSwapsMyCardForTheOthers()
        {
            using (var game = new Game())
            {
                int room = OnlineRoom(game, -201), me = InRoom.UserId;
                game.Server.Push(room, InRoom.Env(1000, Deal(1, me, new[] { me, -201 }, new[] { 1, 2 }, "[0,0]")));
                game.Wait(3);
                game.Server.Push(room, InRoom.Env(1005, "{\"userid\":" + me + ",\"cardcode\":6}"));
                game.Server.Push(room, InRoom.Env(1007, "{\"nowactionuserid\":" + me + ",\"playerhandcards\":{\"" + me + "\":[1,6]}}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameRoot/HandCardRoot/King") != null, 10));
                DropOnSeat(game, "King", 1);
                // No sent message is checked here; the server's answer alone swaps the hands,
                // giving me [2] and 乙1 [1].
                game.Server.Push(room, InRoom.Env(1006, "{\"userid\":" + me + ",\"cardcode\":6,\"touserid\":-201,\"chupaicards\":[6],\"playerhandcards\":{\"" + me + "\":[2],\"-201\":[1]}}"));
                // my Guard goes to 乙1's seat, its Priest comes to my hand
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameRoot/HandCardRoot/Priest") != null, 10));
                // Once the swap settles there is exactly one card in my hand, and 乙1's seat shows
                // the Guard as its first child.
                game.Wait(3);
                Assert.Equal(1, game.Find("/Canvas/GameRoot/HandCardRoot").transform.childCount);
                Assert.Equal("Guard", game.Find("/Canvas/GameRoot/PlayerRoot/1/PlayerCard").transform.GetChild(0).name);
            }
        }

        [Fact]
        public void OnlineTheSeatACardIsDroppedOnLightsUntilTheCardLeavesIt()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, -201), me = InRoom.UserId;
                game.Server.Push(room, InRoom.Env(1000, Deal(1, me, new[] { me, -201 }, new[] { 5, 1 }, "[0,0]")));
                game.Wait(3);
                game.Server.Push(room, InRoom.Env(1005, "{\"userid\":" + me + ",\"cardcode\":4}"));
                game.Server.Push(room, InRoom.Env(1007, "{\"nowactionuserid\":" + me + ",\"playerhandcards\":{\"" + me + "\":[5,4]}}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameRoot/HandCardRoot/Handmaid") != null, 10));
                // ImageSelect is the seat's highlight; it starts off.
                GameObject light = game.Find("/Canvas/GameRoot/PlayerRoot/1/ImageSelect");
                Assert.False(light.activeSelf);
                // the Handmaid takes no target: dropped on 乙1's seat it is played on no one, the seat lit beneath it
                DropOnSeat(game, "Handmaid", 1);
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 1002).Length > 0));
                // The targetless card is sent with no touserid field even though it was dropped on
                // a seat.
                Assert.DoesNotContain("touserid", InRoom.Codes(sent, 1002)[0]);
                Assert.True(light.activeSelf);
                // played, the card leaves the seat
                game.Server.Push(room, InRoom.Env(1006, "{\"userid\":" + me + ",\"cardcode\":4,\"chupaicards\":[4],\"playeriswudi\":[1,0],\"playerhandcards\":{\"" + me + "\":[5]}}"));
                Assert.True(InRoom.WaitFor(game, () => !light.activeSelf, 5));
            }
        }

        [Fact]
        public void WatchingShowsAnothersPriestOnTheResultPanelAndHoldsNoHand()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                InRoom.LogIn(game, GameType.LoveLetter);
                // The room has two seats but the member list names only -201 and -202, so this
                // user holds no seat and the scene runs in watch mode.
                int room = InRoom.Create(game, 2);
                // two others hold the seats: this user watches
                game.Server.Push(room, InRoom.Env(120, Members(-201, -202)));
                game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":13}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "LoveLetter"));
                game.Wait(0.5f);
                // -201 sits in seat 0 and acts first with a Priest; Members names it 甲 because it
                // is the first argument.
                game.Server.Push(room, InRoom.Env(1000, Deal(1, -201, new[] { -201, -202 }, new[] { 2, 1 }, "[0,0]")));
                game.Wait(3);
                Assert.Equal(LLRunMode.Watch, LLData.runMode);
                game.Server.Push(room, InRoom.Env(1005, "{\"userid\":-201,\"cardcode\":6}"));
                game.Server.Push(room, InRoom.Env(1007, "{\"nowactionuserid\":-201,\"playerhandcards\":{\"-201\":[2,6]}}"));
                game.Server.Push(room, InRoom.Env(1006, "{\"userid\":-201,\"cardcode\":2,\"touserid\":-202,\"chupaicards\":[2],\"playerhandcards\":{\"-201\":[6],\"-202\":[1]}}"));
                // A watcher sees the Priest's result on PlayResultPanel/2, while its hand area
                // stays empty and no your-turn tip appears.
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameRoot/PlayResultPanel/2")?.activeSelf == true, 10));
                Assert.Equal(0, game.Find("/Canvas/GameRoot/HandCardRoot").transform.childCount);
                Assert.NotEqual("你的回合，请出牌", Text(game, "/Canvas/GameRoot/tipsRoot/Text"));
                game.Server.Push(room, InRoom.Env(1099, GameOver(-201, -202, "乙0", "乙1")));
                Assert.True(game.WaitFor(() => game.Find("/Canvas/GameRoot/GameOver") != null, 15));
                // Over the whole game the watcher never sent a played card.
                Assert.Empty(InRoom.Codes(sent, 1002));
            }
        }

        [Fact]
        public void ReplayPlaysARecordToTheGameOver()
        {
            // No server runs here: everything comes from the replay list in NetManager's user
            // data.
            using (var game = new Game(withServer: false))
            {
                NetManager.Instance().userData.gameid = (int)GameType.LoveLetter;
                var list = NetManager.Instance().userData.replayNetMsgList;
                list.Clear();
                // The first entry is the room's state, not an envelope; the rest are server
                // envelopes in play order.
                list.Add("{\"roomid\":5,\"nownum\":2,\"maxnum\":2,\"timeout\":60,\"status\":1,\"gameid\":13}");
                list.Add(InRoom.Env(120, Members(-201, -202)));
                list.Add(InRoom.Env(1000, Deal(1, -201, new[] { -201, -202 }, new[] { 3, 1 }, "[0,0]")));
                list.Add(InRoom.Env(1005, "{\"userid\":-201,\"cardcode\":6}"));
                list.Add(InRoom.Env(1007, "{\"nowactionuserid\":-201,\"playerhandcards\":{\"-201\":[3,6]}}"));
                // -201 plays the Baron on -202 while holding a King (6) against its Guard (1), and
                // the next entry puts -202 out.
                list.Add(InRoom.Env(1006, "{\"userid\":-201,\"cardcode\":3,\"touserid\":-202,\"chupaicards\":[3],\"playerhandcards\":{\"-201\":[6],\"-202\":[1]}}"));
                list.Add(InRoom.Env(1001, "{\"outuserid\":-202}"));
                list.Add(InRoom.Env(1099, GameOver(-201, -202, "乙0", "乙1")));
                // ReplayStart reads the list and loads the scene itself, which then runs in
                // PlayVideo mode.
                EngineHost.Build(CommonFunc.ReplayStart);
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "LoveLetter"));
                Assert.Equal(LLRunMode.PlayVideo, LLData.runMode);
                // the Baron's comparison shows, 乙1 goes out, the record ends on the game over
                Assert.True(game.WaitFor(() => Player.Commands.Show("/Canvas/GameRoot").Contains("Text [Text \">\"]"), 30));
                Assert.True(game.WaitFor(() => game.Find("/Canvas/GameRoot/GameOver") != null, 30));
                Assert.Contains("SeatBg [Image seatBgOut]", Player.Commands.Show("/Canvas/GameRoot/PlayerRoot/1"));
                // The winner's name is whatever GameOver was given, here 乙0.
                Assert.Contains("nickname0 [Text \"乙0\"]", Player.Commands.Show("/Canvas/GameRoot/GameOver"));
            }
        }

        [Fact]
        public void AFloodOfQueuedMessagesAsksTheServerAgainReloadsTheSceneAndRebuildsFromItsData()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, -201), me = InRoom.UserId;
                lock (game.Server.Sync) game.Server.GetRoom(room).Status = 1;   // the game runs: a recover request waits for the server's data
                // The old GameRoot is kept so a reload can be detected by reference, since the
                // path stays the same.
                var table = game.Find("/Canvas/GameRoot");
                game.Server.Push(room, InRoom.Env(1000, Deal(1, me, new[] { me, -201 }, new[] { 2, 1 }, "[0,0]")));
                // while the deal plays, more than 20 messages wait behind it
                for (int i = 0; i < 21; i++) game.Server.Push(room, InRoom.Env(1011, "{}"));
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 1010).Length > 0));
                game.Wait(0.5f);
                Assert.NotSame(table, game.Find("/Canvas/GameRoot"));   // the scene was loaded again
                // the server's data of the table: a second round, my Priest and King, tokens 1:0
                game.Server.Push(room, InRoom.Env(100, "{\"userid\":" + me + ",\"gamenum\":2,\"paiduicards\":[1,1,3],\"removecard\":[8],\"chupaicards\":[4],\"playerhandcards\":{\"" + me + "\":[2,6],\"-201\":[1]}," +
                    "\"playerscore\":[1,0],\"playerisout\":[0,0],\"playeriswudi\":[0,0],\"nowactionuserid\":" + me + "}"));
                // The snapshot just pushed has code 100 and holds round 2, the hands and the
                // scores; the 20-second poll leaves time for the reload before the rebuilt hand
                // appears.
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameRoot/HandCardRoot/King") != null, 20));
                Assert.Equal("第2轮", Text(game, "/Canvas/GameRoot/RoundTextRoot/Text"));
                Assert.NotNull(game.Find("/Canvas/GameRoot/HandCardRoot/Priest"));
                Assert.Contains("Image1 [Image scoreFull]", Player.Commands.Show("/Canvas/GameRoot/PlayerRoot/0/Score"));
            }
        }

        [Fact]
        public void RobotRoomGuardGuessesWrongThenTheRobotWinsTheGame()
        {
            using (var game = new Game())
            {
                var sent = new List<string>();
                // sent holds raw message text, so checks match an unescaped code field.
                int me = StartRobotGame(game, sent);
                Assert.Equal("第1轮", game.Find("/Canvas/GameRoot/RoundTextRoot/Text").GetComponent<UnityEngine.UI.Text>().text);
                Assert.NotNull(game.Find("/Canvas/GameRoot/PlayerRoot/1/PlayerCard/Handmaid"));
                Assert.Equal("你的回合，请出牌", game.Find("/Canvas/GameRoot/tipsRoot/Text").GetComponent<UnityEngine.UI.Text>().text);

                // a Baron needs a target: let go away from every seat, it goes back to the hand
                Player.Commands.Drag("/Canvas/GameRoot/HandCardRoot/Baron", 0, 200);
                game.Wait(0.5f);
                // The Baron let go over no seat is not played: it returns to the hand and no 1002
                // leaves.
                Assert.DoesNotContain(sent, t => t.Contains("\"code\":1002"));

                // the Guard on the robot, guessing a Prince
                DropOnSeat(game, "Guard", 1);
                game.Wait(1);
                // The Guard opens the guess panel; CardClick with "5" guesses a Prince, and only
                // that choice sends the play, with touserid 0 for the robot and tocardcode 5.
                Player.Commands.Call("/Canvas/GameRoot/guardGuessRoot", "LLGuardGuessPanel.CardClick", "5");
                game.Wait(1);
                Assert.Contains(sent, t => t.Contains("\"code\":1002") && t.Contains("\\\"cardcode\\\":1,\\\"touserid\\\":0,\\\"tocardcode\\\":5"));

                // the server: the guess was wrong; the robot plays its Handmaid, the round ends by comparing, the robot wins the game
                InRoom.Push(game, 1006, "{\"userid\":" + me + ",\"cardcode\":1,\"touserid\":0,\"tocardcode\":5,\"chupaicards\":[1],\"playerhandcards\":{\"" + me + "\":[3],\"0\":[4]}}");
                game.Wait(3);
                // Players are listed me first and the robot second, with scores [3,7] in that
                // order, but sort_0 is 1, so the rows follow rank: row 0 is the robot with 7 and
                // row 1 is me with 3.
                InRoom.Push(game, 1099, "{\"time\":300,\"turnnum\":9,\"exp_" + me + "\":5,\"gold_" + me + "\":-20,\"stand_" + me + "\":0,\"players\":[{\"nickname\":\"tester\",\"userid\":" + me + ",\"iconurl\":\"\",\"skinurl\":[]},{\"nickname\":\"机器人\",\"userid\":0,\"iconurl\":\"\",\"skinurl\":[]}],\"playerscore\":[3,7],\"sort_" + me + "\":2,\"sort_0\":1}");
                game.WaitFor(() => game.Find("/Canvas/GameRoot/GameOver") != null);
                string end = Player.Commands.Show("/Canvas/GameRoot/GameOver");
                Assert.Contains("nickname0 [Text \"机器人\"]", end);
                Assert.Contains("score0 [Text \"7分\"]", end);
                Assert.Contains("score1 [Text \"3分\"]", end);
            }
        }
    }
}
