/*
 * Runs the Dominion scene end to end against a simulated game host and server. Each test logs in,
 * builds a room, pushes scripted server messages, clicks or calls UI handlers, then checks the
 * scene tree and the messages the client sent. The string builders produce the JSON bodies for
 * those pushes, OnlineRoom chains them into a started game, and Sent and Effects read back what
 * the client sent, waiting up to a few seconds for it to appear. InRoom.Record must be attached
 * before the room is built so that every outgoing message lands in the list. Within a test the
 * server's reply to a play is pushed only after the client's request has been seen, and fixed
 * waits give the scene time to handle each push before the next assertion.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tests share no fields. Every fact builds its own Game and room, and the numbers in each
    /// pushed body are chosen to match the assertions that follow, so changing one side means
    /// changing the other.
    /// </summary>
    public class DominionTests
    {

        /// <summary>The room's seats as the server lists them: me first, then the others.</summary>
        static string Members(int me, params int[] others) => "{\"playerlist\":[" + string.Join(",", new[] { me }.Concat(others).Select((u, i) =>
            "{\"userid\":" + u + ",\"nickname\":\"" + (u == me ? "甲" : "乙" + i) + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true}")) + "]}";

        /// <summary>The server's opening table: the supply, and each seat with 3 Coppers and 2 Estates in hand; `first` starts.</summary>
        static string Start(int first, params int[] seats) => Start(first, "[127,127,127,130,130]", seats);

        /// <summary>
        /// Only seat 0 takes myHand; every other seat gets the default hand, and all seats share
        /// the same deck, card list and point count. The supply counts fix the pile numbers the
        /// tests read back: the second goldcardsnum entry, 40, is the Silver pile that a buy push
        /// lowers to 39. The seats must list me at index 0 for myHand to reach my seat.
        /// </summary>
        static string Start(int first, string myHand, params int[] seats) => "{\"actioncards\":[101,104,107,108,111,115,119,121,124,126],\"actioncardsnum\":[10,10,10,10,10,10,10,10,10,10],\"goldcards\":[127,128,129],\"goldcardsnum\":[46,40,30],\"pointcards\":[130,131,132,133],\"pointcardsnum\":[8,8,8,10],\"players\":[" +
            string.Join(",", seats.Select((u, i) => "{\"userid\":" + u + ",\"seatNum\":" + i + ",\"handCardList\":" + (i == 0 ? myHand : "[127,127,127,130,130]") + ",\"readyCardList\":[127,127,127,127,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3}")) +
            "],\"nowactionuserid\":" + first + ",\"actionnum\":1,\"buynum\":1,\"goldnum\":0}";

        /// <summary>A room of the lobby with these other seats, started by the server: the table is dealt, the first seat starts.</summary>
        static int OnlineRoom(Game game, bool meFirst, params int[] others) => OnlineRoom(game, meFirst, "[127,127,127,130,130]", others);

        /// <summary>
        /// Returns the room id. The pushes come in this order because the table is pushed only once
        /// the scene has switched to Dominion. With meFirst false the first other seat starts, so
        /// the client begins out of turn.
        /// </summary>
        static int OnlineRoom(Game game, bool meFirst, string myHand, params int[] others)
        {
            InRoom.LogIn(game, GameType.Dominion);
            int me = InRoom.UserId;
            // Capacity is the others plus this user, so OnlineRoom(game, false, -201, -202, -203)
            // creates a four-seat room.
            int room = InRoom.Create(game, others.Length + 1);
            // The member list puts this user at seat 0, while the watching test leaves this user
            // out and gets Watch mode instead of Net.
            game.Server.Push(room, InRoom.Env(120, Members(me, others)));
            // Pushing the 101 message with this room id and gameid 9 is what precedes the switch
            // to the Dominion scene awaited next.
            game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":9}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Dominion"));
            game.Wait(0.5f);
            // The starter is this user or the first other, and the seat list repeats the order
            // given to Members so the userids and seats line up.
            game.Server.Push(room, InRoom.Env(700, Start(meFirst ? me : others[0], myHand, new[] { me }.Concat(others).ToArray())));
            game.Wait(6);
            return room;
        }

        /// <summary>
        /// Four seats with -201 starting: out-of-turn clicks must send nothing, and another seat's
        /// coins, buy and turn end must update this client's view.
        /// </summary>
        [Fact]
        public void OnlineFourSeatsShowAnothersPlayAndBuyAndTakeNoClickOutOfTurn()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, false, -201, -202, -203), me = InRoom.UserId;
                Assert.Equal(Dominion_RunMode.Net, Dominion_Data.runMode);
                string players = Player.Commands.Show("/Canvas/UIRoot/Players");
                Assert.Contains("TextName [Text \"乙3\"]", players);
                Assert.False(game.Find("/Canvas/UIRoot/Actions/JieShuGouMai").activeSelf);

                // 乙1's turn: a Silver clicked here buys nothing
                Player.Commands.Click("/Canvas/CashCardRoot/Silver/front");
                game.Wait(0.5f);
                // No buy message with code 703 may have left, since the click came while -201 held
                // the turn.
                Assert.Empty(InRoom.Codes(sent, 703));
                // 乙1 plays its coins and buys a Silver; the pile goes down, then the turn passes to me
                game.Server.Push(room, InRoom.Env(706, "{\"userid\":-201,\"goldnum\":3,\"nowactionuserid\":-201}"));
                game.Server.Push(room, InRoom.Env(703, "{\"userid\":-201,\"cardcode\":128,\"goldnum\":0,\"buynum\":0,\"goldcardsnum\":[46,39,30],\"nowactionuserid\":-201}"));
                game.Server.Push(room, InRoom.Env(712, "{\"nowactionuserid\":" + me + ",\"actionnum\":1,\"buynum\":1,\"goldnum\":0}"));
                game.Wait(3);
                // The Silver pile's Num label follows goldcardsnum from the buy push, 40 down to
                // 39.
                Assert.Contains("Num [Text \"39\"]", Player.Commands.Show("/Canvas/CashCardRoot/Silver"));
                // Seat 0 is this user in Members, so its highlight marks that the turn arrived.
                // Seat 1 is -201, whose highlight must be gone.
                Assert.True(game.Find("/Canvas/UIRoot/Players/ImagePlayer0/ImageHighLight").activeSelf);
                Assert.False(game.Find("/Canvas/UIRoot/Players/ImagePlayer1/ImageHighLight").activeSelf);
                Assert.True(game.Find("/Canvas/UIRoot/Actions/ZiDongDaChuQianBi").activeSelf);
                // Send_DAJIN is called directly on the controller, and exactly one 706 must go out
                // in reply.
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_DAJIN");
                game.Wait(0.5f);
                Assert.Single(Sent(game, sent, 706));
                // Any exception logged by the host whose stack passes through Dominion code fails
                // the test, even when every visible check passed.
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Dominion"));
            }
        }
        /// <summary>
        /// Two seats with this user starting, over three turns. The players lists in the server's
        /// pushes move cards between hand, deck and discard, and the client must redraw them at
        /// each turn end.
        /// </summary>
        [Fact]
        public void TurnEndsDiscardThePlayedAndHeldCardsAndDealTheNewHandForThreeTurns()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, true, -201), me = InRoom.UserId;
                // my first turn: the coins are played, a Silver bought; the turn ends with a new hand of 4 Coppers and an Estate
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_DAJIN");
                Sent(game, sent, 706);
                // The 706 reply leaves this user two Estates in hand, the five-card deck and an
                // empty discard, because the three Coppers were played.
                InRoom.Push(game, 706, "{\"userid\":" + me + ",\"goldnum\":3,\"actionnum\":1,\"buynum\":1,\"nowactionuserid\":" + me + "," + Seats(me, "[130,130]", "[127,127,127,127,130]", "[]") + "}");
                InRoom.Push(game, 703, "{\"userid\":" + me + ",\"cardcode\":128,\"goldnum\":0,\"buynum\":0,\"goldcardsnum\":[46,39,30],\"nowactionuserid\":" + me + "}");
                // The turn-end push deals the new hand [127,127,127,127,130] from the deck and
                // puts the Silver, three Coppers and two Estates in the discard.
                InRoom.Push(game, 712, "{\"nowactionuserid\":-201,\"actionnum\":1,\"buynum\":1,\"goldnum\":0," + Seats(me, "[127,127,127,127,130]", "[]", "[128,127,127,127,130,130]") + "}");
                game.Wait(6);
                // After the turn end no played card remains shown.
                Assert.Equal(0, game.Find("/Canvas/ShownCardRoot").transform.childCount);
                Assert.Contains("Num [Text \"4\"]", Player.Commands.Show("/Canvas/HandCardRoot/Copper"));
                Assert.NotNull(game.Find("/Canvas/transAbandonRoot/Estate"));
                // 乙1's turn: its Village goes to the discard at its end, my hand stays
                InRoom.Push(game, 702, "{\"userid\":-201,\"cardcode\":107,\"actionnum\":2,\"buynum\":1,\"goldnum\":0,\"nowactionuserid\":-201}");
                InRoom.Push(game, 712, "{\"nowactionuserid\":" + me + ",\"actionnum\":1,\"buynum\":1,\"goldnum\":0}");
                game.Wait(6);
                Assert.Equal(0, game.Find("/Canvas/ShownCardRoot").transform.childCount);
                // The hand is grouped by card kind: four Coppers under one Copper entry with Num 4
                // plus one Estate give two children, and the other seat's turn must not change
                // that.
                Assert.Equal(2, game.Find("/Canvas/HandCardRoot").transform.childCount);
                // my second turn plays the new hand's four Coppers
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_DAJIN");
                // The second Send_DAJIN is detected by the count of sent 706 messages reaching
                // two, because Sent would return at once on the first.
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 706).Length == 2, 3));
                InRoom.Push(game, 706, "{\"userid\":" + me + ",\"goldnum\":4,\"actionnum\":1,\"buynum\":1,\"nowactionuserid\":" + me + "}");
                game.Wait(3);
                // The four played Coppers now sit in ShownCardRoot under one entry with Num 4.
                Assert.Contains("Num [Text \"4\"]", Player.Commands.Show("/Canvas/ShownCardRoot/Copper"));
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Dominion"));
            }
        }

        /// <summary>
        /// Builds the game-over body for two seats in usersort order. The first seat is named 乙1,
        /// with 6 points, 4 turns and exp 8; the second is named 甲, with 3 points, 4 turns and exp
        /// 2. gameinfo is itself a JSON string, hence the doubly escaped quotes around userpoints.
        /// </summary>
        static string GameOver(int first, int second) => "{\"usersort\":[" + first + "," + second + "],\"players\":[{\"userid\":" + first + ",\"nickname\":\"乙1\",\"iconurl\":\"\"},{\"userid\":" + second + ",\"nickname\":\"甲\",\"iconurl\":\"\"}]," +
            "\"gameinfo\":\"{\\\"userpoints\\\":{\\\"" + first + "\\\":6,\\\"" + second + "\\\":3}}\",\"userturnnums\":{\"" + first + "\":4,\"" + second + "\":4},\"exp_" + first + "\":8,\"exp_" + second + "\":2}";

        [Fact]
        public void OnlineTwoSeatsGiveUpAsksFirstThenSendsAndTheServerEndsTheGame()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, true, -201), me = InRoom.UserId;
                Assert.True(game.Find("/Canvas/UIRoot/Actions/ZiDongDaChuQianBi").activeSelf);
                // GiveUp first opens a DominionConfirm dialog; the 709 is sent only from its
                // confirm button.
                Player.Commands.Call("/Canvas", "Dominion_GameProcedure.GiveUp");
                game.Wait(0.2f);
                // The dialog is found under the Canvas by its clone name, and it is looked up
                // again after the second GiveUp rather than reused.
                Transform confirm = game.Find("/Canvas/DominionConfirm(Clone)").transform;
                Assert.Equal("确定要认输吗？", confirm.Find("Content").GetComponent<UnityEngine.UI.Text>().text);
                // Cancelling must send no 709.
                EngineHost.Click(confirm.Find("ButtonCancel").gameObject);
                game.Wait(0.5f);
                Assert.Empty(InRoom.Codes(sent, 709));
                Player.Commands.Call("/Canvas", "Dominion_GameProcedure.GiveUp");
                game.Wait(0.2f);
                confirm = game.Find("/Canvas/DominionConfirm(Clone)").transform;
                // Confirming sends exactly one 709, but the game ends only when the server pushes
                // the 799 result below.
                EngineHost.Click(confirm.Find("ButtonConfirm").gameObject);
                game.Wait(0.5f);
                Assert.Single(Sent(game, sent, 709));
                game.Server.Push(room, InRoom.Env(799, GameOver(-201, me)));
                Assert.True(game.WaitFor(() => game.Find("/Canvas/GameEnd")?.activeSelf == true));
                string end = Player.Commands.Show("/Canvas/GameEnd");
                // Each result row reads name, then score built from userpoints and userturnnums:
                // -201 has 6 and 4, giving 6分 4回合.
                Assert.Contains("Text [Text \"乙1\"]\n    ScoreText [Text \"6分 4回合\"]", end);
                // textAwards0 shows this user's exp_ value, 2, not the winner's 8.
                Assert.Contains("textAwards0 [Text \"+2\"]", end);
            }
        }

        /// <summary>
        /// This user joins a room whose seats are all taken by others, so the client only watches.
        /// It must follow a seat, switch with the turn and send nothing.
        /// </summary>
        [Fact]
        public void WatchingFollowsTheFirstSeatSwitchesViewOnTheNextTurnAndSendsNothing()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // This user logs in but is left out of the member list below, and that is what
                // puts the client in Watch mode.
                InRoom.LogIn(game, GameType.Dominion);
                int room = InRoom.Create(game, 2);
                // the seats are two others: this user only watches
                game.Server.Push(room, InRoom.Env(120, "{\"playerlist\":[{\"userid\":-201,\"nickname\":\"乙0\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":-202,\"nickname\":\"乙1\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}"));
                game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":9}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Dominion"));
                game.Wait(0.5f);
                // -201 starts, and with no seat for this user the special hand argument goes to
                // seat 0, which is -201.
                game.Server.Push(room, InRoom.Env(700, Start(-201, -201, -202)));
                game.Wait(6);
                Assert.Equal(Dominion_RunMode.Watch, Dominion_Data.runMode);
                Assert.Equal(-201, Dominion_Data.Instance().watchUserid);
                // The watched seat, not this user, gets the sprSeatNumImgMe sprite.
                Assert.True(game.Find("/Canvas/UIRoot/Players/ImagePlayer0/ImageNum").GetComponent<UnityEngine.UI.Image>().sprite.name == "sprSeatNumImgMe");
                Assert.NotNull(game.Find("/Canvas/HandCardRoot/Copper"));
                // a watcher's click does nothing; the view moves to the other seat on the next turn
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_DAJIN");
                Player.Commands.Click("/Canvas/CashCardRoot/Silver/front");
                // WatchChangePlayer with "1" does not switch at once: watchUserid stays -201 until
                // a turn passes.
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.WatchChangePlayer", "1");
                Assert.Equal(-201, Dominion_Data.Instance().watchUserid);
                // The 712 naming -202 moves the view to -202.
                game.Server.Push(room, InRoom.Env(712, "{\"nowactionuserid\":-202,\"actionnum\":1,\"buynum\":1,\"goldnum\":0}"));
                game.Wait(1);
                Assert.Equal(-202, Dominion_Data.Instance().watchUserid);
                // None of the watcher's clicks produced a 706 or a 703.
                Assert.Empty(InRoom.Codes(sent, 706).Concat(InRoom.Codes(sent, 703)));
                Assert.False(game.Find("/Canvas/UIRoot/Actions/JieShuGouMai").activeSelf);
                game.Server.Push(room, InRoom.Env(799, GameOver(-201, -202)));
                Assert.True(game.WaitFor(() => game.Find("/Canvas/GameEnd")?.activeSelf == true));
                // The award is read for the watched -202, whose exp_ is 2.
                Assert.Contains("textAwards0 [Text \"+2\"]", Player.Commands.Show("/Canvas/GameEnd"));
            }
        }

        [Fact]
        public void ReplayPlaysARecordToTheEndPanel()
        {
            // There is no server here; playback is driven only by the recorded message list.
            using (var game = new Game(withServer: false))
            {
                // gameid selects the game the replay opens, and the list is cleared first so only
                // these entries are played.
                NetManager.Instance().userData.gameid = (int)GameType.Dominion;
                var list = NetManager.Instance().userData.replayNetMsgList;
                list.Clear();
                // The first entry is the room's own record and is not wrapped in an envelope like
                // the rest.
                list.Add("{\"roomid\":5,\"nownum\":2,\"maxnum\":2,\"timeout\":60,\"status\":1,\"gameid\":9}");
                list.Add(InRoom.Env(120, "{\"playerlist\":[{\"userid\":-201,\"nickname\":\"乙0\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true},{\"userid\":-202,\"nickname\":\"乙1\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}"));
                list.Add(InRoom.Env(700, Start(-201, -201, -202)));
                // The record holds one turn of -201, with coins, a Silver buy and the turn passed
                // to -202, and then the result.
                list.Add(InRoom.Env(706, "{\"userid\":-201,\"goldnum\":3,\"nowactionuserid\":-201}"));
                list.Add(InRoom.Env(703, "{\"userid\":-201,\"cardcode\":128,\"goldnum\":0,\"buynum\":0,\"goldcardsnum\":[46,39,30],\"nowactionuserid\":-201}"));
                list.Add(InRoom.Env(712, "{\"nowactionuserid\":-202,\"actionnum\":1,\"buynum\":1,\"goldnum\":0}"));
                list.Add(InRoom.Env(799, GameOver(-201, -202)));
                EngineHost.Build(CommonFunc.ReplayStart);
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Dominion"));
                Assert.Equal(Dominion_RunMode.PlayVideo, Dominion_Data.runMode);
                // Playback runs through the whole record unattended, so the wait for the end panel
                // is long, up to 40.
                Assert.True(game.WaitFor(() => game.Find("/Canvas/GameEnd")?.activeSelf == true, 40));
                // The Silver pile shows 39 at the end, proving the buy in the record was applied.
                Assert.Contains("Num [Text \"39\"]", Player.Commands.Show("/Canvas/CashCardRoot/Silver"));
                string end = Player.Commands.Show("/Canvas/GameEnd");
                Assert.Contains("Text [Text \"乙1\"]\n    ScoreText [Text \"6分 4回合\"]", end);
                Assert.Contains("textAwards0 [Text \"+8\"]", end);   // the record is seen from the first seat
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Dominion"));
            }
        }

        /// <summary>Both seats after a play: mine with that hand, deck and discard pile, 乙1's as dealt.</summary>
        static string Seats(int me, string hand, string ready, string abandon) => "\"players\":[{\"userid\":" + me + ",\"handCardList\":" + hand + ",\"readyCardList\":" + ready + ",\"abandonCardList\":" + abandon +
            ",\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3},{\"userid\":-201,\"handCardList\":[127,127,127,130,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3}]";

        /// <summary>The messages of that code the player sent, once the first has reached the server (at most 3 s).</summary>
        static string[] Sent(Game game, List<string> sent, int code)
        {
            // The wait's outcome is ignored. If nothing came within 3 s an empty array is returned
            // and the caller's Assert.Single fails. It returns as soon as one message of the code
            // is seen, so a caller expecting a second one waits on the count itself, as the
            // three-turn test does.
            InRoom.WaitFor(game, () => InRoom.Codes(sent, code).Length > 0, 3);
            return InRoom.Codes(sent, code);
        }

        /// <summary>
        /// Unwraps each sent 708 envelope. Its body field is JSON text, so it is read as a string
        /// here and parsed again by callers that need its fields; in raw Sent output the same body
        /// appears escaped, which is why those assertions match \"cardcode\".
        /// </summary>
        static string[] Effects(Game game, List<string> sent) => Sent(game, sent, 708).Select(t => (string)JsonMapper.ToObject(t)["body"]).ToArray();

        /// <summary>
        /// Harbinger flow: the played card's effect offers the discard pile, refuses an empty
        /// confirm, and answers with the picked card and its index.
        /// </summary>
        [Fact]
        public void HarbingerAsksForACardOfTheDiscardPileToPutOnTheDeck()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // The hand holds a Harbinger (104), so JieShuXingDong is visible when the turn
                // opens.
                int room = OnlineRoom(game, true, "[104,127,127,127,130]", -201), me = InRoom.UserId;
                Assert.True(game.Find("/Canvas/UIRoot/Actions/JieShuXingDong").activeSelf);
                Player.Commands.Click("/Canvas/HandCardRoot/Harbinger/front");
                game.Wait(0.5f);
                // The play request goes out as a single 702 naming 104.
                Assert.Contains("\\\"cardcode\\\":104", Assert.Single(Sent(game, sent, 702)));
                // played: it draws an Estate, gives an action, and asks for a card of the discard pile (a Silver, an Estate)
                string table = Seats(me, "[127,127,127,130,130]", "[127,127]", "[128,130]");
                // Both pushes share one table whose discard holds a Silver and an Estate, the two
                // cards the client must offer. The 702 reply draws the Estate in choupaicards, and
                // the 708 then asks for the effect's choice.
                game.Server.Push(room, InRoom.Env(702, "{\"userid\":" + me + ",\"cardcode\":104,\"choupaicards\":[130],\"actionnum\":1,\"buynum\":1,\"goldnum\":0,\"nowactionuserid\":" + me + "," + table + "}"));
                game.Server.Push(room, InRoom.Env(708, "{\"userid\":" + me + ",\"cardcode\":104,\"nowactionuserid\":" + me + "," + table + "}"));
                game.Wait(3);
                // a single card has left the hand: it can't be played twice
                Assert.Null(game.Find("/Canvas/HandCardRoot/Harbinger"));
                string shown = Player.Commands.Show("/Canvas/HarbingerRoot");
                Assert.Contains("Silver", shown);
                Assert.Contains("Estate", shown);
                Assert.True(game.Find("/Canvas/UIRoot/Actions/QueRenXuanZe").activeSelf);
                Assert.True(game.Find("/Canvas/UIRoot/Actions/BuFangPaiKuDing").activeSelf);

                // confirmed with nothing picked: refused
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_QUERENXUANZE");
                game.Wait(0.3f);
                Assert.Contains("请选择放置牌库顶的卡牌", InRoom.Message());
                Assert.Empty(InRoom.Codes(sent, 708));
                Player.Commands.Click("/Canvas/HarbingerRoot/Silver/front");
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_QUERENXUANZE");
                game.Wait(0.5f);
                string answer = Assert.Single(Effects(game, sent));
                // cardindex is the picked card's position among HarbingerRoot's children. It is
                // read from the scene so the test does not assume an order.
                int index = game.Find("/Canvas/HarbingerRoot/Silver").transform.GetSiblingIndex();
                Assert.Contains("\"selectcodes\":\"128\"", answer);
                Assert.Contains("\"cardindex\":" + index, answer);
                // The answer names the played card negated, -104, with the picked Silver in
                // selectcodes.
                Assert.Contains("\"cardcode\":-104", answer);

                // the server puts it on the deck: the revealed cards go, the buy buttons come
                game.Server.Push(room, InRoom.Env(708, "{\"userid\":" + me + ",\"cardcode\":104,\"isover\":1,\"cardindex\":" + index + ",\"actionnum\":1,\"buynum\":1,\"goldnum\":0,\"nowactionuserid\":" + me + "," + Seats(me, "[127,127,127,130,130]", "[128,127,127]", "[130]") + "}"));
                game.Wait(3);
                Assert.Equal(0, game.Find("/Canvas/HarbingerRoot").transform.childCount);
                Assert.True(game.Find("/Canvas/UIRoot/Actions/ZiDongDaChuQianBi").activeSelf);
                // zhixingCardCode goes back to 0 once the effect is over.
                Assert.Equal(0, Dominion_Data.Instance().zhixingCardCode);
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Dominion"));
            }
        }

        /// <summary>
        /// Library flow: a drawn action card must be kept or skipped, and the whole decision goes
        /// to the server in one answer.
        /// </summary>
        [Fact]
        public void LibraryDrawsToSevenKeepsTreasuresAndSkipsTheVillageAsked()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // Library is 121 in this hand.
                int room = OnlineRoom(game, true, "[121,127,127,127,130]", -201), me = InRoom.UserId;
                Player.Commands.Click("/Canvas/HandCardRoot/Library/front");
                Sent(game, sent, 702);
                // four cards left in hand; the deck holds a Copper, a Village, an Estate, a Silver, a Gold
                string table = Seats(me, "[127,127,127,130]", "[127,107,130,128,129]", "[]");
                game.Server.Push(room, InRoom.Env(702, "{\"userid\":" + me + ",\"cardcode\":121,\"actionnum\":0,\"buynum\":1,\"goldnum\":0,\"nowactionuserid\":" + me + "," + table + "}"));
                game.Server.Push(room, InRoom.Env(708, "{\"userid\":" + me + ",\"cardcode\":121,\"actionnum\":0,\"buynum\":1,\"goldnum\":0,\"nowactionuserid\":" + me + "," + table + "}"));
                // the Copper comes to the hand; the Village is an action card: keep or skip
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/UIRoot/Actions/TiaoGuo").activeSelf, 5));
                Assert.True(game.Find("/Canvas/UIRoot/Actions/BaoLiu").activeSelf);
                Assert.NotNull(game.Find("/Canvas/HarbingerRoot/Village"));
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_TIAOGUO");
                string answer = Assert.Single(Effects(game, sent));
                Assert.Contains("\"cardcode\":121", answer);
                var infos = JsonMapper.ToObject<List<LibraryCard>>((string)JsonMapper.ToObject(answer)["guopaiinfos"]);
                // Each deck card is paired with its iskeep flag: the skipped Village (107) is 0
                // and every other card is 1.
                Assert.Equal(new[] { "127:1", "107:0", "130:1", "128:1", "129:1" }, infos.Select(c => c.cardcode + ":" + c.iskeep));
                // The closing push gives the hand with the kept cards and puts the Village in the
                // discard; the Gold must then appear in the hand.
                game.Server.Push(room, InRoom.Env(708, "{\"userid\":" + me + ",\"cardcode\":121,\"isover\":1,\"actionnum\":0,\"buynum\":1,\"goldnum\":0,\"nowactionuserid\":" + me + "," +
                    Seats(me, "[127,127,127,130,127,130,128,129]", "[]", "[107]") + "}"));
                game.Wait(3);
                Assert.NotNull(game.Find("/Canvas/HandCardRoot/Gold"));
                Assert.True(game.Find("/Canvas/UIRoot/Actions/ZiDongDaChuQianBi").activeSelf);
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Dominion"));
            }
        }

        /// <summary>
        /// Sentry flow: the two revealed cards are trashed, discarded or returned, and the result
        /// is sent as one list of actions.
        /// </summary>
        [Fact]
        public void SentryTrashesThePickedCardAndSendsTheOtherBackUnordered()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, true, "[124,127,127,127,130]", -201), me = InRoom.UserId;
                Player.Commands.Click("/Canvas/HandCardRoot/Sentry/front");
                Sent(game, sent, 702);
                // The hand after playing the Sentry (124) holds the drawn Copper, and the deck
                // starts with the two cards revealed below.
                string table = Seats(me, "[127,127,127,130,127]", "[133,127,130]", "[]");
                game.Server.Push(room, InRoom.Env(702, "{\"userid\":" + me + ",\"cardcode\":124,\"choupaicards\":[127],\"actionnum\":1,\"buynum\":1,\"goldnum\":0,\"nowactionuserid\":" + me + "," + table + "}"));
                // fanpaicards lists the revealed cards, a Curse (133) and a Copper, on which the
                // choices are made.
                game.Server.Push(room, InRoom.Env(708, "{\"userid\":" + me + ",\"cardcode\":124,\"fanpaicards\":[133,127],\"nowactionuserid\":" + me + "," + table + "}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/UIRoot/Actions/QueRenYiChu").activeSelf, 5));
                // the Curse picked and trashed; the Copper left is offered for the discard next
                Player.Commands.Click("/Canvas/HarbingerRoot/Curse/front");
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_QUERENYICHU");
                game.Wait(0.5f);
                // The trashed Curse leaves HarbingerRoot at once, and the discard step follows
                // before any 708 is sent.
                Assert.Null(game.Find("/Canvas/HarbingerRoot/Curse"));
                Assert.True(game.Find("/Canvas/UIRoot/Actions/QueRenQiDiao").activeSelf);
                Assert.Empty(InRoom.Codes(sent, 708));
                // nothing picked to discard: with a card already trashed there is no order to ask, the choice goes
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_QUERENQIDIAO");
                // fanpaiinfo is itself JSON text and is parsed into SentryCardBean entries.
                var infos = JsonMapper.ToObject<List<SentryCardBean>>((string)JsonMapper.ToObject(Assert.Single(Effects(game, sent)))["fanpaiinfo"]);
                // Actions follow the reveal order: the trashed Curse is 2, and the Copper, neither
                // trashed nor discarded, is 0.
                Assert.Equal(new[] { "133:2", "127:0" }, infos.Select(c => c.cardcode + ":" + c.action));
                // The closing push leaves the deck as [127,130], and the revealed row must be
                // cleared.
                game.Server.Push(room, InRoom.Env(708, "{\"userid\":" + me + ",\"cardcode\":124,\"isover\":1,\"actionnum\":1,\"buynum\":1,\"goldnum\":0,\"nowactionuserid\":" + me + "," + Seats(me, "[127,127,127,130,127]", "[127,130]", "[]") + "}"));
                game.Wait(3);
                Assert.Equal(0, game.Find("/Canvas/HarbingerRoot").transform.childCount);
                Assert.True(game.Find("/Canvas/UIRoot/Actions/ZiDongDaChuQianBi").activeSelf);
            }
        }

        /// <summary>
        /// Remodel flow: remove a card from the hand, then gain a card from the supply whose cost
        /// the removed card allows.
        /// </summary>
        [Fact]
        public void RemodelTrashesAnEstateAndGainsACardCostingUpToFour()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, true, "[114,127,127,127,130]", -201), me = InRoom.UserId;
                Player.Commands.Click("/Canvas/HandCardRoot/Remodel/front");
                Sent(game, sent, 702);
                string table = Seats(me, "[127,127,127,130]", "[127,127]", "[]");
                game.Server.Push(room, InRoom.Env(702, "{\"userid\":" + me + ",\"cardcode\":114,\"actionnum\":0,\"buynum\":1,\"goldnum\":0,\"nowactionuserid\":" + me + "," + table + "}"));
                game.Server.Push(room, InRoom.Env(708, "{\"userid\":" + me + ",\"cardcode\":114,\"nowactionuserid\":" + me + "," + table + "}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/UIRoot/Actions/QueRenYiChu").activeSelf, 5));
                // Confirming before picking only shows a prompt.
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_QUERENYICHU");
                Assert.Contains("请选择移除的卡牌", InRoom.Message());
                // The Estate is picked from the hand itself.
                Player.Commands.Click("/Canvas/HandCardRoot/Estate/front");
                game.Wait(0.5f);
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_QUERENYICHU");
                game.Wait(1.5f);
                // an Estate costs 2: a Province (8) is not offered, a Silver (3) is
                Player.Commands.Click("/Canvas/ScoreCardRoot/Province/front");
                game.Wait(0.5f);
                // The Province click sent nothing.
                Assert.Empty(InRoom.Codes(sent, 708));
                // Clicking an offered pile sends the whole answer at once, with no separate
                // confirm.
                Player.Commands.Click("/Canvas/CashCardRoot/Silver/front");
                JsonData answer = JsonMapper.ToObject(Assert.Single(Effects(game, sent)));
                // The answer joins the played, removed and gained cards: Remodel 114, Estate 130,
                // Silver 128.
                Assert.Equal("114 130 128", (int)answer["cardcode"] + " " + (string)answer["yichupais"] + " " + (int)answer["maicardcode"]);
            }
        }

        /// <summary>
        /// Militia flow: another seat's attack makes this user discard down to three cards while
        /// out of turn.
        /// </summary>
        [Fact]
        public void MilitiaMakesTheAttackedPlayerDiscardDownToThree()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = OnlineRoom(game, false, -201), me = InRoom.UserId;
                string table = Seats(me, "[127,127,127,130,130]", "[127,127,127,127,130]", "[]");
                game.Server.Push(room, InRoom.Env(702, "{\"userid\":-201,\"cardcode\":111,\"actionnum\":0,\"buynum\":1,\"goldnum\":2,\"nowactionuserid\":-201," + table + "}"));
                // The 708 is addressed to this user while nowactionuserid stays -201, and it opens
                // the forced discard.
                game.Server.Push(room, InRoom.Env(708, "{\"userid\":" + me + ",\"cardcode\":111,\"nowactionuserid\":-201," + table + "}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/UIRoot/Actions/QueRenQiDiao").activeSelf, 5));
                // one Estate out is not enough
                Player.Commands.Click("/Canvas/HandCardRoot/Estate/front");
                game.Wait(0.5f);
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_QUERENQIDIAO");
                // Five cards less one Estate leaves four, above three, so the client refuses with
                // a message and sends nothing.
                Assert.Contains("请将手牌弃到剩3张", InRoom.Message());
                Assert.Empty(InRoom.Codes(sent, 708));
                Player.Commands.Click("/Canvas/HandCardRoot/Estate/front");
                game.Wait(0.5f);
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_QUERENQIDIAO");
                // The second Estate brings the hand to three, and the answer goes out.
                JsonData answer = JsonMapper.ToObject(Assert.Single(Effects(game, sent)));
                // cardcode is the attack card negated; attackuserid names the attacker, and qipais
                // lists the discards separated by commas.
                Assert.Equal(-111, (int)answer["cardcode"]);
                Assert.Equal(-201, (int)answer["attackuserid"]);
                Assert.Equal("130,130", (string)answer["qipais"]);
                // The closing push moves both Estates to the discard, after which TempRoot must be
                // empty and the discard button hidden.
                game.Server.Push(room, InRoom.Env(708, "{\"userid\":-201,\"cardcode\":111,\"isover\":1,\"nowactionuserid\":-201," + Seats(me, "[127,127,127]", "[127,127,127,127,130]", "[130,130]") + "}"));
                game.Wait(3);
                Assert.Equal(0, game.Find("/Canvas/TempRoot").transform.childCount);
                Assert.Null(game.Find("/Canvas/HandCardRoot/Estate"));
                Assert.False(game.Find("/Canvas/UIRoot/Actions/QueRenQiDiao").activeSelf);
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Dominion"));
            }
        }

        [Fact]
        public void RobotRoomPlaysTreasuresRefusesAProvinceBuysASilverAndEnds()
        {
            using (var game = new Game())
            {
                // Outgoing room messages are collected straight from the server's RoomMessage
                // event instead of InRoom.Record, and each add takes a lock on the list.
                var sent = new List<string>();
                game.EnterHall(9);
                game.Server.RoomMessage += (r, u, t) => { lock (sent) sent.Add(t); };
                // OnClick_AIGame starts the robot game, in which the robot is seat 1 with userid 0
                // in the table below.
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.WaitForScene("Dominion");
                Assert.Equal("Dominion", game.Scene);
                game.Wait(2);   // the room's channel is joined
                int me = NetManager.Instance().userData.userid;
                // The table is written out because the robot seat has its own hand,
                // [127,127,127,127,130], and a different deck, which Start cannot express.
                InRoom.Push(game, 700, "{\"actioncards\":[101,104,107,108,111,115,119,121,124,126],\"actioncardsnum\":[10,10,10,10,10,10,10,10,10,10],\"goldcards\":[127,128,129],\"goldcardsnum\":[46,40,30],\"pointcards\":[130,131,132,133],\"pointcardsnum\":[8,8,8,10],\"players\":[{\"userid\":" + me + ",\"seatNum\":0,\"handCardList\":[127,127,127,130,130],\"readyCardList\":[127,127,127,127,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3},{\"userid\":0,\"seatNum\":1,\"handCardList\":[127,127,127,127,130],\"readyCardList\":[127,127,127,130,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3}],\"nowactionuserid\":" + me + ",\"actionnum\":1,\"buynum\":1,\"goldnum\":0}");
                game.Wait(5);
                Assert.Contains("ZiDongDaChuQianBi [Button]", Player.Commands.Show("/Canvas/UIRoot/Actions"));
                Assert.NotNull(game.Find("/Canvas/HandCardRoot/Copper"));
                Assert.NotNull(game.Find("/Canvas/HandCardRoot/Estate"));
                string supply = Player.Commands.Show("/Canvas/PurchaseCardRoot");
                // The supply must list these piles from actioncards.
                foreach (string card in new[] { "Cellar", "Harbinger", "Village", "Library", "Sentry", "Artisan" })
                    Assert.Contains(card, supply);
                string players = Player.Commands.Show("/Canvas/UIRoot/Players");
                Assert.Contains("TextName [Text \"机器人\"]", players);

                // all treasures out: the server counts 3 coins
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_DAJIN");
                Assert.Single(Sent(game, sent, 706));
                // The reply puts the three Coppers in shownCardList and leaves the two Estates in
                // hand, with 3 coins.
                InRoom.Push(game, 706, "{\"userid\":" + me + ",\"goldnum\":3,\"actionnum\":1,\"buynum\":1,\"nowactionuserid\":" + me + ",\"players\":[{\"userid\":" + me + ",\"handCardList\":[130,130],\"shownCardList\":[127,127,127],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3},{\"userid\":0,\"handCardList\":[127,127,127,127,130],\"allCardList\":[127,127,127,127,127,127,127,130,130,130],\"pointNum\":3}]}");
                game.Wait(3);

                // a Province costs 8: not bought with 3 coins
                Player.Commands.Click("/Canvas/ScoreCardRoot/Province/front");
                game.Wait(0.5f);
                // sent holds the unfiltered envelopes here, so it is searched for the 703 code
                // directly.
                Assert.DoesNotContain(sent, t => t.Contains("\"code\":703"));
                Player.Commands.Click("/Canvas/CashCardRoot/Silver/front");
                // The Silver costs 3, within the coins, and goes out as a single 703 naming 128.
                Assert.Contains("\\\"cardcode\\\":128", Assert.Single(Sent(game, sent, 703)));
                InRoom.Push(game, 703, "{\"userid\":" + me + ",\"cardcode\":128,\"goldnum\":0,\"buynum\":0,\"goldcardsnum\":[46,39,30],\"nowactionuserid\":" + me + "}");
                game.Wait(2);
                Assert.Contains("Num [Text \"39\"]", Player.Commands.Show("/Canvas/CashCardRoot/Silver"));

                // end of the turn; the robot's turn; the robot ends the game ahead
                Player.Commands.Call("/Canvas/UIRoot", "Dominion_UIRootController.Send_JIESHUGOUMAI");
                Assert.Single(Sent(game, sent, 712));
                InRoom.Push(game, 712, "{\"nowactionuserid\":0,\"actionnum\":1,\"buynum\":1,\"goldnum\":0}");
                game.Wait(1);
                // The robot is first with 9 points to 3, over 12 turns each. Only this user has
                // exp_ and gold_ entries, and the award shown is exp 5.
                InRoom.Push(game, 799, "{\"usersort\":[0," + me + "],\"players\":[{\"userid\":0,\"nickname\":\"机器人\",\"iconurl\":\"\"},{\"userid\":" + me + ",\"nickname\":\"tester\",\"iconurl\":\"\"}],\"gameinfo\":\"{\\\"userpoints\\\":{\\\"0\\\":9,\\\"" + me + "\\\":3}}\",\"userturnnums\":{\"0\":12,\"" + me + "\":12},\"exp_" + me + "\":5,\"gold_" + me + "\":-20}");
                // This wait's result is not asserted; the Show and Contains checks below fail if
                // the panel never appeared.
                game.WaitFor(() => game.Find("/Canvas/GameEnd") != null && game.Find("/Canvas/GameEnd").activeSelf);
                string end = Player.Commands.Show("/Canvas/GameEnd");
                Assert.Contains("Text [Text \"机器人\"]\n    ScoreText [Text \"9分 12回合\"]", end);
                Assert.Contains("Text [Text \"tester\"]\n    ScoreText [Text \"3分 12回合\"]", end);
                Assert.Contains("textAwards0 [Text \"+5\"]", end);
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Dominion"));
            }
        }
    }
}
