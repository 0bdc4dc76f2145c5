/*
 * Drives the lobby end to end through a running client and an in-test server: tests send text
 * commands (call, show, type, click, wait) to the client and assert on the returned UI dumps, on
 * the client's user data, and on the server's rooms and users. Helpers build the shared starting
 * states: a logged-in user in a game's Hall, Bob's waiting room in a second player process,
 * Alice's own room, or a restart in the middle of a game. Every test creates its own Game inside
 * using, so no state carries over between facts. A UI reaction is always awaited with WaitFor or a
 * fixed Wait before the assertions that depend on it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The lobby's jobs: entering games, halls, rooms, seats, spectators, AI rooms.</summary>
    public class LobbyTests
    {
        /// <summary>
        /// Format string for one PK list cell: {0} takes the cell index. The path is wrapped in
        /// escaped quotes because it contains spaces, which would otherwise split the command.
        /// </summary>
        const string PKList = "\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[{0}]\"";
        /// <summary>
        /// Seat area of a normal room; "show" on it lists the seated nicknames, which is how most
        /// tests check who sits where.
        /// </summary>
        const string Seats = "/Canvas/Room/PlayerInfoRoot";

        /// <summary>
        /// Expression-bodied property, so every use reads NetManager.Instance() again; after a
        /// Restart it returns the current client's data, not a stale copy.
        /// </summary>
        static UserData Me => NetManager.Instance().userData;

        /// <summary>
        /// The cell index is the game's position in fightList, so fightList must already be filled;
        /// for example, if MrJack is the third entry, the result ends in PKGameItem[2]. A missing
        /// game gives FindIndex's -1.
        /// </summary>
        static string GameCell(GameType game) => string.Format(PKList, Me.fightList.FindIndex(g => g.gameLaunchId == (int)game));

        /// <summary>
        /// Waits for the PK list before building the cell path, since GameCell depends on
        /// fightList; then starts the game and requires the Hall scene. A first entry that runs a
        /// tutorial instead never reaches the Hall here.
        /// </summary>
        static void EnterHall(Game game, GameType type)
        {
            Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
            game.Run("call " + GameCell(type) + " PKGameItem.OnClick_Start");
            Assert.True(game.WaitFor(() => game.Scene == "Hall"));
        }

        // Alice in-process, Bob in a player process, both logged in; Bob's room of MrJack waits in the hall
        static PlayerProcess AliceAndBobsRoom(Game game)
        {
            // Both accounts are created on the server before either client logs in.
            game.Server.AddUser("alice", "pw1", "Alice");
            game.Server.AddUser("bob", "pw2", "Bob");
            PlayerProcess bob = game.StartPlayer();
            bob.Login("bob", "pw2");
            game.Login("alice", "pw1");
            EnterHall(game, GameType.MrJack);
            // Bob's process gets the same cell index Alice computed, assuming his fightList has
            // the same order.
            bob.Call(GameCell(GameType.MrJack), "PKGameItem.OnClick_Start");
            Assert.True(bob.WaitFor("/Canvas/Hall", "ImageTitle"));
            bob.Call("/Canvas/Hall", "HallDlg.OnClick_CreatRoom");
            bob.Type("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName", "鲍勃房");
            bob.Call("/Canvas/CreateRoom", "CreateRoomDlg.OnClick_Create");
            // Returning only once Bob is seated ensures his room is open and joinable before
            // callers act.
            Assert.True(bob.WaitFor(Seats, "Bob"));
            return bob;
        }

        // Alice joins Bob's room, both are ready into MrJack; then Alice's app is closed and started again on the saved login
        static void RestartDuringTheGame(Game game, PlayerProcess bob)
        {
            // Quick join finds Bob's room, the only one waiting.
            game.Run("call /Canvas/Hall HallDlg.OnClick_Quick");
            Assert.True(game.WaitFor(() => game.Run("show " + Seats).Contains("Bob")));
            game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
            bob.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
            // Both players must be ready before MrJack loads; the order of the two Ready calls is
            // not checked.
            Assert.True(game.WaitFor(() => game.Scene == "MrJack"));
            // The restart comes only after the game scene is confirmed, so the server still holds
            // a running game for Alice.
            game.Restart();
            Assert.True(game.WaitFor(() => NetManager.Instance().IsLoudspeakerClientConnected()));
            // The PK list must be back before callers use GameCell again.
            Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
        }

        /// <summary>
        /// Same action in two worlds: first with no rooms at all, then with Bob's room waiting.
        /// </summary>
        [Fact]
        public void FastJoinFindsNoRoomThenSeatsThePlayerInAWaitingOne()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Login("alice", "pw1");
                EnterHall(game, GameType.MrJack);
                game.Run("call /Canvas/Hall HallDlg.OnClick_Quick");
                // A fixed pause, because the failure shows only as a message box and an unchanged
                // room id.
                game.Wait(0.5f);
                Assert.Contains("暂时没有可加入的房间", game.Run("show /Canvas/messageBox"));
                // A room id of zero or less means the client is in no room; other tests use the
                // same check after leaving.
                Assert.True(Me.curRoomData.roomid <= 0);
            }
            // A fresh Game for the second case; the using blocks dispose Bob's process before the
            // game.
            using (var game = new Game())
            using (PlayerProcess bob = AliceAndBobsRoom(game))
            {
                game.Run("call /Canvas/Hall HallDlg.OnClick_Quick");
                Assert.True(game.WaitFor(() => game.Run("show " + Seats).Contains("Bob")));
                Assert.Contains("Alice", game.Run("show " + Seats));
                // The room title seen by Alice is the one Bob typed, which shows she joined his
                // room and not a new one.
                Assert.Equal("鲍勃房", Me.curRoomData.title);
            }
        }

        /// <summary>
        /// Standing up, refused readiness, watcher list and leaving, all in Bob's room.
        /// </summary>
        [Fact]
        public void StandingUpMakesASpectatorWhoCannotGetReadyAndLeavingEmptiesTheRoom()
        {
            using (var game = new Game())
            using (PlayerProcess bob = AliceAndBobsRoom(game))
            {
                game.Run("call /Canvas/Hall HallDlg.OnClick_Quick");
                Assert.True(game.WaitFor(() => game.Run("show " + Seats).Contains("Bob")));

                game.Run("call /Canvas/Room RoomDlg.OnClick_Seat");   // Alice stands up
                // Both clients must agree: Bob still seated in his view, Alice gone from the seats
                // in hers.
                Assert.True(bob.WaitFor(Seats, "Bob") && game.WaitFor(() => !game.Run("show " + Seats).Contains("Alice")));
                game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
                // A seatless player's Ready is answered with a message, not a state change.
                Assert.Contains("未上座，无法准备", game.Run("show /Canvas/messageBox"));

                bob.Call("/Canvas/Room", "RoomDlg.OnClick_Watch");
                // Alice now appears in the watcher list that Bob opens.
                Assert.True(bob.WaitFor("/Canvas/Room/Watch", "Alice"));

                game.Run("call /Canvas/Room RoomDlg.OnClick_Return");
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Hall/ScrollView").Contains("鲍勃房")));
                Assert.True(Me.curRoomData.roomid <= 0);
                // On the server only Bob remains a member; Alice is neither seated nor watching.
                Assert.Single(game.Server.Rooms.Single().Members);
            }
        }

        /// <summary>
        /// An AI game needs no second player: the Hall button alone must reach the game scene.
        /// </summary>
        [Fact]
        public void PlayingAgainstTheAIGetsARobotRoomAndStartsAtOnce()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Login("alice", "pw1");
                EnterHall(game, GameType.MrJack);
                game.Run("call /Canvas/Hall HallDlg.OnClick_AIGame");
                Assert.True(game.WaitFor(() => game.Scene == "MrJack"));
                GameServer.Room room = game.Server.Rooms.Single();
                Assert.True(room.Ai);
                // Room status 1 is the running state in this test's terms: the room starts without
                // any Ready call.
                Assert.Equal(1, room.Status);
                Assert.Contains(room.Members, m => m.Robot);
            }
        }

        /// <summary>
        /// Tutorial on first entry, Hall on the next entry after a restart.
        /// </summary>
        [Fact]
        public void TheFirstEntryIntoAGameRunsItsTutorialAndTheNextGoesToItsHall()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Login("alice", "pw1");
                Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
                game.Run("call " + GameCell(GameType.Duel) + " PKGameItem.OnClick_Start");
                // the tutorial scene is loaded through Switch in tutorial mode (what the guide does next is Duel's)
                var scenes = new System.Collections.Generic.List<string>();
                // Starts as Online so that a run that never reaches Duel fails the Tutorial
                // assertion.
                RunMode modeInDuel = RunMode.Online;
                var clock = System.Diagnostics.Stopwatch.StartNew();
                // Bounded to 5000 ms of wall time; the loop stops as soon as Duel has been seen.
                while (clock.ElapsedMilliseconds < 5000 && !scenes.Contains("Duel"))
                {
                    System.Threading.Thread.Sleep(2);
                    EngineHost.Step();   // frame by frame: the guide may leave the scene soon
                    // Records only scene changes, so the list is the sequence of distinct scenes,
                    // for example Login, Switch, Duel.
                    if (scenes.LastOrDefault() != game.Scene) scenes.Add(game.Scene);
                    // Sampled on every frame spent in Duel, so the mode is captured before the
                    // guide can move on.
                    if (game.Scene == "Duel") modeInDuel = Duel_Game.runMode;
                }
                // Trims whatever came before Switch: from Login, Switch, Duel this keeps Switch,
                // Duel, which must match exactly.
                Assert.Equal(new[] { "Switch", "Duel" }, scenes.SkipWhile(n => n != "Switch").Take(2));
                Assert.Equal(RunMode.Tutorial, modeInDuel);
                // The finished tutorial leaves a flag of 1 under the game's name; the same key is
                // set by hand for Carcassonne below to skip its tutorial.
                Assert.Equal(1, PlayerPrefs.GetInt("Duel", 0));

                game.Restart();
                Assert.True(game.WaitFor(() => NetManager.Instance().IsLoudspeakerClientConnected()));
                // After the restart, with the flag saved, the same cell leads straight to the
                // Hall.
                EnterHall(game, GameType.Duel);
            }
        }

        /// <summary>
        /// Bob is the owner in seat 0 and Alice is in seat 1; only Bob's kick succeeds.
        /// </summary>
        [Fact]
        public void OnlyTheOwnerKicksAndTheKickedPlayerIsBackInTheHall()
        {
            using (var game = new Game())
            using (PlayerProcess bob = AliceAndBobsRoom(game))
            {
                game.Run("call /Canvas/Hall HallDlg.OnClick_Quick");
                Assert.True(game.WaitFor(() => game.Run("show " + Seats).Contains("Bob")));
                // Both clients must show Alice seated before the kick attempts, or Bob's seat 1
                // would be empty.
                Assert.True(bob.WaitFor(Seats, "Alice"));

                // Alice is no owner: refused
                game.Run("call " + Seats + "/0 RoomMemberItem.OnClick_Avatar");
                game.Run("call /Canvas/Room/ImageGift GiftDlg.OnClick_Kick");
                game.Wait(0.5f);
                Assert.Contains("只有房主可以踢人", game.Run("show /Canvas/messageBox"));
                // The refused kick leaves both members on the server.
                Assert.Equal(2, game.Server.Rooms.Single().Members.Count);

                // Bob, the owner, opens his own seat's dialog and closes it, then kicks Alice: she is told and is back in the hall
                bob.Call(Seats + "/0", "RoomMemberItem.OnClick_Avatar");
                // The second avatar opened is the one the kick then acts on, so the kick goes to
                // seat 1, Alice.
                bob.Click("/Canvas/Room/ImageGift");
                bob.Call(Seats + "/1", "RoomMemberItem.OnClick_Avatar");
                bob.Call("/Canvas/Room/ImageGift", "GiftDlg.OnClick_Kick");
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/messageBox").Contains("您已经被踢出房间")));
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Hall/ScrollView").Contains("鲍勃房")));
                // Only Bob is left in the room on the server.
                Assert.Single(game.Server.Rooms.Single().Members);
            }
        }

        /// <summary>
        /// The kick target is chosen by user id when the dialog opens, so a change in the seats
        /// before the kick must not move it to someone else.
        /// </summary>
        [Fact]
        public void TheOwnerKicksThePlayerChosenThoughAnotherLeftMeanwhile()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Uno);
                int room = InRoom.Create(game, 3);
                // Two extra server users whose ids fill the member records added below.
                int yi = game.Server.AddUser("yi", "pw", "乙").Id, bing = game.Server.AddUser("bing", "pw", "丙").Id;
                GameServer.Room r = game.Server.GetRoom(room);
                // The members are written straight into the server's room under its Sync lock, as
                // every direct change to server lists in these tests is.
                lock (game.Server.Sync)
                    r.Members.AddRange(new[] { new GameServer.Member { UserId = yi, Nickname = "乙", Seat = 1 }, new GameServer.Member { UserId = bing, Nickname = "丙", Seat = 2 } });
                // The client's seat view must show all three before the dialog is opened.
                Assert.True(InRoom.SeatPlayers(game, room, (InRoom.UserId, "甲"), (yi, "乙"), (bing, "丙")));

                // the owner opens 丙's dialog; 乙 leaves before the kick
                game.Run("call /Canvas/Room/ImageGift GiftDlg.ShowDialogGift " + bing);
                lock (game.Server.Sync) r.Members.RemoveAll(m => m.UserId == yi);
                // 乙's leaving must reach the client before the kick, so the seats have shifted
                // under the open dialog.
                Assert.True(InRoom.SeatPlayers(game, room, (InRoom.UserId, "甲"), (bing, "丙")));
                game.Run("call /Canvas/Room/ImageGift GiftDlg.OnClick_Kick");
                // Only 丙's absence is checked; the owner stays.
                Assert.True(InRoom.WaitFor(game, () => r.Find(bing) == null));
            }
        }

        [Fact]
        public void APlayerWhoLeftARunningGameIsTakenBackIntoIt()
        {
            using (var game = new Game())
            using (PlayerProcess bob = AliceAndBobsRoom(game))
            {
                // the app is closed and started again: the saved login, then the game from the PK list
                RestartDuringTheGame(game, bob);
                game.Run("call " + GameCell(GameType.MrJack) + " PKGameItem.OnClick_Start");
                Assert.True(game.WaitFor(() => game.Scene == "MrJack"), game.Scene);
                Assert.Equal("鲍勃房", Me.curRoomData.title);
            }
        }
    
        // Alice alone in her own room of MrJack
        static int AlicesRoom(Game game)
        {
            game.Server.AddUser("alice", "pw1", "Alice");
            game.Login("alice", "pw1");
            EnterHall(game, GameType.MrJack);
            game.Run("call /Canvas/Hall HallDlg.OnClick_CreatRoom");
            game.Run("type /Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName 爱丽丝房");
            game.Run("call /Canvas/CreateRoom CreateRoomDlg.OnClick_Create");
            Assert.True(game.WaitFor(() => game.Run("show " + Seats).Contains("Alice")));
            return Me.curRoomData.roomid;
        }

        /// <summary>
        /// Share, then server pushes to Alice's room, in order: text message, gold tip, game
        /// cancelled, room status.
        /// </summary>
        [Fact]
        public void TheServersRoomEventsShowTheirTextTheGoldTipAndEndTheGame()
        {
            using (var game = new Game())
            {
                int room = AlicesRoom(game);
                // A JSON fragment naming Alice, used to build pushes aimed at her; for user id 5
                // it reads "userid":5 and becomes {"userid":5}.
                string me = "\"userid\":" + Me.userid;

                // the share button offers the game's page to WeChat
                cn.sharesdk.unity3d.ShareSDK.SharedContents.Clear();
                game.Run("call /Canvas/Room RoomDlg.OnClick_Share");
                Assert.Equal("http://wd.boardgame-service.example/download", cn.sharesdk.unity3d.ShareSDK.SharedContents.Single().Value["url"]);
                // Sharing is also answered with a failure message in this setup, which is asserted
                // too.
                Assert.Contains("分享失败~！", InRoom.Message());

                game.Server.Push(room, InRoom.Env(105, "{\"content\":\"\"}"));   // no text: nothing shown
                game.Wait(0.3f);
                // A fixed wait, then a whole-canvas dump proves that no message box with empty
                // text appeared.
                Assert.DoesNotContain("messageBox [Text \"\"]", game.Run("show /Canvas"));
                game.Server.Push(room, InRoom.Env(105, "{\"content\":\"服务器维护\"}"));
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("服务器维护")));

                // too little gold for a seat: only the player it names gets the tip
                game.Server.Push(room, InRoom.Env(111, "{\"userid\":1}"));
                game.Wait(0.3f);
                // The push names user 1, not Alice, so her tip must stay hidden.
                Assert.False(game.Find("/Canvas/Room/bubbleTip").activeSelf);
                game.Server.Push(room, InRoom.Env(111, "{" + me + "}"));
                Assert.True(game.WaitFor(() => game.Find("/Canvas/Room/bubbleTip").activeSelf));

                // the game is cancelled: told, and the Hall loaded again (back in the room)
                GameObject hall = game.Find("/Canvas/Hall");
                game.Server.Push(room, InRoom.Env(113, "{}"));
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("游戏异常，已终止")));
                // The ?. guards a moment when the Room is not found; the check needs both a new
                // Hall and an active Room.
                Assert.True(game.WaitFor(() => !ReferenceEquals(game.Find("/Canvas/Hall"), hall) && game.Find("/Canvas/Room")?.activeSelf == true));

                // the room's status for another player is not ours; ended (2) for us leaves the room
                game.Server.Push(room, InRoom.Env(106, "{\"playerid\":1,\"roomstatus\":2}"));
                game.Wait(0.3f);
                // The status push for player 1 is ignored: Alice's end-of-game flag stays false.
                Assert.False(Me.bIsGameEnd);
                game.Server.Push(room, InRoom.Env(106, "{\"playerid\":" + Me.userid + ",\"roomstatus\":2}"));
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("游戏已结束")));
                Assert.True(Me.bIsGameEnd);
                // Alice's leaving empties her room, so the server drops it.
                Assert.True(game.WaitFor(() => game.Server.Rooms.Count() == 0));
            }
        }

        /// <summary>
        /// Root of the create-room dialog used by the next two tests.
        /// </summary>
        const string Create = "/Canvas/CreateRoom";

        // Alice in Carcassonne's Hall (its tutorial seen) with the create dialog open
        static void OpenCreateDialogOfCarcassonne(Game game)
        {
            game.Server.AddUser("alice", "pw1", "Alice");
            game.Login("alice", "pw1");
            // Marks Carcassonne's tutorial as seen, so EnterHall reaches the Hall instead of the
            // tutorial.
            PlayerPrefs.SetInt("Carcassonne", 1);
            EnterHall(game, GameType.Carcassonne);
            // The dialog is opened only once this bounty info has arrived, as the bounty options
            // asserted below depend on it.
            Assert.True(game.WaitFor(() => Me.GetBountyInfoByGameID(1) != null));
            game.Run("call /Canvas/Hall HallDlg.OnClick_CreatRoom");
        }

        /// <summary>
        /// Checks every option is offered, then a team room with chosen options, then that options
        /// reset.
        /// </summary>
        [Fact]
        public void CreatingARoomTakesEachOptionAndRefusesAnEmptyOrLongName()
        {
            using (var game = new Game())
            {
                OpenCreateDialogOfCarcassonne(game);
                string dialog = game.Run("show " + Create);
                foreach (string option in new[] { "2人", "5人", "45s", "120s", "基础版", "河流版", "最大赏金200 不计分差", "最大赏金2000 1分10金" })
                    Assert.Contains(option, dialog);

                // Team mode limits the player count to four, so the 2-player choice disappears
                // from the count row.
                game.Run("call " + Create + " CreateRoomDlg.OnClick_ToggleTeamMode 1");   // 2v2: four players only
                dialog = game.Run("show " + Create + "/ImageBG/subRoot/Num");
                Assert.Contains("4人", dialog);
                Assert.DoesNotContain("2人", dialog);
                // Index 5 is out of range and must change nothing; the next call sets the real
                // mode.
                game.Run("call " + Create + " CreateRoomDlg.OnClick_ToggleGameMode 5");   // no such mode: ignored
                game.Run("call " + Create + " CreateRoomDlg.OnClick_ToggleGameMode 1");
                game.Run("call " + Create + " CreateRoomDlg.OnClick_ToggleTime 2");
                game.Run("call " + Create + " CreateRoomDlg.OnClick_ToggleBounty 1");

                game.Run("call " + Create + " CreateRoomDlg.OnClick_Create");
                // An empty name is refused before any request: the server still has no rooms after
                // this and the next try.
                Assert.Contains("房间名字不可为空", InRoom.Message());
                game.Run("type " + Create + "/ImageBG/subRoot/InputFieldRoomName 一二三四五六七八");
                game.Run("call " + Create + " CreateRoomDlg.OnClick_Create");
                // Eight characters are refused; the four-character name below is accepted.
                Assert.Contains("房间名字不得大于7个字", InRoom.Message());
                Assert.Empty(game.Server.Rooms);

                game.Run("type " + Create + "/ImageBG/subRoot/InputFieldRoomName 河流组队");
                game.Run("call " + Create + " CreateRoomDlg.OnClick_Create");
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/Player2VS2Root").Contains("Alice")));
                GameServer.Room room = game.Server.Rooms.Single();
                // The server's record of each chosen option, in order: MaxNum 4, TeamMode 1,
                // GameMode 1, Timeout 120, BountyId 12.
                Assert.Equal(new[] { 4, 1, 1, 120, 12 }, new[] { room.MaxNum, room.TeamMode, room.GameMode, room.Timeout, room.BountyId });
                Assert.Contains("基础赏金：200；上限：2000；赔率：1分10金", game.Run("show /Canvas/Room"));

                // back in the hall, the dialog opens on the game's default turn time again
                game.Run("call /Canvas/Room RoomDlg.OnClick_Return");
                game.Run("call /Canvas/Hall HallDlg.OnClick_CreatRoom");
                game.Run("type " + Create + "/ImageBG/subRoot/InputFieldRoomName 基础房");
                game.Run("call " + Create + " CreateRoomDlg.OnClick_Create");
                Assert.True(game.WaitFor(() => game.Server.Rooms.Any(r => r.Title == "基础房")));
                // The turn time is back to 45 without any toggle, so it is not remembered from the
                // first room.
                Assert.Equal(45, game.Server.Rooms.Single().Timeout);
            }
        }

        /// <summary>
        /// Moving to another team's seat, then a Ready refused for lack of gold.
        /// </summary>
        [Fact]
        public void InATeamRoomAnEmptySeatIsChosenAndABountyTooHighForTheGoldIsRefused()
        {
            using (var game = new Game())
            {
                OpenCreateDialogOfCarcassonne(game);
                game.Run("call " + Create + " CreateRoomDlg.OnClick_ToggleTeamMode 1");
                game.Run("type " + Create + "/ImageBG/subRoot/InputFieldRoomName 组队");
                game.Run("call " + Create + " CreateRoomDlg.OnClick_Create");
                const string TeamSeats = "/Canvas/Room/Player2VS2Root/PlayerInfoRoot/";
                // Team rooms use their own seat root, indexed per seat; Alice starts in seat 0.
                Assert.True(game.WaitFor(() => game.Run("show " + TeamSeats + "0").Contains("Alice")));

                game.Run("call " + TeamSeats + "2 RoomMemberItem.OnClick_Avatar");   // the seat across: the other team
                Assert.True(game.WaitFor(() => game.Run("show " + TeamSeats + "2").Contains("Alice")));
                Assert.DoesNotContain("Alice", game.Run("show " + TeamSeats + "0"));
                // The server agrees: her single member record now has seat 2.
                Assert.Equal(2, game.Server.Rooms.Single().Members.Single().Seat);

                // 100 gold left for a bounty of up to 200: not ready, told how much it needs
                game.Server.FindUser("alice").Gold = 100;
                game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
                // The refusal shows a NotEnoughGold dialog with the 200 needed, in the client's
                // color markup.
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/NotEnoughGold").Contains("此房间需要拥有<color=#0098d7ff>200</color>金币才能游戏")));
                // The server never set her ready.
                Assert.False(game.Server.Rooms.Single().Members.Single().Ready);
            }
        }

        /// <summary>
        /// Root of the match dialog used by the quick-match test.
        /// </summary>
        const string Match = "/Canvas/UIRoot/ReUseUI/Match";
        /// <summary>
        /// Quoted like PKList because the path has spaces.
        /// </summary>
        const string MrJackChoice = "\"" + Match + "/ChooseGame/ScrollView/m_Content/ChooseGameItem[5]\"";   // the cells skip games 5 and 12

        /// <summary>
        /// Takes the command runner as a function, so the same steps run in the test's client
        /// (game.Run) or in Bob's process (bob.Send).
        /// </summary>
        static void ChooseMrJackAndMatch(System.Func<string, string> run)
        {
            run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Match");
            // Pauses inside the command stream so the game list can open before a cell is chosen.
            run("wait 1");
            run("call " + MrJackChoice + " ChooseGameItem.OnClick_Choose");
            run("call " + Match + " MatchGameDlg.OnClick_ChoosePower 0");
            run("call " + Match + " MatchGameDlg.OnClick_ChooseGold 2");
            run("call " + Match + " MatchGameDlg.OnClick_Match");
            run("wait 0.2");   // the answer: matching
        }

        /// <summary>
        /// Refusal with no game, a cancelled wait, then a real match of Alice and Bob.
        /// </summary>
        [Fact]
        public void QuickMatchPairsTwoPlayersWhoChoseTheGameAndStartsWhenBothAreReady()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Server.AddUser("bob", "pw2", "Bob");
                using (PlayerProcess bob = game.StartPlayer())
                {
                    bob.Login("bob", "pw2");
                    game.Login("alice", "pw1");

                    // no game chosen: refused
                    game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Match");
                    Assert.True(game.WaitFor(() => game.Run("show " + Match).Contains("ChooseGameItem")));
                    // Matching before any game is chosen is refused with a message.
                    game.Run("call " + Match + " MatchGameDlg.OnClick_Match");
                    Assert.Contains("请先选择一款游戏", InRoom.Message());

                    // Alice waits, then cancels: out of the queue
                    ChooseMrJackAndMatch(game.Run);
                    Assert.True(game.WaitFor(() => game.Find(Match + "/MatchGame").activeSelf));
                    // The estimated wait is shown while she is queued.
                    Assert.Contains("预估时间：00:30", game.Run("show " + Match));
                    game.Run("call " + Match + " MatchGameDlg.OnClick_CloseMatchGameDlg");
                    game.Wait(0.5f);
                    Assert.False(game.Find(Match).activeSelf);
                    // The chosen game is saved in PlayerPrefs under MatchGameID and survives the
                    // cancel.
                    Assert.Equal("7", PlayerPrefs.GetString("MatchGameID"));

                    // both wait for MrJack: matched, ready, the game
                    game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_Match");
                    game.Wait(1);
                    // Alice matches without choosing again, so the saved choice from before is
                    // reused; only Bob goes through the choice steps.
                    game.Run("call " + Match + " MatchGameDlg.OnClick_Match");
                    ChooseMrJackAndMatch(bob.Send);
                    // Matched: the dialog counts readiness out of two, starting at zero.
                    Assert.True(game.WaitFor(() => game.Run("show " + Match).Contains("0/2 已就绪")));
                    Assert.Contains("200赏金", game.Run("show " + Match));
                    game.Run("call " + Match + " MatchGameDlg.OnClick_Ready");
                    Assert.True(game.WaitFor(() => game.Run("show " + Match).Contains("1/2 已就绪")));
                    // Each Ready is seen by both clients before the next one.
                    Assert.True(bob.WaitFor(Match, "1/2 已就绪"));
                    bob.Call(Match, "MatchGameDlg.OnClick_Ready");
                    Assert.True(game.WaitFor(() => game.Scene == "MrJack"));
                    // The room made by the match is flagged as matched on the server.
                    Assert.True(game.Server.Rooms.Single().Matched);
                }
            }
        }

        /// <summary>
        /// A full Uno round driven by pushes: seats, game start, cards, results, then Continue.
        /// </summary>
        [Fact]
        public void AfterTheGameOverContinueTakesThePlayerBackToTheRoomInTheHallWithTheNewGold()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Uno);
                int room = InRoom.Create(game, 3);
                int me = InRoom.UserId;
                // Seat list built from three ids: Alice's own and two negative ids; for example
                // -201 at index 1 gets nickname 乙1, seat 1, ready and online.
                game.Server.Push(room, InRoom.Env(120, "{\"playerlist\":[" + string.Join(",", new[] { me, -201, -202 }.Select((u, i) =>
                    "{\"userid\":" + u + ",\"nickname\":\"" + (u == me ? "甲" : "乙" + i) + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}")) + "]}"));
                // Naming this room and game 16 moves the client into the Uno scene.
                game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":16}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno"));
                game.Wait(0.5f);
                // Card lists per player, plus an entry with user id -1 holding one card.
                game.Server.Push(room, InRoom.Env(301, "[{\"userid\":" + me + ",\"cardList\":[1,2,3,4,5,6,31]},{\"userid\":-201,\"cardList\":[13,14,15,16,17,18,19]},{\"userid\":-202,\"cardList\":[39,40,41,42,43,44,45]},{\"userid\":-1,\"cardList\":[9]}]"));
                // A long fixed wait for the client to play out its dealing before the results
                // arrive.
                game.Wait(6);
                game.Server.Push(room, InRoom.Env(125, "[{\"userid\":" + me + ",\"nickname\":\"甲\",\"sortnum\":1,\"score\":60,\"addGold\":30},{\"userid\":-201,\"nickname\":\"乙1\",\"sortnum\":2,\"score\":0}]"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameOver")?.activeSelf == true));
                // Split on quotes takes the first quoted text in the dump, the gold change of 30
                // from the results.
                Assert.Equal("30", game.Run("show /Canvas/GameOver/textGold").Split('"')[1]);

                // The new gold comes from the server's user record, not from the 30 shown on the
                // result screen, as Me.gold must equal 1030 below.
                game.Server.FindUser("13800000001").Gold = 1030;   // what the server's end paid
                game.Run("call /Canvas/GameOver GameOverDlg.OnClick_GameContinue");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall" && game.Find("/Canvas/Room")?.activeSelf == true));
                Assert.Equal(1030, Me.gold);
                // Continue clears both the ended and the playing flags.
                Assert.False(Me.bIsGameEnd || Me.bIsPlaying);
                Assert.Contains("甲", game.Run("show " + Seats));
            }
        }

        /// <summary>
        /// 36 rooms, so two pages of 18, then one more drag than there are pages.
        /// </summary>
        [Fact]
        public void TheRoomListLoadsAPageAtATimeAndSaysWhenThereAreNoMore()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                // Each room gets its own owner account, created with the room.
                for (int i = 1; i <= 36; i++)   // two full pages
                    game.Server.OpenRoom(game.Server.AddUser("p" + i, "pw", "P" + i), (int)GameType.MrJack, "房" + i, 2);
                game.Login("alice", "pw1");
                EnterHall(game, GameType.MrJack);
                // Exactly one page is loaded on entering the Hall.
                Assert.True(game.WaitFor(() => Me.roomItemDataList.Count == 18));
                Assert.Contains("房18", game.Run("show /Canvas/Hall/ScrollView"));
                Assert.DoesNotContain("房19", game.Run("show /Canvas/Hall/ScrollView"));

                game.Run("call /Canvas/Hall HallDlg.OnDragUpEnd");   // the next page
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Hall/ScrollView").Contains("房36")));
                // A drag past the last page leaves the list as it is; the next drag gets the
                // message.
                game.Run("call /Canvas/Hall HallDlg.OnDragUpEnd");   // the third is past the last: the list stays
                game.Wait(0.5f);
                game.Run("call /Canvas/Hall HallDlg.OnDragUpEnd");
                Assert.Contains("没有更多房间了", InRoom.Message());
                // No duplicates were added by the extra drags.
                Assert.Equal(36, Me.roomItemDataList.Count);
            }
        }

        /// <summary>
        /// The rule page replaces the Hall and its back button brings the Hall back.
        /// </summary>
        [Fact]
        public void TheRuleButtonShowsTheGamesRulePageAndItsBackButtonTheHall()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Login("alice", "pw1");
                Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
                game.Run("call " + GameCell(GameType.MrJack) + " PKGameItem.OnClick_Start");
                Assert.True(game.WaitFor(() => game.Scene == "Hall", 10));
                // The rule URL list is indexed by game id minus one; the button is used only once
                // that entry is filled.
                Assert.True(game.WaitFor(() => Me.gameRuleUrlList[(int)GameType.MrJack - 1] != ""));
                game.Run("call /Canvas/Hall HallDlg.OnClick_Rule");
                game.Wait(0.5f);
                Assert.Equal("http://cdn.example/game/rule/7.html", game.Find("/Canvas/RuleIntroduce").GetComponent<WebViewDlg_New>().Url);
                // Opening the page must not have thrown inside the engine.
                Assert.Empty(EngineHost.Exceptions);
                // The Hall is hidden, not unloaded, while the rule page shows.
                Assert.False(game.Find("/Canvas/Hall").activeSelf);
                game.Run("call /Canvas/RuleIntroduce WebViewDlg_New.ReturnBtnClick");
                game.Wait(0.5f);
                Assert.True(game.Find("/Canvas/Hall").activeSelf);
            }
        }

        /// <summary>
        /// Root of the race list; RaceCell quotes its path for the same reason as PKList.
        /// </summary>
        const string Races = "/Canvas/UIRoot/ReUseUI/Competition";
        static string RaceCell(int n) => "\"" + Races + "/Loop Vertical Scroll Rect/m_Content/CompetitionItem[" + n + "]\"";

        /// <summary>
        /// Waits until race cells exist, so callers can address them by index.
        /// </summary>
        static void OpenRaces(Game game)
        {
            game.Run("call /Canvas/UIRoot/MainPanel/UpPanel/PK PKGameDlg.OnClick_Competition");
            Assert.True(game.WaitFor(() => game.Run("show " + Races).Contains("CompetitionItem")));
        }

        /// <summary>
        /// Fee check, sign-up, groups, then the start that seats Alice in the race room.
        /// </summary>
        [Fact]
        public void ARaceIsSignedUpForItsGroupsShownAndStartedIntoTheGroupsRoom()
        {
            using (var game = new Game())
            {
                GameServer.User alice = game.Server.AddUser("alice", "pw1", "Alice");
                GameServer.User bob = game.Server.AddUser("bob", "pw2", "Bob");
                // Cells follow this order: the 100-gold race is cell 0, the 5000-gold race cell 1.
                GameServer.Race race = game.Server.AddRace((int)GameType.MrJack, "杰克周赛", 100);
                GameServer.Race dear = game.Server.AddRace((int)GameType.MrJack, "杰克月赛", 5000);
                game.Login("alice", "pw1");
                OpenRaces(game);
                string list = game.Run("show " + Races);
                foreach (string text in new[] { "杰克周赛", "报名费：100金币", "杰克月赛", "报名费：5000金币", "决赛  距开始" })
                    Assert.Contains(text, list);

                // 5000 gold asked, 1000 had: refused
                game.Run("call " + RaceCell(1) + " CompetitionItem.OnClick_SignUp");
                Assert.Contains("需要花费5000金币，确定报名？", game.Run("show " + Races + "/AskSignUp"));
                game.Run("call " + Races + " CompetitionDlg.OnClick_AskSignUpDlgConfirm");
                game.Wait(0.5f);
                // The confirm is refused: Alice is not added to the dear race's players.
                Assert.DoesNotContain(alice.Id, dear.Players);

                game.Run("call " + RaceCell(0) + " CompetitionItem.OnClick_SignUp");
                game.Run("call " + Races + " CompetitionDlg.OnClick_AskSignUpDlgConfirm");
                Assert.True(game.WaitFor(() => game.Run("show " + RaceCell(0)).Contains("已报名")));
                // The fee is taken once: 1000 less 100.
                Assert.Equal(900, alice.Gold);
                game.Run("call " + RaceCell(0) + " CompetitionItem.OnClick_Schedule");
                // With only Alice signed up, asking for the schedule yields a waiting message
                // instead of groups.
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("等待其他选手报名中")));

                // Bob is added on the server directly, without a client sign-up, under the Sync
                // lock.
                lock (game.Server.Sync) race.Players.Add(bob.Id);   // Bob signs up too
                game.Run("call " + RaceCell(0) + " CompetitionItem.OnClick_Schedule");
                Assert.True(game.WaitFor(() => game.Run("show " + Races + "/Schedule").Contains("Alice  胜0场")));
                Assert.Contains("Bob  胜0场", game.Run("show " + Races + "/Schedule"));
                game.Run("call " + Races + "/Schedule CompetitionSubScheduleDlg.OnClick_Close");

                // the race starts: Alice goes into her group's room in the Hall
                game.Server.SetRaceState(race, 1);
                game.Run("call " + Races + " CompetitionDlg.OnDragDownEnd");
                Assert.True(game.WaitFor(() => game.Run("show " + RaceCell(0)).Contains("开始比赛")));
                // Once started, the same sign-up button enters the race instead of signing up.
                game.Run("call " + RaceCell(0) + " CompetitionItem.OnClick_SignUp");
                Assert.True(game.WaitFor(() => game.Scene == "Hall" && game.Run("show " + Seats).Contains("Alice")));
                Assert.True(Me.competitionMode);
                // The race room takes the race's name as its title.
                Assert.Equal("杰克周赛", game.Server.Rooms.Single().Title);
            }
        }

        /// <summary>
        /// Two ended races; the user ids after the state are the results, so Bob won the first and
        /// Alice the second.
        /// </summary>
        [Fact]
        public void AnEndedRacesWinnerTakesTheRewardAndOthersAreOfferedNone()
        {
            using (var game = new Game())
            {
                GameServer.User alice = game.Server.AddUser("alice", "pw1", "Alice");
                GameServer.User bob = game.Server.AddUser("bob", "pw2", "Bob");
                // Fees of 0, so Alice keeps her 1000 gold until the reward.
                GameServer.Race lost = game.Server.AddRace((int)GameType.MrJack, "杰克周赛", 0);
                GameServer.Race won = game.Server.AddRace((int)GameType.MrJack, "杰克月赛", 0);
                lost.Players.AddRange(new[] { alice.Id, bob.Id });
                won.Players.AddRange(new[] { alice.Id, bob.Id });
                game.Server.SetRaceState(lost, 2, bob.Id);
                game.Server.SetRaceState(won, 2, alice.Id, bob.Id);
                game.Login("alice", "pw1");
                OpenRaces(game);
                // Cell 0 is the race Bob won.
                Assert.Contains("已结束", game.Run("show " + RaceCell(0)));

                game.Run("call " + RaceCell(0) + " CompetitionItem.OnClick_Detail");   // Bob won that one: no reward button
                Assert.Contains("第1名：10钻石 1000金币 0元", game.Run("show " + Races + "/Detail"));
                // Alice did not win this race, so no reward button is shown.
                Assert.False(game.Find(Races + "/Detail/ButtonReward").activeSelf);
                game.Run("call " + Races + " CompetitionDlg.OnClick_Return");
                Assert.False(game.Find(Races + "/Detail").activeSelf);

                game.Run("call " + RaceCell(1) + " CompetitionItem.OnClick_Detail");
                game.Run("click " + Races + "/Detail/ButtonReward");
                // Only the reward of 1000 is added to the starting 1000.
                Assert.True(game.WaitFor(() => Me.gold == 1000 + 1000));
                // The button hides after the claim, so the same reward cannot be taken again
                // through it.
                Assert.False(game.Find(Races + "/Detail/ButtonReward").activeSelf);
            }
        }

        /// <summary>
        /// Starting Duel while MrJack still runs asks first; cancel stays, confirm goes back to
        /// MrJack.
        /// </summary>
        [Fact]
        public void StartingAnotherGameWhileOnesStillRunningAsksAndGoesBackToTheRunningOne()
        {
            using (var game = new Game())
            using (PlayerProcess bob = AliceAndBobsRoom(game))
            {
                RestartDuringTheGame(game, bob);
                const string Ask = "/Canvas/UIRoot/PopWindow/CheckInOtherGameDlg";
                game.Run("call " + GameCell(GameType.Duel) + " PKGameItem.OnClick_Start");
                // The question names the running game, MrJack, by its displayed title.
                Assert.True(game.WaitFor(() => game.Run("show " + Ask).Contains("您正在《杰克先生》的房间中，是否返回该游戏？")));
                game.Run("call " + Ask + " CheckInOtherGameDlg.OnClick_Cancel");   // stays
                game.Wait(0.5f);
                Assert.Null(game.Find(Ask));
                // After cancelling, the dialog is gone and the client is still in the Login scene,
                // where the PK list lives.
                Assert.Equal("Login", game.Scene);

                game.Run("call " + GameCell(GameType.Duel) + " PKGameItem.OnClick_Start");
                Assert.True(game.WaitFor(() => game.Find(Ask) != null));
                game.Run("call " + Ask + " CheckInOtherGameDlg.OnClick_Confirm");
                Assert.True(game.WaitFor(() => game.Scene == "MrJack"));
                // The client's current game id is MrJack, not the Duel that was clicked.
                Assert.Equal((int)GameType.MrJack, Me.gameid);
            }
        }
}
}
