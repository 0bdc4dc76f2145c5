/*
 * Drives the Carcassonne game end to end through an in-process engine host. It covers
 * single-player games against the computer, the tutorial, online rooms fed by a scripted server,
 * team games, replay and watching. Each test builds a Game inside a using block and loads the
 * Switch scene with static hooks set beforehand. It then acts the way a player would, by clicking
 * objects addressed by hierarchy path or calling dialog handlers, and waits in game time for the
 * results. Every test ends by asserting that the engine host recorded no exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class CarcassonneTests
    {
        /// <summary>
        /// Path of the bottom dialog. The tests call its OK handler to confirm placements and flag
        /// claims, and read the tile image and the flag counter under it.
        /// </summary>
        const string Bottom = "/Canvas/GameBottom";

        // the player's path of an object, NAME[N] where clones share a name
        static string Path(Transform t)
        {
            // Builds the path leaf first, by walking parent links to the root and prepending one
            // segment per level. For a parent holding children A, B, A, the second A becomes
            // "/A[1]" and B stays "/B". A null transform yields "".
            string path = "";
            for (; t != null; t = t.parent)
            {
                // n counts the siblings before t that share its name, so the first clone of a name
                // gets 0. A root object has no siblings and gets 0.
                int n = t.parent == null ? 0 : t.parent.Cast<Transform>().TakeWhile(c => c != t).Count(c => c.name == t.name);
                // The index is added only when more than one sibling shares the name. Uniquely
                // named objects keep a bare name segment.
                bool shared = t.parent != null && t.parent.Cast<Transform>().Count(c => c.name == t.name) > 1;
                path = "/" + t.name + (shared ? "[" + n + "]" : "") + path;
            }
            return path;
        }

        // as HallDlg.OnClick_AIGame does (CarcassonneBeforeLoad, then RootGameStart once loaded); deck, when given, is the
        // count of each tile kind the deck is dealt from
        static CCS_TilesMgr StartSingle(Game game, int[] deck = null)
        {
            // The nickname "me" is what the end dialog test later finds in its name row.
            NetManager.Instance().userData.gameid = (int)GameType.Carcassonne;
            NetManager.Instance().userData.userid = 7;
            NetManager.Instance().userData.nickname = "me";
            SwitchScene.nextSceneName = "Carcassonne";
            // Runs before the scene loads. The run mode, the clickable flag and any replacement
            // deck are therefore in place before the game reads them.
            SwitchScene.beforeLoadAction = () =>
            {
                CCS_Data.runMode = RunMode.Single;
                CCS_Data.Instance().netControllClickable = true;
                // Without a deck the tile counts are left as they are. With one, the whole count
                // array is replaced, so kinds absent from it are never dealt.
                if (deck != null) CCS_Data.Instance().tileInfoMgr.tileCountArray = deck;
            };
            SwitchScene.completeAction = () => ((NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg).RootGameStart();
            // Loading Switch lets the switch scene move on to nextSceneName. The half-second wait
            // gives that time before the scene name is checked.
            EngineHost.Build(() => SceneManager.LoadScene("Switch"));
            game.Wait(0.5f);
            Assert.Equal("Carcassonne", game.Scene);
            // The tile manager on TileRoot answers every board query the tests make: tile counts,
            // back spots, the current tile and the new tile.
            return game.Find("/TileRoot").GetComponent<CCS_TilesMgr>();
        }

        static int[] Deck(int kind, int count)
        {
            // The array holds 24 kinds, so kind must be 0 to 23. For example, Deck(4, 2) is all
            // zeros except index 4, which holds 2, a deck of two copies of one tile.
            int[] deck = new int[24];
            deck[kind] = count;
            return deck;
        }

        /// <summary>
        /// Gives null when the manager has no back tile at that coordinate. Path then turns that
        /// null into an empty path.
        /// </summary>
        static Transform BackTile(CCS_TilesMgr mgr, int x, int y) => mgr.GetBackTile(x, y)?.transform;

        /// <summary>
        /// Flag borders are the new tile's children with the clone name. The result is empty when
        /// the placement offers no flag spot.
        /// </summary>
        static Transform[] Borders(CCS_TilesMgr mgr) =>
            mgr.NewTile.transform.Cast<Transform>().Where(t => t.name == "flagBorder_Prefab(Clone)").ToArray();

        static void WaitForMyTurn(Game game)
        {
            // Polls at most 40 times, 0.25 seconds apart, which is ten seconds of game time. The
            // assertion fails if the turn never returns.
            for (int i = 0; i < 40 && !CCS_Data.Instance().netControllClickable; i++) game.Wait(0.25f);
            Assert.True(CCS_Data.Instance().netControllClickable);
        }

        // places the drawn tile on the spot, confirms it, and claims the flag spot of the given type when one is offered
        static void PlayTurn(Game game, Transform spot, CCS_FlagPosType flagType)
        {
            // The click picks the spot and the OK confirms the tile. The wait lets the flag
            // borders be created before they are searched.
            Player.Commands.Click(Path(spot));
            Player.Commands.Call(Bottom, "CCS_GameBottomDlg.OnClick_OK");
            game.Wait(0.4f);
            var mgr = game.Find("/TileRoot").GetComponent<CCS_TilesMgr>();
            // Picks the first border whose flag position type matches the requested enum value.
            // When none matches, no flag is claimed and the second OK is not sent.
            Transform border = Borders(mgr).FirstOrDefault(b => b.GetComponent<CCS_FlagBorderController>().flagData.tileFlagData.flagPosInfo.type == (int)flagType);
            if (border != null)
            {
                Player.Commands.Click(Path(border));
                Player.Commands.Call(Bottom, "CCS_GameBottomDlg.OnClick_OK");
            }
            // Gives the confirmed turn time to be processed before the caller asserts on it.
            game.Wait(0.4f);
        }

        [Fact]
        public void SinglePlayerPlacesATileAndAFlagThenTheComputerPlaysAndClicksOutOfTurnAreIgnored()
        {
            using (var game = new Game(withServer: false))
            {
                CCS_TilesMgr mgr = StartSingle(game);
                Assert.Contains("人机对战", Player.Commands.Show("/Canvas/GameTop/ImageBg/Title"));
                // Only the start tile is on the board, and it already offers empty spots around
                // it.
                Assert.Equal(1, mgr.GetAllTileCount());
                Assert.NotEmpty(mgr.GetBackTileList());
                // The bottom image shows the sprite named after the current tile ID.
                Assert.Contains("sprTiles" + mgr.GetCurTileID(), Player.Commands.Show(Bottom + "/ImageTile"));

                Transform spot = mgr.GetBackTileList()[0].transform;
                Player.Commands.Click(Path(spot));
                Player.Commands.Call(Bottom, "CCS_GameBottomDlg.OnClick_OK");
                game.Wait(0.4f);
                // A placement may offer no flag spot, so the claim and its asserts run only when a
                // border exists.
                Transform border = Borders(mgr).FirstOrDefault();
                if (border != null)
                {
                    Player.Commands.Click(Path(border));
                    Assert.NotNull(mgr.NewTile.GetComponent<CCS_TileController>().GetFlag());
                    Player.Commands.Call(Bottom, "CCS_GameBottomDlg.OnClick_OK");
                    game.Wait(0.1f);
                    // One flag of the seven is now on the board.
                    Assert.Contains("6/7", Player.Commands.Show(Bottom + "/FlagLeftCount"));
                }
                // the computer's turn: a spot clicked now puts down nothing
                Assert.False(CCS_Data.Instance().netControllClickable);
                // Clicked during the computer's turn, the spot adds nothing: the board keeps the
                // start tile and the player's tile.
                Player.Commands.Click(Path(mgr.GetBackTileList()[0].transform));
                Assert.Equal(2, mgr.GetAllTileCount());

                // Once the computer has placed its tile the board holds three tiles, and the
                // current tile index has advanced to 3.
                WaitForMyTurn(game);
                Assert.Equal(3, mgr.GetAllTileCount());
                Assert.Equal(3, mgr.GetCurTileIndex());
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void ACityClosedAboveTheStartTileScoresFourAndTheLastTileEndsTheGameWithTheEndDialog()
        {
            using (var game = new Game(withServer: false))
            {
                // two tiles of kind 4 (a city on one edge): one for the player, one for the computer
                CCS_TilesMgr mgr = StartSingle(game, Deck(4, 2));
                // Kind 4 is the only kind in the deck, so it must be the first tile drawn.
                Assert.Equal(4, mgr.GetCurTileID());
                // the start tile's city faces up (0, 1); a city tile put there with its city down closes a two-tile city
                PlayTurn(game, BackTile(mgr, 0, 1), CCS_FlagPosType.City);
                // Two seconds lets the closed city be scored. The scoring gives the player 4
                // points and brings the flag counter back to 7/7.
                game.Wait(2);
                Assert.Equal(4, CCS_Data.Instance().curPlayer.score);
                Assert.Contains("7/7", Player.Commands.Show(Bottom + "/FlagLeftCount"));

                // Polls up to 40 times, half a second apart. With a deck of two, the computer's
                // tile is the last one, and after it the game ends and the end dialog opens.
                for (int i = 0; i < 40 && !game.Find("/Canvas/GameEnd").activeSelf; i++) game.Wait(0.5f);
                Assert.True(CCS_Data.Instance().bGameOver);
                string end = Player.Commands.Show("/Canvas/GameEnd");
                Assert.Contains("TextName [Text \"me\"]", end);
                Assert.Contains("聪明的电脑", end);
                // The player's score appears somewhere in the end dialog's text.
                Assert.Contains(CCS_Data.Instance().curPlayer.score.ToString(), end);
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    

        [Fact]
        public void TutorialWalksItsStepsOnTheFixedFirstTileAndRefusesSpotsItDoesNotPointAt()
        {
            using (var game = new Game(withServer: false))
            {
                // the first entry into the game: the lobby sets the tutorial mode, loads the scene and asks
                NetManager.Instance().userData.gameid = (int)GameType.Carcassonne;
                // Tutorial mode is set directly, and no before-load action is assigned here. The
                // completion action opens the guide question instead of starting a game.
                CCS_Data.runMode = RunMode.Tutorial;
                SwitchScene.nextSceneName = "Carcassonne";
                // UIRootManager.GuideSceneLoadComplete for Carcassonne
                SwitchScene.completeAction = () => GameObject.Find("/Canvas").transform.Find("Tutorial").GetComponent<CCS_Tutorial>().ShowAskGuide();
                EngineHost.Build(() => SceneManager.LoadScene("Switch"));
                game.Wait(0.5f);
                Assert.True(game.Find("/Canvas/Tutorial/Ask").activeInHierarchy);

                // Starting the tutorial deals the fixed first tile, ID 15. Step 1 of its process
                // is shown.
                Player.Commands.Call("/Canvas/Tutorial", "CCS_Tutorial.OnClick_Start");
                CCS_TilesMgr mgr = game.Find("/TileRoot").GetComponent<CCS_TilesMgr>();
                Assert.Equal(15, mgr.GetCurTileID());
                // A step counts as shown when the child named by its number under StepProcess is
                // active itself.
                Func<int, bool> shown = i => game.Find("/Canvas/Tutorial/StepProcess/" + i).activeSelf;
                Assert.True(shown(1));
                // Three Next calls take the tutorial from step 1 to where steps 4 and 5 show
                // together.
                for (int step = 1; step <= 3; step++) Player.Commands.Call("/Canvas/Tutorial", "CCS_Tutorial.OnClick_Next");
                Assert.True(shown(4) && shown(5));

                // a spot off the row and column the tutorial points at takes no tile
                Transform aside = mgr.GetBackTileList().Select(b => b.transform).First(b => { var c = b.GetComponent<CCS_BackTileController>(); return c.GetIndexX() != 0 && c.GetIndexY() != 1; });
                Player.Commands.Click(Path(aside));
                Assert.Equal(1, mgr.GetAllTileCount());

                // The spot the tutorial points at, (0, 1), does take the tile and brings up step
                // 6.
                Player.Commands.Click(Path(BackTile(mgr, 0, 1)));
                Assert.Equal(2, mgr.GetAllTileCount());
                Assert.True(shown(6));
                // Clicking the new tile itself moves on to step 7, and confirming it leads to step
                // 8.
                Player.Commands.Click(Path(mgr.NewTile.transform));
                Assert.True(shown(7));
                Player.Commands.Call(Bottom, "CCS_GameBottomDlg.OnClick_OK");
                game.Wait(0.4f);
                Assert.True(shown(8));
                // In this tutorial the first border is always claimed. Claiming it shows step 9,
                // and confirming it shows step 10.
                Player.Commands.Click(Path(Borders(mgr)[0]));
                Assert.NotNull(mgr.NewTile.GetComponent<CCS_TileController>().GetFlag());
                Assert.True(shown(9));
                Player.Commands.Call(Bottom, "CCS_GameBottomDlg.OnClick_OK");
                game.Wait(0.4f);
                Assert.True(shown(10));
                // The loop runs four times, so four Next calls take step 10 to step 14. The final
                // Next leaves for the Hall scene.
                for (int step = 9; step <= 12; step++) Player.Commands.Call("/Canvas/Tutorial", "CCS_Tutorial.OnClick_Next");
                Assert.True(shown(14));
                Player.Commands.Call("/Canvas/Tutorial", "CCS_Tutorial.OnClick_Next");
                game.Wait(0.2f);
                Assert.Equal("Hall", game.Scene);
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    

        /// <summary>
        /// Wraps a message as the client receives it from the server: a code, the body as a JSON
        /// string nested in a string field, and fromserver set to true.
        /// </summary>
        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        // a room of two (this user and a rival) started by the server, as the Hall's room Start leads into the game
        static int StartOnline(Game game, System.Collections.Generic.List<string> sent)
        {
            // Every room message the client sends is collected. All writes and reads of the list
            // lock on it.
            game.Server.RoomMessage += (r, u, m) => { lock (sent) sent.Add(m); };
            InRoom.LogIn(game, GameType.Carcassonne);
            int room = InRoom.Create(game, 2);
            // Seats this user and rival -201. The 101 push with the room and game IDs then moves
            // the client into the Carcassonne scene.
            Assert.True(InRoom.SeatPlayers(game, room, (InRoom.UserId, "甲"), (-201, "乙")));
            game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":1}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Carcassonne"));
            game.Wait(0.5f);
            // The game must have started in online mode, not single or watch.
            Assert.Equal(RunMode.Online, CCS_Data.runMode);
            return room;
        }

        [Fact]
        public void OnlineWhenTheDeckRunsOutTheClientReportsItsScoresAndShowsTheServersResult()
        {
            using (var game = new Game())
            {
                var sent = new System.Collections.Generic.List<string>();
                int room = StartOnline(game, sent), me = InRoom.UserId;
                // The round card deals tile -1 to this user. After that the client must send a
                // message containing "204" without any click.
                game.Server.Push(room, Env(221, "{\"roundCard\":\"" + me + ",0,-1\"}"));
                Assert.True(InRoom.WaitFor(game, () => { lock (sent) return sent.Any(m => m.Contains("204")); }));
                // The result lists both players. The end dialog must then show the rival's name.
                game.Server.Push(room, Env(214, "{\"count\":2,\"winner\":\"" + me + ",-201\",\"data\":[{\"userid\":" + me + ",\"score\":0,\"gold\":0,\"exp\":1,\"standing\":0},{\"userid\":-201,\"score\":0,\"gold\":0,\"exp\":1,\"standing\":0}]}"));
                game.Wait(2);
                Assert.True(InRoom.WaitFor(game, () => { lock (sent) return sent.Any(m => m.Contains("204")); }), string.Join("\n", sent) + string.Join("\n", EngineHost.Exceptions));
                Assert.Contains("TextName [Text \"乙\"]", Player.Commands.Show("/Canvas/GameEnd"));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void OnlineTheServerDealsTilesThePlayerPlacesAndClaimsACityAndTheEndDialogShowsTheScores()
        {
            using (var game = new Game())
            {
                var sent = new System.Collections.Generic.List<string>();
                int room = StartOnline(game, sent), me = InRoom.UserId, rival = -201;
                CCS_TilesMgr mgr = game.Find("/TileRoot").GetComponent<CCS_TilesMgr>();

                // the server deals the player a city tile; the player closes the start tile's city with it and claims it
                game.Server.Push(room, Env(221, "{\"roundCard\":\"" + me + ",0,4\"}"));
                game.Wait(0.5f);
                Assert.True(CCS_Data.Instance().netControllClickable);
                PlayTurn(game, BackTile(mgr, 0, 1), CCS_FlagPosType.City);
                game.Wait(0.5f);
                string placed;
                // The last sent message containing "203" carries the player's placement.
                lock (sent) placed = sent.LastOrDefault(m => m.Contains("203"));
                Assert.NotNull(placed);
                var roundData = (string)LitJson.JsonMapper.ToObject(placed)["roundData"];
                // The round data begins with the user, the tile ID 4 and the coordinates 0 and 1.
                // The test also expects its last field to differ from -1 once the city has been
                // claimed.
                Assert.StartsWith(me + ",4,0,1,", roundData);
                Assert.False(roundData.EndsWith(",-1"));

                // the server's round end: the city is scored for the player
                game.Server.Push(room, Env(220, "{\"gameRound\":0,\"cardover\":false,\"roundData\":\"" + roundData + "\"}"));
                game.Wait(2);
                Assert.Equal(4, CCS_Data.Instance().playerList.First(p => p.userid == me).score);

                // the rival's round: the player's clicks put down nothing
                game.Server.Push(room, Env(221, "{\"roundCard\":\"" + rival + ",1,20\"}"));
                game.Wait(0.5f);
                Assert.False(CCS_Data.Instance().netControllClickable);
                // In the rival's round a click at (-1, 0) adds nothing, and the board stays at two
                // tiles.
                Player.Commands.Click(Path(BackTile(mgr, -1, 0)));
                Assert.Equal(2, mgr.GetAllTileCount());
                // The round end carries the rival's tile 20 at (-1, 0), and the board then holds
                // three tiles. Its cardover field is true.
                game.Server.Push(room, Env(220, "{\"gameRound\":1,\"cardover\":true,\"roundData\":\"" + rival + ",20,-1,0,1,-1\"}"));
                game.Wait(1);
                Assert.Equal(3, mgr.GetAllTileCount());

                // giving up is refused in the first five minutes, then asked and sent
                Player.Commands.Call("/Canvas/GameTop", "CCS_GameTopDlg.OnClick_GiveUp");
                Assert.False(game.Find("/Canvas/GameTop/AskGiveUp").activeSelf);
                // Three hundred seconds of game time passes the five-minute limit. After it, the
                // give-up button opens its question dialog.
                game.Wait(300);
                Player.Commands.Call("/Canvas/GameTop", "CCS_GameTopDlg.OnClick_GiveUp");
                Assert.True(game.Find("/Canvas/GameTop/AskGiveUp").activeSelf);
                Player.Commands.Call("/Canvas/GameTop", "CCS_GameTopDlg.OnClick_GiveUpInAskDlg");
                // Confirming in the question dialog sends a message containing "207".
                Assert.True(InRoom.WaitFor(game, () => { lock (sent) return sent.Any(m => m.Contains("207")); }));

                // the server ends the game on the surrender and sends the scores
                game.Server.Push(room, Env(214, "{\"count\":2,\"surrenderPlayerId\":" + me + ",\"winner\":\"" + rival + "\",\"data\":[{\"userid\":" + me + ",\"score\":4,\"gold\":10,\"exp\":5,\"standing\":3},{\"userid\":" + rival + ",\"score\":0,\"gold\":0,\"exp\":1,\"standing\":0}]}"));
                game.Wait(2);
                string end = Player.Commands.Show("/Canvas/GameEnd");
                Assert.Contains("TextName [Text \"甲\"]", end);
                Assert.Contains("TextName [Text \"乙\"]", end);

                // the server keeps the game: its record holds the server's messages and replays to the same end
                Assert.True(game.Server.EndGame(room));
                InRoom.ReplayLastRecord(game, GameType.Carcassonne);
                // Waits up to 60 seconds for the replay counter to reach 5/5, then up to 10
                // seconds for the end dialog.
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/Replay/num")?.GetComponent<UnityEngine.UI.Text>().text == "5/5", 60));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameEnd").activeSelf, 10));
                string again = Player.Commands.Show("/Canvas/GameEnd");     // the same rows; the ad buttons are the live game's
                // Compares the text only up to the first "  playAd". Remove throws if either
                // dialog lacks that text, since IndexOf then gives -1.
                Assert.Equal(end.Remove(end.IndexOf("  playAd")), again.Remove(again.IndexOf("  playAd")));
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    

        [Fact]
        public void TwoVersusTwoTheTeamsScoresAddUpInTheEndDialogsTeamRows()
        {
            using (var game = new Game())
            {
                // InRoom.Record returns the list the client's sent messages go into. It is read
                // under its own lock, as in the other online tests.
                var sent = InRoom.Record(game);
                InRoom.LogIn(game, GameType.Carcassonne);
                // a room of four in team mode, created as the Hall's dialog does
                WebSendMessage.Instance().SendCreateRoomService("房间", 0, -1, 1, 4, 60, string.Empty);
                // Clearing the room first means the wait can only succeed on the room the create
                // request produces.
                NetManager.Instance().room = null;
                Assert.True(InRoom.WaitFor(game, () => NetManager.Instance().room != null && game.Find("/Canvas/Room")?.activeSelf == true));
                int room, me = InRoom.UserId;
                // The newest server room is read under the server's Sync lock.
                lock (game.Server.Sync) room = game.Server.Rooms.Last().Id;
                string[] names = { "甲", "乙", "丙", "丁" };
                int[] ids = { me, -201, -202, -203 };
                // Fills all four seats, 0 to 3, with this user and three others, every one ready
                // and online.
                game.Server.Push(room, Env(120, "{\"playerlist\":[" + string.Join(",", Enumerable.Range(0, 4).Select(i => "{\"userid\":" + ids[i] +
                    ",\"nickname\":\"" + names[i] + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true}")) + "]}"));
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":1}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Carcassonne"));
                game.Wait(0.5f);
                Assert.Equal(4, CCS_Data.Instance().playerList.Count);
                // The give-up button stays hidden in this four-player room.
                Assert.False(game.Find("/Canvas/GameTop/ImageBg/ButtonGiveUp").activeSelf);
                CCS_TilesMgr mgr = game.Find("/TileRoot").GetComponent<CCS_TilesMgr>();

                // another player's round: the player's click puts down nothing
                game.Server.Push(room, Env(221, "{\"roundCard\":\"-202,0,20\"}"));
                game.Wait(0.5f);
                Assert.False(CCS_Data.Instance().netControllClickable);
                Player.Commands.Click(Path(BackTile(mgr, -1, 0)));
                // Only the start tile is on the board, so the ignored click leaves one tile.
                Assert.Equal(1, mgr.GetAllTileCount());
                game.Server.Push(room, Env(220, "{\"gameRound\":0,\"cardover\":false,\"roundData\":\"-202,20,-1,0,1,-1\"}"));
                game.Wait(1);

                // the player's round: a city tile closes the start tile's city, claimed
                game.Server.Push(room, Env(221, "{\"roundCard\":\"" + me + ",1,4\"}"));
                game.Wait(0.5f);
                PlayTurn(game, BackTile(mgr, 0, 1), CCS_FlagPosType.City);
                game.Wait(0.5f);
                string placed;
                lock (sent) placed = sent.LastOrDefault(m => m.Contains("203"));
                Assert.NotNull(placed);
                var roundData = (string)LitJson.JsonMapper.ToObject(placed)["roundData"];
                // Echoing the placement with cardover true closes the player's round. The player's
                // score comes to 4.
                game.Server.Push(room, Env(220, "{\"gameRound\":1,\"cardover\":true,\"roundData\":\"" + roundData + "\"}"));
                game.Wait(2);
                Assert.Equal(4, CCS_Data.Instance().playerList.First(p => p.userid == me).score);

                // the server's result, teams in its order (seats 0 and 1 blue, 2 and 3 red)
                int[] scores = { 4, 3, 5, 0 };
                game.Server.Push(room, Env(214, "{\"count\":4,\"winner\":\"" + me + ",-201\",\"data\":[" + string.Join(",", Enumerable.Range(0, 4).Select(i =>
                    "{\"userid\":" + ids[i] + ",\"score\":" + scores[i] + ",\"gold\":0,\"exp\":1,\"standing\":0}")) + "]}"));
                for (int i = 0; i < 20 && !game.Find("/Canvas/GameEnd").activeSelf; i++) game.Wait(0.5f);
                string end = Player.Commands.Show("/Canvas/GameEnd/Team");
                // Blue is seats 0 and 1 (4 + 3 = 7), and red is seats 2 and 3 (5 + 0 = 5).
                Assert.Contains("BlueScore [Text \"7\"]", end);
                Assert.Contains("RedScore [Text \"5\"]", end);
                Assert.Contains("TextName [Text \"丙\"]", end);
                Assert.True(game.Find("/Canvas/GameEnd/Team/Players/playerScore1/ImageCup").activeSelf);
                // The team rows show a cup on the first row and a rank image on the second.
                Assert.True(game.Find("/Canvas/GameEnd/Team/Players/playerScore2/ImageRank").activeSelf);
                Assert.True(game.Find("/Canvas/GameTop/ImageBg/TeamBlue").activeSelf);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void ReplayPlaysARecordedGameWithoutInput()
        {
            using (var game = new Game(withServer: false))
            {
                // a record as the Hall's replay reads it: the room, the players, then the game's messages
                NetManager.Instance().userData.gameid = (int)GameType.Carcassonne;
                // The first entry is the room's plain JSON. The rest use the same envelope as live
                // server messages: the player list, then two rounds with a card and a round end
                // each.
                var list = NetManager.Instance().userData.replayNetMsgList;
                list.Clear();
                list.Add("{\"roomid\":5,\"nownum\":2,\"maxnum\":2,\"timeout\":60,\"status\":1,\"gameid\":1,\"gamemode\":0}");
                list.Add(Env(120, "{\"playerlist\":[{\"userid\":11,\"nickname\":\"甲\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true}," +
                    "{\"userid\":12,\"nickname\":\"乙\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}"));
                list.Add(Env(221, "{\"roundCard\":\"11,0,4\"}"));
                list.Add(Env(220, "{\"gameRound\":0,\"cardover\":false,\"roundData\":\"11,4,0,1,0,-1\"}"));
                list.Add(Env(221, "{\"roundCard\":\"12,1,20\"}"));
                list.Add(Env(220, "{\"gameRound\":1,\"cardover\":false,\"roundData\":\"12,20,-1,0,1,-1\"}"));
                // ReplayStart reads this list, loads the game in watch mode and shows the replay
                // panel. Player input stays off.
                EngineHost.Build(CommonFunc.ReplayStart);
                game.Wait(0.5f);
                Assert.Equal("Carcassonne", game.Scene);
                Assert.Equal(RunMode.Watch, CCS_Data.runMode);
                Assert.True(game.Find("/Canvas/Replay").activeSelf);
                CCS_TilesMgr mgr = game.Find("/TileRoot").GetComponent<CCS_TilesMgr>();
                Assert.False(CCS_Data.Instance().netControllClickable);
                // Polls up to 30 seconds of game time until both recorded tiles are on the board.
                // Tile 4 ends up at (0, 1) and tile 20 at (-1, 0).
                for (int i = 0; i < 60 && mgr.GetAllTileCount() < 3; i++) game.Wait(0.5f);
                Assert.Equal(3, mgr.GetAllTileCount());
                Assert.Equal(4, mgr.GetTile(0, 1).GetTileID());
                Assert.Equal(20, mgr.GetTile(-1, 0).GetTileID());
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    

        [Fact]
        public void WatchingARoomShowsTheServersRoundsAndTakesNoInput()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Carcassonne);
                // This user creates the room, but the 120 push fills both seats with others. The
                // game therefore starts in watch mode.
                int room = InRoom.Create(game, 2);
                // the seats hold two other players: this user watches
                game.Server.Push(room, Env(120, "{\"playerlist\":[{\"userid\":-301,\"nickname\":\"甲\",\"iconurl\":\"\",\"seatnum\":0,\"isready\":true,\"isonline\":true}," +
                    "{\"userid\":-302,\"nickname\":\"乙\",\"iconurl\":\"\",\"seatnum\":1,\"isready\":true,\"isonline\":true}]}"));
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":1}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Carcassonne"));
                game.Wait(0.5f);
                Assert.Equal(RunMode.Watch, CCS_Data.runMode);
                CCS_TilesMgr mgr = game.Find("/TileRoot").GetComponent<CCS_TilesMgr>();
                game.Server.Push(room, Env(221, "{\"roundCard\":\"-301,0,4\"}"));
                game.Wait(0.5f);
                Assert.False(CCS_Data.Instance().netControllClickable);
                // The click on the dealt player's spot is ignored. Only the server's round end
                // puts tile 4 at (0, 1).
                Player.Commands.Click(Path(BackTile(mgr, 0, 1)));
                Assert.Equal(1, mgr.GetAllTileCount());
                game.Server.Push(room, Env(220, "{\"gameRound\":0,\"cardover\":false,\"roundData\":\"-301,4,0,1,0,-1\"}"));
                game.Wait(1);
                Assert.Equal(4, mgr.GetTile(0, 1).GetTileID());
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    }
}
