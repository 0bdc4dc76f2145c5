/*
 * Checks the Santorini scene end to end through the engine host: a robot room entered from the
 * Hall, online rooms whose server messages are pushed by hand, a watcher, and a replay read from a
 * record file. The helpers share one encoding of play. Act gives a seat's placement (code 301) or
 * move and build (code 302), Board gives a whole board state (code 100), and Play clicks a piece
 * and then spaces as a user would. Placements and Turns hold one short game that is played live
 * and also written as a replay record, so both runs must end in the same win.
 */
using System.Linq;
using Santorini;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.InRoom;

namespace Tests
{
    public class SantoriniTests
    {
        /// <summary>
        /// Pieces 0 and 1 belong to seat 0 and pieces 2 and 3 to seat 1, as the history test's
        /// nicknames show. Index i here is the piece at /Root/Pieces/i.
        /// </summary>
        static PlayerControl[] Pieces(Game game) => game.Find("/Root").GetComponent<GameControl>().playerControls.ToArray();

        /// <summary>
        /// Reads the shown text of that piece's NickName object. A hidden one reads with an
        /// "(inactive)" prefix, which the tests use to check that the name was hidden.
        /// </summary>
        static string NickName(Game game, int piece) => Player.Commands.Show("/Root/Pieces/" + piece + "/NickName");

        static GameControl Control(Game game) => game.Find("/Root").GetComponent<GameControl>();

        /// <summary>
        /// The text of the toast's Text child, which is the last hint the scene gave. A refused
        /// click changes only this hint, so most rule checks read it.
        /// </summary>
        static string Toast(Game game) => Control(game).toast.transform.Find("Text").GetComponent<Text>().text;

        /// <summary>A seat's placement (buildAt -1) or move and build, as the server relays it.</summary>
        static string Act(int seat, int piece, int space, int buildAt = -1) =>
            "{\"seatNum\":" + seat + ",\"piece\":" + piece + ",\"space\":" + space + ",\"buildAt\":" + buildAt + "}";

        /// <summary>The server's board for that user: the seat to act, each piece's space, the built levels (4 a dome).</summary>
        static string Board(int me, int seat, int[] pieces, params (int space, int level)[] built)
        {
            // Spaces not listed stay at level 0, and a space listed twice keeps its last level.
            // For example, built (12,2),(13,3) yields 2 at index 12, 3 at index 13 and 0
            // everywhere else.
            var levels = new int[25];
            foreach (var b in built) levels[b.space] = b.level;
            // pieces[i] becomes piece i's space. In the watcher test, pieces {0,24,12,4} puts
            // piece 2 on 12, which is then asserted.
            return "{\"playerId\":" + me + ",\"currentSeatNum\":" + seat + ",\"levels\":[" + string.Join(",", levels) + "],\"pieces\":[" + string.Join(",", pieces) + "]}";
        }

        /// <summary>The user chooses the piece and clicks the spaces (move, build).</summary>
        static void Play(Game game, int piece, params int[] spaces)
        {
            // The piece is chosen first, and each later board click is a move and then a build. A
            // refused click keeps the piece and the stage, so Play(game, 0, 2, 7, 8, 13) tries
            // four moves in a row.
            game.Run("call /Root/Pieces/" + piece + " Santorini.PlayerControl.Click");
            foreach (int space in spaces) game.Run("click /Root/Board/" + space);
        }

        // a short game: seat 0 places on 12 and 24, seat 1 on 0 and 4; seat 0's piece climbs 7, 8, 9 as both build them up
        static readonly int[][] Placements = { new[] { 0, 0, 12 }, new[] { 0, 1, 24 }, new[] { 1, 2, 0 }, new[] { 1, 3, 4 } };
        /// <summary>
        /// Each row is seat, piece, space moved to, and space built on (-1 for none). Traced: piece
        /// 0 goes 12→13 and builds 7 to 1; seat 1 builds 8 to 1; piece 0 goes 13→7 (level 1) and
        /// builds 8 to 2; seat 1 builds 9 to 1; piece 0 goes 7→8 (level 2) and builds 9 to 2; seat
        /// 1 builds 9 to 3; piece 0 steps 8→9 onto level 3 and wins with no build, leaving the
        /// pieces on 9, 24, 0, 3.
        /// </summary>
        static readonly int[][] Turns = { new[] { 0, 0, 13, 7 }, new[] { 1, 3, 3, 8 }, new[] { 0, 0, 7, 8 }, new[] { 1, 3, 4, 9 }, new[] { 0, 0, 8, 9 }, new[] { 1, 3, 3, 9 }, new[] { 0, 0, 9, -1 } };

