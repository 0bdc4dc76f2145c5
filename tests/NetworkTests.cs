/*
 * Drives the lobby's network flow end to end through a Game and extra PlayerProcess instances, one
 * per player, with each test seeding the server's users first. Player processes are steered by
 * object path and method name, while the main game is steered through Run command strings whose
 * output is matched as text. EnterHall, CreateRoom and Join chain those steps in the order the UI
 * needs: game list, then hall, then room. Assertions read the shared client state through Me and
 * the server's recorded rooms and messages.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The lobby's network jobs: login, the loudspeaker channel, the game list, halls, rooms and the room channel.</summary>
    public class NetworkTests
    {
        /// <summary>
        /// Carries its own double quotes because the path contains spaces; {0} takes the item's
        /// index in the list.
        /// </summary>
        const string PKList = "\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[{0}]\"";
        const string RoomList = "/Canvas/Hall/ScrollView/m_Content";

        /// <summary>
        /// Expression-bodied, so each read fetches the current NetManager's userData, which still
        /// works after the game restarts.
        /// </summary>
        static UserData Me => NetManager.Instance().userData;

        // the PK list cell of that game (the list is the server's catalogue, the same for every player)
        static string GameCell(GameType game) => string.Format(PKList, Me.fightList.FindIndex(g => g.gameLaunchId == (int)game));

        /// <summary>
        /// Enters the hall of one game on the main client, and fails with the command's output plus
        /// a dump of /Canvas if the Hall scene never loads.
        /// </summary>
        static void EnterHall(Game game, GameType type)
        {
            // The catalogue must arrive first: with an empty fightList, FindIndex gives -1 and the
            // cell path would be PKGameItem[-1].
            Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
            string said = game.Run("call " + GameCell(type) + " PKGameItem.OnClick_Start");
            Assert.True(game.WaitFor(() => game.Scene == "Hall"), said + game.Run("show /Canvas"));
        }

        /// <summary>
        /// Takes another player from the game list through the create-room dialog, and returns only
        /// once the room's title bar shows the given title.
        /// </summary>
        static void CreateRoom(PlayerProcess player, string cell, string title, string password = "")
        {
            player.Call(cell, "PKGameItem.OnClick_Start");
            // The hall has to be up, shown by ImageTitle, before its create-room button is called.
            Assert.True(player.WaitFor("/Canvas/Hall", "ImageTitle"));
            player.Call("/Canvas/Hall", "HallDlg.OnClick_CreatRoom");
            player.Type("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName", title);
            // An empty password leaves the password field untouched, which gives an open room.
            if (password.Length > 0) player.Type("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomPwd", password);
            player.Call("/Canvas/CreateRoom", "CreateRoomDlg.OnClick_Create");
            Assert.True(player.WaitFor("/Canvas/Room/ImageTop/Title", title));
        }

        [Fact]
        public void BootReadsTheConfigAndLogsInAgainWithTheSavedCredentials()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Login("alice", "pw1");
                Assert.Equal("Alice", Me.nickname);

                // After the restart the user id is back to -1, yet the nickname comes back and the
                // loudspeaker reconnects, so the login runs again from saved data.
                game.Restart();
                Assert.Equal(-1, Me.userid);
                Assert.True(game.WaitFor(() => game.Scene == "Login"));
                Assert.True(game.WaitFor(() => NetManager.Instance().IsLoudspeakerClientConnected()));
                Assert.Equal("Alice", Me.nickname);
                Assert.Contains("\"Alice\"", game.Run("show /Canvas/UIRoot/MainPanel/UpPanel/PK/txtName"));
            }
        }

        [Fact]
        public void LoginRefusesAWrongPasswordThenLogsInAndTheLoudspeakerReachesThePKPage()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Login("alice", "bad");
                // A refused login leaves userid at its logged-out value of -1.
                Assert.Equal(-1, Me.userid);
                Assert.Contains("密码错误", game.Run("show /Canvas/messageBox"));

                game.Login("alice", "pw1");
                Assert.Contains("\"Alice\"", game.Run("show /Canvas/UIRoot/MainPanel/UpPanel/PK/txtName"));
                Assert.True(game.WaitFor(() => NetManager.Instance().IsLoudspeakerClientConnected()));

                // The outer JSON's data field is itself a JSON string, hence the double escaping;
                // the client is expected to record it as "[nickname]msg".
                game.Server.Louder(Me.userid, "{\"data\":\"{\\\"nickname\\\":\\\"Bob\\\",\\\"msg\\\":\\\"hello\\\"}\"}");
                Assert.True(game.WaitFor(() => NetManager.Instance().netLoudspeaker.louderRecords.Contains("[Bob]hello")));
                // The record reaching louderRecords does not mean the PK page shows it yet, so
                // this wait is given a limit of 30.
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/UIRoot/MainPanel/UpPanel/PK/MaskFi").Contains("[Bob]hello"), 30));
            }
        }

        [Fact]
        public void TwoPlayersMeetInARoomStartTheGameAndTheServerReachesIt()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Server.AddUser("bob", "pw2", "Bob");
                using (PlayerProcess bob = game.StartPlayer())
                {
                    bob.Login("bob", "pw2");
                    game.Login("alice", "pw1");
                    // GameCell reads fightList, so the catalogue must be loaded before Bob's cell
                    // path is built.
                    Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
                    CreateRoom(bob, GameCell(GameType.MrJack), "杰克房");

                    // Alice picks the game: its hall lists Bob's room; she joins it
                    EnterHall(game, GameType.MrJack);
                    Assert.True(game.WaitFor(() => game.Run("show " + RoomList).Contains("杰克房")));
                    // This wait's result is not asserted; it only delays until the game clock
                    // passes 2.5.
                    game.WaitFor(() => Time.time > 2.5f);   // the hall refuses clicks faster than that
                    game.Run("call " + RoomList + "/RoomItem RoomItem.OnClick_EnterRoom");
                    Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("Bob")));
                    Assert.Contains("Alice", game.Run("show /Canvas/Room/PlayerInfoRoot"));
                    Assert.True(bob.WaitFor("/Canvas/Room/PlayerInfoRoot", "Alice"));

                    // both ready: the server starts, Switch loads the game for both
                    game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
                    bob.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    Assert.True(game.WaitFor(() => game.Scene == "MrJack"));
                    Assert.True(bob.WaitFor("/UIMain/Camera/Canvas/PanelMain/PanelBottom/UIGamePanel/bg_border/RoomInfo", "杰克房"));

                    // the server's game part: a pushed message reaches MrJack's handler
                    int roomId = Me.curRoomData.roomid;
                    // The body is escaped JSON nested in the message, and Push's result shows
                    // whether the server found the room to deliver it to.
                    Assert.True(game.Server.Push(roomId, "{\"code\":200,\"fromserver\":true,\"body\":\"{\\\"canoperate\\\":1}\"}"));
                    Assert.True(game.WaitFor(() => MrJack_GameDefaultManager.Instance.Canoperate == 1));
                }
            }
        }

        /// <summary>
        /// Joins the first room listed in a game's hall for a player process, mirroring what the
        /// main client does by hand in the tests.
        /// </summary>
        static void Join(PlayerProcess player, string cell)
        {
            player.Call(cell, "PKGameItem.OnClick_Start");
            Assert.True(player.WaitFor(RoomList, "RoomItem"));
            // The path names RoomItem without an index, so the first room in the list is the one
            // entered.
            player.Wait(2.5f);   // the hall refuses clicks faster than that
            player.Call(RoomList + "/RoomItem", "RoomItem.OnClick_EnterRoom");
            Assert.True(player.WaitFor("/Canvas/Room/PlayerInfoRoot", "TextName"));
        }

        [Fact]
        public void JoiningARoomAlreadyInGameWatchesItAndAsksTheServerForTheGame()
        {
            using (var game = new Game())
            {
                // Each user's nickname equals the login name, and all share the password "pw".
                foreach (string name in new[] { "alice", "bob", "carol" }) game.Server.AddUser(name, "pw", name);
                // Records every room message as "userId text", so a later check can find one sent
                // by a given user through its prefix.
                var said = new System.Collections.Concurrent.ConcurrentQueue<string>();
                game.Server.RoomMessage += (room, userId, text) => said.Enqueue(userId + " " + text);
                using (PlayerProcess bob = game.StartPlayer())
                using (PlayerProcess carol = game.StartPlayer())
                {
                    bob.Login("bob", "pw");
                    carol.Login("carol", "pw");
                    game.Login("alice", "pw");
                    Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
                    CreateRoom(bob, GameCell(GameType.Dominion), "领地");
                    Join(carol, GameCell(GameType.Dominion));
                    bob.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    carol.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    // A null path with Dominion_AudioManager is the sign used here that Carol's
                    // game has loaded, which means the room has started.
                    Assert.True(carol.WaitFor(null, "Dominion_AudioManager"));

                    EnterHall(game, GameType.Dominion);
                    // Waits for the status text the hall shows for a room already in game before
                    // trying to enter it.
                    Assert.True(game.WaitFor(() => game.Run("show " + RoomList).Contains("已开始")));
                    game.WaitFor(() => Time.time > 2.5f);
                    game.Run("call " + RoomList + "/RoomItem RoomItem.OnClick_EnterRoom");
                    Assert.True(game.WaitFor(() => game.Scene == "Dominion"));
                    // Passes only once the server has a room message from Alice's own user id that
                    // contains 710.
                    Assert.True(game.WaitFor(() => said.Any(m => m.StartsWith(Me.userid + " ") && m.Contains("710"))));

                    // the server's answer (a DataSync for this user) sets the game's watch mode
                    game.Server.Push(Me.curRoomData.roomid, "{\"code\":100,\"fromserver\":true,\"body\":\"{\\\"userid\\\":" + Me.userid + "}\"}");
                    Assert.True(game.WaitFor(() => Dominion_Data.runMode == Dominion_RunMode.Watch));
                }
            }
        }

        [Fact]
        public void ARoomRefusesAWrongPasswordAndStartsOnlyWhenEveryoneIsReady()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Server.AddUser("bob", "pw2", "Bob");
                using (PlayerProcess bob = game.StartPlayer())
                {
                    bob.Login("bob", "pw2");
                    game.Login("alice", "pw1");
                    Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
                    // Bob's room is created with password 123, so the next steps enter with 321
                    // first and then with 123.
                    CreateRoom(bob, GameCell(GameType.MrJack), "密室", "123");
                    EnterHall(game, GameType.MrJack);
                    Assert.True(game.WaitFor(() => game.Run("show " + RoomList).Contains("密室")));
                    game.WaitFor(() => Time.time > 2.5f);

                    // a wrong password: refused, Alice stays in the hall
                    game.Run("call " + RoomList + "/RoomItem RoomItem.OnClick_EnterRoom");
                    game.Run("type /Canvas/Hall/AskInputPwd/ImageBG/InputField 321");
                    game.Run("call /Canvas/Hall HallDlg.OnClick_EnterPwdRoom");
                    // A fixed pause rather than a wait on a condition, because the check is that
                    // nothing changes apart from the message box.
                    game.Wait(0.5f);
                    Assert.Contains("密码错误", game.Run("show /Canvas/messageBox"));
                    // A room id of zero or less means Alice is in no room.
                    Assert.True(Me.curRoomData.roomid <= 0);

                    // the right one: in
                    game.Wait(2.5f);
                    game.Run("call " + RoomList + "/RoomItem RoomItem.OnClick_EnterRoom");
                    game.Run("type /Canvas/Hall/AskInputPwd/ImageBG/InputField 123");
                    game.Run("call /Canvas/Hall HallDlg.OnClick_EnterPwdRoom");
                    Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("Bob")));

                    // only Alice ready: no start
                    game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
                    game.Wait(1);
                    Assert.Equal("Hall", game.Scene);
                    // Single also asserts that the server holds exactly one room; Status 0 means
                    // it has not started.
                    Assert.Equal(0, game.Server.Rooms.Single().Status);
                    // ImageReady in the room's player list shows that Alice's ready state reached
                    // the room.
                    Assert.Contains("ImageReady", game.Run("show /Canvas/Room/PlayerInfoRoot"));

                    bob.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    Assert.True(game.WaitFor(() => game.Scene == "MrJack"));
                }
            }
        }
    }
}
