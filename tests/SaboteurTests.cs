/*
 * Drives the Saboteur scene end to end inside a hosted Game, clicking the UI through EngineHost
 * and reading it back through Player.Commands. Most tests go through RoomAtMyFirstTurn: it logs
 * in, creates a three-seat room and pushes the room envelope. It then waits for the Saboteur scene
 * and pushes the start from Start and the turn from MyTurn, so each test can vary the hand's
 * broken tools, the map or the shown goals. The user's moves are checked in the single 1902
 * message that InRoom.Record captures, by action, place and hand index. The server's 1903 answers
 * then drive the maze, the hand and the pile count. The watch, tutorial and replay tests reach the
 * scene without a seat, where no move goes out.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Seats follow the order of playerdatalist in Start: the user at Player0, 乙 at Player1 and 丙
    /// at Player2, as the frame and role checks below assume.
    /// </summary>
    public class SaboteurTests
    {
        /// <summary>
        /// Find, Show and Call all take full hierarchy paths, so every path below starts here.
        /// </summary>
        const string Root = "/Canvas/GameRoot";

        /// <summary>
        /// A missing object reads as inactive: the null-conditional yields null, and null == true
        /// is false, so WaitFor can poll for objects the scene has not made yet.
        /// </summary>
        static bool Active(Game game, string path) => game.Find(path)?.activeSelf == true;

        /// <summary>The server's game start for three seats: me (a gold digger), 乙 (a saboteur with a broken pick) and 丙.</summary>
        static string Start(int me, string myTools = "[]", string map = "{\"0\":1,\"2\":1,\"4\":1,\"42\":2}", string shown = "[0,0,0]")
        {
            // The hand order fixes the indexes that moves report: card 5 is index 0, 31 is index 3
            // and 21 is index 4. Only my seat takes myTools; 乙 always has tool 1 broken and 丙
            // none, which the repair and break checks depend on.
            string players = "[{\"userid\":" + me + ",\"nickName\":\"甲\",\"role\":0,\"brokenToolList\":" + myTools + ",\"handCardList\":[5,22,25,31,21,6],\"peekList\":[]}," +
                "{\"userid\":-101,\"nickName\":\"乙\",\"role\":1,\"brokenToolList\":[1],\"handCardList\":[],\"peekList\":[]}," +
                "{\"userid\":-102,\"nickName\":\"丙\",\"role\":0,\"brokenToolList\":[],\"handCardList\":[],\"peekList\":[]}]";
            // The lists go in as JSON text inside string fields, not as arrays; cardstackcount 40
            // is the pile before any draw.
            return InRoom.Env(1900, new JsonData {
                ["playerdatalist"] = players, ["mapinfo"] = map,
                ["playerscoreslist"] = "[{\"playerId\":" + me + ",\"score\":0},{\"playerId\":-101,\"score\":0},{\"playerId\":-102,\"score\":0}]",
                ["cardstackcount"] = 40, ["biground"] = 1, ["treasureshownlist"] = shown }.ToJson());
        }

        /// <summary>
        /// Offers card 5 the places 37 and 41 and gives card 6 an empty list, which is why card 6
        /// lights nothing; playerindex 0 makes it my seat's turn.
        /// </summary>
        static string MyTurn(int me) => InRoom.Env(1901, new JsonData { ["userid"] = me, ["playerindex"] = 0, ["availabledict"] = "{\"5\":[[37,1,1],[41,1,0]],\"6\":[]}" }.ToJson());

        /// <summary>A room of three seats started by the server; the deal and the role cards played out.</summary>
        static int RoomAtMyFirstTurn(Game game, string myTools = "[]", string map = "{\"0\":1,\"2\":1,\"4\":1,\"42\":2}", string shown = "[0,0,0]")
        {
            InRoom.LogIn(game, GameType.Saboteur);
            int room = InRoom.Create(game, 3);
            // The scene is awaited only after this push, so the room envelope is what takes the
            // client into Saboteur.
            game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":17}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Saboteur"));
            // Half a second passes before the start goes out, so the start does not arrive while
            // the scene is still coming up.
            game.Wait(0.5f);
            game.Server.Push(room, Start(InRoom.UserId, myTools, map, shown));
            game.Server.Push(room, MyTurn(InRoom.UserId));
            // The turn marker on Player0 shows that both pushes were handled; the 25-second limit
            // leaves time for the deal and the role cards to play out.
            Assert.True(InRoom.WaitFor(game, () => Active(game, Root + "/PlayerRoot/Player0/ImageTurn"), 25));
            return room;
        }

        [Fact]
        public void OnlineRoomPlacesAPathCardAndEndsOnTheGameOverDialog()
        {
            using (var game = new Game())
            {
                // Recording starts before the room exists, so the single 1902 found later can only
                // be the placed card.
                var sent = InRoom.Record(game);
                int room = RoomAtMyFirstTurn(game), me = InRoom.UserId;
                string seats = Player.Commands.Show(Root + "/PlayerRoot");
                Assert.Contains("TextName [Text \"乙\"]", seats);
                Assert.Contains("ImageRole [Image roles0]", seats);          // my own role shows, the others are hidden
                Assert.Contains("ImageTag0 [Image brokenTags0]", seats);     // 乙's broken pick
                // Three seats were created, so no fourth slot is built.
                Assert.DoesNotContain("Player3", seats);

                // a path card with nowhere to go lights no place
                EngineHost.Click(game.Find(Root + "/HandCardRoot/card6"));
                Assert.False(Active(game, Root + "/MazeRoot/Pos37/ImageAvaliable"));
                // Card 5's offer from MyTurn, places 37 and 41, lights both.
                EngineHost.Click(game.Find(Root + "/HandCardRoot/card5"));
                Assert.True(Active(game, Root + "/MazeRoot/Pos37/ImageAvaliable"));
                Assert.True(Active(game, Root + "/MazeRoot/Pos41/ImageAvaliable"));
                EngineHost.Click(game.Find(Root + "/MazeRoot/Pos37"));
                // Confirming sends the move. Its payload is JSON inside the envelope's JSON, hence
                // the backslash-escaped quotes; cardindex 0 is card 5's place in the hand.
                EngineHost.Click(game.Find(Root + "/MazeConfirm/buttonConfirm"));
                game.Wait(0.3f);
                Assert.Contains("{\\\"action\\\":1,\\\"playerindex\\\":0,\\\"posindex\\\":37,\\\"cardindex\\\":0,\\\"rotate\\\":0", Assert.Single(InRoom.Codes(sent, 1902)));
                // Until the server answers, the rest of the hand stays locked.
                Assert.False(game.Find(Root + "/HandCardRoot/card22").GetComponent<UnityEngine.UI.Button>().interactable);

                // The server's answer: the hand loses card 5 and gains the drawn 7, and the pile
                // goes from 40 to 39.
                game.Server.Push(room, InRoom.Env(1903, new JsonData { ["userid"] = me, ["playerindex"] = 0, ["round"] = 1, ["cardstackcount"] = 39,
                    ["handcardlist"] = "[22,25,31,21,6,7]", ["getcardid"] = 7, ["action"] = 1, ["cardid"] = 5, ["posindex"] = 37, ["cardindex"] = 0, ["rotate"] = 0 }.ToJson()));
                Assert.True(InRoom.WaitFor(game, () => game.Find(Root + "/HandCardRoot/card7") != null, 8));
                Assert.Contains("ImageCard [Image tileCards5]", Player.Commands.Show(Root + "/MazeRoot/Pos37"));
                // The ones digit of 39 selects the numbers9 image.
                Assert.Contains("ImageCardCountOne [Image numbers9]", Player.Commands.Show(Root));

                // the gold share, then the game over
                game.Server.Push(room, InRoom.Env(1905, new JsonData { ["playerscores"] = "[3,0,2]",
                    ["playerscoreslist"] = "[{\"playerId\":" + me + ",\"score\":3},{\"playerId\":-101,\"score\":0},{\"playerId\":-102,\"score\":2}]" }.ToJson()));
                // After the 1905 share, the 125 list with iswin per player brings up the GameOver
                // dialog.
                game.Server.Push(room, InRoom.Env(125, "[{\"userid\":" + me + ",\"nickname\":\"甲\",\"score\":3,\"iswin\":1},{\"userid\":-101,\"nickname\":\"乙\",\"score\":0},{\"userid\":-102,\"nickname\":\"丙\",\"score\":2,\"iswin\":1}]"));
                Assert.True(InRoom.WaitFor(game, () => game.Find(Root + "/GameOver") != null, 8));
                string end = Player.Commands.Show(Root);
                // roles1 is 乙's role, hidden during play and shown here.
                Assert.Contains("ImageRole [Image roles1]", end);              // every role shown at the share
            }
        }

        [Fact]
        public void BrokenToolsBarPathCardsAndRepairsGoOnlyToMatchingBrokenTools()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // My own tool 1 is broken, the same tool as 乙's.
                RoomAtMyFirstTurn(game, "[1]");
                EngineHost.Click(game.Find(Root + "/HandCardRoot/card5"));
                // Choosing path card 5 with a broken tool shows this message and lights no place.
                Assert.Contains("工具被破坏不能打出地图卡", InRoom.Message());
                Assert.False(Active(game, Root + "/MazeRoot/Pos37/ImageAvaliable"));

                // repair card 25 mends tool 1: my seat and 乙's are offered, 丙's is not
                EngineHost.Click(game.Find(Root + "/HandCardRoot/card25"));
                Assert.True(Active(game, Root + "/PlayerRoot/Player0/ImageFrame"));
                Assert.True(Active(game, Root + "/PlayerRoot/Player1/ImageFrame"));
                Assert.False(Active(game, Root + "/PlayerRoot/Player2/ImageFrame"));
                // break card 22 breaks tool 1: only 丙 still has it
                EngineHost.Click(game.Find(Root + "/HandCardRoot/card22"));
                Assert.False(Active(game, Root + "/PlayerRoot/Player1/ImageFrame"));
                Assert.True(Active(game, Root + "/PlayerRoot/Player2/ImageFrame"));
                EngineHost.Click(game.Find(Root + "/PlayerRoot/Player2"));
                game.Wait(0.3f);
                // Clicking 丙's seat sends the break as action 4, the only 1902 of the test.
                Assert.Contains("\\\"action\\\":4", Assert.Single(InRoom.Codes(sent, 1902)));
            }
        }

        [Fact]
        public void WatchingShowsTheTableAndOthersMovesWithoutAHand()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Saboteur);
                int room = InRoom.Create(game, 3);
                // a fresh app: no scene of an earlier test left its mode set up (its OnDestroy clears this)
                Saboteur.Saboteur_GameRootControl.gameModeInited = false;
                // the lobby's way into a watched game: the mode set before the scene loads through Switch
                Saboteur.Saboteur_GameData.Instance().runMode = RunMode.Watch;
                // Switch reads nextSceneName, so setting it before the load picks where the lobby
                // path ends.
                SwitchScene.nextSceneName = "Saboteur";
                EngineHost.Build(() => SceneManager.LoadScene("Switch"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Saboteur"));
                game.Wait(0.5f);
                // A watcher gets the return button at the top.
                Assert.True(Active(game, Root + "/top/ButtonReturn"));
                // Seat 0 goes to -103 rather than the logged-in user, so the watcher holds none of
                // the seats.
                game.Server.Push(room, Start(-103));
                // 乙's move carries no handcardlist; only the placed card 9 at place 37 has to
                // reach the board.
                game.Server.Push(room, InRoom.Env(1903, new JsonData { ["userid"] = -101, ["playerindex"] = 1, ["round"] = 1, ["cardstackcount"] = 39,
                    ["getcardid"] = 0, ["action"] = 1, ["cardid"] = 9, ["posindex"] = 37, ["cardindex"] = 0, ["rotate"] = 1 }.ToJson()));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show(Root + "/MazeRoot/Pos37").Contains("tileCards9"), 25));
                // No hand is dealt to a watcher.
                Assert.Equal(0, game.Find(Root + "/HandCardRoot").transform.childCount);
                Assert.DoesNotContain("roles0", Player.Commands.Show(Root + "/PlayerRoot"));   // a watcher sees no role
            }
        }

        [Fact]
        public void TutorialOnTheFirstStartPlacesAPathDiscardsAndSharesTheGold()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // With firstStart the client goes into the local tutorial on its own; no room is
                // created and no envelope is pushed.
                InRoom.LogIn(game, GameType.Saboteur, firstStart: true);
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Saboteur"));
                // the role cards stop while the page explains them: a click goes on
                Assert.True(InRoom.WaitFor(game, () => Time.timeScale == 0, 15));
                Player.Commands.Call(Root, "Saboteur.Saboteur_GameRootControl.OnClick_Explain");
                // The guide's step is read straight from its singleton, so the test follows the
                // tutorial's progress without any UI marker.
                Assert.True(InRoom.WaitFor(game, () => Saboteur.Saboteur_GameGuide.Instance().step == Saboteur.Saboteur_GameGuide.Step._05_01_Place, 20));

                EngineHost.Click(game.Find(Root + "/HandCardRoot/card5"));
                EngineHost.Click(game.Find(Root + "/MazeRoot/Pos37"));
                EngineHost.Click(game.Find(Root + "/MazeConfirm/buttonConfirm"));
                // The tutorial plays the server's part itself: card 5 lands at 37 and card 7 is
                // drawn.
                Assert.True(InRoom.WaitFor(game, () => Saboteur.Saboteur_GameGuide.Instance().step == Saboteur.Saboteur_GameGuide.Step._15_01_Remove, 10));
                Assert.Contains("ImageCard [Image tileCards5]", Player.Commands.Show(Root + "/MazeRoot/Pos37"));
                Assert.NotNull(game.Find(Root + "/HandCardRoot/card7"));

                // a path card with no place left: only the discard is offered
                EngineHost.Click(game.Find(Root + "/HandCardRoot/card6"));
                Assert.True(Active(game, Root + "/bottom/ButtonRemove"));
                EngineHost.Click(game.Find(Root + "/bottom/ButtonRemove"));
                Assert.True(InRoom.WaitFor(game, () => Saboteur.Saboteur_GameGuide.Instance().step == Saboteur.Saboteur_GameGuide.Step._20_End, 10));
                Assert.Null(game.Find(Root + "/HandCardRoot/card6"));
                // At the end every role is revealed, 乙's roles1 among them.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show(Root + "/PlayerRoot").Contains("ImageRole [Image roles1]"), 10));
                Assert.Empty(InRoom.Codes(sent, 1902));   // nothing went to a server

                // A second Explain click leaves the tutorial for the Hall.
                Player.Commands.Call(Root, "Saboteur.Saboteur_GameRootControl.OnClick_Explain");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
            }
        }
        [Fact]
        public void RockFallRemovesAPlacedPathCardButNeverAGoalOrTheStart()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // The map adds card 9 at place 37, a placed path the rock fall can clear, beside
                // the start at 42 and the goals at 0, 2 and 4.
                int room = RoomAtMyFirstTurn(game, map: "{\"0\":1,\"2\":1,\"4\":1,\"42\":2,\"37\":9}"), me = InRoom.UserId;
                // Card 31, at hand index 3, is the rock fall.
                EngineHost.Click(game.Find(Root + "/HandCardRoot/card31"));
                Assert.True(Active(game, Root + "/MazeRoot/Pos37/ImageAvaliable"));
                Assert.False(Active(game, Root + "/MazeRoot/Pos42/ImageAvaliable"));   // the start card stays
                Assert.False(Active(game, Root + "/MazeRoot/Pos2/ImageAvaliable"));    // so do the goals
                EngineHost.Click(game.Find(Root + "/MazeRoot/Pos37"));
                EngineHost.Click(game.Find(Root + "/MazeConfirm/buttonConfirm"));
                game.Wait(0.3f);
                // Action 2 with cardindex 3 is card 31 leaving the hand against place 37.
                Assert.Contains("{\\\"action\\\":2,\\\"playerindex\\\":0,\\\"posindex\\\":37,\\\"cardindex\\\":3", Assert.Single(InRoom.Codes(sent, 1902)));

                // No cardid comes back for a rock fall; the new hand drops 31 and gains 7.
                game.Server.Push(room, InRoom.Env(1903, new JsonData { ["userid"] = me, ["playerindex"] = 0, ["round"] = 1, ["cardstackcount"] = 39,
                    ["handcardlist"] = "[5,22,25,21,6,7]", ["getcardid"] = 7, ["action"] = 2, ["posindex"] = 37, ["cardindex"] = 3 }.ToJson()));
                Assert.True(InRoom.WaitFor(game, () => game.Find(Root + "/HandCardRoot/card7") != null, 8));
                Assert.Null(game.Find(Root + "/HandCardRoot/card31"));
                Assert.False(Active(game, Root + "/MazeRoot/Pos37/ImageCard"));
                // mapInfo is keyed by the place as a string, so clearing place 37 removes key
                // "37".
                Assert.False(Saboteur.Saboteur_GameData.Instance().mapInfo.ContainsKey("37"));
            }
        }
        [Fact]
        public void MapPeeksAtAHiddenGoalAndShowsItToThisPlayerOnly()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // Goal 2 is marked as already shown in treasureshownlist.
                int room = RoomAtMyFirstTurn(game, shown: "[0,1,0]"), me = InRoom.UserId;
                // Card 21, at hand index 4, is the map.
                EngineHost.Click(game.Find(Root + "/HandCardRoot/card21"));
                Assert.True(Active(game, Root + "/MazeRoot/Pos0/ImageAvaliable"));
                Assert.False(Active(game, Root + "/MazeRoot/Pos2/ImageAvaliable"));    // a goal already shown is not offered
                Assert.True(Active(game, Root + "/MazeRoot/Pos4/ImageAvaliable"));
                EngineHost.Click(game.Find(Root + "/MazeRoot/Pos0"));
                EngineHost.Click(game.Find(Root + "/MazeConfirm/buttonConfirm"));
                game.Wait(0.3f);
                Assert.Contains("{\\\"action\\\":3,\\\"playerindex\\\":0,\\\"posindex\\\":0,\\\"cardindex\\\":4", Assert.Single(InRoom.Codes(sent, 1902)));

                // another's peek shows me nothing; mine lifts the goal card over its place for a while
                game.Server.Push(room, InRoom.Env(1903, new JsonData { ["userid"] = -101, ["playerindex"] = 1, ["round"] = 1, ["cardstackcount"] = 39,
                    ["getcardid"] = 0, ["action"] = 3, ["posindex"] = 4, ["peekcardid"] = 4, ["cardindex"] = 0 }.ToJson()));
                game.Server.Push(room, InRoom.Env(1903, new JsonData { ["userid"] = me, ["playerindex"] = 0, ["round"] = 1, ["cardstackcount"] = 38,
                    ["handcardlist"] = "[5,22,25,31,6,7]", ["getcardid"] = 7, ["action"] = 3, ["posindex"] = 0, ["peekcardid"] = 3, ["cardindex"] = 4 }.ToJson()));
                // My peek at place 0 hides its card image while the goal is lifted, within five
                // seconds of the push.
                Assert.True(InRoom.WaitFor(game, () => !Active(game, Root + "/MazeRoot/Pos0/ImageCard"), 5));
                Assert.True(Active(game, Root + "/MazeRoot/Pos4/ImageCard"));
                Assert.True(InRoom.WaitFor(game, () => game.Find(Root + "/HandCardRoot/card7") != null, 8));
                // By the time card 7 has arrived, the lift is over and Pos0's image is back.
                Assert.True(Active(game, Root + "/MazeRoot/Pos0/ImageCard"));
                var players = Saboteur.Saboteur_GameData.Instance().PlayerDataList;
                // peekList keeps the peeked place, not peekcardid: my peek at posindex 0 with
                // peekcardid 3 gives [0].
                Assert.Equal(new[] { 0 }, players[0].peekList);
                Assert.Equal(new[] { 4 }, players[1].peekList);
            }
        }
        [Fact]
        public void ReplayOfARecordWatchesTheMovesToTheGameOver()
        {
            // Without a server, everything the scene sees comes from the record file.
            using (var game = new Game(withServer: false))
            {
                // One message per line, in the order a live room gets them: the room line, the
                // room envelope, a start with -100 at seat 0, 乙's move and the game over.
                string record = string.Join("\n", new[] {
                    "{\"roomid\":5,\"nownum\":3,\"maxnum\":3,\"timeout\":45,\"status\":1,\"gameid\":17}",
                    InRoom.Env(101, "{\"roomid\":5,\"gameid\":17}"),
                    Start(-100),
                    InRoom.Env(1903, new JsonData { ["userid"] = -101, ["playerindex"] = 1, ["round"] = 1, ["cardstackcount"] = 39,
                        ["getcardid"] = 0, ["action"] = 1, ["cardid"] = 9, ["posindex"] = 37, ["cardindex"] = 0, ["rotate"] = 1 }.ToJson()),
                    InRoom.Env(125, "[{\"userid\":-100,\"nickname\":\"甲\",\"score\":3,\"iswin\":1},{\"userid\":-101,\"nickname\":\"乙\",\"score\":0}]"),
                });
                // A Guid in the name keeps repeated or parallel runs from sharing a file.
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "saboteur-record-" + System.Guid.NewGuid().ToString("N") + ".txt");
                System.IO.File.WriteAllText(file, record);
                // As in the watch test, the static mode flag is cleared so the replay sets up its
                // own mode.
                Saboteur.Saboteur_GameRootControl.gameModeInited = false;
                // The record is loaded through a file URL as a Saboteur replay.
                EngineHost.Build(() => CommonFunc.StartLoadReplay("file://" + file, (int)GameType.Saboteur, false));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Saboteur"));
                Assert.Equal(RunMode.Watch, Saboteur.Saboteur_GameData.Instance().runMode);    // the viewer holds no seat
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show(Root + "/MazeRoot/Pos37").Contains("tileCards9"), 30));
                // Like a watcher, the replay viewer gets no hand.
                Assert.Equal(0, game.Find(Root + "/HandCardRoot").transform.childCount);
                Assert.True(InRoom.WaitFor(game, () => game.Find(Root + "/GameOver") != null, 10));
            }
        }
    }
}