        /// <summary>A room of two as the lobby holds it once the server starts the game: the scene loads Online, the user at seat 0.</summary>
        static GameControl StartOnline(Game game)
        {
            // Logs in with the Santorini game type before the room is made, so the room is of that
            // game.
            LogIn(game, GameType.Santorini);
            // The room number is needed to seat the second player. The user sits at seat 0 as 甲
            // and user 502 at seat 1 as 乙, and the online tests assert these nicknames in the
            // winner texts.
            int room = Create(game, 2);
            // the second player sits: the server's list of the room's players, after its own on the user's joining
            Assert.True(SeatPlayers(game, room, (UserId, "甲"), (502, "乙")));
            // Inside the engine host, the Santorini receiver is reset to Online mode before the
            // Switch scene is loaded with Santorini as the next scene name.
            EngineHost.Build(() =>
            {
                NetRecvMsgSantorini.ResetBeforeLoadSantorini(GameMode.Online);
                SwitchScene.nextSceneName = GameType.Santorini.ToString();
                SceneManager.LoadScene("Switch");
            });
            // The returned control is read only after the Santorini scene is current and half a
            // second more has passed.
            Assert.True(WaitFor(game, () => game.Scene == "Santorini"));
            game.Wait(0.5f);
            return Control(game);
        }

        /// <summary>
        /// The Hall's robot button may put the user on either seat, so the test reads meSeat and
        /// takes the other seat as the robot's.
        /// </summary>
        [Fact]
        public void RobotRoomFromTheHallSeatsThePlayerAndTheRobotOnTheirPieces()
        {
            using (var game = new Game())
            {
                game.EnterHall((int)GameType.Santorini);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.WaitForScene("Santorini");
                Assert.Equal("Santorini", game.Scene);
                game.Wait(1);
                var control = game.Find("/Root").GetComponent<GameControl>();
                int me = control.meSeat, robot = 1 - me;
                Assert.True(me == 0 || me == 1);
                Assert.Equal(new[] { true, true }, Pieces(game).Where(p => p.playerIndex == me).Select(p => p.isMe).ToArray());
                Assert.Equal(new[] { false, false }, Pieces(game).Where(p => p.playerIndex == robot).Select(p => p.isMe).ToArray());

                // a robot's piece pointed at shows whose it is, and hides the name when left
                int robotPiece = robot * 2;
                // Enter on the robot's first piece (index robot*2) shows its nickname with the
                // robot marker 机器人, and Exit hides it again.
                Player.Commands.Call("/Root/Pieces/" + robotPiece, "Santorini.PlayerControl.Enter");
                Assert.Contains("机器人", NickName(game, robotPiece));
                Player.Commands.Call("/Root/Pieces/" + robotPiece, "Santorini.PlayerControl.Exit");
                Assert.StartsWith("(inactive)", NickName(game, robotPiece));
                // pressed, the own piece names the player
                Player.Commands.Call("/Root/Pieces/" + me * 2, "Santorini.PlayerControl.Down");
                // Down on the user's own first piece shows the logged-in name, tester.
                Assert.Contains("tester", NickName(game, me * 2));
                // Only exceptions whose stack trace mentions Santorini fail the test. Every test
                // here ends with this check.
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Santorini")));
            }
        }

