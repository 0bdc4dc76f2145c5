/*
 * Drives the CatanIsland scene in its online and replay modes by pushing server messages into it
 * and reading what it sends back. Env wraps a code and a JSON body: 100 restores a table, 201 asks
 * a seat for an action type, 202 reports a finished action, 125 ends the game, and 301 is what the
 * client sends for a player's action. Table, Board and Seat build restore bodies from hands,
 * buildings, cards and ports, and Pices adds the fixed map. Hand reads cards in the order wood,
 * brick, sheep, rice, stone, which matches resource types 1 to 5. Most steps wait for the count of
 * recorded code 301 messages to grow before pushing the server's answer.
 */
using System.Collections.Generic;
using System.Linq;
using CatanIsland;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.InRoom;

namespace Tests
{
    public class CatanIslandTests
    {
        /// <summary>
        /// Paths of the bank trade view and of the resource picker view.
        /// </summary>
        const string Buy = "/Root/Canvas/ViewBuyResource", Choose = "/Root/Canvas/ViewChooseResources";

        /// <summary>
        /// A button's count is the text of its child named 1.
        /// </summary>
        static string Label(Game game, string button) => game.Find(button + "/1").GetComponent<Text>().text;

        static string Toast(GameControl control) => control.toast.transform.Find("Text").GetComponent<Text>().text;

        /// <summary>The table the server restores: each seat's resources by type (wood..stone) and the ports it reaches.</summary>
        static string Table(int me, int awaited, params (int seat, int id, int[] resource, int[] ports)[] seats) =>
            "{\"playerId\":" + me + ",\"currentSeatNum\":" + awaited + ",\"actionType\":6,\"playerTableInfos\":[" + string.Join(",", seats.Select(s =>
                "{\"seatNum\":" + s.seat + ",\"playerId\":" + s.id + ",\"resource\":[" + string.Join(",", s.resource) + "],\"reachPorts\":[" + string.Join(",", s.ports) + "]}")) + "]}";

        /// <summary>A room of two as the lobby holds it once the server starts the game: the scene loads Online.</summary>
        static (int room, int me, int other, GameControl control) StartOnline(Game game)
        {
            // The user logs in and creates a room of two, where he is seat 0.
            LogIn(game, GameType.CatanIsland);
            int room = Create(game, 2);
            // A second account is added on the server; no client runs for it here.
            int other = game.Server.AddUser("13800000002", "secret", "乙").Id;
            // the server's room holds him too, so a refresh of the room's members keeps him
            lock (game.Server.Sync) game.Server.GetRoom(room).Members.Add(new GameServer.Member { UserId = other, Nickname = "乙", Seat = 1, Ready = true });
            // the server's list of the room's players, after its own on the user's joining
            Assert.True(SeatPlayers(game, room, (UserId, "甲"), (other, "乙")));
            EngineHost.Build(() =>
            {
                // Inside the engine, the loader is reset for GameMode.Online and the Switch scene
                // is told to load CatanIsland next.
                NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.Online);
                SwitchScene.nextSceneName = GameType.CatanIsland.ToString();
                SceneManager.LoadScene("Switch");
            });
            Assert.True(WaitFor(game, () => game.Scene == "CatanIsland"));
            game.Wait(0.5f);
            // UserId, the logged-in user's id, is returned as me.
            return (room, UserId, other, game.Find("/Root").GetComponent<GameControl>());
        }

        /// <summary>
        /// The PK path carries its own quotes and picks the item PKGameItem[4]; RoomList is where
        /// the Hall lists its rooms.
        /// </summary>
        const string PK = "\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[4]\"", RoomList = "/Canvas/Hall/ScrollView/m_Content";

        /// <summary>The server's map: hexagon i's resource (0 the desert) and dice number.</summary>
        static readonly int[] Resources = { 1, 2, 3, 4, 5, 1, 4, 5, 3, 0, 2, 1, 4, 3, 2, 5, 4, 1, 3 }, Numbers = { 6, 8, 5, 9, 6, 10, 4, 3, 11, 0, 3, 8, 10, 9, 12, 5, 2, 11, 4 };

        /// <summary>
        /// Serialises the map into the hexagon list used by Code_GameStart and code 100 bodies.
        /// Hexagon 9 is the desert, with resource 0 and number 0. The 6s are on hexagons 0 (wood)
        /// and 4 (stone), the 8s on 1 (brick) and 11 (wood), and the 10s on 5 (wood) and 12 (rice),
        /// which the dice in these tests rely on.
        /// </summary>
        static string Pices() => "[" + string.Join(",", Enumerable.Range(0, 19).Select(i =>
            "{\"hexagonIndex\":" + i + ",\"hexagonResource\":" + Resources[i] + ",\"diceResourceNum\":" + Numbers[i] + "}")) + "]";

        /// <summary>
        /// Resource-type order 1 to 5, the order every hand array in this class uses.
        /// </summary>
        static int[] Hand(CatanPlayerControl p) => new[] { p.wood, p.brick, p.sheep, p.rice, p.stone };

        /// <summary>
        /// The same hand as one comma-separated string, for whole-hand comparisons.
        /// </summary>
        static string Cards(CatanPlayerControl p) => string.Join(",", Hand(p));

        /// <summary>The last action a player sent.</summary>
        static PlayerActionBean Sent(List<string> sent) => LitJson.JsonMapper.ToObject<PlayerActionBean>(LitJson.JsonMapper.ToObject<MessageBean>(Codes(sent, 301).Last()).body);

