/*
 * Drives the MrJack board game end to end in the running app and checks what it shows and sends.
 * Each test reaches the MrJack scene, either through the Hall's robot room or through a room that
 * two logged-in players join. It then alternates between pushing server room messages and clicking
 * UI paths, asserting on shown text, on fields of the MrJack manager and pieces, and on the JSON
 * the client sent. Every room message the server receives is appended, under a lock, to a `sent`
 * list that Actions and Sent filter by action name. FreshGame runs before any scene loads, and
 * each test also checks that no engine exception's stack mentions MrJack.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MrJackTests
    {
        /// <summary>
        /// Roots of the UI paths the tests click and show. Tiles and Chess end with a slash so that
        /// a tile number or piece name is appended directly: Tiles + "40" names map tile 40, and
        /// Chess + "light6" names that lamp piece.
        /// </summary>
        const string Panel = "/UIMain/Camera/Canvas/PanelMain";
        const string Map = Panel + "/PanelBottom/UIGamePanel";
        const string Cards = Panel + "/PanelTop/UICardListPanel";
        const string Tiles = Map + "/map_root_mask/map_root/map/";
        const string Chess = Map + "/map_root_mask/map_root/chess/";

        /// <summary>The server's part: a room message of the game (code 300), from the server.</summary>
        static void Push(Game game, string body)
        {
            // The body is stored as a JSON string rather than a nested object, so ToJson escapes
            // its quotes. The recorded client messages carry the same escaped form, which is why
            // Actions searches for backslash-quotes.
            var msg = new JsonData();
            msg["code"] = 300;
            msg["body"] = body;
            msg["fromserver"] = true;
            // Pushes to the room the local user is in now, so this only works once the user has
            // joined a room.
            game.Server.Push(NetManager.Instance().userData.curRoomData.roomid, msg.ToJson());
        }

        static string[] Actions(List<string> sent, string action)
        {
            // Matches the escaped text \"action\":\"name\" including its closing quote, so
            // "search_route" does not also match "search_route_result". The lock is the same one
            // the RoomMessage handlers take when they append, so the list is not read while it is
            // being written.
            lock (sent) return sent.Where(t => t.Contains("\\\"action\\\":\\\"" + action + "\\\"")).ToArray();
        }

        /// <summary>What the player sent with that action, once the server has it.</summary>
        static string[] Sent(Game game, List<string> sent, string action)
        {
            // The result of WaitFor is ignored. If nothing arrives within the limit, the second
            // call returns an empty array, and the caller's Assert.Single or Assert.Contains fails
            // there.
            game.WaitFor(() => Actions(sent, action).Length > 0, 2);
            return Actions(sent, action);
        }

        /// <summary>
        /// Looks the piece up by its GameObject name under the chess root, for example
        /// "Sherlock_Holmes" or "light6".
        /// </summary>
        static MrJack_ChessUnit Piece(Game game, string name) => game.Find(Chess + name).GetComponent<MrJack_ChessUnit>();

        /// <summary>
        /// Reads the tile number from the MrJack_MapUnit on the transform the piece records as its
        /// stand position, so it reports the game's own bookkeeping of where the piece is.
        /// </summary>
        static int TileOf(Game game, string name) => Piece(game, name)._standAtMapTransform.GetComponent<MrJack_MapUnit>()._mapNumber;

        /// <summary>
        /// The game as a fresh app holds it: its manager and its static events, which a scene dropped by an earlier test's
        /// reset (no OnDestroy) would still hold, are cleared.
        /// </summary>
        static void FreshGame()
        {
            // Clears the singleton so that the manager the tests read is the one of the scene
            // about to load.
            MrJack_GameDefaultManager.Instance = null;
            // Uses reflection over these three types: every non-public static field whose type is
            // a delegate (the backing fields of static events) is set to null, which drops all
            // subscribers at once.
            foreach (System.Type type in new[] { typeof(MrJack_RoleCard), typeof(MrJack_JohnRotateAngle), typeof(UIConfirmWindowController) })
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
                    if (typeof(System.Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
        }

        /// <summary>The robot room from the Hall's AI button; the server makes this player Jack and the robot the detective.</summary>
        static int StartRobotGame(Game game, List<string> sent)
        {
            // Must come before the Hall and the game scene load, because those register new
            // subscribers and a new manager.
            FreshGame();
            game.EnterHall(7);
            // Subscribed before the AI button is pressed, so every message the client sends in
            // this game is recorded.
            game.Server.RoomMessage += (r, u, t) => { lock (sent) sent.Add(t); };
            Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
            game.WaitForScene("MrJack");
            // Gives the scene a second to set up before the role message arrives.
            game.Wait(1);
            int me = NetManager.Instance().userData.userid;
            // The role goes to this player's own id, which makes them Jack. jack_cards lists the
            // face-down cards Jack draws from; the first test shows that card 6 is Miss Stealthy.
            Push(game, "{\"action\":\"allocation_role\",\"userid\":\"" + me + "\",\"jack_cards\":\"3,1,5,2,8,4,7,6\"}");
            return me;
        }

        /// <summary>
        /// Jack's side against the robot: draw the identity, watch the robot's Holmes turn, then
        /// play John Smith's move and lamp skill and end the round.
        /// </summary>
        [Fact]
        public void RobotRoomJackDrawsHisIdentityMovesSmithAndALampAndEndsTheRound()
        {
            using (var game = new Game())
            {
                var sent = new List<string>();
                int me = StartRobotGame(game, sent);
                // Waits for the identity popup before reading it.
                game.Wait(2.5f);
                Assert.Contains("IdentityTxt [Text \"本局你的身份是: 杰克\"]", Player.Commands.Show(Panel + "/PanelPopupTip"));
                Assert.Contains("RivalNameTxt [Text \"机器人\"]", Player.Commands.Show(Map + "/Left_bar"));
                game.Wait(2);

                // Jack draws his identity from the face-down cards: Miss Stealthy; only he sees its face
                Player.Commands.Click(Cards + "/InnocentCardList/CardList/Miss_Stealthy/back");
                game.Wait(6);
                // Single with a predicate requires exactly one jack_choose_card message, and that
                // message must carry card 6.
                Assert.Single(Sent(game, sent, "jack_choose_card"), t => t.Contains("\\\"jack_choose_card\\\":6"));
                Assert.Equal(ChessUnitKind.Miss_Stealthy, MrJack_GameDefaultManager.Instance._jackChessUnitKind);
                // Show prints children indented under their parent, so "front" under JackCard
                // means the card is face up for Jack. The online test asserts "back" for the
                // detective.
                Assert.Contains("JackRole\n    JackCard\n      front", Player.Commands.Show(Map + "/Left_bar/JackCard"));

                // the server deals the day's cards; the robot (detective) plays Holmes and walks him one step
                Push(game, "{\"action\":\"system_allocation_card\",\"userid\":\"0\",\"game_cards\":\"1,4,2,6,3,5,7,8\"}");
                game.Wait(3);
                // While the opponent chooses, the role list's title shows the waiting text.
                Assert.Contains("Text [Text \"对手正在选择中......\"]", Player.Commands.Show(Cards + "/RoleCardList/Title"));
                Push(game, "{\"action\":\"player_choosed_card\",\"userid\":\"0\",\"player_choosed_card\":1}");
                game.Wait(4);
                // The robot's turn arrives as the same two messages a player would send:
                // search_route for Holmes (piece 1), then move_chess to tile 41.
                Push(game, "{\"action\":\"search_route\",\"userid\":\"0\",\"move_chess\":1,\"route_form\":1,\"chess_kind\":\"person\"}");
                game.Wait(1);
                Push(game, "{\"action\":\"move_chess\",\"userid\":\"0\",\"move_chess\":1,\"target_position\":41,\"chess_kind\":\"person\",\"IsGoodlayCall\":0}");
                game.Wait(3);
                Assert.Equal(41, TileOf(game, "Sherlock_Holmes"));
                // Holmes draws an alibi: John Smith's card is turned up for both, then leaves the list
                Push(game, "{\"action\":\"holmes_show_innocent_list\",\"userid\":\"0\"}");
                game.Wait(2);
                // Alibi card 4 is John Smith's card, as the next assertion shows by its name.
                Push(game, "{\"action\":\"holmes_choose_innocent\",\"userid\":\"0\",\"holmes_choose_innocent\":4}");
                game.Wait(1);
                // The card is shown face up first, and is removed from the list only after a few
                // more seconds.
                Assert.Contains("John_Smith\n    front", Player.Commands.Show(Cards + "/InnocentCardList/CardList"));
                game.Wait(3);
                Assert.DoesNotContain("John_Smith", Player.Commands.Show(Cards + "/InnocentCardList/CardList"));
                // The robot ends round 2 of day 1, which hands the turn to Jack.
                Push(game, "{\"action\":\"end_round\",\"userid\":\"0\",\"day\":1,\"round\":2,\"isAddedDay\":0}");
                game.Wait(3);

                // Jack's pick: Holmes is played already, John Smith is taken; he moves first, then his skill
                Assert.Contains("Text [Text \"请选择本天的第一张角色卡\"]", Player.Commands.Show(Cards + "/RoleCardList/Title"));
                // the server's clock for the turn counts down on the bar
                Push(game, "{\"action\":\"roomtimer\",\"userid\":\"0\",\"timenum\":30}");
                // A single roomtimer message of 30 is enough. Seeing 28 within the next limit
                // shows the client counting down by itself.
                Assert.True(game.WaitFor(() => Player.Commands.Show(Map + "/Right_bar/Timerbg/Timer").Contains("Text [Text \"30\"]"), 2));
                Assert.True(game.WaitFor(() => Player.Commands.Show(Map + "/Right_bar/Timerbg/Timer").Contains("Text [Text \"28\"]"), 3));
                // Holmes was already played this day, so clicking his card sends nothing.
                Player.Commands.Click(Cards + "/RoleCardList/CardList/Sherlock_Holmes/front");
                game.Wait(1);
                Assert.Empty(Actions(sent, "player_choosed_card"));
                Player.Commands.Click(Cards + "/RoleCardList/CardList/John_Smith/front");
                game.Wait(4);
                // John Smith is card 4.
                Assert.Single(Sent(game, sent, "player_choosed_card"), t => t.Contains("\\\"player_choosed_card\\\":4"));
                // Declining the lamp skill in the message box leads to the move first, so a
                // search_route request follows.
                Assert.Contains("选择一个路灯，将其移动到一个熄灭的路灯处", Player.Commands.Show(Panel + "/PanelPopupWindow/MessageBox"));
                Player.Commands.Click(Panel + "/PanelPopupWindow/MessageBox/MainBox/CancelBtn");
                game.Wait(2);
                Assert.Single(Sent(game, sent, "search_route"));
                // an exit is not on his way (and he is not Jack): the click does nothing
                Player.Commands.Click(Tiles + "0");
                game.Wait(1);
                Assert.Empty(Actions(sent, "move_chess"));
                Player.Commands.Click(Tiles + "40");
                game.Wait(4);
                // The match depends on the exact order in which the client writes target_position,
                // move_chess and chess_kind.
                Assert.Single(Sent(game, sent, "move_chess"), t => t.Contains("\\\"target_position\\\":40,\\\"move_chess\\\":4,\\\"chess_kind\\\":\\\"person\\\""));
                Assert.Equal(40, TileOf(game, "John_Smith"));

                // the lamps blink: light 6 goes to the dark holder 105; then the round can end
                Assert.Contains("select_effect", Player.Commands.Show(Chess + "light6"));
                Player.Commands.Click(Chess + "light6");
                game.Wait(2);
                // Contains rather than Single: only one of the reported routes has to list the
                // lamp's targets, 11 and 105.
                Assert.Contains(Sent(game, sent, "search_route_result"), t => t.Contains("\\\"search_route_result\\\":\\\"11,105\\\""));
                Player.Commands.Click(Tiles + "105");
                game.Wait(3);
                Assert.Equal(105, TileOf(game, "light6"));
                // Both sides of the link are updated: the lamp records tile 105, and tile 105
                // records the lamp as its _putOnObject.
                Assert.Equal("light6", game.Find(Tiles + "105").GetComponent<MrJack_MapUnit>()._putOnObject.name);
                Assert.Contains("EndRoundBtn [Button]", Player.Commands.Show(Map + "/Right_bar"));
                Player.Commands.Click(Map + "/Right_bar/EndRoundBtn");
                game.Wait(1);
                // The client ends the round it was given (round 2 of day 1) by sending round 3 of
                // the same day, with isAddedDay 0.
                Assert.Single(Sent(game, sent, "end_round"), t => t.Contains("\\\"day\\\":1,\\\"round\\\":3,\\\"isAddedDay\\\":0"));

                // the robot gives up: the game ends with Jack's win
                Push(game, "{\"action\":\"game_end\",\"userid\":\"0\",\"winner\":0,\"overtype\":0,\"exp_" + me + "\":10,\"gold_" + me + "\":20,\"stand_" + me + "\":15}");
                game.Wait(3);
                string end = Player.Commands.Show(Panel + "/PanelPopupWindow/UIEndGamePanel");
                Assert.Contains("杰克成功逃走，杰克胜利！", end);
                // Any exception whose stack passes through MrJack code fails the test, even if the
                // UI looked right.
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("MrJack"));
                // Confirming the end panel leaves the game for the Hall scene.
                Player.Commands.Click(Panel + "/PanelPopupWindow/UIEndGamePanel/BtnRoot/ConfirmButton");
                game.WaitForScene("Hall");
                Assert.Equal("Hall", game.Scene);
            }
        }

        /// <summary>
        /// Shortcut to the local player's user data, reread on each use.
        /// </summary>
        static UserData Me => NetManager.Instance().userData;

        /// <summary>
        /// Builds a quoted path to the MrJack item in the PK list. The quotes are needed because
        /// the path contains spaces. With MrJack third in fightList, this gives ...PKGameItem[2].
        /// FindIndex gives -1 if the game is not in the list, so callers wait for fightList to fill
        /// first.
        /// </summary>
        static string GameCell() => "\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[" +
            Me.fightList.FindIndex(g => g.gameLaunchId == (int)GameType.MrJack) + "]\"";

        /// <summary>
        /// Two real clients: Bob hosts a room and becomes Jack, while the local player Alice is the
        /// detective and accuses the wrong suspect.
        /// </summary>
        [Fact]
        public void OnlineTheDetectiveWalksHolmesOntoASuspectAndTheWrongCatchLosesTheGame()
        {
            using (var game = new Game())
            {
                FreshGame();
                // Creates two accounts on the test server. Their ids are needed later for role
                // assignment and the stand_<id> result fields.
                int alice = game.Server.AddUser("alice", "pw1", "Alice").Id;
                int bob = game.Server.AddUser("bob", "pw2", "Bob").Id;
                var sent = new List<string>();
                // The sent list collects the room messages of both clients.
                game.Server.RoomMessage += (r, u, t) => { lock (sent) sent.Add(t); };
                // A second player process. Disposing it ends that client when the block closes.
                using (PlayerProcess bobPlayer = game.StartPlayer())
                {
                    bobPlayer.Login("bob", "pw2");
                    game.Login("alice", "pw1");
                    Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
                    // Bob's room in the Hall; Alice joins it
                    bobPlayer.Call(GameCell(), "PKGameItem.OnClick_Start");
                    Assert.True(bobPlayer.WaitFor("/Canvas/Hall", "ImageTitle"));
                    bobPlayer.Call("/Canvas/Hall", "HallDlg.OnClick_CreatRoom");
                    bobPlayer.Type("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName", "杰克房");
                    bobPlayer.Call("/Canvas/CreateRoom", "CreateRoomDlg.OnClick_Create");
                    Assert.True(bobPlayer.WaitFor("/Canvas/Room/ImageTop/Title", "杰克房"));
                    // Alice opens the same Hall through a command string, then waits until Bob's
                    // room is listed.
                    game.Run("call " + GameCell() + " PKGameItem.OnClick_Start");
                    Assert.True(game.WaitFor(() => game.Run("show /Canvas/Hall/ScrollView/m_Content").Contains("杰克房")));
                    // Waits until the engine clock passes 2.5 before entering the room.
                    game.WaitFor(() => Time.time > 2.5f);
                    game.Run("call /Canvas/Hall/ScrollView/m_Content/RoomItem RoomItem.OnClick_EnterRoom");
                    Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("Bob")));
                    // Both players ready up, which moves Alice to the MrJack scene. Bob's client
                    // is then checked for the room name on its map.
                    game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
                    bobPlayer.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    Assert.True(game.WaitFor(() => game.Scene == "MrJack"));
                    Assert.True(bobPlayer.WaitFor(Map + "/bg_border/RoomInfo", "杰克房"));
                    game.Wait(1);

                    // the server makes Bob Jack; he draws Miss Stealthy, which Alice does not see
                    Push(game, "{\"action\":\"allocation_role\",\"userid\":\"" + bob + "\",\"jack_cards\":\"3,1,5,2,8,4,7,6\"}");
                    game.Wait(2.5f);
                    Assert.Contains("本局你的身份是: 警探", Player.Commands.Show(Panel + "/PanelPopupTip"));
                    Assert.True(bobPlayer.WaitFor(Panel + "/PanelPopupTip", "本局你的身份是: 杰克"));
                    game.Wait(2);
                    // Bob may only click once his card list shows the card back.
                    Assert.True(bobPlayer.WaitFor(Cards + "/InnocentCardList/CardList/Miss_Stealthy", "back"));
                    bobPlayer.Wait(3);
                    bobPlayer.Click(Cards + "/InnocentCardList/CardList/Miss_Stealthy/back");
                    // Alice's manager learns which piece is Jack, yet her Jack card stays face
                    // down.
                    Assert.True(game.WaitFor(() => MrJack_GameDefaultManager.Instance._jackChessUnitKind == ChessUnitKind.Miss_Stealthy));
                    game.Wait(5);
                    Assert.Contains("JackRole\n    JackCard\n      back", Player.Commands.Show(Map + "/Left_bar/JackCard"));

                    // the day's cards; the detective plays Holmes and asks for his way
                    Push(game, "{\"action\":\"system_allocation_card\",\"userid\":\"0\",\"game_cards\":\"1,4,2,6,3,5,7,8\"}");
                    game.Wait(3);
                    // As detective, Alice picks the first card of the day.
                    Assert.Contains("Text [Text \"请选择本天的第一张角色卡\"]", Player.Commands.Show(Cards + "/RoleCardList/Title"));
                    Player.Commands.Click(Cards + "/RoleCardList/CardList/Sherlock_Holmes/front");
                    game.Wait(4);
                    // Holmes is piece 1. route_form 1 appears on his ordinary moves, as it does
                    // for Watson in the last test.
                    Assert.Single(Sent(game, sent, "search_route"), t => t.Contains("\\\"move_chess\\\":1,\\\"route_form\\\":1,\\\"chess_kind\\\":\\\"person\\\""));
                    game.Wait(1);

                    // John Smith stands on his way: the detective is asked first; a no sends nothing, a yes walks there and accuses him
                    Player.Commands.Click(Tiles + "57");
                    game.Wait(1);
                    Assert.Contains("你确定要检查约翰·史密斯的身份吗？", Player.Commands.Show(Panel + "/PanelPopupTip/UIConfirmWindow"));
                    Player.Commands.Click(Panel + "/PanelPopupTip/UIConfirmWindow/CancelBtn");
                    game.Wait(1);
                    // Cancelling the confirmation leaves no move_chess message behind.
                    Assert.Empty(Actions(sent, "move_chess"));
                    Player.Commands.Click(Tiles + "57");
                    game.Wait(1);
                    Player.Commands.Click(Panel + "/PanelPopupTip/UIConfirmWindow/ConfirmBtn");
                    game.Wait(4);

                    // Confirming sends both the move onto 57 and a catch_jack naming piece 4, John
                    // Smith.
                    Assert.Single(Sent(game, sent, "move_chess"), t => t.Contains("\\\"target_position\\\":57,\\\"move_chess\\\":1"));
                    Assert.Single(Sent(game, sent, "catch_jack"), t => t.Contains("\\\"target_chess\\\":4"));
                    Assert.Equal(57, TileOf(game, "Sherlock_Holmes"));

                    // the server: the wrong man; Jack wins
                    Push(game, "{\"action\":\"game_end\",\"userid\":\"" + alice + "\",\"winner\":0,\"overtype\":1,\"stand_" + alice + "\":-15,\"stand_" + bob + "\":15}");
                    game.Wait(2);
                    string end = Player.Commands.Show(Panel + "/PanelPopupWindow/UIEndGamePanel");
                    Assert.Contains("bg_game_lose", end);
                    Assert.Contains("未能抓到真正的杰克，杰克胜利！", end);
                    // Bob's client plays the same messages in turn (the move, then the end)
                    Assert.True(bobPlayer.WaitFor(Panel + "/PanelPopupWindow/UIEndGamePanel", "bg_game_win", 20, 2));
                    Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("MrJack"));
                    // The second process's error output must not mention an exception either.
                    Assert.DoesNotContain("Exception", bobPlayer.Errors);
                }
            }
        }

        /// <summary>The server's state of the game (DataSync) for this player, Jack with Miss Stealthy: the day's second round, pieces "kind,tile ...".</summary>
        static void Snapshot(Game game, int me, int day, string pieces, string suspects)
        {
            // Turns "kind,tile" pairs into location objects. For example, "1,40 2,78" becomes
            // {"chess_num":1,"map_num":40},{"chess_num":2,"map_num":78}. A kind may repeat, as
            // "21,107 21,9" does, and then gives two entries.
            string locations = string.Join(",", pieces.Split(' ').Select(l => "{\"chess_num\":" + l.Split(',')[0] + ",\"map_num\":" + l.Split(',')[1] + "}"));
            var sync = new JsonData();
            // Code 100 marks this as the state sync, unlike the code-300 room messages sent by
            // Push.
            sync["code"] = 100;
            sync["fromserver"] = true;
            // Everything is fixed except day, pieces and suspects: round 2, Jack with card 6, the
            // same day cards, Watson's angle index 1 and status 2. The one suspect string fills
            // both Jack's list and the detective's list.
            sync["body"] = "{\"userid\":" + me + ",\"jack_name\":\"" + me + "\",\"canoperate\":1,\"jack_choose_card\":6,\"game_cards\":\"1,4,2,6,3,5,7,8\"," +
                "\"choosed_cards\":[{\"card\":1,\"isjack\":0}],\"day\":" + day + ",\"round\":2,\"jack_expose\":0,\"jack_cards\":\"3,1,5,2,8,4,7,6\"," +
                "\"jack_suspect_list\":\"" + suspects + "\",\"detective_suspect_list\":\"" + suspects + "\",\"locations\":[" + locations + "]," +
                "\"john_H_Waston_angle_index\":1,\"status\":2}";
            game.Server.Push(Me.curRoomData.roomid, sync.ToJson());
        }

        /// <summary>A piece's way as the game searches it on a search_route message: the tiles it reports.</summary>
        static int[] Way(Game game, List<string> sent, string piece, RouteForm form)
        {
            // Clearing the list lets the Single below see only this search's result. It also drops
            // earlier records for the rest of the test.
            lock (sent) sent.Clear();
            // Asks the piece to search its route in the given form as a person, which makes the
            // client send a search_route_result.
            EngineHost.Build(() => Piece(game, piece).SyncRoute(form, "person"));
            Assert.True(game.WaitFor(() => Actions(sent, "search_route_result").Length > 0, 2));
            string result = Actions(sent, "search_route_result").Single();
            string key = "search_route_result\\\":\\\"";
            int from = result.IndexOf(key) + key.Length;
            // Cuts out the quoted list after the key. For example,
            // ...search_route_result\":\"11,105\"... gives "11,105" and then [11, 105]. The list
            // must name at least one tile for int.Parse to succeed.
            return result.Substring(from, result.IndexOf("\\\"", from) - from).Split(',').Select(int.Parse).ToArray();
        }

        /// <summary>
        /// Checks Miss Stealthy's route as Jack's piece against exits, sight and barriers on a
        /// board set by a snapshot.
        /// </summary>
        [Fact]
        public void JacksOwnPieceReachesAnExitOnlyWhileUnseenAndUnbarredAndTheSewerSkipsCoveredWells()
        {
            using (var game = new Game())
            {
                var sent = new List<string>();
                int me = StartRobotGame(game, sent);
                game.Wait(5);
                // the second day: Miss Stealthy (Jack) two steps from the exit 0, whose holder 9 is free
                Snapshot(game, me, 2, "1,40 2,78 3,68 4,57 5,61 6,2 7,23 8,93 10,15 11,94 12,101 13,22 14,56 15,88 16,29 19,17 20,99 21,107 21,9", "1,2,3,4,5,6,7,8");
                game.Wait(3);
                // Confirms that the snapshot was applied before routes are searched.
                Assert.Equal(2, TileOf(game, "Miss_Stealthy"));

                int[] jack = Way(game, sent, "Miss_Stealthy", RouteForm.jackForm);
                Assert.Contains(0, jack);
                // she stops only on streets, wells and exits; the sewer takes her to every open well, not to the covered 88
                var map = game.Find(Tiles + "0").transform.parent;
                Assert.All(jack, n => Assert.Contains(map.GetChild(n).GetComponent<MrJack_MapUnit>().mapUnitKind, new[] { MapUnitKind.Street, MapUnitKind.Well, MapUnitKind.EscapeRoute }));
                Assert.Contains(83, jack);
                Assert.DoesNotContain(88, jack);
                // the same piece moved as anyone else's, or while Jack was seen last round, has no exit
                Assert.DoesNotContain(0, Way(game, sent, "Miss_Stealthy", RouteForm.defaultForm));
                // The flag is set only for one search and then reset, so the next checks test the
                // board alone.
                MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = true;
                Assert.DoesNotContain(0, Way(game, sent, "Miss_Stealthy", RouteForm.jackForm));
                MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = false;

                // Lestrade's board goes from 17 to the holder 9 beside the exit: it is barred
                Push(game, "{\"action\":\"move_chess\",\"userid\":\"0\",\"move_chess\":19,\"target_position\":9,\"chess_kind\":\"thing\",\"IsGoodlayCall\":0}");
                game.Wait(3);
                Assert.Equal(ChessUnitKind.PoliceBoardA, game.Find(Tiles + "9").GetComponent<MrJack_MapUnit>()._putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind);
                Assert.DoesNotContain(0, Way(game, sent, "Miss_Stealthy", RouteForm.jackForm));
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("MrJack"));
            }
        }

        /// <summary>
        /// A recovered connection is rebuilt from a snapshot, and play continues from Jack's pick.
        /// </summary>
        [Fact]
        public void AfterAReconnectTheServersSnapshotRestoresTheBoardAndThePickGoesOn()
        {
            using (var game = new Game())
            {
                var sent = new List<string>();
                int me = StartRobotGame(game, sent);
                game.Wait(4);

                // the room's channel comes back after a loss: the game asks the server for its state
                EngineHost.Build(() => NetManager.Instance().RecoverGame());
                Assert.True(game.WaitFor(() => Actions(sent, "request_gameinfo").Length > 0));

                // the third day's second round, Jack's: Holmes, Smith and Lestrade are cleared, two lamps are out
                Snapshot(game, me, 3, "1,41 2,78 3,68 4,40 5,61 6,37 7,23 8,93 11,94 12,101 13,22 14,105 15,88 16,29 19,17 20,99 21,107 21,9", "2,3,6,7,8");
                game.Wait(3);
                Assert.Equal(41, TileOf(game, "Sherlock_Holmes"));
                // Tiles record the pieces standing on them (_standOnRole), so the snapshot rebuilt
                // both sides of each link.
                Assert.Equal("Sherlock_Holmes", game.Find(Tiles + "41").GetComponent<MrJack_MapUnit>()._standOnRole.name);
                Assert.Equal("John_Smith", game.Find(Tiles + "40").GetComponent<MrJack_MapUnit>()._standOnRole.name);
                Assert.DoesNotContain("light1", Player.Commands.Show(Map + "/map_root_mask/map_root/chess"));
                Assert.DoesNotContain("light2", Player.Commands.Show(Map + "/map_root_mask/map_root/chess"));
                // Angle index 1 from the snapshot becomes 90 degrees. In the last test, index 2 is
                // the 150 button.
                Assert.Equal(90, MrJack_GameDefaultManager.Instance._John_H_WastonAngle);
                string bar = Player.Commands.Show(Map + "/Right_bar/RoundDetail");
                // The round bar shows the snapshot's day and the day after it.
                Assert.Contains("Text [Text \"第三天\"]", bar);
                Assert.Contains("Text [Text \"第四天\"]", bar);
                string suspects = Player.Commands.Show(Map + "/Left_bar/Suspect/SuspectList");
                Assert.DoesNotContain("Sherlock_Holmes", suspects);
                Assert.DoesNotContain("Inspector_Lestrade", suspects);
                Assert.Contains("Miss_Stealthy", suspects);
                // Smith has left the suspect list, and his piece is marked excluded.
                Assert.True(Piece(game, "John_Smith")._isExclude);
                Assert.Contains("JackRole\n    JackCard\n      front", Player.Commands.Show(Map + "/Left_bar/JackCard"));

                // Jack's pick goes on: the card played this day is refused, another one is sent
                Assert.Contains("Text [Text \"请选择本天的第一张角色卡\"]", Player.Commands.Show(Cards + "/RoleCardList/Title"));
                // The pick still refuses Holmes's card, played earlier this day according to
                // choosed_cards. Miss Stealthy's card 6 is then sent.
                Player.Commands.Click(Cards + "/RoleCardList/CardList/Sherlock_Holmes/front");
                game.Wait(1);
                Assert.Empty(Actions(sent, "player_choosed_card"));
                Player.Commands.Click(Cards + "/RoleCardList/CardList/Miss_Stealthy/front");
                game.Wait(1);
                Assert.Single(Sent(game, sent, "player_choosed_card"), t => t.Contains("\\\"player_choosed_card\\\":6"));

                // the opponent drops out (overtype 4): no result picture, the end panel still opens
                Push(game, "{\"action\":\"game_end\",\"userid\":\"0\",\"winner\":0,\"overtype\":4,\"stand_" + me + "\":15}");
                game.Wait(3);
                Assert.Contains("EndText", Player.Commands.Show(Panel + "/PanelPopupWindow/UIEndGamePanel"));
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("MrJack"));
            }
        }

        /// <summary>
        /// The detective's side against a robot Jack, covering the give-up rule, an undone move,
        /// Watson's lamp, the robot's Gull and cover moves, Goodley's call and the end of a day.
        /// </summary>
        [Fact]
        public void RobotRoomDetectiveUndoesAMoveTurnsWatsonsLampCallsWithGoodleyEndsTheDayAndGivesUp()
        {
            using (var game = new Game())
            {
                var sent = new List<string>();
                // Same setup as StartRobotGame, except that the role goes to the robot (userid 0),
                // so this player is the detective.
                FreshGame();
                game.EnterHall(7);
                game.Server.RoomMessage += (r, u, t) => { lock (sent) sent.Add(t); };
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.WaitForScene("MrJack");
                game.Wait(1);
                int me = Me.userid;
                // the robot is Jack and draws Jeremy Bert; the day's cards: Watson, Gull, Bert, Goodley
                Push(game, "{\"action\":\"allocation_role\",\"userid\":\"0\",\"jack_cards\":\"3,1,5,2,8,4,7,6\"}");
                game.Wait(5);
                Push(game, "{\"action\":\"jack_choose_card\",\"userid\":\"0\",\"jack_choose_card\":8}");
                game.Wait(5);
                Push(game, "{\"action\":\"system_allocation_card\",\"userid\":\"0\",\"game_cards\":\"2,7,8,3,1,4,5,6\"}");
                game.Wait(3);

                // giving up waits for the first day's end
                Player.Commands.Click(Map + "/Right_bar/SettingBtn");
                game.Wait(1);
                Player.Commands.Click(Panel + "/PanelPopupWindow/GameOptionsPanel/GiveUpBtn/Button");
                game.Wait(1);
                Assert.Contains("第一天结束后才可以认输", Player.Commands.Show("/Canvas/messageBox"));
                Player.Commands.Click(Panel + "/PanelPopupWindow/GameOptionsPanel/CloseBtn");
                game.Wait(1);
                Assert.Empty(Actions(sent, "player_give_up"));

                // Watson walks one step, the move is taken back, he walks to 76 and turns his lamp to 150 degrees
                Player.Commands.Click(Cards + "/RoleCardList/CardList/John_H_Watson/front");
                game.Wait(4);
                Assert.Single(Sent(game, sent, "search_route"), t => t.Contains("\\\"move_chess\\\":2,\\\"route_form\\\":1,\\\"chess_kind\\\":\\\"person\\\""));
                game.Wait(1);
                Player.Commands.Click(Tiles + "77");
                game.Wait(3);
                Assert.Equal(77, TileOf(game, "John_H_Watson"));
                // The cancel sends cancel_move from 78 to 77 and puts Watson back on 78, so a new
                // destination can be picked.
                Player.Commands.Click(Map + "/Right_bar/CancelBtn");
                game.Wait(3);
                Assert.Single(Sent(game, sent, "cancel_move"), t => t.Contains("\\\"start_num\\\":78,\\\"end_num\\\":77"));
                Assert.Equal(78, TileOf(game, "John_H_Watson"));
                Player.Commands.Click(Tiles + "76");
                game.Wait(3);
                Assert.Equal(76, TileOf(game, "John_H_Watson"));
                // The rotate buttons are named by their degrees, and the 150 button sends angle
                // index 2.
                Assert.Contains("150 [Button]", Player.Commands.Show(Chess + "John_H_Watson/RotateAngle"));
                Player.Commands.Click(Chess + "John_H_Watson/RotateAngle/150");
                game.Wait(2);
                Assert.Single(Sent(game, sent, "john_H_Waston_rotate"), t => t.Contains("\\\"john_H_Waston_angle_index\\\":2"));
                // After the turn, Watson's lamp exposes tiles 59 and 68, in that order.
                Assert.Equal(new[] { "59", "68" }, MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Select(t => t.name).ToArray());
                Player.Commands.Click(Map + "/Right_bar/EndRoundBtn");
                game.Wait(3);

                // the robot's Gull changes places with Bert; Bert's manhole cover goes to well 3
                Push(game, "{\"action\":\"player_choosed_card\",\"userid\":\"0\",\"player_choosed_card\":7}");
                game.Wait(4);
                // gull_exchange names the piece Gull trades places with, here 8, and the two
                // pieces' tiles swap.
                Push(game, "{\"action\":\"gull_exchange\",\"userid\":\"0\",\"move_chess\":8}");
                game.Wait(3);
                Assert.Equal(93, TileOf(game, "Sir_William_Gull"));
                Assert.Equal(23, TileOf(game, "Jeremy_Bert"));
                Push(game, "{\"action\":\"end_round\",\"userid\":\"0\",\"day\":1,\"round\":3,\"isAddedDay\":0}");
                game.Wait(3);
                Push(game, "{\"action\":\"player_choosed_card\",\"userid\":\"0\",\"player_choosed_card\":8}");
                game.Wait(4);
                // Piece 15 is searched as a thing with route_form 0, and the client reports the
                // wells it can reach.
                Push(game, "{\"action\":\"search_route\",\"userid\":\"0\",\"move_chess\":15,\"route_form\":0,\"chess_kind\":\"thing\"}");
                game.Wait(1);
                Assert.Contains(Sent(game, sent, "search_route_result"), t => t.Contains("\\\"search_route_result\\\":\\\"3,25,45,59,83,111\\\""));
                Push(game, "{\"action\":\"move_chess\",\"userid\":\"0\",\"move_chess\":15,\"target_position\":3,\"chess_kind\":\"thing\",\"IsGoodlayCall\":0}");
                game.Wait(3);
                // The cover lands on well 3 as cap0, and tile 88, where piece 15 sat, now holds
                // nothing.
                Assert.Equal("cap0", game.Find(Tiles + "3").GetComponent<MrJack_MapUnit>()._putOnObject.name);
                Assert.Null(game.Find(Tiles + "88").GetComponent<MrJack_MapUnit>()._putOnObject);
                Push(game, "{\"action\":\"end_round\",\"userid\":\"0\",\"day\":1,\"round\":4,\"isAddedDay\":0}");
                game.Wait(3);

                // Goodley calls first: Holmes comes two steps nearer him, one step is left
                Assert.Contains("Text [Text \"请选择本天的第二张角色卡\"]", Player.Commands.Show(Cards + "/RoleCardList/Title"));
                Player.Commands.Click(Cards + "/RoleCardList/CardList/Sergeant_Goodley/front");
                game.Wait(4);
                // Confirming the box makes Goodley's call come before his move.
                Player.Commands.Click(Panel + "/PanelPopupWindow/MessageBox/MainBox/ConfirmBtn");
                game.Wait(2);
                Player.Commands.Click(Chess + "Sherlock_Holmes");
                game.Wait(2);
                // The call sends each step's tile, keyed 0 to 2: 58, 59 and 50.
                Assert.Single(Sent(game, sent, "light_goodlay_call"), t => t.Contains("\\\"steps\\\":{\\\"0\\\":58,\\\"1\\\":59,\\\"2\\\":50}"));
                Player.Commands.Click(Tiles + "58");
                game.Wait(4);
                // Clicking 58 moves Holmes two steps as part of Goodley's call (IsGoodlayCall 1,
                // movenum 2), which leaves one step for later.
                Assert.Contains(Sent(game, sent, "move_chess"), t => t.Contains("\\\"target_position\\\":58,\\\"move_chess\\\":1,\\\"chess_kind\\\":\\\"person\\\",\\\"IsGoodlayCall\\\":1,\\\"movenum\\\":2"));
                Assert.Equal(58, TileOf(game, "Sherlock_Holmes"));
                Assert.Equal(1, MrJack_GameDefaultManager.Instance._totalSteps);

                // the day ends: Bert stands by two lamps, so Jack is seen and the suspects out of sight are cleared; lamp 1 goes out
                Push(game, "{\"action\":\"end_round\",\"userid\":\"" + me + "\",\"day\":2,\"round\":1,\"isAddedDay\":1}");
                // A long wait, because the day's end runs several steps before the lists change.
                game.Wait(9);
                Assert.Single(Sent(game, sent, "suspect_list"), t => t.Contains("\\\"suspect_list\\\":\\\"6\\\",\\\"jack_expose\\\":1"));
                Assert.Contains("Jeremy_Bert", Player.Commands.Show(Map + "/Left_bar/Suspect/SuspectList"));
                Assert.DoesNotContain("Miss_Stealthy", Player.Commands.Show(Map + "/Left_bar/Suspect/SuspectList"));
                Assert.True(Piece(game, "Miss_Stealthy")._isExclude);
                Assert.DoesNotContain("light1", Player.Commands.Show(Map + "/map_root_mask/map_root/chess"));
                // The odd-round title still shows the first day's text.
                Assert.Contains("Text [Text \"第一天\"]", Player.Commands.Show(Map + "/Right_bar/RoundDetail/OddRoundTitle"));

                // now giving up is asked and sent; the robot room is left for the Hall
                Player.Commands.Click(Map + "/Right_bar/SettingBtn");
                game.Wait(1);
                // After day one, giving up asks for confirmation, sends player_give_up and returns
                // to the Hall.
                Player.Commands.Click(Panel + "/PanelPopupWindow/GameOptionsPanel/GiveUpBtn");
                game.Wait(1);
                Assert.Contains("确定要认输么？", Player.Commands.Show(Panel + "/PanelPopupTip/UIConfirmWindow"));
                Player.Commands.Click(Panel + "/PanelPopupTip/UIConfirmWindow/ConfirmBtn");
                game.WaitForScene("Hall");
                Assert.Single(Sent(game, sent, "player_give_up"));
                Assert.Equal("Hall", game.Scene);
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("MrJack"));
            }
        }
    }
}