        /// <summary>
        /// The room members and the game id go into the lobby's user data before the History reset
        /// and the scene load, so the scene finds two seats and the user in neither.
        /// </summary>
        [Fact]
        public void OnlineAndHistoryPutEachSeatOnItsPiecesAndAViewerOnNone()
        {
            using (var game = new Game())
            {
                game.Wait(0.5f);
                // a record of two players' game, watched by a third
                EngineHost.Build(() =>
                {
                    NetManager.Instance().userData.gameid = (int)GameType.Santorini;
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 501, nickName = "甲", seatNum = 0 });
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 502, nickName = "乙", seatNum = 1 });
                    NetRecvMsgSantorini.ResetBeforeLoadSantorini(GameMode.History);
                    SwitchScene.nextSceneName = GameType.Santorini.ToString();
                    SceneManager.LoadScene("Switch");
                });
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Santorini"));
                game.Wait(0.5f);
                var control = game.Find("/Root").GetComponent<GameControl>();
                Assert.Equal(GameMode.History, control.mode);
                // In History mode with the user in no seat, meSeat is -1 and no piece is marked
                // isMe.
                Assert.Equal(-1, control.meSeat);
                Assert.DoesNotContain(Pieces(game), p => p.isMe);
                // Each piece's bean takes the nickname of its seat: pieces 0 and 1 get seat 0's 甲,
                // and pieces 2 and 3 get seat 1's 乙.
                Assert.Equal(new[] { "甲", "甲", "乙", "乙" }, Pieces(game).Select(p => p.bean.nickname).ToArray());

                // the room's players change (the second leaves): its pieces have no player, pointing at them shows nothing
                EngineHost.Build(() =>
                {
                    // Removing the seat 1 member and refreshing clears the bean of that seat's
                    // pieces. Enter on piece 3 must then leave the name hidden.
                    NetManager.Instance().userData.roomMemberDataList.RemoveAt(1);
                    new NetRecvMsgSantorini().RefreshMembersInRoom();
                });
                Assert.Null(Pieces(game)[3].bean);
                Player.Commands.Call("/Root/Pieces/3", "Santorini.PlayerControl.Enter");
                Assert.StartsWith("(inactive)", NickName(game, 3));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Santorini")));
            }
        }

        [Fact]
        public void RobotRoomIsPlayedFromThePlacementsToTheWinAndLeavesToTheHall()
        {
            using (var game = new Game())
            {
                game.EnterHall((int)GameType.Santorini);
                // Recording starts before the room exists, so every 301 and 302 the user sends is
                // counted.
                var sent = Record(game);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.WaitForScene("Santorini");
                game.Wait(1);
                var control = Control(game);
                // The first hint asks for a placement. After the four placements it turns to the
                // user's turn, checked below.
                Assert.Equal("请放置棋子", Toast(game));
                foreach (int[] p in Placements)
                {
                    // Seat 0's rows are clicked as the user's own acts. Seat 1's rows are pushed
                    // as the server would relay them, with seatNum 1.
                    if (p[0] == 0) game.Run("click /Root/Board/" + p[2]);
                    else Push(game, 301, Act(1, p[1], p[2]));
                    // Each placement is awaited before the next, so pushed acts never race clicked
                    // ones.
                    Assert.True(WaitFor(game, () => control.playerControls[p[1]].playerChooseIndex == p[2]));
                }
                Assert.Equal("该你执行了", Toast(game));
                foreach (int[] t in Turns)
                {
                    if (t[0] == 0)
                    {
                        // A row moving to 13 first clicks 2, which is refused, then 13 and 7. A
                        // build of -1 means a single click, which is the winning step onto 9.
                        Play(game, t[1], t[2] == 13 ? new[] { 2, 13, 7 } : t[3] < 0 ? new[] { t[2] } : new[] { t[2], t[3] });
                    }
                    else Push(game, 302, Act(1, t[1], t[2], t[3]));
                    // A turn counts as done once turnSeat leaves the acting seat. The winning step
                    // must also change it for the loop to end.
                    Assert.True(WaitFor(game, () => control.turnSeat != t[0]));
                }
                // the refused move (2 is no neighbour of 12) sent nothing: one message a turn
                Assert.Equal((2, 4), (Codes(sent, 301).Length, Codes(sent, 302).Length));
                // Levels 1, 2, 3 on 7, 8, 9 follow the Turns trace: 7 is built once, 8 twice, 9
                // three times.
                Assert.Equal(new[] { 1, 2, 3 }, new[] { control.levels[7], control.levels[8], control.levels[9] });
                // The game-over text gives climbing to level three as the reason and names the
                // user, tester.
                Assert.Contains("登上三层，tester 获胜", Player.Commands.Show("/Root/UILayer/Canvas/GameOver"));
                // Exit from the game-over panel returns to the Hall scene.
                Player.Commands.Call("/Root", "Santorini.GameControl.Btn_Exit_Click");
                Assert.True(WaitFor(game, () => game.Scene == "Hall"));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Santorini")));
            }
        }

        [Fact]
        public void OnlineTheUsersPlacementsComeBackThroughTheServerAndTheServersEndShowsTheWinner()
        {
            using (var game = new Game())
            {
                var control = StartOnline(game);
                var sent = Record(game);
                // The click sends a 301 placement for piece 0. Its arrival on 12 is awaited, as it
                // comes back through the server.
                game.Run("click /Root/Board/12");
                Assert.True(WaitFor(game, () => control.playerControls[0].playerChooseIndex == 12));
                // Clicking the occupied 12 again is refused and sends nothing. The click on 6 then
                // places piece 1 and passes the turn to seat 1.
                game.Run("click /Root/Board/12");
                Assert.Equal("这里已有棋子", Toast(game));
                game.Run("click /Root/Board/6");
                Assert.True(WaitFor(game, () => control.turnSeat == 1));
                // Seat 1 is shown to the user as player 2, one more than its seat number.
                Assert.Equal("等待2号玩家执行", Toast(game));
                // out of turn nothing is sent
                game.Run("click /Root/Board/0");
                Assert.Equal("还没轮到你", Toast(game));
                // There are still only the two placements: the click out of turn added no 301.
                Assert.Equal(2, Codes(sent, 301).Length);
                // Seat 1's two placements are pushed as relayed acts. After the second, the turn
                // returns to seat 0 and the pieces stand on 12, 6, 0, 4 in piece order.
                Push(game, 301, Act(1, 2, 0));
                Push(game, 301, Act(1, 3, 4));
                Assert.True(WaitFor(game, () => control.turnSeat == 0));
                Assert.Equal(new[] { 12, 6, 0, 4 }, control.playerControls.Select(p => p.playerChooseIndex).ToArray());
                // the server ends the game (the other won it)
                Push(game, 125, "{\"gameresults\":[{\"userid\":" + UserId + ",\"iswin\":0},{\"userid\":502,\"iswin\":1}]}");
                // Code 125's results mark user 502 as the winner, so seat 1's nickname 乙 is shown
                // with no climbing or no-move reason.
                Assert.True(WaitFor(game, () => control.panel_gameOver.activeSelf));
                Assert.Equal("乙 获胜", control.text_winner.text);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Santorini")));
            }
        }

        [Fact]
        public void WatchingARunningRoomShowsTheServersBoardAndMovesAndSendsNothing()
        {
            using (var game = new Game())
            {
                // Recording starts before login so that the 100 the scene sends on entering can be
                // awaited.
                var sent = Record(game);
                LogIn(game, GameType.Santorini);
                int room = Create(game, 2);
                // both seats hold others: this user watches
                game.Server.Push(room, Env(120, "{\"playerlist\":[" + string.Join(",", new[] { 21, 22 }.Select((id, seat) =>
                    "{\"userid\":" + id + ",\"nickname\":\"乙" + seat + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}")) + "]}"));
                // The room is marked running and RecoverGame is set as the Switch scene's
                // completion action, so the scene is entered into a game already under way.
                game.Server.GetRoom(room).Status = 1;
                SwitchScene.nextSceneName = GameType.Santorini.ToString();
                SwitchScene.beforeLoadAction = NetManager.Instance().netRecvMsg.ResetBeforeLoadGameScene;
                SwitchScene.completeAction = NetManager.Instance().RecoverGame;
                EngineHost.Build(() => SceneManager.LoadScene("Switch"));
                // The scene counts as ready once it has sent a 100. The server's board is pushed
                // only after that.
                Assert.True(WaitFor(game, () => game.Scene == "Santorini" && Codes(sent, 100).Length > 0));
                var control = Control(game);
                Assert.Equal(-1, control.meSeat);

                // the server's board: seat 1 stands on level 2 next to a level 3
                game.Server.Push(room, Env(100, Board(UserId, 1, new[] { 0, 24, 12, 4 }, (12, 2), (13, 3), (7, 1))));
                // Seat 1's piece 2 stands on 12 at level 2, beside 13 at level 3. The board's
                // playerId is the user's, who holds no seat; waiting on level 13 shows the board
                // has arrived.
                Assert.True(WaitFor(game, () => control.levels[13] == 3));
                Assert.Equal(12, control.playerControls[2].playerChooseIndex);
                // A level-3 space shows its 3 object and no Dome.
                Assert.Equal((true, false), (game.Find("/Root/Board/13/3").activeSelf, game.Find("/Root/Board/13/Dome").activeSelf));
                Assert.Equal("等待2号玩家执行", Toast(game));
                // A watcher's piece click and board click change nothing, and the hint stays on
                // waiting for player 2.
                game.Run("call /Root/Pieces/0 Santorini.PlayerControl.Click");
                game.Run("click /Root/Board/5");
                Assert.Equal("等待2号玩家执行", Toast(game));

                // Piece 2 steps from level 2 onto 13 at level 3, which wins for seat 1, whose
                // nickname is 乙1 from the player list above.
                game.Server.Push(room, Env(302, Act(1, 2, 13)));
                Assert.True(WaitFor(game, () => control.panel_gameOver.activeSelf));
                Assert.Equal("登上三层，乙1 获胜", control.text_winner.text);
                // The watcher never sent a placement or a move.
                Assert.Empty(Codes(sent, 301).Concat(Codes(sent, 302)));
                Player.Commands.Call("/Root", "Santorini.GameControl.Btn_Exit_Click");
                Assert.True(WaitFor(game, () => game.Scene == "Hall"));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Santorini")));
            }
        }

        [Fact]
        public void ReplayOfARecordPlaysThePlacementsAndTurnsToTheWinner()
        {
            using (var game = new Game())
            {
                // Enters the Hall as a separate viewer, so neither recorded user is this one and
                // meSeat comes out -1.
                InRoom.EnterHall(game, GameType.Santorini, "viewer", "看客");
                // the record as the server keeps it: the room, its players, then what the server sent to the room
                string seats = "{\"playerlist\":[" + string.Join(",", new[] { 501, 502 }.Select((id, seat) => "{\"userid\":" + id + ",\"nickname\":\"" + (seat == 0 ? "甲" : "乙")
                    + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true,\"skinurl\":[]}")) + "]}";
                // The record holds one message per line: the room header, the 120 player list,
                // then the Placements as 301s and the Turns as 302s. This is the same game the
                // robot test plays live.
                string record = string.Join("\n", new[] { "{\"roomid\":5,\"nownum\":2,\"maxnum\":2,\"timeout\":45,\"status\":1,\"gameid\":" + (int)GameType.Santorini + "}", Env(120, seats) }
                    .Concat(Placements.Select(p => Env(301, Act(p[0], p[1], p[2])))).Concat(Turns.Select(t => Env(302, Act(t[0], t[1], t[2], t[3])))));
                // A temporary file with a unique name holds the record, and the replay loader
                // reads it through a file URL.
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "santorini-record-" + System.Guid.NewGuid().ToString("N") + ".txt");
                System.IO.File.WriteAllText(file, record);
                EngineHost.Build(() => CommonFunc.StartLoadReplay("file://" + file, (int)GameType.Santorini, false));
                Assert.True(game.WaitFor(() => game.Scene == "Santorini"));
                var control = Control(game);
                Assert.Equal((GameMode.History, -1), (control.mode, control.meSeat));
                // A longer wait of 60 is given because the replay steps through all eleven
                // recorded acts before the win.
                Assert.True(game.WaitFor(() => control.panel_gameOver.activeSelf, 60));
                Assert.Equal("登上三层，甲 获胜", control.text_winner.text);
                // The final spaces follow the Turns trace: piece 0 on 9, piece 1 still on 24,
                // piece 2 on 0, piece 3 on 3.
                Assert.Equal(new[] { 9, 24, 0, 3 }, control.playerControls.Select(p => p.playerChooseIndex).ToArray());
                Player.Commands.Call("/Root", "Santorini.GameControl.Btn_Exit_Click");
                Assert.True(game.WaitFor(() => game.Scene == "Hall"));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Santorini")));
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void AMoveGoesOneStepUpAtMostOntoNoPieceNorDomeAndTheBuildNextToItOnAFreeSpace()
        {
            using (var game = new Game())
            {
                var control = StartOnline(game);
                var sent = Record(game);
                // 12 on the ground; 7 too high, 8 a dome, 13 taken, 6 one up; 20 boxed in by domes and a level 2; 1 a dome, 5 taken
                Push(game, 100, Board(UserId, 0, new[] { 12, 20, 13, 5 }, (7, 2), (8, 4), (6, 1), (15, 4), (16, 4), (21, 2), (1, 4)));
                // In pieces {12, 20, 13, 5}, the user's piece 0 is on 12 and piece 1 on 20, and
                // the other seat's pieces are on 13 and 5. It is seat 0's turn.
                Assert.True(WaitFor(game, () => control.levels[8] == 4));
                // Piece 1 on 20 has neighbours 15 and 16, which are domes, and 21, which is level
                // 2 from the ground, so choosing it is refused.
                Play(game, 1);
                Assert.Equal("这个棋子无路可走", Toast(game));
                game.Run("click /Root/Board/6");
                // The failed choice leaves no piece chosen, so a board click asks for one first.
                Assert.Equal("请先选择棋子", Toast(game));
                // Each of 2, 7, 8, 13 is refused in turn: 2 is no neighbour, 7 is two levels up, 8
                // is a dome, and 13 is taken. The piece stays chosen through these refusals.
                Play(game, 0, 2, 7, 8, 13);
                Assert.Equal("不能移动到这里", Toast(game));
                // Space 6 at level 1 is one step up from the ground, so the move is taken and the
                // build stage starts.
                game.Run("click /Root/Board/6");
                Assert.Equal("请选择建造位置", Toast(game));
                // no neighbour, the moved piece's own space, a dome, another piece: refused
                foreach (int space in new[] { 8, 6, 1, 5 })
                {
                    game.Run("click /Root/Board/" + space);
                    Assert.Equal("不能在这里建造", Toast(game));
                }
                // Refused builds send nothing, since a 302 goes out only with both its move and
                // its build.
                Assert.Empty(Codes(sent, 302));
                // the space it left is free to build on
                game.Run("click /Root/Board/12");
                Assert.True(WaitFor(game, () => control.turnSeat == 1));
                // The act travels as a string inside the sent message, so its quotes appear
                // escaped. Exactly one 302 carries the move to 6 and the build on 12.
                Assert.Single(Codes(sent, 302), m => m.Contains("\\\"space\\\":6,\\\"buildAt\\\":12"));
                // Space 12, empty after the move, rises from 0 to level 1.
                Assert.Equal((6, 1), (control.playerControls[0].playerChooseIndex, control.levels[12]));
            }
        }

        [Fact]
        public void ADomeOnLevelThreeLeavesTheOtherNoMoveAndAStepUpOntoLevelThreeWins()
        {
            using (var game = new Game())
            {
                var control = StartOnline(game);
                // the other's pieces: 0 on level 2 with only 6 (level 3) to climb to, 4 boxed in by domes
                Push(game, 100, Board(UserId, 0, new[] { 12, 24, 0, 4 }, (12, 2), (7, 2), (0, 2), (6, 3), (1, 4), (5, 4), (3, 4), (8, 4), (9, 4)));
                // Piece 0 on 12 (level 2) can move to 7 (level 2). The other seat's piece 2 on 0,
                // at level 2, has neighbours 1 and 5 domed and 6 at level 3, and its piece 3 on 4
                // has 3, 8, 9 all domed.
                Assert.True(WaitFor(game, () => control.levels[6] == 3));
                // Moving to 7 and building on 6 raises 6 from 3 to a dome. That takes piece 2's
                // last move, and with both its pieces stuck the other seat loses at once.
                Play(game, 0, 7, 6);
                Assert.True(WaitFor(game, () => control.panel_gameOver.activeSelf));
                Assert.Equal(4, control.levels[6]);
                Assert.Contains("Dome", Player.Commands.Show("/Root/Board/6"));
                Assert.Equal("乙 无路可走，甲 获胜", control.text_winner.text);

                // again from level 2: the step up onto level 3 wins at once, with no build
                control.panel_gameOver.SetActive(false);
                // With the panel hidden, a fresh board is pushed into the same scene: 12 at level
                // 2 with 13 at level 3 beside it.
                Push(game, 100, Board(UserId, 0, new[] { 12, 24, 0, 4 }, (12, 2), (13, 3)));
                // Both the level and the turn are awaited, so the click below is not taken as out
                // of turn.
                Assert.True(WaitFor(game, () => control.levels[13] == 3 && control.turnSeat == 0));
                Play(game, 0, 13);
                Assert.True(WaitFor(game, () => control.panel_gameOver.activeSelf));
                Assert.Equal("登上三层，甲 获胜", control.text_winner.text);
                // Space 13 stays at 3 because the winning step builds nothing.
                Assert.Equal(3, control.levels[13]);
            }
        }
    }
}
