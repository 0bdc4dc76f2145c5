/*
 * Checks the lobby's social features end to end, mostly with two clients on one test server. This
 * process logs in as alice and a second PlayerProcess logs in as bob; each is driven by path
 * commands and read back through its shown UI tree. MakeRoom and MeetInARoom bring both into the
 * same room through the main panel and the Hall, and the room-based tests start from there. The
 * server's user records are read and set to check gold, charm and invite states. Single-client
 * tests push server messages by hand or inspect what the sharing and MobLink libraries received.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The lobby's social jobs: friends and private chat, the loudspeaker, invitations and pushes, room chat, gifts, voice.</summary>
    public class SocialTests
    {
        /// <summary>
        /// A path format with the game's index in the PK list. The surrounding quotes keep the path
        /// one argument, since its parts contain spaces.
        /// </summary>
        const string PKList = "\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[{0}]\"";
        const string RoomList = "/Canvas/Hall/ScrollView/m_Content";
        const string ReUseUI = "/Canvas/UIRoot/ReUseUI";

        /// <summary>
        /// This process's lobby data only. bob's state is seen only through what his process shows.
        /// </summary>
        static UserData Me => NetManager.Instance().userData;

        /// <summary>
        /// Finds the game's index in fightList by launch id. A game missing from the list gives
        /// index -1, and so a path that finds nothing.
        /// </summary>
        static string GameCell(GameType game) => string.Format(PKList, Me.fightList.FindIndex(g => g.gameLaunchId == (int)game));

        /// <summary>The player makes a room of that game in its Hall, from the main panel.</summary>
        static void MakeRoom(Game game, GameType type)
        {
            // The index lookup needs fightList filled, which happens after login, so it waits for
            // that first.
            Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
            game.Run("call " + GameCell(type) + " PKGameItem.OnClick_Start");
            Assert.True(game.WaitFor(() => game.Scene == "Hall"));
            game.Run("call /Canvas/Hall HallDlg.OnClick_CreatRoom");
            // The room is named 茶话会, and the title showing that name is the sign the room was
            // made.
            game.Run("type /Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName 茶话会");
            game.Run("call /Canvas/CreateRoom CreateRoomDlg.OnClick_Create");
            Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/ImageTop/Title").Contains("茶话会")));
        }

        /// <summary>Alice (this process) logs in and makes a room of that game in its Hall; Bob (the player process) logs in and joins it from his Hall.</summary>
        static void MeetInARoom(Game game, PlayerProcess bob, GameType type = GameType.Dominion)
        {
            // bob logs in before the room exists, so his Hall lists it when he opens it.
            bob.Login("bob", "pw");
            game.Login("alice", "pw");
            MakeRoom(game, type);

            bob.Call(GameCell(type), "PKGameItem.OnClick_Start");
            // His Hall shows a RoomItem once the room is there, and that first item is the one
            // entered.
            Assert.True(bob.WaitFor(RoomList, "RoomItem"));
            bob.Wait(2.5f);   // the hall refuses clicks faster than that
            bob.Call(RoomList + "/RoomItem", "RoomItem.OnClick_EnterRoom");
            // Both sides must list the other in their seats before the test goes on.
            Assert.True(bob.WaitFor("/Canvas/Room/PlayerInfoRoot", "alice"));
            Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("bob")));
        }

        static Game TwoPlayers()
        {
            // Each test makes its own server with both users, and the caller disposes the game.
            var game = new Game();
            game.Server.AddUser("alice", "pw", "alice");
            game.Server.AddUser("bob", "pw", "bob");
            return game;
        }

        [Fact]
        public void AFriendAddedInTheRoomGetsAPrivateMessageInTheGangTab()
        {
            using (var game = TwoPlayers())
            using (PlayerProcess bob = game.StartPlayer())
            {
                MeetInARoom(game, bob);

                // Alice taps Bob's seat: the gift dialog; add him as a friend
                game.Run("call /Canvas/Room/PlayerInfoRoot/1 RoomMemberItem.OnClick_Avatar");
                // Seat 1 in alice's room is bob. His avatar opens the gift dialog, and its
                // add-friend button adds him.
                game.Run("call /Canvas/Room/ImageGift GiftDlg.OnClick_AddFriend");
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/messageBox").Contains("添加好友成功")));

                // back on the main panel, the Gang tab: the chat list is empty; the friend list holds Bob
                game.Run("call /Canvas/Room RoomDlg.OnClick_Return");
                // Leaving the room and then the Hall lands in the Login scene, where the main
                // panel lives.
                game.Run("call /Canvas/Hall HallDlg.OnClick_ReturnNews");
                Assert.True(game.WaitFor(() => game.Scene == "Login"));
                // Bottom button 3 is the Gang tab.
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 3");
                game.Wait(1);
                game.Run("call /Canvas/UIRoot/MainPanel/UpPanel/Gang/Friend FriendDlg.OnClick_FriendList");
                Assert.True(game.WaitFor(() => game.Run("show " + ReUseUI + "/FriendList(Clone)").Contains("bob")));

                // Bob's line opens the chat; an empty message is not sent, a typed one is
                game.Run("click \"" + ReUseUI + "/FriendList(Clone)/content/prefabFriendItem(Clone)\"");
                Assert.True(game.WaitFor(() => game.Find(ReUseUI + "/FriendChat(Clone)") != null));
                // This first send has an empty input and adds nothing.
                game.Run("call \"" + ReUseUI + "/FriendChat(Clone)\" FriendChatDlg.OnClick_Send");
                game.Run("type \"" + ReUseUI + "/FriendChat(Clone)/inputMsg\" 今晚来一局？");
                game.Run("call \"" + ReUseUI + "/FriendChat(Clone)\" FriendChatDlg.OnClick_Send");
                Assert.True(game.WaitFor(() => game.Run("show \"" + ReUseUI + "/FriendChat(Clone)/content\"").Contains("alice：今晚来一局？")));
                // There is one line only, so the empty send added no blank one.
                Assert.Single(game.Find(ReUseUI + "/FriendChat(Clone)/content").transform.Cast<Transform>());

                // Bob's friends button on the PK page lists Alice with her line
                bob.Call("/Canvas/Room", "RoomDlg.OnClick_Return");
                // bob goes back the same way. His PK page's friend button then shows alice's line,
                // so the message reached him through the server.
                bob.Call("/Canvas/Hall", "HallDlg.OnClick_ReturnNews");
                Assert.True(bob.WaitFor(null, "MainPanel"));
                bob.Call("/Canvas/UIRoot/MainPanel/UpPanel/PK", "PKGameDlg.OnClick_Friend");
                Assert.True(bob.WaitFor(ReUseUI + "/Friend", "今晚来一局？"));
            }
        }

        [Fact]
        public void ALoudspeakerLineWithTheRoomReachesTheOtherPlayerAndItsLinkEntersTheRoom()
        {
            using (var game = TwoPlayers())
            using (PlayerProcess bob = game.StartPlayer())
            {
                bob.Login("bob", "pw");
                game.Login("alice", "pw");
                MakeRoom(game, GameType.Dominion);

                // the loudspeaker panel of the room: an empty line is refused; 10 gold it costs, Alice has 5
                game.Run("call /Canvas/Room RoomDlg.OnClick_ImageTrump");
                // A send with nothing typed is refused at once, before gold is considered.
                game.Run("call /Canvas/NotificationDlg NotificationDlg.Onclick_ButtonSend");
                Assert.Contains("发送内容不能为空", InRoom.Message());
                // The server's record of alice. The send is charged against the Gold set here.
                GameServer.User alice = game.Server.FindUser("alice");
                alice.Gold = 5;
                game.Run("type /Canvas/NotificationDlg/inputField 缺一人，速来");
                game.Run("call /Canvas/NotificationDlg NotificationDlg.Onclick_ButtonSend");
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("金币不足")));
                // A refused send charges nothing.
                Assert.Equal(5, alice.Gold);

                alice.Gold = 100;
                game.Run("type /Canvas/NotificationDlg/inputField 缺一人，速来");
                game.Run("call /Canvas/NotificationDlg NotificationDlg.Onclick_ButtonSend");
                // With 100 gold the line is recorded as [alice] followed by the text, and 10 is
                // taken.
                Assert.True(game.WaitFor(() => NetManager.Instance().netLoudspeaker.louderRecords.Contains("[alice]缺一人，速来")));
                Assert.Equal(90, alice.Gold);

                // Bob, on the main panel, sees the line scroll by with its room link, and follows it into the room
                Assert.True(bob.WaitFor("/Canvas/LoudspeakerInGame", "[alice]缺一人，速来", 5, 0.1f));
                // bob's scrolling line carries an enter-room button, and following it seats him in
                // alice's room.
                Assert.Contains("ButtonEnterRoom", bob.Show("/Canvas/LoudspeakerInGame"));
                bob.Call("/Canvas/LoudspeakerInGame", "LoudspeakerInGame.OnClick_EnterRoom");
                Assert.True(bob.WaitFor("/Canvas/Room/PlayerInfoRoot", "alice"));
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("bob")));
            }
        }

        [Fact]
        public void AnInvitationIsPushedToTheOtherPlayerWhoDeclinesTheCallAndAcceptsTheInvite()
        {
            using (var game = TwoPlayers())
            using (PlayerProcess bob = game.StartPlayer())
            {
                bob.Login("bob", "pw");
                game.Login("alice", "pw");
                MakeRoom(game, GameType.Dominion);
                const string Popup = "/Canvas/UIRoot/PopWindow/ReceiveInviteDlg";

                // calling the recent players: Bob's phone gets the push, he closes it: refused
                game.Run("call /Canvas/Room RoomDlg.OnClick_CallRoomMember");
                // Calling the room members reports success, and bob gets a push whose popup names
                // alice.
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("邀请成功")));
                Assert.True(bob.WaitFor(Popup, "alice邀请你一起玩"));
                // Closing the popup declines it: invite 1 goes to state 2 on the server, and the
                // popup leaves bob's window.
                bob.Click(Popup + "/ButtonClose");
                Assert.True(game.WaitFor(() => game.Server.GetInvite(1)?.State == 2));
                bob.Wait(0.1f);
                Assert.DoesNotContain("ReceiveInviteDlg", bob.Show("/Canvas/UIRoot/PopWindow"));

                // the invite panel: no friends yet; the recent players' tab lists Bob; inviting nobody is refused
                game.Run("call /Canvas/Room RoomDlg.OnClick_Invite");
                // On the friends tab the hint says there are no friends, since none were added in
                // this test.
                game.Run("call /Canvas/Room RoomDlg.OnClick_InviteType_GameFriend");
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("你还有没添加好友")));
                game.Run("click /Canvas/Room/Invite/Info/ToggleGroup/Recent");
                // The Recent toggle is clicked and its value change is called with true, which
                // fills the list with recent players, bob among them.
                game.Run("call /Canvas/Room/Invite InviteSubDlg.OnValueChanged true");
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/Invite/Info/ScrollView").Contains("bob")));
                // Inviting with no one ticked is refused. Ticking bob's item and inviting then
                // closes the invite panel.
                game.Run("call /Canvas/Room/Invite InviteSubDlg.OnClick_Invite");
                Assert.Contains("你还没有选择玩家", InRoom.Message());
                game.Run("call /Canvas/Room/Invite/Info/ScrollView/m_Content/InvitePlayerItem InvitePlayerItemUI.OnValueChange true");
                game.Run("call /Canvas/Room/Invite InviteSubDlg.OnClick_Invite");
                Assert.True(game.WaitFor(() => game.Find("/Canvas/Room/Invite") == null));

                // Bob goes: he is in Alice's room
                Assert.True(bob.WaitFor(Popup, "alice邀请你一起玩"));
                // Go on the second invite takes bob into the room and sets that invite to state 1.
                bob.Click(Popup + "/ButtonGo");
                Assert.True(bob.WaitFor("/Canvas/Room/PlayerInfoRoot", "alice"));
                Assert.Equal(1, game.Server.GetInvite(2).State);
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("bob")));
            }
        }

        [Fact]
        public void AChatLineInTheRoomFliesAsBarrageForTheOtherPlayer()
        {
            using (var game = TwoPlayers())
            using (PlayerProcess bob = game.StartPlayer())
            {
                MeetInARoom(game, bob);
                // The first send has an empty input. Only the typed line shows, under alice's
                // name.
                game.Run("call /Canvas/Room RoomDlg.OnClick_Chat");
                game.Run("call /Canvas/Room/Chat ChatDlg.OnClick_Send");
                game.Run("type /Canvas/Room/Chat/inputChat 我先手");
                game.Run("call /Canvas/Room/Chat ChatDlg.OnClick_Send");
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/Chat/chatContent").Contains("alice：我先手")));
                // bob sees the line fly as barrage before he opens his own chat dialog, which
                // lists it too.
                Assert.True(bob.WaitFor("/Canvas/Room/Barrage", "我先手", 5, 0.1f));
                bob.Call("/Canvas/Room", "RoomDlg.OnClick_Chat");
                string chat = bob.Show("/Canvas/Room/Chat/chatContent");
                Assert.Contains("alice：我先手", chat);
                // Me is this process's data. Its single chat item shows the empty send stored
                // nothing.
                Assert.Single(Me.chatItemDataList);
            }
        }

        [Fact]
        public void AGiftSentInTheRoomPlaysForBothAndCostsItsGold()
        {
            using (var game = TwoPlayers())
            using (PlayerProcess bob = game.StartPlayer())
            {
                MeetInARoom(game, bob);
                GameServer.User alice = game.Server.FindUser("alice"), bobUser = game.Server.FindUser("bob");
                // bob's avatar opens the gift dialog with his name, and gift 1 there is priced 50.
                game.Run("call /Canvas/Room/PlayerInfoRoot/1 RoomMemberItem.OnClick_Avatar");
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/ImageGift").Contains("TextName [Text \"bob\"]")));
                Assert.Contains("TextPrice [Text \"50\"]", game.Run("show /Canvas/Room/ImageGift/BoomGiftInfo/ImageGiftInfos/Gift1"));
                // With 20 gold, gift 1 at 50 is refused. Gift 0 then goes through and costs 10,
                // leaving 10.
                alice.Gold = 20;
                game.Run("call /Canvas/Room/ImageGift GiftDlg.OnClick_SendGift 1");
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("金币不足")));
                game.Run("call /Canvas/Room/ImageGift GiftDlg.OnClick_SendGift 0");
                // Both clients show the ImageGift1 clone, each awaited within 2.
                Assert.True(bob.WaitFor("/Canvas", "ImageGift1(Clone)", 2, 0.1f));
                Assert.True(game.WaitFor(() => game.Run("show /Canvas").Contains("ImageGift1(Clone)"), 2));
                Assert.Equal(10, alice.Gold);
                // bob's charm (Meili) reaches 1 from the gift.
                Assert.Equal(1, bobUser.Meili);
            }
        }

        [Fact]
        public void TheRoomJoinsItsVoiceRoomAndTheMicAndSpeakerIconsFollowTheSwitches()
        {
            using (var game = TwoPlayers())
            using (PlayerProcess bob = game.StartPlayer())
            {
                MeetInARoom(game, bob);
                const string Bottom = "/Canvas/Room/ImageBottomBg";
                // both joined the room's voice: mic and speaker on, each told the room his voice member id
                Assert.True(game.WaitFor(() => game.Run("show " + Bottom).Contains("sprMicOn")));
                Assert.Contains("sprSpeakerOn", game.Run("show " + Bottom));
                Assert.True(bob.WaitFor(Bottom, "sprMicOn"));
                int bobId = game.Server.FindUser("bob").Id;
                // alice's copy of the member list learns bob's voice member id once his join is
                // reported.
                Assert.True(game.WaitFor(() => Me.GetRoomMemberDataByUserID(bobId)?.voiceMemberID > 0));

                // Mic and speaker each switch off once, and then the mic alone switches back on,
                // so the two switches are independent.
                game.Run("call /Canvas/Room RoomDlg.OnClick_Mic");
                game.Run("call /Canvas/Room RoomDlg.OnClick_Speaker");
                Assert.Contains("ButtonMic [Image sprMicOff]", game.Run("show " + Bottom));
                Assert.Contains("ButtonSpeaker [Image sprSpeakerOff]", game.Run("show " + Bottom));
                game.Run("call /Canvas/Room RoomDlg.OnClick_Mic");
                Assert.Contains("ButtonMic [Image sprMicOn]", game.Run("show " + Bottom));

                // out of the room the voice room is left: the mic can't be switched on
                game.Run("call /Canvas/Room RoomDlg.OnClick_Return");
                game.Wait(0.5f);
                // Half a second after leaving, the controller holds the mic off and refuses to
                // switch it on.
                Assert.False(GVoiceController.Instance().GetMicStatus());
                Assert.False(GVoiceController.Instance().SwitchMic());
            }
        }

        [Fact]
        public void FollowingAPlayerTakesMeIntoHisRoomOnceHeIsInOne()
        {
            using (var game = TwoPlayers())
            using (PlayerProcess bob = game.StartPlayer())
            {
                bob.Login("bob", "pw");
                game.Login("alice", "pw");
                // Alice adds Bob by his id on her friend list, opens it again and follows Bob from his line
                const string Friends = ReUseUI + "/FriendList(Clone)";
                // Bottom button 3 is the Gang tab, and the friend list opens as a clone under
                // ReUseUI.
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 3");
                game.Run("call /Canvas/UIRoot/MainPanel/UpPanel/Gang/Friend FriendDlg.OnClick_FriendList");
                Assert.True(game.WaitFor(() => game.Find(Friends) != null));
                // Friends are added by their numeric user id, typed into the list's input.
                Player.Commands.Type(Friends + "/inputFriendID", game.Server.FindUser("bob").Id.ToString());
                Player.Commands.Call(Friends, "FriendListDlg.OnClick_AddFriend");
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("添加好友成功")));
                // The list is closed and opened again so that it reloads with bob on it.
                Player.Commands.Call(Friends, "FriendListDlg.OnClick_Return");
                game.Run("call /Canvas/UIRoot/MainPanel/UpPanel/Gang/Friend FriendDlg.OnClick_FriendList");
                Assert.True(game.WaitFor(() => Player.Commands.Show(Friends).Contains("bob")));
                const string Follow = Friends + "/content/prefabFriendItem(Clone)/Follow";
                // Following a friend who is in no room is refused with a hint.
                Player.Commands.Click(Follow);
                Assert.True(game.WaitFor(() => InRoom.Message().Contains("当前用户不在游戏房间")));

                // bob makes a room of his own from the Dominion Hall, named 跟我来.
                Assert.True(bob.WaitFor(null, "PKGameItem"));
                bob.Call(GameCell(GameType.Dominion), "PKGameItem.OnClick_Start");
                Assert.True(bob.WaitFor("/Canvas/Hall", "ImageTitle"));
                bob.Call("/Canvas/Hall", "HallDlg.OnClick_CreatRoom");
                bob.Type("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName", "跟我来");
                bob.Call("/Canvas/CreateRoom", "CreateRoomDlg.OnClick_Create");
                Assert.True(bob.WaitFor("/Canvas/Room/ImageTop/Title", "跟我来"));

                // The same follow button now takes alice to the Hall scene and into bob's room.
                Player.Commands.Click(Follow);
                Assert.True(game.WaitFor(() => game.Scene == "Hall"));
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/ImageTop/Title").Contains("跟我来")));
                Assert.True(bob.WaitFor("/Canvas/Room/PlayerInfoRoot", "alice"));
            }
        }

        [Fact]
        public void ABroadcastPushOpensItsPageAndABattleReportPushItsReplay()
        {
            using (var game = new Game())
            {
                int me = game.Server.AddUser("alice", "pw", "alice").Id;
                game.Login("alice", "pw");
                // Pushtype 2 is a broadcast that carries a page address, a title and a description
                // to confirm.
                var broadcast = new System.Text.Json.Nodes.JsonObject
                {
                    ["pushtype"] = "2", ["url"] = "http://news.example/event", ["title"] = "周末活动", ["urldesc"] = "周末活动开始了，去看看？",
                };
                game.Server.PushTo(me.ToString(), "周末活动", broadcast);
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/ConfirmDlg").Contains("周末活动开始了，去看看？")));
                // Confirming opens the web view with the pushed title and address.
                game.Run("call /Canvas/ConfirmDlg ConfirmDlg.OnClick_Confirm");
                game.Wait(0.5f);
                Assert.Contains("周末活动", game.Run("show /Canvas/WebView"));
                Assert.Equal("http://news.example/event", game.Find("/Canvas/WebView").GetComponent<WebViewDlg_New>().Url);
                Assert.Empty(EngineHost.Exceptions);

                // a battle report of a game this version doesn't know is refused; one of a known game loads its replay
                string report = DESEncrypt.Encrypt("http://cdn.example/record/1.txt");
                // Pushtype 4 is a battle report whose reportTxt holds the record address encrypted
                // by DESEncrypt. A game id the client doesn't know is refused on confirm.
                game.Server.PushTo(me.ToString(), "战报", new System.Text.Json.Nodes.JsonObject
                {
                    ["pushtype"] = "4", ["gameid"] = "999", ["reportTxt"] = report, ["content"] = "好友分享了一局战报",
                });
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/ConfirmDlg").Contains("好友分享了一局战报")));
                game.Run("call /Canvas/ConfirmDlg ConfirmDlg.OnClick_Confirm");
                Assert.Contains("数据异常", InRoom.Message());
                // With no content the dialog shows a default text, and a known game id (Uno) opens
                // the replay loader on confirm.
                game.Server.PushTo(me.ToString(), "战报", new System.Text.Json.Nodes.JsonObject
                {
                    ["pushtype"] = "4", ["gameid"] = ((int)GameType.Uno).ToString(), ["reportTxt"] = report,
                });
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/ConfirmDlg").Contains("收到一条战报")));
                game.Run("call /Canvas/ConfirmDlg ConfirmDlg.OnClick_Confirm");
                Assert.NotNull(game.Find("/Canvas/LoadReplay"));
            }
        }

        [Fact]
        public void AnExternalInviteLinkAsksMobLinkForTheRoomsLink()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Dominion);
                int room = InRoom.Create(game, 2);
                // The invite button opens the InviteType choice. Choosing WeChat friend closes it
                // and hands a share to ShareSDK.
                game.Run("call /Canvas/Room RoomDlg.OnClick_Invite");
                Assert.True(game.Find("/Canvas/Room/InviteType").activeSelf);
                // MobLink keeps the room under a link id; the share carries that link, and WeChat answers that nothing was sent
                game.Run("call /Canvas/Room RoomDlg.OnClick_InviteType_WeChatFriend");
                Assert.False(game.Find("/Canvas/Room/InviteType").activeSelf);
                // The last recorded share goes to WeChat, and the MobLink link id is the rest of
                // the shared string after the link prefix.
                var shared = cn.sharesdk.unity3d.ShareSDK.SharedContents.Last();
                Assert.Equal(cn.sharesdk.unity3d.PlatformType.WeChat, shared.Key);
                const string Link = "https://link.boardgame.example/";
                string mobid = shared.Value.Values.OfType<string>().First(v => v.StartsWith(Link)).Substring(Link.Length);
                Assert.Equal(room.ToString(), com.moblink.unity3d.MobLink.Scenes[mobid].customParams["roomid"]);
                // The share reports failure to the user as a message.
                Assert.Contains("分享失败~！", InRoom.Message());
            }
        }

        [Fact]
        public void InAGameAnotherPlayersLineFliesAsBarrageTheChatDialogSendsMineAndTheMicWaitsForMyTurn()
        {
            using (var game = new Game())
            {
                // A five-player Avalon table with this process seated at it.
                var table = new Table(game, GameType.Avalon, 5);
                // Code 108 is a chat line. The envelope's fromserver flag is flipped to false so
                // that it arrives as a player's line, from P1.
                game.Server.Push(table.RoomId, InRoom.Env(108, "{\"username\":\"P1\",\"content\":\"我是忠臣\"}").Replace("\"fromserver\":true", "\"fromserver\":false"));
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/GameRoot/Barrage").Contains("我是忠臣"), 2));

                // Opening the game's chat dialog shows the barrage line under P1's name.
                game.Run("call /Canvas/GameRoot Avalon.Avalon_GameRootControl.OnClick_Chat");
                Assert.Contains("P1：我是忠臣", game.Run("show /Canvas/GameRoot/Chat/chatContent"));
                game.Run("type /Canvas/GameRoot/Chat/inputChat 别信他");
                game.Run("call /Canvas/GameRoot/Chat ChatDlg.OnClick_Send");
                // The sent line shows under the local player's name and goes out as a 108.
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/GameRoot/Chat/chatContent").Contains("Alice：别信他"), 2));
                Assert.Contains(table.TakeSent(), m => (int)m["code"] == 108);

                // the game's voice buttons: the mic closed on entry, and not to be opened outside one's turn to speak
                Assert.Contains("闭麦中", game.Run("show /Canvas/GameRoot/ImageBottom/TextMic"));
                // On entry the speaker is on while the mic stays closed.
                Assert.True(GVoiceController.Instance().GetSpeakerStatus());
                // Outside one's turn to speak, the mic button only shows a refusal and leaves the
                // mic off.
                game.Run("click /Canvas/GameRoot/MicBtn");
                Assert.Contains("您暂时不允许发言", InRoom.Message());
                Assert.False(GVoiceController.Instance().GetMicStatus());
            }
        }

        [Fact]
        public void AVoiceRequestMadeWhileAnotherIsUnderwayWaitsForIt()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Dominion);
                // Recording starts before the room is made, so its first 107, whose body carries
                // the voice member id, is counted.
                var sent = InRoom.Record(game);
                InRoom.Create(game, 2);
                GVoiceController voice = GVoiceController.Instance();
                string chat = Me.curRoomData.chatid;
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 107).Length == 1));
                // Parses the i-th 107 twice, first the envelope and then its body string, to read
                // memberid.
                System.Func<int, int> memberId = i => (int)LitJson.JsonMapper.ToObject((string)LitJson.JsonMapper.ToObject(InRoom.Codes(sent, 107)[i])["body"])["memberid"];
                int first = memberId(0);

                // leaving and joining again at once: the join waits for the quit, then comes in as a new member
                voice.QuitRoom();
                // The mic is still off right after the two calls, and the second 107 is what marks
                // the join as done.
                voice.JoinRoom(chat);
                Assert.False(voice.GetMicStatus());
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 107).Length == 2));
                // The new join reports a member id one more than the first.
                Assert.Equal(first + 1, memberId(1));
                Assert.True(voice.GetMicStatus() && voice.GetSpeakerStatus());

                // a quit asked while the join is underway: the room is left as soon as it is joined, mic and speaker stay off
                voice.QuitRoom();
                // The first quit gets half a second to finish, so only the second join and quit
                // overlap. The count staying at two shows that join sent no 107.
                game.Wait(0.5f);
                voice.JoinRoom(chat);
                voice.QuitRoom();
                game.Wait(0.5f);
                Assert.False(voice.GetMicStatus() || voice.GetSpeakerStatus());
                Assert.Equal(2, InRoom.Codes(sent, 107).Length);
            }
        }

        /// <summary>
        /// Wraps the nickname, message and room info as a JSON string under data. The parts are
        /// pasted in unescaped, so they must hold no quote marks; roomInfo here is two numbers
        /// joined by a comma.
        /// </summary>
        static string Louder(string nick, string msg, string roomInfo) =>
            "{\"data\":" + System.Text.Json.JsonSerializer.Serialize("{\"nickname\":\"" + nick + "\",\"msg\":\"" + msg + "\",\"roominfo\":\"" + roomInfo + "\"}") + "}";

        [Fact]
        public void ALoudspeakerRoomLinkIsOfferedOnlyToAPlayerNotSeatedInARoom()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Dominion);
                // The line is pushed only once the loudspeaker client is connected.
                Assert.True(game.WaitFor(() => NetManager.Instance().IsLoudspeakerClientConnected()));
                game.Server.Louder(Me.userid, Louder("bob", "来玩", "9,4321"));
                // While the user is in no room, the scrolling line offers ButtonEnterRoom.
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/LoudspeakerInGame").Contains("[bob]来玩"), 2));
                Assert.Contains("ButtonEnterRoom", game.Run("show /Canvas/LoudspeakerInGame"));
                // the Hall's loudspeaker panel marks the line as a way into the room
                game.Run("call /Canvas/Hall HallDlg.OnClick_ImageTrump");
                game.Wait(0.1f);
                // The Hall's loudspeaker panel shows the same line followed by a red mark to click
                // and enter the room.
                Assert.Contains("[bob]来玩 <color=#FF0000FF>[点击进入房间]</color>", game.Run("show /Canvas/NotificationDlg"));

                // Once the user is seated in a room of their own, a new line is shown without the
                // enter button.
                InRoom.Create(game, 2);
                game.Server.Louder(Me.userid, Louder("carol", "三缺一", "9,4322"));
                Assert.True(game.WaitFor(() => game.Run("show /Canvas/LoudspeakerInGame").Contains("[carol]三缺一"), 2));
                Assert.DoesNotContain("ButtonEnterRoom", game.Run("show /Canvas/LoudspeakerInGame"));
            }
        }
    }
}
