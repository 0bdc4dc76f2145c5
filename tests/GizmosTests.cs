/*
 * Tests for the Gizmos board game client, driven against a live scene, a test server and separate
 * player processes, plus direct runs of the game's master logic. Single-player tests enter the
 * hall, start an AI game or the tutorial, click scene objects by path and check player state after
 * each turn. The online tests have the test server push game messages, built with Push and Table,
 * into a room. They then check that the client shows the moves, refuses out-of-turn or watcher
 * clicks, and sends its own action. The replay and master tests feed recorded or hand-built
 * message sequences and check that turns alternate and the game ends.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class GizmosTests
    {
        /// <summary>
        /// Used only to hold xUnit's per-test output sink; nothing in the shown tests writes to it.
        /// </summary>
        readonly ITestOutputHelper output;
        public GizmosTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>
        /// Sum of balls held, cards built and cards filed. Any action a player takes raises at
        /// least one of these, so a larger total after the robot's turn proves it acted.
        /// </summary>
        static int Stock(Gizmos_PlayerBean b) => b.BallNum + b.CardNum + b.wantCards.Count;

        /// <summary>
        /// Polls up to 20 one-unit waits for playerActionState to become 1, the value the tests
        /// treat as the user's turn. The assert after the loop makes a timeout fail the test
        /// instead of returning silently.
        /// </summary>
        static void WaitForMyTurn(Game game, Gizmos_GameControl gc)
        {
            // The loop exits as soon as the state is 1, so a turn that is already active costs no
            // wait at all.
            for (int i = 0; i < 20 && gc.playerActionState != 1; i++) game.Wait(1);
            Assert.Equal(1, gc.playerActionState);
        }

        [Fact]
        public void SinglePlayerTakesABallAndTheRobotPlaysItsTurn()
        {
            using (var game = new Game())
            {
                InRoom.EnterHall(game, GameType.Gizmos, "gizmo", "Gizmo");
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.Wait(4);
                Assert.Equal("Gizmos", game.Scene);
                var gc = game.Find("/Root").GetComponent<Gizmos_GameControl>();
                // There are exactly two seats, 0 and 1, so 1 - meSeat is the other one: meSeat 0
                // gives robot seat 1.
                int robotSeat = 1 - gc.meSeat;
                Gizmos_PlayerBean me = gc.playerControls[gc.meSeat].playerBean, robot = gc.playerControls[robotSeat].playerBean;
                // The robot's nickname carries its 1-based seat number: robot seat 1 expects the
                // number 2 between the fixed prefix and suffix.
                Assert.Equal("机器人" + (robotSeat + 1) + "号", robot.nickname);
                WaitForMyTurn(game, gc);
                // Both baselines are taken only once the user's turn has begun, so the robot's
                // first move (if it sat first) is not counted later.
                int robotBefore = Stock(robot), balls = me.BallNum;

                // The indexed path picks the first clone of the ball prefab in the shown-ball
                // layer.
                Player.Commands.Call("/Root/layer_activeShow/Prefab_Ball(Clone)[0]", "Gizmos_BallControl.Btn_Click");
                game.Wait(2);
                Assert.True(me.BallNum > balls);
                // one ball a turn: a second one is refused
                balls = me.BallNum;
                Player.Commands.Call("/Root/layer_activeShow/Prefab_Ball(Clone)[1]", "Gizmos_BallControl.Btn_Click");
                game.Wait(2);
                // An unchanged count proves the second click was rejected rather than merely
                // delayed by the 2-unit wait.
                Assert.Equal(balls, me.BallNum);

                Player.Commands.Call("/Root", "Gizmos_GameControl.Btn_FinishAction_Click");
                // Checked with no wait: finishing the action drops the state to 0 synchronously.
                Assert.Equal(0, gc.playerActionState);
                WaitForMyTurn(game, gc);
                Assert.True(Stock(robot) > robotBefore);
                // The user's ball count must not change during the robot's turn.
                Assert.Equal(balls, me.BallNum);
                // Only exceptions whose stack passes through Gizmos code count; engine noise from
                // other code is ignored.
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Gizmos")));
            }
        }

        [Fact]
        public void SinglePlayerSeatedSecondSeesTheRobotsFirstTurnPlayedOnTheDealtRows()
        {
            using (var game = new Game())
            {
                InRoom.EnterHall(game, GameType.Gizmos, "gizmo", "Gizmo");
                // the user's seat is drawn at random: this draw seats the robot first
                UnityEngine.Random.InitState(2);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.Wait(4);
                var gc = game.Find("/Root").GetComponent<Gizmos_GameControl>();
                // Seat 1 means the robot holds seat 0 and has already played once before
                // WaitForMyTurn returns.
                Assert.Equal(1, gc.meSeat);
                WaitForMyTurn(game, gc);
                // the robot has acted on the rows the game dealt, and they are full again
                Assert.True(Stock(gc.playerControls[0].playerBean) > 1);
                // The three shown rows hold 4 + 3 + 2 = 9 cards (the same counts Table deals), so
                // 9 means the rows were refilled after the robot's move.
                Assert.Equal(9, gc.GetComponentsInChildren<Gizmos_CardControl>().Count(c => c.cardFrom >= 1 && c.cardFrom <= 3));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Gizmos")));
            }
        }

        /// <summary>
        /// Finds a card control by source: values 1–3 are the shown rows, matched together with
        /// their slot index; values above 4 are piles, where the index is ignored and the first
        /// control found wins. First throws if nothing matches, which fails the test.
        /// </summary>
        static Gizmos_CardControl Card(Gizmos_GameControl gc, int from, int index = 0) =>
            gc.GetComponentsInChildren<Gizmos_CardControl>().First(c => c.cardFrom == from && (from > 4 || c.showCardIndex == index));

        [Fact]
        public void TheTutorialResearchesFilesTakesABallThenPaysWithAConversionAndASplit()
        {
            using (var game = new Game())
            {
                // a first entry into the game starts its tutorial
                InRoom.EnterHall(game, GameType.Gizmos, "gizmo", "Gizmo", false);
                Assert.True(game.WaitFor(() => game.Scene == "Gizmos"));
                game.Wait(1);
                Assert.Equal(RunMode.Tutorial, AlvaraBaseGameControl.mode);
                var gc = game.Find("/Root").GetComponent<Gizmos_GameControl>();
                System.Func<Gizmos_PlayerBean> me = () => gc.playerControls[0].playerBean;
                // Encodes the guide position as "page/step", with a trailing "-" when the guide's
                // child object is hidden, so each assert checks both the position and the
                // visibility.
                System.Func<string> step = () => gc.guideIndex + "/" + gc.guideStep + (gc.ChildGameObjec.activeSelf ? "" : "-");
                Assert.Equal("0/0", step());

                // page 0: the tier-2 pile is researched (a shown card is refused first), the first card found filed, then a ball taken
                gc.ShowGuideStep();
                // Clicking a shown tier-1 card must leave the guide at 0/1; only the pile click
                // below moves it on.
                Card(gc, 1).Btn_Click();
                Assert.Equal("0/1", step());
                // Source 6 is the tier-2 pile in this guide; clicking it opens the search panel
                // and moves the guide to 0/2.
                Card(gc, 6).Btn_Click();
                Assert.Equal("0/2", step());
                Assert.True(gc.searchCardsControl.gameObject.activeSelf);
                gc.searchCardsControl.Btn_Close_Click();
                // While guided, closing the search panel is refused: it stays open.
                Assert.True(gc.searchCardsControl.gameObject.activeSelf);
                gc.searchCardsControl.Btn_Order_Click();
                // Filing is asynchronous, so the guide's step 3 is awaited for up to 5 units.
                Assert.True(game.WaitFor(() => gc.guideStep == 3, 5));
                Assert.Single(me().wantCards);
                // The filed card comes from the tier-2 pile, so its level is 2.
                Assert.Equal(2, me().wantCards[0].level);
                Player.Commands.Call("/Root/layer_activeShow/Prefab_Ball(Clone)[0]", "Gizmos_BallControl.Btn_Click");
                // Taking the ball ends page 0; the guide turns to page 1, step 0.
                Assert.True(game.WaitFor(() => gc.guideIndex == 1, 5));
                Assert.Equal("1/0", step());

                // page 1: the tier-3 card 94 wants four yellow; one blue and two yellow are held
                gc.ShowGuideStep();
                Card(gc, 3, 0).Btn_Click();
                Assert.Equal("1/2", step());
                // Filing from the choose panel is expected to do nothing here: the filed list
                // stays empty.
                gc.chooseCardControl.Btn_Order_Click();
                Assert.Empty(me().wantCards);
                gc.chooseCardControl.Btn_Build_Click();
                Assert.Equal("1/3", step());
                Assert.True(gc.payBallsControl.gameObject.activeSelf);
                // Index 0 is the wrong conversion at this step: the guide stays at 1/3.
                gc.payBallsControl.Btn_Change_Click(0);
                Assert.Equal("1/3", step());
                // Conversion 1 followed by choosing ball 1 advances the guide two steps, to 1/5.
                gc.payBallsControl.Btn_Change_Click(1);
                gc.payBallsControl.Btn_ChooseBall_Click(1);
                Assert.Equal("1/5", step());
                gc.payBallsControl.Btn_Double_Click(2);
                Assert.Equal("1/6", step());
                // Building ends the tutorial game; the game-over panel may take up to 8 units to
                // appear.
                gc.payBallsControl.Btn_Build_Click();
                Assert.True(game.WaitFor(() => game.Find("/Root/Canvas/RootScale/GameOver") != null, 8));
                Assert.Contains("[Text \"Gizmo\"]", game.Run("show /Root/Canvas/RootScale/GameOver"));     // the user's seat under his name
                // Card 94 must end up among the player's filed or built cards.
                Assert.Contains(me().wantCards.Concat(me().orderCards), c => c.id == 94);
                // The payment used up every blue and yellow ball the player held.
                Assert.Equal(0, me().blue + me().yellow);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Gizmos")));
            }
        }

        [Fact]
        public void OneYellowBallDoubledTwiceAndConvertedMakesACardOfThreeBlackBuildable()
        {
            using (var game = new Game())
            {
                InRoom.EnterHall(game, GameType.Gizmos, "gizmo", "Gizmo");
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.Wait(4);
                var gc = game.Find("/Root").GetComponent<Gizmos_GameControl>();
                WaitForMyTurn(game, gc);
                // the user's converters: two yellow for two of any (50), one yellow for one (9), and two yellow doublers (42, 45)
                var datas = new Gizmos_Datas();
                Gizmos_PlayerBean me = gc.playerControls[gc.meSeat].playerBean;
                // BuildACard is called directly on the bean with cards taken from a fresh data
                // set, bypassing normal play to give the user exactly these four converters.
                foreach (var card in new[] { datas.cards2[13], datas.cards1[8], datas.cards2[5], datas.cards2[8] }) me.BuildACard(card);
                // All other colours are zeroed so the only way to pay three black is through the
                // single yellow ball and the converters.
                me.black = me.blue = me.red = 0;
                me.yellow = 1;

                // a card of three black in the row: the yellow ball doubled twice pays it
                var shown = Card(gc, 2, 0);
                // The shown slot's card is swapped for tier-2 card 0 so the cost being tested is
                // known.
                shown.cardBean = datas.cards2[0];
                shown.Btn_Click();
                Assert.True(gc.chooseCardControl.gameObject.activeSelf);
                // An interactable Build button means the payment check counted the conversions;
                // without them, one yellow ball could not meet a cost of three black.
                Assert.True(gc.chooseCardControl.Btn_Build.interactable);
            }
        }

        const string RoomList = "/Canvas/Hall/ScrollView/m_Content";

        /// <summary>
        /// Wraps a body as a server-sent message. A string body is kept as it is, anything else
        /// becomes JSON, so Push(3, "0") carries the bare text 0 and not a quoted JSON string.
        /// </summary>
        static string Push(int code, object body) =>
            JsonMapper.ToJson(new AlvaraBaseMessageBean { code = code, fromserver = true, body = body as string ?? JsonMapper.ToJson(body) });

        /// <summary>
        /// Fixed hall cell for the game in the separate player processes; the in-process user looks
        /// its index up in fightList instead.
        /// </summary>
        const string GizmosCell = "\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[17]\"";

        /// <summary>
        /// Logs a player process in, waits for the game list to show the game's title, and starts
        /// the game. Continue leaves the first-entry screen, and the method returns once the game's
        /// own hall is shown.
        /// </summary>
        static void EnterGizmosHall(PlayerProcess player, string account, string password)
        {
            player.Login(account, password);
            Assert.True(player.WaitFor("\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content\"", "武学发明"));
            player.Call(GizmosCell, "PKGameItem.OnClick_Start");
            player.Wait(3);
            player.Call("/Root", "Gizmos_GameControl.Btn_Continue_Click");
            Assert.True(player.WaitFor("/Canvas/Hall", "ImageTitle"));
        }

        /// <summary>
        /// Enters the hall, then creates a room with a fixed name. It returns only once the room
        /// screen shows that name, so the joiners below can find it in the room list.
        /// </summary>
        static void OpenRoom(PlayerProcess player, string account, string password)
        {
            EnterGizmosHall(player, account, password);
            player.Call("/Canvas/Hall", "HallDlg.OnClick_CreatRoom");
            player.Type("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName", "发明房");
            player.Call("/Canvas/CreateRoom", "CreateRoomDlg.OnClick_Create");
            Assert.True(player.WaitFor("/Canvas/Room/ImageTop/Title", "发明房"));
        }

        /// <summary>A running table as the server syncs it: rows dealt, six balls out, a start card each.</summary>
        static Gizmos_RecoverDataBean Table(int userId, int turnSeat, Gizmos_GameControl gc)
        {
            // Cards are dealt from a fresh data set.
            var datas = new Gizmos_Datas();
            return new Gizmos_RecoverDataBean
            {
                playerId = userId, startSeat = turnSeat, currentSeatNum = turnSeat,
                cards1 = datas.cards1.GetRange(4, 30), cards2 = datas.cards2.GetRange(3, 30), cards3 = datas.cards3.GetRange(2, 30),
                cards1_show = datas.cards1.GetRange(0, 4), cards2_show = datas.cards2.GetRange(0, 3), cards3_show = datas.cards3.GetRange(0, 2),
                boxBalls = Enumerable.Range(0, 40).Select(i => i % 4 + 1).ToList(), showBalls = new List<int> { 1, 2, 3, 4, 1, 2 },
                playersData = new[] { 0, 1 }.Select(seat => { var b = new Gizmos_PlayerBean { seatNum = seat, playerId = gc.playerControls[seat].playerBean.playerId, nickname = gc.playerControls[seat].label_nickname.text }; b.BuildACard(datas.cardsStart[seat]); return b; }).ToList(),
            };
        }

        [Fact]
        public void WatchingARunningRoomShowsTheServersMovesAndRefusesTheWatchersClicks()
        {
            using (var game = new Game())
            {
                // Three users: two play, the third, in-process, watches.
                foreach (string name in new[] { "alice", "bob", "carol" }) game.Server.AddUser(name, "pw", name);
                using (PlayerProcess bob = game.StartPlayer())
                using (PlayerProcess carol = game.StartPlayer())
                {
                    OpenRoom(bob, "bob", "pw");
                    EnterGizmosHall(carol, "carol", "pw");
                    Assert.True(carol.WaitFor(RoomList, "RoomItem"));
                    // Waits 2.5 units before clicking a room item, the same delay the in-process
                    // user waits for below.
                    carol.Wait(2.5f);
                    carol.Call(RoomList + "/RoomItem", "RoomItem.OnClick_EnterRoom");
                    Assert.True(carol.WaitFor("/Canvas/Room/PlayerInfoRoot", "TextName"));
                    bob.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    carol.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    // Seeing Player1 in the game canvas shows the game started for the players
                    // once both were ready.
                    Assert.True(carol.WaitFor("/Root/Canvas/RootScale", "Player1"));

                    // Alice enters the running room from the hall: she watches
                    game.Login("alice", "pw");
                    Assert.True(game.WaitFor(() => NetManager.Instance().userData.fightList.Count > 0));
                    PlayerPrefs.SetInt("Gizmos", 1);
                    // The game's cell index in the user's own game list, used to build the path of
                    // the cell to click.
                    int cell = NetManager.Instance().userData.fightList.FindIndex(g => g.gameLaunchId == (int)GameType.Gizmos);
                    game.Run("call \"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[" + cell + "]\" PKGameItem.OnClick_Start");
                    Assert.True(game.WaitFor(() => game.Run("show " + RoomList).Contains("发明房")));
                    // Waits until 2.5 seconds of game time have passed before clicking the room
                    // item, matching the player process's delay.
                    game.WaitFor(() => Time.time > 2.5f);
                    game.Run("call " + RoomList + "/RoomItem RoomItem.OnClick_EnterRoom");
                    Assert.True(game.WaitFor(() => game.Scene == "Gizmos"));
                    game.Wait(1);
                    var gc = game.Find("/Root").GetComponent<Gizmos_GameControl>();

                    // the server's sync for her sets the watch mode; its turn and move are shown
                    int roomId = NetManager.Instance().userData.curRoomData.roomid;
                    // The sync's player id is the watcher's own, who holds none of the seats in
                    // playersData.
                    game.Server.Push(roomId, Push(100, Table(NetManager.Instance().userData.userid, 0, gc)));
                    // The turn message hands the turn to seat 0.
                    game.Server.Push(roomId, Push(3, "0"));
                    game.Wait(3);
                    Assert.Equal(RunMode.Watch, AlvaraBaseGameControl.mode);
                    // -1 means the client gave the watcher no seat.
                    Assert.Equal(-1, gc.meSeat);
                    // Turns are shown 1-based: seat 0 appears as player 1.
                    Assert.Contains("等待1号玩家执行", game.Run("show /Root/toast"));
                    Assert.True(gc.btn_eixtGame.activeSelf);
                    game.Server.Push(roomId, Push(4, new Gizmos_PlayerActionBean { playerSeat = 0, actionType = 1, chooseBallIndex = 0 }));
                    game.Wait(2);
                    // The first shown ball in Table is 1, and taking it is expected to count as
                    // one black ball.
                    Assert.Equal(1, gc.playerControls[0].playerBean.black);
                    // a watcher cannot take a ball
                    int balls = gc.playerControls[0].playerBean.BallNum + gc.playerControls[1].playerBean.BallNum;
                    game.Run("call /Root/layer_activeShow/Prefab_Ball(Clone)[0] Gizmos_BallControl.Btn_Click");
                    game.Wait(1);
                    Assert.Equal(balls, gc.playerControls[0].playerBean.BallNum + gc.playerControls[1].playerBean.BallNum);
                }
            }
        }

        [Fact]
        public void OnlineTheServersTurnsAndActionsArePlayedAndTheGameEnds()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Server.AddUser("bob", "pw2", "Bob");
                // Concurrent, because the server raises RoomMessage from its own thread while the
                // test reads the queue.
                var said = new System.Collections.Concurrent.ConcurrentQueue<string>();
                // Collects every text a client sends into the room, so the test can see what the
                // client sent.
                game.Server.RoomMessage += (room, userId, text) => said.Enqueue(text);
                using (PlayerProcess bob = game.StartPlayer())
                {
                    // Bob opens a room (his first entry starts the tutorial: he leaves it)
                    OpenRoom(bob, "bob", "pw2");

                    // Alice joins it from the Gizmos hall; both ready: the game starts for both
                    game.Login("alice", "pw1");
                    Assert.True(game.WaitFor(() => NetManager.Instance().userData.fightList.Count > 0));
                    // Set before the game is entered, as the watcher test also does.
                    PlayerPrefs.SetInt("Gizmos", 1);
                    int cell = NetManager.Instance().userData.fightList.FindIndex(g => g.gameLaunchId == (int)GameType.Gizmos);
                    game.Run("call \"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[" + cell + "]\" PKGameItem.OnClick_Start");
                    Assert.True(game.WaitFor(() => game.Run("show " + RoomList).Contains("发明房")));
                    game.WaitFor(() => Time.time > 2.5f);
                    game.Run("call " + RoomList + "/RoomItem RoomItem.OnClick_EnterRoom");
                    Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("Bob")));
                    game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
                    bob.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    Assert.True(game.WaitFor(() => game.Scene == "Gizmos"));
                    Assert.Equal(RunMode.Online, AlvaraBaseGameControl.mode);
                    var gc = game.Find("/Root").GetComponent<Gizmos_GameControl>();
                    game.Wait(1);
                    // The two seats are 0 and 1, so the other one is 1 - me.
                    int me = gc.meSeat, other = 1 - me;
                    Assert.Equal("Bob", gc.playerControls[other].label_nickname.text);

                    // the server starts the game (rows, balls, a start card each) and asks Bob to act; the tier-3 row gets
                    // the card with the last skill icon and a full-colour card
                    int roomId = NetManager.Instance().userData.curRoomData.roomid;
                    var datas = new Gizmos_Datas();
                    // Sort keys: ordinary cards 0, full-colour (5) cards 1, skill 66 cards 2, so
                    // those two groups end the stable-sorted list. The assert on the tier-3 row
                    // below expects slot 0 to get the last card and slot 1 the one before it.
                    game.Server.Push(roomId, Push(1, new Gizmos_GameDataBean { cards1 = datas.cards1, cards2 = datas.cards2, cards3 = datas.cards3.OrderBy(c => c.color == 5 ? 1 : c.skillType == 66 ? 2 : 0).ToList(), boxBalls = Enumerable.Range(0, 40).Select(i => i % 4 + 1).ToList() }));
                    // Two start cards, one per seat.
                    game.Server.Push(roomId, Push(2, datas.cardsStart.GetRange(0, 2)));
                    // The turn body is the seat number as text.
                    game.Server.Push(roomId, Push(3, other.ToString()));
                    game.Wait(3);
                    Assert.Contains("等待" + (other + 1) + "号玩家执行", game.Run("show /Root/toast"));
                    // After the start, the other player's only card is their start card.
                    Assert.Equal(1, gc.playerControls[other].playerBean.CardNum);
                    // Slot 0 must hold the skill 66 card and slot 1 a card with skill type 51.
                    Assert.Equal(new[] { 66, 51 }, new[] { 0, 1 }.Select(i => Card(gc, 3, i).cardBean.skillType));
                    // not her turn: her click on a ball is refused and nothing is sent
                    game.Run("call /Root/layer_activeShow/Prefab_Ball(Clone)[0] Gizmos_BallControl.Btn_Click");
                    game.Wait(1);
                    // Code 301 is the message the client sends for its own action; none may appear
                    // after an out-of-turn click.
                    Assert.DoesNotContain(said, t => t.Contains("\"code\":301"));

                    // Bob files a full-colour card (the server's action), passes; Alice's turn: she takes ball 0
                    game.Server.Push(roomId, Push(4, new Gizmos_PlayerActionBean { playerSeat = other, actionType = 3, cardFrom = 3, cardIndex = 1 }));
                    // Action type 7 passes, ending the other player's turn.
                    game.Server.Push(roomId, Push(4, new Gizmos_PlayerActionBean { playerSeat = other, actionType = 7 }));
                    game.Server.Push(roomId, Push(3, me.ToString()));
                    game.Wait(3);
                    // Single also proves exactly one card was filed.
                    Assert.Equal(5, gc.playerControls[other].playerBean.wantCards.Single().color);
                    Assert.Equal(1, gc.playerActionState);
                    game.Run("call /Root/layer_activeShow/Prefab_Ball(Clone)[0] Gizmos_BallControl.Btn_Click");
                    Assert.True(game.WaitFor(() => said.Any(t => t.Contains("\"code\":301"))));
                    // Decoded in two steps: first the message envelope, then its body as an
                    // action.
                    var sent = JsonMapper.ToObject<Gizmos_PlayerActionBean>(JsonMapper.ToObject<AlvaraBaseMessageBean>(said.First(t => t.Contains("\"code\":301"))).body);
                    Assert.Equal(1, sent.actionType);
                    // The sent action names the user's own seat.
                    Assert.Equal(me, sent.playerSeat);

                    // the server ends the game: the results panel shows the winner first
                    var players = new[] { other, me }.Select(seat => new Gizmos_PlayerBean { playerId = gc.playerControls[seat].playerBean.playerId, nickname = gc.playerControls[seat].label_nickname.text, score = 20 - seat, sortnum = seat == other ? 1 : 2, skinUrlList = new List<string> { "http://cdn.example/game/skin/base.png" } }).ToList();
                    game.Server.Push(roomId, Push(125, new Gizmos_GameOverBean { players = players, useStep = 9, useTime = 60 }));
                    game.Wait(3);
                    Assert.NotNull(game.Find("/Root/Canvas/RootScale/GameOver").GetComponent<GameOverDlg>());
                    // Game over clears the turn marker.
                    Assert.False(gc.playerControls[other].flag_turn.activeSelf);

                    // the server keeps the game: its record holds the server's messages, and the replay asks for each to the end
                    Assert.True(game.Server.EndGame(roomId));
                    InRoom.ReplayLastRecord(game, GameType.Gizmos);
                    // The replay's counter must reach 7 of 7: the seven pushes made in this test,
                    // namely start, start cards, turn, file, pass, turn and end, within 60 units.
                    Assert.True(game.WaitFor(() => game.Find("/Root/Canvas/RootScale/Replay/num")?.GetComponent<UnityEngine.UI.Text>().text == "7/7", 60));
                    Assert.True(game.WaitFor(() => game.Find("/Root/Canvas/RootScale/GameOver") != null, 10));
                    // The scene is looked up again because the replay loads a new Gizmos scene.
                    Assert.Equal(5, game.Find("/Root").GetComponent<Gizmos_GameControl>().playerControls[other].playerBean.wantCards.Single().color);
                }
            }
        }

        [Fact]
        public void ReplayOfARecordPlaysTheStartTheTurnsAndTheEnd()
        {
            using (var game = new Game())
            {
                InRoom.EnterHall(game, GameType.Gizmos, "gizmo", "Gizmo");
                // The user's own id becomes seat 0's player in the record.
                int me = NetManager.Instance().userData.userid;
                // the record as the server keeps it: the room, its player list, the game's start, the start cards, two turns, the end
                var datas = new Gizmos_Datas();
                // Two seats: the user at seat 0 and id -7 at seat 1, built as raw JSON in the
                // shape of the player-list message.
                string seats = "{\"playerlist\":[" + string.Join(",", new[] { me, -7 }.Select((id, seat) => "{\"userid\":" + id + ",\"nickname\":\"" + (id == me ? "Gizmo" : "Cog")
                    + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"s\"]}")) + "]}";
                // The results list the other player first with score 5, then the user with 4,
                // ranked 1 and 2.
                var over = new Gizmos_GameOverBean { useStep = 2, useTime = 60, players = new[] { -7, me }.Select((id, i) => new Gizmos_PlayerBean { playerId = id, nickname = id == me ? "Gizmo" : "Cog", score = 5 - i, sortnum = i + 1, skinUrlList = new List<string> { "s" } }).ToList() };
                // One message per line, in play order: the room line first, then the pushes the
                // server would have sent.
                string record = string.Join("\n", new[] {
                    "{\"roomid\":5,\"nownum\":2,\"maxnum\":2,\"timeout\":45,\"status\":1,\"gameid\":" + (int)GameType.Gizmos + "}", Push(120, seats),
                    Push(1, new Gizmos_GameDataBean { cards1 = datas.cards1, cards2 = datas.cards2, cards3 = datas.cards3, boxBalls = Enumerable.Range(0, 40).Select(i => i % 4 + 1).ToList() }),
                    Push(2, datas.cardsStart.GetRange(0, 2)),
                    Push(3, "0"), Push(4, new Gizmos_PlayerActionBean { playerSeat = 0, actionType = 1, chooseBallIndex = 0 }), Push(4, new Gizmos_PlayerActionBean { playerSeat = 0, actionType = 7 }),
                    Push(3, "1"), Push(4, new Gizmos_PlayerActionBean { playerSeat = 1, actionType = 1, chooseBallIndex = 2 }), Push(4, new Gizmos_PlayerActionBean { playerSeat = 1, actionType = 7 }),
                    Push(125, over),
                });
                // A unique temp file name keeps parallel or repeated runs from sharing a record.
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gizmos-record-" + System.Guid.NewGuid().ToString("N") + ".txt");
                System.IO.File.WriteAllText(file, record);
                // The record is loaded through a file URL pointing at the temp file.
                EngineHost.Build(() => CommonFunc.StartLoadReplay("file://" + file, (int)GameType.Gizmos, false));
                Assert.True(game.WaitFor(() => game.Scene == "Gizmos"));
                var gc = game.Find("/Root").GetComponent<Gizmos_GameControl>();
                Assert.Equal(RunMode.Replay, AlvaraBaseGameControl.mode);
                // Seat 1 is named from the record's player list.
                Assert.Equal("Cog", gc.playerControls[1].label_nickname.text);
                // Seat 0 takes ball 0 in the record, so its count reaching 1 shows the first turn
                // replayed.
                Assert.True(game.WaitFor(() => gc.playerControls[0].playerBean.BallNum == 1, 20));
                // the viewer takes no ball
                Player.Commands.Call("/Root/layer_activeShow/Prefab_Ball(Clone)[0]", "Gizmos_BallControl.Btn_Click");
                Assert.True(game.WaitFor(() => gc.playerControls[1].playerBean.BallNum == 1, 20));
                // Still 1 after the click: the replay viewer's click added nothing to seat 0.
                Assert.Equal(1, gc.playerControls[0].playerBean.BallNum);
                Assert.True(game.WaitFor(() => game.Find("/Root/Canvas/RootScale/GameOver") != null, 20));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Gizmos")));
                // The temp file is removed after the checks.
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void TheMastersFilingAfterAResearchSetsOffTheStartCardsRandomBall()
        {
            using (var game = new Game(false))
            {
                var messages = new List<AlvaraBaseMessageBean>();
                // A master run directly, without a scene; every message it sends is captured in
                // order.
                var master = new Gizmos_Master { mode = 1 };
                master.callback_SendMsg = m => messages.Add(JsonMapper.ToObject<AlvaraBaseMessageBean>(m));
                // Seat 0 is a human, seat 1 a robot.
                var seats = Enumerable.Range(0, 2).Select(i => new AlvaraBasePlayerBean { isrobot = i == 1, playerId = i, seatNum = i, nickname = "P" + i, skinUrlList = new List<string> { "s" } }).ToList();
                master.StartMaster(seats);
                game.Wait(3);
                // Sends an action into the master as a code-301 message stamped with the acting
                // seat.
                System.Action<int, Gizmos_PlayerActionBean> act = (seat, a) => { a.playerSeat = seat; master.ReceiveMessage(JsonMapper.ToJson(new AlvaraBaseMessageBean { code = 301, body = JsonMapper.ToJson(a) })); };
                // Reads the master's private player list by reflection to check seat 0's state
                // directly.
                var me = ((List<Gizmos_PlayerBean>)typeof(Gizmos_Master).GetField("playerBeans", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(master))[0];
                // The last message after start hands the turn to seat 0.
                Assert.Equal("0", messages.Last().body);

                // the robot acting out of turn is ignored
                int sent = messages.Count;
                act(1, new Gizmos_PlayerActionBean { actionType = 3, cardFrom = 1, cardIndex = 0 });
                // No new message means the master dropped the out-of-turn action entirely.
                Assert.Equal(sent, messages.Count);

                // a research in the tier-2 pile, then the found card filed: the start card gives a random ball
                act(0, new Gizmos_PlayerActionBean { actionType = 5, cardFrom = 6 });
                act(0, new Gizmos_PlayerActionBean { actionType = 3, cardFrom = 6, cardIndex = 0 });
                Assert.Equal(2, me.wantCards.Single().level);
                // Seat 0 had no balls, so exactly one ball came from the start card's effect.
                Assert.Equal(1, me.BallNum);
                var random = JsonMapper.ToObject<Gizmos_PlayerActionBean>(messages.Last().body);
                // The master announces the random ball as an action of type 4 for seat 0.
                Assert.Equal(4, random.actionType);
                Assert.Equal(0, random.playerSeat);
            }
        }

        [Fact]
        public void TwoRobotsPlayAGameToItsEnd()
        {
            using (var game = new Game(false))
            {
                var messages = new List<AlvaraBaseMessageBean>();
                var master = new Gizmos_Master { mode = 1 };
                master.callback_SendMsg = m => messages.Add(JsonMapper.ToObject<AlvaraBaseMessageBean>(m));
                // Both seats are robots, so the master plays every turn itself with no outside
                // input.
                var seats = Enumerable.Range(0, 2).Select(i => new AlvaraBasePlayerBean { isrobot = true, playerId = i, seatNum = i, nickname = "R" + i, skinUrlList = new List<string> { "s" } }).ToList();
                master.StartMaster(seats);
                game.Wait(3);

                // the robots play at once: the game ends in the round a player reaches four level 3
                // cards or sixteen built ones, winner first
                Assert.Equal(125, messages.Last().code);
                var result = JsonMapper.ToObject<Gizmos_GameOverBean>(messages.Last().body).players;
                // level3CardsNum > 3 is four or more level 3 cards; CardNum > 15 is sixteen or
                // more built cards.
                Assert.Contains(result, p => p.level3CardsNum > 3 || p.CardNum > 15);
                Assert.True(result[0].AllScore >= result[1].AllScore);
                // Ranks run 1 then 2, matching the winner-first order.
                Assert.Equal(new[] { 1, 2 }, result.Select(p => p.sortnum));
                // every turn is asked for seat by seat, and each ends with the seat's pass
                var turns = messages.Where(m => m.code == 3).Select(m => int.Parse(m.body)).ToList();
                // Turns must alternate 0, 1, 0, 1, starting with seat 0, for as many turns as were
                // asked.
                Assert.Equal(Enumerable.Range(0, turns.Count).Select(i => i % 2), turns);
                // Exactly one pass (type 7) per turn asked.
                Assert.Equal(turns.Count, messages.Count(m => m.code == 4 && JsonMapper.ToObject<Gizmos_PlayerActionBean>(m.body).actionType == 7));
            }
        }
    }
}