        /// <summary>A player process leaves its first entry's guide for CatanIsland's Hall.</summary>
        static void EnterCatanHall(PlayerProcess player, string account)
        {
            player.Login(account, "pw");
            Assert.True(player.WaitFor("\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content\"", "坎探岛"));
            // A first entry opens the guide. After three seconds its exit button leads to the
            // Hall, which must list a room before the caller enters it.
            player.Call(PK, "PKGameItem.OnClick_Start");
            player.Wait(3);
            player.Call("/Root", "CatanIsland.GameControl.Btn_SureExit_Click");
            Assert.True(player.WaitFor(RoomList, "RoomItem"));
            player.Wait(2.5f);
        }

        [Fact]
        public void OnlineGameOfTwoRunsToItsEndAWatcherSeesItAndItsRecordReplays()
        {
            using (var game = new Game())
            {
                LogIn(game, GameType.CatanIsland);
                // The logged-in user sits in seat 0; bob and carol are server accounts for the two
                // player processes.
                int room = Create(game, 2), me = UserId;
                int bobId = game.Server.AddUser("bob", "pw", "乙").Id, carolId = game.Server.AddUser("carol", "pw", "丙").Id;
                var sent = Record(game);
                // ask pushes a code 201 request for a seat and action type; done pushes a code 202
                // result and waits half a second for it to be applied.
                System.Action<int, int> ask = (seat, type) => game.Server.Push(room, Env(201, "{\"nextSeatNum\":" + seat + ",\"actionType\":" + type + "}"));
                System.Action<string> done = body => { game.Server.Push(room, Env(202, body)); game.Wait(0.5f); };
                using (PlayerProcess bob = game.StartPlayer())
                using (PlayerProcess carol = game.StartPlayer())
                {
                    // Bob joins the room from the Hall; both ready: the game starts
                    EnterCatanHall(bob, "bob");
                    bob.Call(RoomList + "/RoomItem", "RoomItem.OnClick_EnterRoom");
                    Assert.True(bob.WaitFor("/Canvas/Room/PlayerInfoRoot", "甲"));
                    Assert.True(WaitFor(game, () => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("乙")));
                    // Both players ready up, the user through the command line and Bob through his
                    // process, and the scene loads for both.
                    game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
                    bob.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    Assert.True(WaitFor(game, () => game.Scene == "CatanIsland", 10));
                    Assert.True(bob.WaitFor("/Root/Canvas", "Players"));
                    game.Wait(1);
                    var control = game.Find("/Root").GetComponent<GameControl>();
                    CatanPlayerControl alice = control.playerControls[0], them = control.playerControls[1];
                    // The user is seat 0 and sees Bob's nickname on seat 1.
                    Assert.Equal((0, "乙"), (control.meSeat, them.bean.nickname));
                    Assert.True(game.Find("/Root/Canvas/Btn_Surrender").activeSelf);
                    // the two seats that no one holds are not shown
                    Assert.Equal(new[] { true, true, false, false }, control.playerControls.Select(p => p.gameObject.activeSelf));

                    // the map; the opening: a village and a road each, in the order 0 1 1 0, free
                    game.Server.Push(room, Env(GameControl.Code_GameStart, "{\"resourceAndIndex\":" + Pices() + "}"));
                    game.Wait(0.5f);
                    // The map message fills the board with 19 + 54 + 72 children, and the robber
                    // starts on the desert, hexagon 9.
                    Assert.Equal(19 + 54 + 72, game.Find("/Root/Canvas/Board").transform.childCount);
                    Assert.True(game.Find("/Root/Canvas/Board/H9/Robber").activeSelf);
                    // Hexagon 0 shows its number, 6, taken from Numbers.
                    Assert.Contains("Num [Text \"6\"]", game.Run("show /Root/Canvas/Board/H0"));
                    ask(0, 3);
                    game.Wait(0.5f);
                    // A click on corner 1 sends action 3 at position 1 for seat 0, the first code
                    // 301 message.
                    game.Run("click /Root/Canvas/Board/C1");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 1));
                    Assert.Equal((3, 1, 0), (Sent(sent).actionType, Sent(sent).position, Sent(sent).seatNum));
                    done("{\"seatNum\":0,\"actionType\":3,\"position\":1}");
                    ask(0, 5);
                    game.Wait(0.5f);
                    // Side 0 touches corner 1 and becomes her road.
                    game.Run("click /Root/Canvas/Board/S0");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 2));
                    done("{\"seatNum\":0,\"actionType\":5,\"position\":0}");
                    ask(1, 3);
                    bob.Wait(1);
                    // Bob's client sends his village at corner 12 as seat 1.
                    bob.Call("/Root", "CatanIsland.GameControl.Btn_Corner_Click", "12");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 3));
                    Assert.Equal((3, 12, 1), (Sent(sent).actionType, Sent(sent).position, Sent(sent).seatNum));
                    // The rest of the opening is pushed without clicks: Bob's road 13, village 9
                    // and road 8, then the user's second village 3 and road 3.
                    foreach (string body in new[] { "\"seatNum\":1,\"actionType\":3,\"position\":12", "\"seatNum\":1,\"actionType\":5,\"position\":13",
                        "\"seatNum\":1,\"actionType\":3,\"position\":9", "\"seatNum\":1,\"actionType\":5,\"position\":8",
                        "\"seatNum\":0,\"actionType\":3,\"position\":3", "\"seatNum\":0,\"actionType\":5,\"position\":3" })
                    {
                        // Each result is preceded by an ask whose seat and type, 3 or 5, are read
                        // from the body itself.
                        ask(body.Contains("\"seatNum\":0") ? 0 : 1, body.Contains(":3,") ? 3 : 5);
                        done("{" + body + "}");
                    }
                    // the second villages gave the hexagons around them: wood, rice, stone; brick, stone, wood
                    Assert.Equal(new[] { 1, 0, 0, 1, 1 }, Hand(alice));
                    Assert.Equal(new[] { 1, 1, 0, 0, 1 }, Hand(them));
                    // Corner 9 shows seat 1's village sprite.
                    Assert.Contains("[Image villageSprites1]", game.Run("show /Root/Canvas/Board/C9"));

                    // Alice's turn: a 6 (her two villages on the wood, both on the stone with Bob's)
                    ask(0, 2);
                    game.Wait(0.5f);
                    Assert.True(game.Find("/Root/Canvas/Btn_Dice").activeSelf);
                    // The dice button is called through the scene, the client sends action type 2,
                    // and the server answers 2 and 4.
                    Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Dice_Click");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 4));
                    Assert.Equal(2, Sent(sent).actionType);
                    done("{\"seatNum\":0,\"actionType\":2,\"dices\":[2,4]}");
                    ask(0, 6);
                    game.Wait(0.5f);
                    Assert.Equal("2+4=6", game.Find("/Root/Canvas/text_dices").GetComponent<Text>().text);
                    // Hexagons 0 (wood) and 4 (stone) carry 6, and 1,0,0,1,1 becomes 3,0,0,1,2:
                    // two more wood and one more stone.
                    Assert.Equal(new[] { 3, 0, 0, 1, 2 }, Hand(alice));
                    // The hand panel's stone count, child 5, reads the new 2.
                    Assert.Equal("2", game.Find("/Root/Canvas/Hand/Resources/5").GetComponent<Text>().text);
                    // a city wants two rice and three stone: refused, nothing sent
                    game.Run("click /Root/Canvas/Board/C3");
                    game.Wait(0.5f);
                    // The refusal shows as a toast, and the count stays at four messages.
                    Assert.Equal("资源不足", Toast(control));
                    Assert.Equal(4, Codes(sent, 301).Length);
                    // two wood at her wood port for a brick, then a road
                    Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Trade_Click");
                    // ResourceClick picks the brick to buy and ResourceCopyClick pays with wood;
                    // the rate shown is 2:1.
                    Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.ResourceClick", "2");
                    Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.ResourceCopyClick", "1");
                    Assert.Equal("2:1", game.Find(Buy + "/text_percent").GetComponent<Text>().text);
                    Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.Btn_sure_Click");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 5));
                    // The server's result: two wood paid (castoff 1,1) for one brick (resource 2).
                    done("{\"seatNum\":0,\"actionType\":6,\"castoff\":[1,1],\"resource\":[2]}");
                    game.Run("click /Root/Canvas/Board/S1");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 6));
                    Assert.Equal((5, 1), (Sent(sent).actionType, Sent(sent).position));
                    done("{\"seatNum\":0,\"actionType\":5,\"position\":1}");
                    // Wood 3 - 2 - 1 = 0 and brick 1 - 1 = 0, leaving 0,0,0,1,2.
                    Assert.Equal(new[] { 0, 0, 0, 1, 2 }, Hand(alice));
                    Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_EndTurn_Click");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 7));
                    // Ending the turn sends action type 12.
                    Assert.Equal(12, Sent(sent).actionType);

                    // Bob's turn: an 8 (a brick each), his road
                    ask(1, 2);
                    bob.Wait(1);
                    // Bob rolls from his own process, and the client sends action 2 for seat 1.
                    bob.Call("/Root", "CatanIsland.GameControl.Btn_Dice_Click");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 8));
                    Assert.Equal((2, 1), (Sent(sent).actionType, Sent(sent).seatNum));
                    done("{\"seatNum\":1,\"actionType\":2,\"dices\":[4,4]}");
                    ask(1, 6);
                    bob.Wait(1);
                    bob.Call("/Root", "CatanIsland.GameControl.Btn_Side_Click", "14");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 9));
                    done("{\"seatNum\":1,\"actionType\":5,\"position\":14}");
                    // Bob's 1,1,0,0,2, which includes a stone from the user's 6, gains a brick on
                    // the 8 and pays a wood and a brick for the road: 0,1,0,0,2.
                    Assert.Equal(new[] { 0, 1, 0, 0, 2 }, Hand(them));
                    // Bob's own panel shows his three cards.
                    Assert.True(bob.WaitFor("/Root/Canvas/Players/P1", "ResourceNum [Text \"3\"]"));

                    // Carol enters the running room: she watches, the server restores the table for her
                    EnterCatanHall(carol, "carol");
                    carol.Call(RoomList + "/RoomItem", "RoomItem.OnClick_EnterRoom");
                    Assert.True(carol.WaitFor("/Root/Canvas", "Players", 10));
                    carol.Wait(1);
                    // The restore body is built from the user's view of both seats, so Carol's
                    // table matches it.
                    string tables = string.Join(",", control.playerControls.Take(2).Select(p => LitJson.JsonMapper.ToJson(new PlayerBean
                    {
                        seatNum = p.bean.seatNum, playerId = p.bean.playerId, road = p.bean.road, village = p.bean.village, cities = p.bean.cities,
                        resource = Hand(p).ToList(), reachPorts = p.reachPorts, cards = new List<CardBean>(),
                    })));
                    // Code 100 carries Carol's player id and the robber on hexagon 9.
                    game.Server.Push(room, Env(100, "{\"playerId\":" + carolId + ",\"currentSeatNum\":0,\"actionType\":2,\"robberStay\":9,\"hexagonInfo\":"
                        + Pices() + ",\"playerTableInfos\":[" + tables + "]}"));
                    // Carol sees Bob's village at C9 and the user's road at S1, but no hand panel
                    // and no third seat, as she holds no seat.
                    Assert.True(carol.WaitFor("/Root/Canvas/Board/C9", "villageSprites1"));
                    Assert.Contains("roadSprites0", carol.Show("/Root/Canvas/Board/S1"));
                    Assert.DoesNotContain("Hand", carol.Show("/Root/Canvas"));
                    Assert.DoesNotContain("P2", carol.Show("/Root/Canvas/Players"));

                    // Alice's turn: a 7, the robber to the stone where Bob has a village, a stone robbed from him
                    ask(0, 2);
                    game.Wait(0.5f);
                    Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Dice_Click");
                    // 3 + 4 = 7, and the server goes straight to the robber (type 11); no discard
                    // is asked here.
                    done("{\"seatNum\":0,\"actionType\":2,\"dices\":[3,4]}");
                    ask(0, 11);
                    game.Wait(0.5f);
                    game.Run("click /Root/Canvas/Board/H4");
                    // The dice click was the tenth message, so the robber's move is the eleventh.
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 11));
                    Assert.Equal((11, 4), (Sent(sent).actionType, Sent(sent).position));
                    done("{\"seatNum\":0,\"actionType\":11,\"position\":4}");
                    ask(0, 7);
                    game.Wait(0.5f);
                    Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Player_Click", "1");
                    Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 12));
                    // Robbing seat 1 sends both his seat and his player id.
                    Assert.Equal((7, 1, bobId), (Sent(sent).actionType, Sent(sent).robPlayerSeat, Sent(sent).robPlayerId));
                    done("{\"seatNum\":0,\"actionType\":7,\"robPlayerSeat\":1,\"castoff\":[5]}");
                    // One stone moves: the user's goes from 2 to 3 and Bob's from 2 to 1.
                    Assert.Equal((3, 1), (alice.stone, them.stone));
                    Assert.True(carol.WaitFor("/Root/Canvas/Board/H4", "Robber"));
                    Assert.True(carol.WaitFor("/Root/Canvas/Players/P1", "ResourceNum [Text \"2\"]"));

                    // Bob's turn: a 10 from the wood; he gives up: the server ends the game
                    ask(1, 2);
                    // 5 + 5 = 10 pays hexagon 5's wood to Bob's village.
                    done("{\"seatNum\":1,\"actionType\":2,\"dices\":[5,5]}");
                    Assert.Equal(1, them.wood);
                    bob.Call("/Root", "CatanIsland.GameControl.Btn_SurrenderGame");
                    bob.Call("/Root", "CatanIsland.GameControl.Btn_SureSurrender_Click");
                    Assert.True(WaitFor(game, () => Codes(sent, GameControl.Code_Surrender).Length == 1));
                    // The end message gives 4 rounds and 300 seconds, shown as 4 rounds and 5
                    // minutes 0 seconds.
                    game.Server.Push(room, Env(125, "{\"surrenderPlayerId\":" + bobId + ",\"winnerId\":" + me + ",\"gameround\":4,\"gamecosttime\":300,\"playerlist\":[{\"playerId\":" + me
                        + ",\"score\":2},{\"playerId\":" + bobId + ",\"score\":2}]}"));
                    // The server's room is then ended with each player's result.
                    game.Server.EndGame(room, new Dictionary<int, int> { [me] = 2, [bobId] = 1 });
                    game.Wait(0.5f);
                    Assert.Equal(("甲 获胜", "4轮", "5分0秒"), (control.text_winner.text, control.text_useRound.text, control.text_useTime.text));
                    Assert.True(carol.WaitFor("/Root/Canvas/view_gameOver", "甲 获胜"));
                    // Carol leaves for the room list, and the user leaves for the Hall.
                    carol.Call("/Root", "CatanIsland.GameControl.Btn_SureExit_Click");
                    Assert.True(carol.WaitFor(RoomList, "RoomItem"));
                    Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_SureExit_Click");
                    Assert.True(WaitFor(game, () => game.Scene == "Hall"));
                }

                // the record replays the game to its end
                ReplayLastRecord(game, GameType.CatanIsland);
                // The replay waits up to 20 seconds for the board and up to 300 for the game-over
                // view.
                Assert.True(WaitFor(game, () => game.Scene == "CatanIsland" && game.Find("/Root/Canvas/Board/H0") != null, 20));
                var replay = game.Find("/Root").GetComponent<GameControl>();
                Assert.True(WaitFor(game, () => replay.view_gameOver.activeSelf, 300));
                // Both hands end where the live game left them. The user has 0,1,0,1,3 after the
                // brick from the 8 and the stolen stone. Bob has 1,1,0,0,1 after the wood from the
                // 10.
                Assert.Equal(new[] { 0, 1, 0, 1, 3, 1, 1, 0, 0, 1 }, Hand(replay.playerControls[0]).Concat(Hand(replay.playerControls[1])));
                // The user's roads are 0 and 3 from the opening and 1 from her turn.
                Assert.Equal(new[] { 0, 1, 3 }, replay.playerControls[0].bean.road.OrderBy(r => r).ToArray());
                Assert.True(game.Find("/Root/Canvas/Board/H4/Robber").activeSelf);
                Assert.Equal(new[] { true, true, false, false }, replay.playerControls.Select(p => p.gameObject.activeSelf));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("CatanIsland")));
            }
        }

        [Fact]
        public void OnlineTradeWithTheBankIsSentAndTheServersResultChangesTheHand()
        {
            using (var game = new Game())
            {
                var (room, me, other, control) = StartOnline(game);
                var sent = Record(game);
                Assert.Equal(0, control.meSeat);
                Assert.Equal("乙", control.playerControls[1].bean.nickname);
                // Seat 0 holds 5,1,0,2,3 and reaches port 6. The table waits for seat 1, so it is
                // not the user's turn.
                game.Server.Push(room, Env(100, Table(me, 1, (0, me, new[] { 5, 1, 0, 2, 3 }, new[] { 6 }), (1, other, new[] { 0, 0, 4, 0, 0 }, new int[0]))));
                game.Wait(0.5f);

                // out of turn the bank is closed
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Trade_Click");
                Assert.False(game.Find(Buy).activeSelf);
                Assert.Equal("还没轮到你", Toast(control));

                // The server now waits for the user's action type 6, which opens the bank.
                game.Server.Push(room, Env(201, "{\"nextSeatNum\":0,\"nextPlayerId\":" + me + ",\"actionType\":6}"));
                game.Wait(0.5f);
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Trade_Click");
                // The wood button of the pay row shows the five owned.
                Assert.Equal("5", Label(game, Buy + "/Copys/1"));
                // one brick cannot pay even the common port's 3:1; five wood can
                Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.ResourceClick", "5");
                Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.ResourceCopyClick", "2");
                // img_own stays hidden while the chosen payment cannot be afforded.
                Assert.False(game.Find(Buy + "/img_own").activeSelf);
                Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.ResourceCopyClick", "1");
                // Port 6 gives 3:1, and paying three wood leaves two shown.
                Assert.Equal("3:1", game.Find(Buy + "/text_percent").GetComponent<Text>().text);
                Assert.Equal("2", Label(game, Buy + "/Copys/1"));
                Player.Commands.Call(Buy, "CatanIsland.ViewBuyResourceControl.Btn_sure_Click");
                game.Wait(0.5f);
                Assert.False(game.Find(Buy).activeSelf);
                // The action is a JSON string inside the message body, so its quotes appear
                // escaped. It carries three wood paid and a stone asked.
                Assert.Single(Codes(sent, 301), m => m.Contains("\\\"actionType\\\":6") && m.Contains("\\\"castoff\\\":[1,1,1]") && m.Contains("\\\"resource\\\":[5]"));

                // the server's result: three wood paid, a stone bought
                game.Server.Push(room, Env(202, "{\"seatNum\":0,\"playerId\":" + me + ",\"actionType\":6,\"castoff\":[1,1,1],\"resource\":[5]}"));
                game.Wait(0.5f);
                // Wood 5 - 3 = 2 and stone 3 + 1 = 4.
                Assert.Equal((2, 4), (control.playerControls[0].wood, control.playerControls[0].stone));

                // a surrender asked too early: the server tells how long is left
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_SurrenderGame");
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_SureSurrender_Click");
                Assert.True(WaitFor(game, () => Codes(sent, GameControl.Code_Surrender).Length == 1));
                // Code_SurrenderTime carries the seconds still to wait, and the toast shows them.
                game.Server.Push(room, Env(GameControl.Code_SurrenderTime, "{\"playerId\":" + me + ",\"leftTime\":30}"));
                game.Wait(0.5f);
                Assert.Equal("30秒后才允许认输", Toast(control));

                // A game end naming seat 1's id as winner shows his nickname and the win suffix as
                // a toast.
                game.Server.Push(room, Env(125, "{\"winnerId\":" + other + ",\"playerlist\":[]}"));
                game.Wait(0.5f);
                Assert.Equal("乙 获胜", Toast(control));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("CatanIsland")));
            }
        }

        [Fact]
        public void ADiscardAskedByTheServerTakesHalfTheHandAndNoMore()
        {
            using (var game = new Game())
            {
                var (room, me, other, control) = StartOnline(game);
                var sent = Record(game);
                // The user holds five cards: 1 wood, 2 sheep and 2 stone. Half of five, rounded
                // down, is the two asked.
                game.Server.Push(room, Env(100, Table(me, 1, (0, me, new[] { 1, 0, 2, 0, 2 }, new int[0]), (1, other, new[] { 1, 1, 1, 1, 1 }, new int[0]))));
                // a 7: the server asks this player to give up half of five cards
                game.Server.Push(room, Env(201, "{\"nextSeatNum\":0,\"actionType\":9}"));
                game.Wait(0.5f);
                Assert.True(game.Find(Choose).activeSelf);
                Assert.Equal("请弃掉2张资源", game.Find(Choose + "/text_info").GetComponent<Text>().text);

                // no brick to give; a third card is refused
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "2");
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "3");
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "5");
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "5");
                Assert.Equal(("0", "1", "1"), (Label(game, Choose + "/Copys/2"), Label(game, Choose + "/Copys/3"), Label(game, Choose + "/Copys/5")));
                // The stone button counts what stays in hand: 2 - 1 = 1.
                Assert.Equal("1", Label(game, Choose + "/Btns/5"));
                // taken back, then the second stone again
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceCopyClick", "3");
                // With only one card chosen, the confirm button is disabled.
                Assert.False(game.Find(Choose + "/Btn_Sure").GetComponent<Button>().interactable);
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "5");
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.Btn_sure_Click");
                game.Wait(0.5f);
                // The client sends castoff 5,5.
                Assert.Single(Codes(sent, 301), m => m.Contains("\\\"actionType\\\":9") && m.Contains("\\\"castoff\\\":[5,5]"));

                // Each 202 removes the listed cards. The user's stone goes 2 - 2 = 0, and Bob
                // loses a wood and a sheep but keeps his rice.
                game.Server.Push(room, Env(202, "{\"seatNum\":0,\"actionType\":9,\"castoff\":[5,5]}"));
                game.Server.Push(room, Env(202, "{\"seatNum\":1,\"actionType\":9,\"castoff\":[1,3]}"));
                game.Wait(0.5f);
                Assert.Equal(0, control.playerControls[0].stone);
                Assert.Equal((0, 0, 1), (control.playerControls[1].wood, control.playerControls[1].sheep, control.playerControls[1].rice));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("CatanIsland")));
            }
        }

        [Fact]
        public void TheBankRateFollowsThePortsTheHandReaches()
        {
            using (var game = new Game())
            {
                var (room, me, other, control) = StartOnline(game);
                // The user holds 4,2,3,1,0 and reaches port 2; Bob holds three wood and no port.
                game.Server.Push(room, Env(100, Table(me, 0, (0, me, new[] { 4, 2, 3, 1, 0 }, new[] { 2 }), (1, other, new[] { 3, 0, 0, 0, 0 }, new int[0]))));
                game.Wait(0.5f);
                // brick at its own port 2:1, sheep at no port 4:1 (three are too few), wood 4:1
                Assert.Equal(new[] { 4, 2, -1, -1, -1 }, Enumerable.Range(1, 5).Select(t => control.JudgeBuyResourcePayNum(0, t)).ToArray());
                // Bob's three wood are one short of 4:1.
                Assert.Equal(-1, control.JudgeBuyResourcePayNum(1, 1));
                // the view shows the brick port only
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Trade_Click");
                // Icons 0 to 4 follow the types, so only index 1, the brick, is shown.
                Assert.Equal(new[] { false, true, false, false, false }, Enumerable.Range(0, 5).Select(i => game.Find(Buy + "/Icons/" + i).activeSelf).ToArray());
            }
        }

        /// <summary>A running table the server restores: the map with the robber, each seat's hand (wood..stone), buildings and cards.</summary>
        static string Board(int me, int awaited, int actionType, int robber, params PlayerBean[] seats) =>
            "{\"playerId\":" + me + ",\"currentSeatNum\":" + awaited + ",\"actionType\":" + actionType + ",\"robberStay\":" + robber
            + ",\"hexagonInfo\":" + Pices() + ",\"playerTableInfos\":" + LitJson.JsonMapper.ToJson(seats) + "}";

        /// <summary>
        /// cities default to none, each listed card type becomes a usable CardBean, and no ports
        /// are reached.
        /// </summary>
        static PlayerBean Seat(int seat, int id, int[] hand, int[] villages, int[] roads, int[] cities = null, params int[] cards) => new PlayerBean
        {
            seatNum = seat, playerId = id, resource = hand.ToList(), village = villages.ToList(), road = roads.ToList(), cities = (cities ?? new int[0]).ToList(),
            cards = cards.Select(c => new CardBean { cardType = c, canUse = true }).ToList(), reachPorts = new List<int>(),
        };

        /// <summary>
        /// The score text on that seat's panel.
        /// </summary>
        static string Score(Game game, int seat) => game.Find("/Root/Canvas/Players/P" + seat + "/Score").GetComponent<Text>().text;

        [Fact]
        public void InTheTurnABuildKeepsItsDistanceJoinsTheRoadsAndIsPaidAndTheLongestRoadScores()
        {
            using (var game = new Game())
            {
                var (room, me, other, control) = StartOnline(game);
                var sent = Record(game);
                System.Action<string> done = body => { game.Server.Push(room, Env(202, body)); game.Wait(0.5f); };
                // her village on the corner 1 and four roads from the corner 0 round the first hexagon, one to Bob's village
                game.Server.Push(room, Env(100, Board(me, 0, 6, 9, Seat(0, me, new[] { 3, 3, 1, 3, 3 }, new[] { 1 }, new[] { 0, 1, 2, 3, 9 }), Seat(1, other, new int[5], new[] { 9 }, new[] { 8 }))));
                game.Wait(0.5f);
                // One village scores 1, and the roads give a length of 4.
                Assert.Equal(("1", 4), (Score(game, 0), control.playerControls[0].bean.roadLength));
                // next to her village; off her roads; a road on through Bob's village; a village on his
                foreach (var (piece, refused) in new[] { ("C2", "村庄之间至少隔一条路"), ("C10", "村庄要连着自己的道路"), ("S21", "道路要连着自己的建筑或道路"), ("C9", "这里已有建筑") })
                {
                    // Each click is refused inside the scene, with its own message.
                    game.Run("click /Root/Canvas/Board/" + piece);
                    Assert.Equal(refused, Toast(control));
                }
                game.Wait(0.5f);
                // No refusal sends a code 301 message.
                Assert.Empty(Codes(sent, 301));

                // the fifth road in a line: the longest road's two points
                game.Run("click /Root/Canvas/Board/S4");
                // S4 extends the line of roads to five.
                Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 1));
                Assert.Equal((5, 4), (Sent(sent).actionType, Sent(sent).position));
                done("{\"seatNum\":0,\"actionType\":5,\"position\":4}");
                // The score becomes 1 + 2, and the road takes a wood and a brick: 2,2,1,3,3.
                Assert.Equal(("3", "2,2,1,3,3"), (Score(game, 0), Cards(control.playerControls[0])));
                // a village on her road, her first village made a city; a second city is too dear
                game.Run("click /Root/Canvas/Board/C3");
                Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 2));
                // The village takes one wood, brick, sheep and rice, leaving 1,1,0,2,3.
                done("{\"seatNum\":0,\"actionType\":3,\"position\":3}");
                game.Run("click /Root/Canvas/Board/C1");
                Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 3));
                Assert.Equal((4, 1), (Sent(sent).actionType, Sent(sent).position));
                // The city takes two rice and three stone, leaving 1,1,0,0,0.
                done("{\"seatNum\":0,\"actionType\":4,\"position\":1}");
                Assert.Equal(new[] { 1, 1, 0, 0, 0 }, Hand(control.playerControls[0]));
                // Score 5: the new village adds 1 and the city 1 more. With its prefix and button
                // tag stripped, C1's text is seat 0's city sprite.
                Assert.Equal(("5", "[Image citySprites0]"), (Score(game, 0), game.Run("show /Root/Canvas/Board/C1").Trim().Substring(3).Replace(" [Button]", "")));
                game.Run("click /Root/Canvas/Board/C3");
                game.Wait(0.5f);
                // With no rice or stone left, the second city is refused inside the scene and
                // nothing is sent.
                Assert.Equal("资源不足", Toast(control));
                Assert.Equal(3, Codes(sent, 301).Length);
            }
        }

        [Fact]
        public void TheOpeningsVillageIsFreeAndNeedsNoRoadItsRoadJoinsIt()
        {
            using (var game = new Game())
            {
                var (room, me, other, control) = StartOnline(game);
                var sent = Record(game);
                // Action type 3 for seat 0 is the opening village, with Bob already on corner 9
                // and road 8.
                game.Server.Push(room, Env(100, Board(me, 0, 3, 9, Seat(0, me, new int[5], new int[0], new int[0]), Seat(1, other, new int[5], new[] { 9 }, new[] { 8 }))));
                game.Wait(0.5f);
                // beside Bob's village: refused; a road before the village, or the dice: refused
                game.Run("click /Root/Canvas/Board/C8");
                Assert.Equal("村庄之间至少隔一条路", Toast(control));
                game.Run("click /Root/Canvas/Board/S2");
                Assert.Equal("现在不能建造道路", Toast(control));
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Dice_Click");
                Assert.Equal("现在不能掷骰子", Toast(control));
                // Corner 3 is accepted even though no road reaches it.
                game.Run("click /Root/Canvas/Board/C3");
                Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 1));
                game.Server.Push(room, Env(202, "{\"seatNum\":0,\"actionType\":3,\"position\":3}"));
                // The server then asks seat 0 for the road.
                game.Server.Push(room, Env(201, "{\"nextSeatNum\":0,\"actionType\":5}"));
                game.Wait(0.5f);
                // the road: not off Bob's, on to her village
                game.Run("click /Root/Canvas/Board/S21");
                Assert.Equal("道路要连着自己的建筑或道路", Toast(control));
                // Side 2 touches the new village and is sent.
                game.Run("click /Root/Canvas/Board/S2");
                Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 2));
                Assert.Equal((5, 2), (Sent(sent).actionType, Sent(sent).position));
                game.Server.Push(room, Env(202, "{\"seatNum\":0,\"actionType\":5,\"position\":2}"));
                game.Wait(0.5f);
                // Nothing was paid, and the one village scores 1.
                Assert.Equal(new int[5], Hand(control.playerControls[0]));
                Assert.Equal("1", Score(game, 0));
            }
        }

        [Fact]
        public void TheDiceGiveACityTwoButNothingUnderTheRobberWhoRobsOnlyByItAndACardIsUsedOnceATurn()
        {
            using (var game = new Game())
            {
                var (room, me, other, control) = StartOnline(game);
                var sent = Record(game);
                System.Action<int, int> ask = (seat, type) => { game.Server.Push(room, Env(201, "{\"nextSeatNum\":" + seat + ",\"actionType\":" + type + "}")); game.Wait(0.5f); };
                System.Action<string> done = body => { game.Server.Push(room, Env(202, body)); game.Wait(0.5f); };
                // her city on the wood and the stone (6 both), Bob's village on the stone; her monopoly, knight and victory point
                game.Server.Push(room, Env(100, Board(me, 0, 2, 9, Seat(0, me, new int[5], new int[0], new[] { 2 }, new[] { 3 }, 2, 1, 5), Seat(1, other, new[] { 2, 0, 0, 0, 1 }, new[] { 9 }, new[] { 8 }))));
                game.Wait(0.5f);
                Assert.Equal("3", Score(game, 0));
                // On a 3 + 3 the city takes two from each 6, wood from hexagon 0 and stone from
                // hexagon 4, and Bob's village takes one stone.
                done("{\"seatNum\":0,\"actionType\":2,\"dices\":[3,3]}");
                Assert.Equal(("2,0,0,0,2", 2), (Cards(control.playerControls[0]), control.playerControls[1].stone));

                // the robber: not left on the desert, then to the stone; no rob of herself nor an empty seat
                ask(0, 11);
                // The robber already stands on hexagon 9.
                game.Run("click /Root/Canvas/Board/H9");
                Assert.Equal("强盗要移到别的地块", Toast(control));
                game.Run("click /Root/Canvas/Board/H4");
                Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 1));
                done("{\"seatNum\":0,\"actionType\":11,\"position\":4}");
                ask(0, 7);
                // Seat 0 is the roller, and seat 2 is empty.
                foreach (string seat in new[] { "0", "2" })
                {
                    Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Player_Click", seat);
                    Assert.Equal("不能抢夺这个玩家", Toast(control));
                }
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Player_Click", "1");
                Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 2));
                // One stone moves from Bob (2 to 1) to the user (2 to 3).
                done("{\"seatNum\":0,\"actionType\":7,\"robPlayerSeat\":1,\"castoff\":[5]}");

                // Bob drops out: a notice, her turn goes on; a monopoly on wood takes his two; a second card this turn, or the victory point, is refused
                ask(0, 6);
                // Action type 13 for seat 1 marks him offline, and the notice names him by his
                // seat plus one.
                ask(1, 13);
                Assert.Equal(("2号玩家掉线了", false), (Toast(control), control.playerControls[1].bean.isonline));
                // The victory point card, type 5, cannot be played.
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Card_Click", "5");
                Assert.Equal("没有可用的这种卡牌", Toast(control));
                // The monopoly opens the picker with its title, and wood (1) is chosen.
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Card_Click", "2");
                Assert.Equal("垄断", game.Find(Choose + "/text_info").GetComponent<Text>().text);
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", "1");
                Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.Btn_sure_Click");
                Assert.True(WaitFor(game, () => Codes(sent, 301).Length == 3));
                // The action type 10 message carries card index 2 and resource 1.
                Assert.Equal((10, 2, "1"), (Sent(sent).actionType, Sent(sent).cardIndex, string.Join(",", Sent(sent).resource)));
                done("{\"seatNum\":0,\"actionType\":10,\"cardIndex\":2,\"resource\":[1]}");
                // Bob's two wood go to the user: 2 + 2 = 4.
                Assert.Equal(("4,0,0,0,3", 0), (Cards(control.playerControls[0]), control.playerControls[1].wood));
                // The monopoly card count drops to 0.
                Assert.Equal("0", game.Find("/Root/Canvas/Hand/Cards/2").GetComponent<Text>().text);
                Player.Commands.Call("/Root", "CatanIsland.GameControl.Btn_Card_Click", "1");
                // The knight is refused because a card was already used this turn.
                Assert.Equal("现在不能用卡牌", Toast(control));

                // Bob's 6: the robbed stone gives nothing, the wood still two to her city
                ask(1, 2);
                done("{\"seatNum\":1,\"actionType\":2,\"dices\":[1,5]}");
                // On Bob's 1 + 5, hexagon 4 is under the robber, so nobody gets stone. Hexagon 0
                // gives the city two wood, taking the user from 4 to 6.
                Assert.Equal(("6,0,0,0,3", 1), (Cards(control.playerControls[0]), control.playerControls[1].stone));
                // Nothing has been sent since the monopoly.
                Assert.Equal(3, Codes(sent, 301).Length);
            }
        }

        [Fact]
        public void ReplayShowsTheRecordedActionsAndOpensNoPickerForTheViewer()
        {
            using (var game = new Game())
            {
                game.Wait(0.5f);
                // the record of two players' game, replayed by one who watched it: no seat, no input
                EngineHost.Build(() =>
                {
                    // User 900 is not among the room's members 501 and 502, so he holds no seat.
                    NetManager.Instance().userData.userid = 900;
                    NetManager.Instance().userData.gameid = (int)GameType.CatanIsland;
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 501, nickName = "甲", seatNum = 0 });
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 502, nickName = "乙", seatNum = 1 });
                    // GameMode.History makes the scene replay what it receives.
                    NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.History);
                    SwitchScene.nextSceneName = GameType.CatanIsland.ToString();
                    SceneManager.LoadScene("Switch");
                });
                Assert.True(WaitFor(game, () => game.Scene == "CatanIsland"));
                game.Wait(0.5f);
                var control = game.Find("/Root").GetComponent<GameControl>();
                // replay hands a message to the client's receive path inside the engine, as if it
                // came from the server.
                System.Action<int, string> replay = (code, body) => EngineHost.Build(() => NetManager.Instance().netRecvMsg.RecvMessageInGame(Env(code, body)));
                // Seat 0 holds 4,0,2,0,2; seat 1 holds three brick and reaches port 2.
                replay(100, Table(900, 0, (0, 501, new[] { 4, 0, 2, 0, 2 }, new int[0]), (1, 502, new[] { 0, 3, 0, 0, 0 }, new[] { 2 })));
                replay(201, "{\"nextSeatNum\":0,\"actionType\":9}");
                game.Wait(2.5f);
                Assert.False(game.Find(Choose).activeSelf);
                // The viewer gets no picker, and the toast says the scene waits for seat 0, shown
                // as player 1.
                Assert.Equal("等待1号玩家执行", Toast(control));
                // Seat 0 discards wood, wood, sheep and stone, leaving 2,0,1,0,1. Seat 1 pays two
                // brick at its 2:1 port for a rice, leaving brick 1 and rice 1.
                replay(202, "{\"seatNum\":0,\"actionType\":9,\"castoff\":[1,1,3,5]}");
                replay(202, "{\"seatNum\":1,\"actionType\":6,\"castoff\":[2,2],\"resource\":[4]}");
                replay(125, "{\"winnerId\":502,\"playerlist\":[]}");
                // Seven seconds pass before the results are read.
                game.Wait(7);
                Assert.Equal(new[] { 2, 0, 1, 0, 1 }, new[] { control.playerControls[0].wood, control.playerControls[0].brick, control.playerControls[0].sheep, control.playerControls[0].rice, control.playerControls[0].stone });
                Assert.Equal((1, 1), (control.playerControls[1].brick, control.playerControls[1].rice));
                Assert.Equal("乙 获胜", Toast(control));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("CatanIsland")));
            }
        }
    }
}
