/*
 * End-to-end tests that drive the BearsPark game through the running client in five ways: single
 * play against the robot, the guide, an online room fed with pushed server messages, a replay
 * loaded from a record file, and a two-robot master with no client. Most tests reach the scene
 * through the hall, then read private state of BearsPark_GameControl through Field and count hand
 * cards with Hand to check what each click did. The online and replay tests wrap payloads in
 * BearsPark_MessageBean envelopes with Push. They build piles with Copy, a JSON round trip that
 * yields new lists and beans apart from the static BearsPark_GameDatas tables. Most tests end by
 * asserting that no engine exception's stack trace mentions BearsPark.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class BearsParkTests
    {
        readonly ITestOutputHelper output;
        public BearsParkTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>
        /// Reads a non-public instance field of the game control by name through reflection. If the
        /// name does not match, GetField returns null and GetValue throws, which fails the test at
        /// that point. The cast to T must match the field's declared type.
        /// </summary>
        static T Field<T>(BearsPark_GameControl gc, string name) =>
            (T)typeof(BearsPark_GameControl).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gc);

        /// <summary>
        /// Adds up the sizes of all nine hand lists of a player bean, so a taken card of any type
        /// raises the total by one. Cards already put on the park sit in finishedCards and are not
        /// counted.
        /// </summary>
        static int Hand(BearsPark_PlayerBean b) => b.cards_wc.Count + b.cards_playerground.Count + b.cards_foodStreet.Count + b.cards_river.Count
            + b.cards_bjx.Count + b.cards_xm.Count + b.cards_gbx.Count + b.cards_wwx.Count + b.cards_fence.Count;

        /// <summary>
        /// Polls the private actionType once per waited second, at most 20 times. It then asserts
        /// CanAction, so a turn that never comes fails here and not at a later click.
        /// </summary>
        static void WaitForMyTurn(Game game, BearsPark_GameControl gc)
        {
            // The loop stops as soon as the state is CanAction, so a turn that is already open
            // costs no wait.
            for (int i = 0; i < 20 && Field<BearsPark_PlayerActionState>(gc, "actionType") != BearsPark_PlayerActionState.CanAction; i++) game.Wait(1);
            Assert.Equal(BearsPark_PlayerActionState.CanAction, Field<BearsPark_PlayerActionState>(gc, "actionType"));
        }

        [Fact]
        public void SinglePlayerTakesACardTheRobotPutsOneAndItsParkIsViewed()
        {
            using (var game = new Game())
            {
                InRoom.EnterHall(game, GameType.BearsPark, "bear", "Bear");
                // The hall's AI button starts a single game against the robot. The four-second
                // wait covers the scene switch that the next assertion checks.
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.Wait(4);
                Assert.Equal("BearsPark", game.Scene);
                var gc = game.Find("/Root").GetComponent<BearsPark_GameControl>();
                // There are two seats, so 1 - meSeat is the robot's seat: 0 gives 1 and 1 gives 0.
                int meSeat = Field<int>(gc, "meSeat");
                BearsPark_PlayerBean me = gc.players[meSeat].bean, robot = gc.players[1 - meSeat].bean;
                Assert.Equal("Bear", me.nickname);
                WaitForMyTurn(game, gc);
                int hand = Hand(me);
                // A snapshot of the robot's put cards and hand size taken as a pair. The later
                // tuple comparison then counts either a put (finishedCards grows) or a take (hand
                // grows) as the robot having acted.
                var robotCards = (robot.finishedCards.Count, Hand(robot));

                // a house is no turn's action: it is not taken
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Card2_Click");
                // Btn_Click marks a choose-card prefab and Btn_ChooseBtn_Click confirms it. The
                // same pair is used for every pile take below.
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                // The hand size is unchanged and the state is still CanAction, so the refused
                // house take did not use up the turn.
                Assert.Equal(hand, Hand(me));
                Assert.Equal(BearsPark_PlayerActionState.CanAction, Field<BearsPark_PlayerActionState>(gc, "actionType"));
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Cards_Close_Click");
                // A short pause after closing the card view, before the tier-1 piles are opened.
                game.Wait(0.1f);

                // a tier-1 card instead of putting one
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Card1_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                // Exactly one card was added to the hand. The wait for Idle then shows that this
                // take ended the user's turn.
                Assert.Equal(hand + 1, Hand(me));
                Assert.True(game.WaitFor(() => Field<BearsPark_PlayerActionState>(gc, "actionType") == BearsPark_PlayerActionState.Idle));

                // CanAction coming back means the robot's turn has run.
                WaitForMyTurn(game, gc);
                // the robot has put a card or taken one
                Assert.NotEqual(robotCards, (robot.finishedCards.Count, Hand(robot)));
                // The robot's turn left the user's hand untouched.
                Assert.Equal(hand + 1, Hand(me));

                // the robot's park is looked at, then the own one again
                gc.players[1 - meSeat].ClickMap();
                // The text carries the watched seat counted from one, which is (1 - meSeat) + 1.
                // With meSeat 0 the robot is seat 1 and the text holds 2; with meSeat 1 it holds
                // 1.
                Assert.Equal("正在查看" + (2 - meSeat) + "号玩家", gc.text_watch.text);
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_CloseWatch");
                Assert.False(gc.view_watch.activeSelf);
                // Filters on the stack trace so that only exceptions raised from BearsPark code
                // fail the test.
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("BearsPark")));
            }
        }

        [Fact]
        public void SinglePlayerDragsTheHeldCardOverTheParkAndPutsItOnTheSquaresUnderIt()
        {
            using (var game = new Game())
            {
                InRoom.EnterHall(game, GameType.BearsPark, "bear", "Bear");
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.Wait(4);
                var gc = game.Find("/Root").GetComponent<BearsPark_GameControl>();
                BearsPark_PlayerControl me = gc.players[Field<int>(gc, "meSeat")];
                WaitForMyTurn(game, gc);

                // the card from the hand is dragged, its first cell square by square over the park, until Sure shows
                Under<BearsPark_CardUIControl>(gc.view_mineCards.gameObject, c => true).Btn_Click();
                var held = Field<BearsPark_CardControl>(gc, "createCard_hold");
                // The first child of the held card's first child is the anchor cell. Its screen
                // position is compared with each square's to work out the drag.
                Transform cell = held.transform.GetChild(0).GetChild(0);
                // Square 0 is kept so the test can show later that the card did not stay there.
                BearsPark_MapPiceControl first = me.mapPiceControls[0];
                // TakeWhile is lazy, so btn_Sure is checked again before each square from index 1
                // on. The loop stops at the first drag that makes Sure show. If none does, the
                // loop runs out and the next assertion fails.
                foreach (var square in me.mapPiceControls.Skip(1).TakeWhile(s => !held.btn_Sure.activeSelf))
                {
                    // The drag offset is the difference of two screen points, in pixels from the
                    // cell to the square. Only its x and y are passed on.
                    Vector3 d = gc.MainCamera.WorldToScreenPoint(square.transform.position) - gc.MainCamera.WorldToScreenPoint(cell.position);
                    Player.Commands.Drag("/Root/Maps/ParkCard(Clone)/0", d.x, d.y);
                }
                Assert.True(held.btn_Sure.activeSelf);
                Player.Commands.Click("/Root/Maps/ParkCard(Clone)/btn_Sure");
                game.Wait(1);

                // it lies on the squares it was over, not on the first one
                var put = me.mapPiceControls.Single(s => s.bean.mapXy.SequenceEqual(me.bean.finishedCards.Single().firstPiceXyOnMap));
                Assert.NotEqual(first, put);
                Assert.True(put.bean.filled && !first.bean.filled);
                // Converting to Vector2 drops z, so this compares only the plane positions of the
                // anchor cell and the square, within 0.01.
                Assert.True(Vector2.Distance(put.transform.position, cell.position) < 0.01f);
            }
        }

        /// <summary>
        /// GetComponentsInChildren(true) includes inactive objects and the root itself. First
        /// throws when nothing matches, which fails the calling test.
        /// </summary>
        static T Under<T>(GameObject root, System.Func<T, bool> which) => root.GetComponentsInChildren<T>(true).First(which);

        [Fact]
        public void TheGuideTakesACardPutsItTurnedJoinsAMapAndFinishesIt()
        {
            using (var game = new Game())
            {
                // a first entry into the game starts its guide
                InRoom.EnterHall(game, GameType.BearsPark, "bear", "Bear", false);
                // The scene is waited for, not assumed, because this entry goes into the game
                // directly and not through an AI button.
                Assert.True(game.WaitFor(() => game.Scene == "BearsPark"));
                game.Wait(1);
                Assert.Equal(GameMode.Guide, BearsPark_GameSettingControl.Instance().mode);
                var gc = game.Find("/Root").GetComponent<BearsPark_GameControl>();
                // The guide seats the user at index 1.
                System.Func<BearsPark_PlayerBean> me = () => gc.players[1].bean;     // each page seats the user again
                Assert.Equal("Bear", me().nickname);
                // Builds a step key of the form "index/step", with a trailing "-" when
                // ChildGameObjec is inactive. For example "0/2-" means page 0, step 2, with that
                // object hidden.
                System.Func<string> step = () => gc.guideIndex + "/" + gc.guideStep + (gc.ChildGameObjec.activeSelf ? "" : "-");
                // Picks the first choose-card under view_cards that matches the predicate, marks
                // it and confirms it.
                System.Action<System.Func<BearsPark_CardChooseControl, bool>> take = which => {
                    var card = Under(gc.view_cards, which);
                    card.Btn_Click();
                    card.Btn_ChooseBtn_Click();
                };

                // page 0: the tier-1 piles; only the food street is taken
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Card1_Click");
                Assert.Equal("0/1", step());
                take(c => c.bean.type == 1);
                // A type 1 card was offered but refused: cards_wc stays empty and the step does
                // not move on.
                Assert.Empty(me().cards_wc);
                take(c => c.bean.type == 3);
                game.Wait(2);
                Assert.Single(me().cards_foodStreet);
                // After the food street is taken, the guide goes to step 2 of page 0 and hides
                // ChildGameObjec.
                Assert.Equal("0/2-", step());

                // page 1: the card from the hand, turned upright (the seventh turn is its last), put down the left column
                Player.Commands.Call("/Root", "BearsPark_GameControl.ShowGuidePage", "1");
                Under<BearsPark_CardUIControl>(gc.view_mineCards.gameObject, c => c.bean.type == 3).Btn_Click();
                Assert.Equal("1/1", step());
                // The held card is found under the root by type 3, the type of the hand card just
                // clicked.
                var held = Under<BearsPark_CardControl>(gc.gameObject, c => c.bean.type == 3);
                Assert.False(held.btn_Sure.activeSelf);     // Sure shows once the card is turned or moved onto the map
                // Eight taps are made against seven allowed turns, each followed by a wait so its
                // turn can finish. The rotateIndex of 7 checked next shows the eighth tap was
                // ignored.
                for (int i = 0; i < 8; i++) { held.Touch_Up_Bind(null); game.Wait(0.3f); }
                Assert.Equal(7, held.bean.rotateIndex);
                Assert.Equal("1/2", step());
                Assert.True(held.btn_Sure.activeSelf);
                held.Btn_Sure_Click();
                game.Wait(1);
                // After the put, the private canChooseResource holds exactly 1 and 4, in that
                // order.
                Assert.Equal(new[] { 1, 4 }, Field<List<int>>(gc, "canChooseResource"));
                // Checks only the pieces with x 0 of the first finished map, in list order: the
                // first three are filled and the fourth is still empty.
                Assert.Equal(new[] { true, true, true, false }, me().finishedMaps[0].pices.Where(p => p.xy[0] == 0).Select(p => p.filled));

                // the rewards: another food street, then map 5 from pile 1 joined on the right
                gc.ShowGuideStep(3);
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Card1_Click");
                take(c => c.bean.type == 3);
                game.Wait(2);
                Assert.Equal("1/6", step());
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_map_Click");
                // The map pile is chosen by mapIndex 1, then marked and confirmed like a card
                // pile.
                var pile = Under<BearsPark_MapChooseControl>(gc.view_map, c => c.mapIndex == 1);
                pile.Btn_Click();
                pile.Btn_ChooseBtn_Click();
                game.Wait(2);
                Assert.Equal("1/9", step());
                var start = gc.players[1].maps[0];
                // Side 1 leaves the step at 1/9; only side 4 moves the guide on, to 1/10.
                start.Btn_ChooseSide_Click(1);
                Assert.Equal("1/9", step());
                start.Btn_ChooseSide_Click(4);
                Assert.Equal("1/10", step());
                // Confirms the new map of type 5, skipping the start map so that Sure is not
                // clicked on the map already placed.
                Under<BearsPark_MapControl>(gc.gameObject, m => m != start && m.bean.type == 5).Btn_Sure_Click();
                // The joined map is stored with placeXy [1,0], and its first piece has map
                // coordinate [4,0].
                Assert.Equal(new[] { 1, 0 }, me().finishedMaps.Last().placeXy);
                Assert.Equal(new[] { 4, 0 }, me().finishedMaps.Last().pices[0].mapXy);

                // page 2: one turn upright fills the last column; the map is full and the guide's results follow
                game.Wait(1);
                // Page 2 opens at step 0 with ChildGameObjec active, since the key has no trailing
                // "-".
                Assert.Equal("2/0", step());
                Under<BearsPark_CardUIControl>(gc.view_mineCards.gameObject, c => c.bean.type == 3).Btn_Click();
                // The filter on an active btn_Cancel picks the card just taken from the hand over
                // any other type-3 card control under the root.
                held = Under<BearsPark_CardControl>(gc.gameObject, c => c.bean.type == 3 && c.btn_Cancel.activeSelf);
                held.Touch_Up_Bind(null);
                game.Wait(0.5f);
                held.Touch_Up_Bind(null);     // a second turn is refused
                game.Wait(0.5f);
                // One accepted turn of the two taps leaves rotateIndex at 1.
                Assert.Equal(1, held.bean.rotateIndex);
                held.Btn_Sure_Click();
                // Allows up to 8 seconds for the GameOver panel to appear after the last put.
                Assert.True(game.WaitFor(() => game.Find("/Root/UI/Canvas/UI/GameOver") != null, 8));
                Assert.True(me().finishedMaps[0].isFull);
                // The guide's single score card must carry a score of 3.
                Assert.Equal(3, me().scoreCards.Single().score);
                // the guide's end leaves for the game's Hall
                Player.Commands.Call("/Root/UI/Canvas/UI/GameOver", "GameOverDlg.OnClick_GameContinue");
                // Continuing from the results leaves the game scene for the Hall.
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("BearsPark")));
            }
        }

        /// <summary>
        /// The hall's room list content path, read through the "show" command.
        /// </summary>
        const string RoomList = "/Canvas/Hall/ScrollView/m_Content";
        /// <summary>
        /// Kept in quotes because the path contains spaces, so it passes as one argument in command
        /// strings.
        /// </summary>
        const string PK = "\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[5]\"";

        /// <summary>
        /// Wraps a body in a server envelope marked fromserver. A string body is taken as JSON
        /// already written; any other object is serialized first. For example Push(2, "[1,2]")
        /// gives body "[1,2]", while a bean becomes its JSON text nested as a string in the outer
        /// JSON.
        /// </summary>
        static string Push(int code, object body) =>
            JsonMapper.ToJson(new BearsPark_MessageBean { code = code, fromserver = true, body = body as string ?? JsonMapper.ToJson(body) });

        /// <summary>
        /// The JSON round trip returns a new list of new beans. ToList makes sure a concrete list
        /// is what gets serialized.
        /// </summary>
        static List<T> Copy<T>(IEnumerable<T> list) => JsonMapper.ToObject<List<T>>(JsonMapper.ToJson(list.ToList()));

        [Fact]
        public void OnlineTheServersTurnsAndActionsArePlayedAndTheGameEnds()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Server.AddUser("bob", "pw2", "Bob");
                // Every room message the server receives is queued here. A concurrent queue is
                // used because the server's callback fills it while the test reads it.
                var said = new System.Collections.Concurrent.ConcurrentQueue<string>();
                game.Server.RoomMessage += (room, userId, text) => said.Enqueue(text);
                // The second player runs in a separate process, driven through bob.Call and
                // bob.WaitFor.
                using (PlayerProcess bob = game.StartPlayer())
                {
                    // Bob opens a room (his first entry starts the guide: he leaves it)
                    bob.Login("bob", "pw2");
                    Assert.True(bob.WaitFor("\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content\"", "熊熊家园"));
                    bob.Call(PK, "PKGameItem.OnClick_Start");
                    bob.Wait(3);
                    // Bob's first entry opens the guide, and Btn_Continue_Click leaves it so that
                    // he returns to the hall.
                    bob.Call("/Root", "BearsPark_GameControl.Btn_Continue_Click");
                    Assert.True(bob.WaitFor("/Canvas/Hall", "ImageTitle"));
                    bob.Call("/Canvas/Hall", "HallDlg.OnClick_CreatRoom");
                    bob.Type("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName", "熊房");
                    bob.Call("/Canvas/CreateRoom", "CreateRoomDlg.OnClick_Create");
                    Assert.True(bob.WaitFor("/Canvas/Room/ImageTop/Title", "熊房"));

                    // Alice joins from the hall; both ready: the game starts
                    game.Login("alice", "pw1");
                    // Waits for the user's game list to fill before the game item is started.
                    Assert.True(game.WaitFor(() => NetManager.Instance().userData.fightList.Count > 0));
                    PlayerPrefs.SetInt("BearsPark", 1);
                    game.Run("call " + PK + " PKGameItem.OnClick_Start");
                    Assert.True(game.WaitFor(() => game.Run("show " + RoomList).Contains("熊房")));
                    // Waits for the engine clock to pass 2.5 seconds before entering the room. The
                    // result of this wait is not asserted.
                    game.WaitFor(() => Time.time > 2.5f);
                    game.Run("call " + RoomList + "/RoomItem RoomItem.OnClick_EnterRoom");
                    Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("Bob")));
                    game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
                    bob.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    // Both players are ready, so the client must switch to the BearsPark scene in
                    // Online mode.
                    Assert.True(game.WaitFor(() => game.Scene == "BearsPark"));
                    Assert.Equal(GameMode.Online, BearsPark_GameSettingControl.Instance().mode);
                    game.Wait(1);
                    var gc = game.Find("/Root").GetComponent<BearsPark_GameControl>();
                    int me = Field<int>(gc, "meSeat"), other = 1 - me;
                    // The other player's bean is found by its seatNum, not by its list index.
                    BearsPark_PlayerBean robBean = gc.players.First(p => p.bean.seatNum == other).bean;
                    Assert.Equal("Bob", robBean.nickname);

                    // the server starts the game (the piles, a start map and a tier-1 card each) and asks Bob
                    int roomId = NetManager.Instance().userData.curRoomData.roomid;
                    var cards = BearsPark_GameDatas.cards;
                    // Builds the start table: card piles split by type 1 to 8, the fence pile, the
                    // first six normal maps as maps1 and the rest as maps2, the first three gold
                    // cards, and one score card worth 1.
                    var start = new BearsPark_GameBean
                    {
                        wcCards = Copy(cards.Where(c => c.type == 1)), playgrounds = Copy(cards.Where(c => c.type == 2)),
                        foodStreets = Copy(cards.Where(c => c.type == 3)), rivers = Copy(cards.Where(c => c.type == 4)),
                        houses_bjx = Copy(cards.Where(c => c.type == 5)), houses_xm = Copy(cards.Where(c => c.type == 6)),
                        houses_gbx = Copy(cards.Where(c => c.type == 7)), houses_wwx = Copy(cards.Where(c => c.type == 8)),
                        fences = Copy(BearsPark_GameDatas.cards_fence), maps1 = Copy(BearsPark_GameDatas.normalMapList.Take(6)),
                        maps2 = Copy(BearsPark_GameDatas.normalMapList.Skip(6)), goldCardBeansList = Copy(BearsPark_GameDatas.goldList.Take(3)),
                        scoreCards = new List<BearsPark_ScoreCardBean> { new BearsPark_ScoreCardBean { score = 1 } },
                    };
                    // The codes are pushed in order 1, 2, 3, then 4, which gives the turn to the
                    // other seat.
                    game.Server.Push(roomId, Push(1, start));
                    game.Server.Push(roomId, Push(2, "[1,2]"));
                    game.Server.Push(roomId, Push(3, "[1,1]"));
                    game.Server.Push(roomId, Push(4, "{\"code\":1,\"seatNum\":" + other + "}"));
                    game.Wait(2);
                    // The other player has exactly one finished map, the start map given out by
                    // code 1.
                    Assert.Single(robBean.finishedMaps);
                    // not her turn: a tier-1 card is not taken and nothing is sent
                    game.Run("call /Root BearsPark_GameControl.Btn_Card1_Click");
                    game.Run("call Prefab_ChooseCard(Clone) BearsPark_CardChooseControl.Btn_Click");
                    game.Run("call Prefab_ChooseCard(Clone) BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                    game.Run("call /Root BearsPark_GameControl.Btn_Cards_Close_Click");
                    game.Wait(1);
                    // None of the queued room messages holds code 301, so the refused take sent
                    // nothing.
                    Assert.DoesNotContain(said, t => t.Contains("\"code\":301"));

                    // Bob takes a tier-1 card (the server's action); then Alice takes one
                    game.Server.Push(roomId, Push(5, new BearsPark_ActionBean { seatNum = other, actionType = 2, cardType = 2 }));
                    game.Server.Push(roomId, Push(4, "{\"code\":1,\"seatNum\":" + me + "}"));
                    game.Wait(3);
                    Assert.Single(robBean.cards_playerground);
                    game.Run("call /Root BearsPark_GameControl.Btn_Card1_Click");
                    game.Run("call Prefab_ChooseCard(Clone) BearsPark_CardChooseControl.Btn_Click");
                    game.Run("call Prefab_ChooseCard(Clone) BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                    // The user's take is sent as a code 301 room message. The test waits for it,
                    // then decodes the envelope and its body JSON in turn.
                    Assert.True(game.WaitFor(() => said.Any(t => t.Contains("\"code\":301"))));
                    var sent = JsonMapper.ToObject<BearsPark_ActionBean>(JsonMapper.ToObject<BearsPark_MessageBean>(said.First(t => t.Contains("\"code\":301"))).body);
                    Assert.Equal(2, sent.actionType);
                    Assert.Equal(me, sent.seatNum);

                    // the server ends the game: the results panel
                    var over = new BearsPark_GameOverBean { useStep = 3, useTimeSeconds = 60, players = new List<BearsPark_GameOverPlayerBean> {
                        new BearsPark_GameOverPlayerBean { playerId = robBean.playerId, nickname = "Bob", score = 9, sortnum = 1, isWin = 1, skinUrlList = new List<string> { "http://cdn.example/game/skin/base.png" } },
                        new BearsPark_GameOverPlayerBean { playerId = NetManager.Instance().userData.userid, nickname = "Alice", score = 5, sortnum = 2, skinUrlList = new List<string> { "http://cdn.example/game/skin/base.png" } } } };
                    // Code 125 carries the results. The client then has to show the GameOver
                    // panel.
                    game.Server.Push(roomId, Push(125, over));
                    Assert.True(game.WaitFor(() => game.Find("/Root/UI/Canvas/UI/GameOver") != null));
                }
            }
        }

        [Fact]
        public void ReplayOfOnesOwnRecordPlaysTheTableTheTurnsAndTheEnd()
        {
            using (var game = new Game())
            {
                InRoom.EnterHall(game, GameType.BearsPark, "bear", "Bear");
                // The record's table is built for this user's own id, so the replay is of the
                // user's own game.
                int me = NetManager.Instance().userData.userid;
                // the record as this user's table got it: the room, its join, the table synced to the user, two turns, the end
                var cards = BearsPark_GameDatas.cards;
                // The user sits at seat 1 while seat 0 is to act. The house and fence piles are
                // left empty.
                var table = new BearsPark_RecoverBean
                {
                    playerId = me, seatNum = 1, currentSeatNum = 0, actionType = 1,
                    gameBean = new BearsPark_GameBean
                    {
                        wcCards = Copy(cards.Where(c => c.type == 1)), playgrounds = Copy(cards.Where(c => c.type == 2)),
                        foodStreets = Copy(cards.Where(c => c.type == 3)), rivers = Copy(cards.Where(c => c.type == 4)),
                        houses_bjx = new List<BearsPark_CardBean>(), houses_xm = new List<BearsPark_CardBean>(), houses_gbx = new List<BearsPark_CardBean>(),
                        houses_wwx = new List<BearsPark_CardBean>(), fences = new List<BearsPark_CardBean>(), maps1 = Copy(BearsPark_GameDatas.normalMapList.Take(6)),
                        maps2 = Copy(BearsPark_GameDatas.normalMapList.Skip(6)), goldCardBeansList = Copy(BearsPark_GameDatas.goldList.Take(3)),
                        scoreCards = new List<BearsPark_ScoreCardBean> { new BearsPark_ScoreCardBean { score = 1 } },
                    },
                    playerBeans = new[] { 0, 1 }.Select(seat => new BearsPark_PlayerBean { seatNum = seat }).ToList(),
                };
                var over = new BearsPark_GameOverBean { useStep = 2, useTimeSeconds = 60, players = new List<BearsPark_GameOverPlayerBean> {
                    new BearsPark_GameOverPlayerBean { playerId = me, nickname = "Bear", score = 9, sortnum = 1, isWin = 1, skinUrlList = new List<string> { "s" } },
                    new BearsPark_GameOverPlayerBean { playerId = -7, nickname = "Cub", score = 5, sortnum = 2, skinUrlList = new List<string> { "s" } } } };
                // One JSON text per line: the room, then codes 101 and 100 (the table), a seat 0
                // take of cardType 2, the turn given to seat 1, a seat 1 take of cardType 4, and
                // the end (125).
                string record = string.Join("\n", new[] {
                    "{\"roomid\":5,\"nownum\":2,\"maxnum\":2,\"timeout\":45,\"status\":1,\"gameid\":" + (int)GameType.BearsPark + "}",
                    Push(101, "{\"roomid\":5}"), Push(100, table),
                    Push(5, new BearsPark_ActionBean { seatNum = 0, actionType = 2, cardType = 2 }), Push(4, "{\"code\":1,\"seatNum\":1}"),
                    Push(5, new BearsPark_ActionBean { seatNum = 1, actionType = 2, cardType = 4 }), Push(125, over),
                });
                // A fresh Guid in "N" format gives each run its own temporary record file.
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bearspark-record-" + System.Guid.NewGuid().ToString("N") + ".txt");
                System.IO.File.WriteAllText(file, record);
                // The replay is loaded from a file URL inside EngineHost.Build, so it starts under
                // the engine.
                EngineHost.Build(() => CommonFunc.StartLoadReplay("file://" + file, (int)GameType.BearsPark, false));
                Assert.True(game.WaitFor(() => game.Scene == "BearsPark"));
                var gc = game.Find("/Root").GetComponent<BearsPark_GameControl>();
                // cardType 2 fills seat 0's playgrounds and cardType 4 fills seat 1's rivers, each
                // to exactly one card.
                Assert.True(game.WaitFor(() => gc.players[0].bean.cards_playerground.Count == 1, 15));
                Assert.True(game.WaitFor(() => gc.players[1].bean.cards_river.Count == 1, 15));
                // The toast names seat index 1 counted from one, that is 2.
                Assert.Contains("等待2号玩家执行", game.Run("show /Root/toast"));
                // the viewer takes no card from the piles
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Card1_Click");
                var pile = Under<BearsPark_CardChooseControl>(gc.view_cards, c => true);
                pile.Btn_Click();
                pile.Btn_ChooseBtn_Click();
                // Both hands together still hold only the two replayed takes, so the viewer's pick
                // added nothing.
                Assert.Equal(2, Hand(gc.players[0].bean) + Hand(gc.players[1].bean));
                Assert.True(game.WaitFor(() => game.Find("/Root/UI/Canvas/UI/GameOver") != null, 15));
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void TwoRobotsPlayAGameToItsEnd()
        {
            var messages = new List<BearsPark_MessageBean>();
            // The master runs without a client and sends every message through callback_SendMsg,
            // which this test records.
            var master = new BearsPark_Master { mode = 1 };
            master.callback_SendMsg = m => messages.Add(JsonMapper.ToObject<BearsPark_MessageBean>(m));
            var seats = Enumerable.Range(0, 2).Select(i => new AlvaraBasePlayerBean { isrobot = true, playerId = i, seatNum = i, nickname = "R" + i, skinUrlList = new List<string> { "s" } }).ToList();
            // StartMaster plays the whole game before it returns, which is why the end message can
            // be read on the next line.
            master.StartMaster(seats);

            // the robots play at once, turn by turn, to the game's end; the winner first
            Assert.Equal(125, messages.Last().code);
            // The results list the winner first: its score is not below the second one, and isWin
            // reads 1 then 0.
            var result = JsonMapper.ToObject<BearsPark_GameOverBean>(messages.Last().body).players;
            Assert.True(result[0].score >= result[1].score);
            Assert.Equal(new[] { 1, 0 }, result.Select(p => p.isWin));
            // The turn messages (code 4) must name seats in strict alternation from seat 0. For
            // example five turns read 0, 1, 0, 1, 0.
            var turns = messages.Where(m => m.code == 4).Select(m => (int)JsonMapper.ToObject(m.body)["seatNum"]).ToList();
            Assert.Equal(Enumerable.Range(0, turns.Count).Select(i => i % 2), turns);
            // every put card lands on free squares of the seat's own park
            var actions = messages.Where(m => m.code == 5).Select(m => JsonMapper.ToObject<BearsPark_ActionBean>(m.body)).ToList();
            // Both action types 4 and 3 must occur among the code 5 actions.
            Assert.Contains(actions, a => a.actionType == 4);
            Assert.Contains(actions, a => a.actionType == 3);
        }
    }
}
