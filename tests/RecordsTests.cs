/*
 * These tests play a short Uno game in a room with the server's messages pushed by hand, end it on
 * the fake server and then use the record it keeps. PlayUno sets up every test; my records, the
 * featured list, share codes, achievements and rank lists all start from that stored game. A
 * record plays back in the Uno scene in Replay mode, with its step counter read through Step.
 * Tests check EngineHost.Exceptions at the end so errors the engine swallowed still fail the test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The lobby's records: a game's record kept by the server, my records, the featured list, replays, achievements, ranks.</summary>
    public class RecordsTests
    {
        const string Records = "/Canvas/RecordInfo/Scroll View/Viewport/Content";
        const string Item = Records + "/RecordInfoItem(Clone)";

        /// <summary>
        /// A shortcut to the client's userData, read fresh each time so it follows a restart.
        /// </summary>
        static UserData Me => NetManager.Instance().userData;

        static string Env(int code, string body) => InRoom.Env(code, body);

        /// <summary>
        /// Seats three players in order: me at seat 0, then -201 and -202. The nicknames are "甲"
        /// for me and "乙" plus the seat index for the others, so seats 1 and 2 are named 乙1 and 乙2,
        /// the names the end message and the records show.
        /// </summary>
        static string Members(int me) => "{\"playerlist\":[" + string.Join(",", new[] { me, -201, -202 }.Select((u, i) =>
            "{\"userid\":" + u + ",\"nickname\":\"" + (u == me ? "甲" : "乙" + i) + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}")) + "]}";

        /// <summary>
        /// A game of Uno played in a room here, the server's part pushed: the deal, my turn, my blue 3 cast, the end.
        /// The server is told the game is over with the scores (乙1 wins); the player leaves for the hall.
        /// </summary>
        static int PlayUno(Game game, bool play = true, int myScore = 0)
        {
            // InRoom.LogIn logs in for Uno, and InRoom.UserId is the id of that account, read
            // after login.
            InRoom.LogIn(game, GameType.Uno);
            int room = InRoom.Create(game, 3), me = InRoom.UserId;
            game.Server.Push(room, Env(120, Members(me)));
            // The start message switches the client to the Uno scene; the deal must only be pushed
            // once the scene is up.
            game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":16}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno"));
            game.Wait(0.5f);
            // Each player's hand is seven cards; the card ids and the -1 entry are passed through
            // as the game reads them.
            game.Server.Push(room, Env(301, "[{\"userid\":" + me + ",\"cardList\":[1,2,3,4,5,6,31]},{\"userid\":-201,\"cardList\":[13,14,15,16,17,18,19]},{\"userid\":-202,\"cardList\":[39,40,41,42,43,44,45]},{\"userid\":-1,\"cardList\":[9]}]"));
            // With play, frames run between pushes so the client handles each step live; without
            // it the messages are queued back to back and only the record matters.
            if (play) game.Wait(6);
            game.Server.Push(room, Env(302, "{\"userid\":" + me + "}"));
            if (play)
            {
                game.Wait(0.5f);
                Transform hand = game.Find("/Canvas/CardsBtm").transform;
                // The first active hand slot holding card id 3; Drag moves it 1000 up to cast it,
                // and the server's 304 then confirms the cast.
                int slot = Enumerable.Range(0, hand.childCount).First(i => hand.GetChild(i).gameObject.activeSelf && hand.GetChild(i).GetComponent<Uno_CardInHand>().GetCardID() == 3);
                Player.Commands.Drag("/Canvas/CardsBtm/prefab_cardBtm(Clone)[" + slot + "]", 0, 1000);
                game.Wait(0.5f);
            }
            // The recorded cast is the server's 304, not the client's drag; the record counts six
            // lines whether or not the drag happened.
            game.Server.Push(room, Env(304, "{\"userid\":" + me + ",\"cardid\":3,\"drawcardidlist\":\"[]\",\"unodrawcards\":\"\"}"));
            if (play) game.Wait(1);
            // The client's end message ranks 乙1 first with 60 points; the server's own scores come
            // separately from EndGame.
            game.Server.Push(room, Env(125, "[{\"userid\":-201,\"nickname\":\"乙1\",\"sortnum\":1,\"score\":60},{\"userid\":" + me + ",\"nickname\":\"甲\",\"sortnum\":2,\"score\":0},{\"userid\":-202,\"nickname\":\"乙2\",\"sortnum\":3,\"score\":0}]"));
            game.Wait(1);
            // EndGame stores the record with these scores; myScore lets the rank test give me 80
            // points.
            Assert.True(game.Server.EndGame(room, new Dictionary<int, int> { [-201] = 60, [me] = myScore, [-202] = 0 }));
            game.Run("call /Canvas/GameController Uno_GameController.OnClick_Quit");
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
            game.Wait(1);
            return room;
        }

        /// <summary>
        /// The replay's step counter as shown, "current/total", e.g. "2/4" after one step forward
        /// from the first.
        /// </summary>
        static string Step(Game game) => game.Find("/Canvas/Replay/num").GetComponent<UnityEngine.UI.Text>().text;

        static void OpenMyRecords(Game game)
        {
            game.Run("call /Canvas/HallBottom HallBottomDlg.OnClick_Personal");
            game.Run("call /Canvas/Personal PersonalDlg.OnClick_RecordInfo");
            // The first item only exists once the server's list arrives, so the wait has a limit
            // of 5.
            Assert.True(game.WaitFor(() => game.Find(Item) != null, 5));
        }

        /// <summary>
        /// Plays a game, finds it in my records and replays it: paused, stepped, sped up and played
        /// to the same end the live game reached.
        /// </summary>
        [Fact]
        public void AGamePlayedHereIsKeptAndItsRecordReplaysInTheGameToTheSameEnd()
        {
            using (var game = new Game())
            {
                PlayUno(game);
                var record = Assert.Single(game.Server.Records);
                Assert.Equal(6, record.Lines.Count);       // the room, its players, the deal, the turn, the cast, the end (not my cast as sent)

                OpenMyRecords(game);
                string shown = game.Run("show " + Item);
                Assert.Contains("乙1", shown);
                Assert.Contains("60", shown);
                // a record the server does not have plays nothing
                EngineHost.Build(() => CommonFunc.StartLoadReplay(GameServer.Server.RecordHost + "99", (int)GameType.Uno, false));
                game.Wait(1);
                Assert.Equal("Hall", game.Scene);
                Assert.Empty(Me.replayNetMsgList);

                game.Run("call \"" + Item + "\" RecordInfoItem.OnClick_WatchRecord");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno" && game.Find("/Canvas/Replay") != null, 8));
                Assert.Equal(RunMode.Replay, Uno_GameController.runMode);
                Uno_GameController ctl = Uno_GameController.Instance();

                // paused, the record stays at its step; next plays one message; play goes on, four times as fast
                Assert.True(InRoom.WaitFor(game, () => Step(game) == "1/4", 10));
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Pause");
                game.Wait(5);
                Assert.Equal("1/4", Step(game));
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_PlayNext");
                Assert.Equal("2/4", Step(game));
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_SpeedUp4Times");
                // Speeding up sets the engine's global timeScale to 4, so the game's own timers
                // run four times as fast.
                Assert.Equal(4, Time.timeScale);
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Play");
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameOver") != null, 20));
                Assert.Equal("4/4", Step(game));
                Assert.Contains("sprBlue3", game.Run("show /Canvas/GameController/imgRevealCard"));
                // Casting one card leaves me 7 - 1 = 6, while the other two keep their 7.
                Assert.Equal(new[] { 6, 7, 7 }, ctl.GetPlayerList().Select(p => p.cardIDList.Count));
                string end = game.Run("show /Canvas/GameOver");
                Assert.Contains("nickname0 [Text \"乙1\"]", end);
                Assert.Contains("score0 [Text \"60分\"]", end);

                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Return");
                // back in the hall on my records
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall" && game.Find(Item) != null));
                Assert.True(game.Find("/Canvas/RecordInfo").activeSelf);
                // Returning must put timeScale back to 1; left at 4, later tests would run four
                // times as fast.
                Assert.Equal(1, Time.timeScale);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        /// <summary>
        /// Eleven games give 11 records while my records show ten per page; only a pull past the
        /// end by more than a threshold loads the next page.
        /// </summary>
        [Fact]
        public void RecordsComeTenAPageAndTheNextPageWhenTheListIsPulledPastItsEnd()
        {
            using (var game = new Game())
            {
                int room = PlayUno(game, play: false), me = InRoom.UserId;
                // ten more games in the same room, each ended by the server
                for (int i = 0; i < 10; i++)
                {
                    game.Server.Push(room, Env(120, Members(me)));
                    game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":16}"));
                    game.Server.Push(room, Env(302, "{\"userid\":-201}"));
                    // Each game ends with only my score set, the loop index, so the tenth game
                    // scores 9 and the newest record shows 9.
                    game.Server.EndGame(room, new Dictionary<int, int> { [me] = i });
                }
                Assert.Equal(11, game.Server.Records.Count);
                // The pushes after PlayUno start the games again in the same room, so the client
                // is in the Uno scene and has to quit before the Hall shows the list.
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno", 8));
                game.Run("call /Canvas/GameController Uno_GameController.OnClick_Quit");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
                OpenMyRecords(game);
                game.Wait(0.5f);
                Assert.Equal(10, game.Find(Records).transform.childCount);
                Assert.Contains("TextScore [Text \"9\"]", game.Run("show " + Item));       // the newest first
                RecordInfoDlg dlg = game.Find("/Canvas/RecordInfo").GetComponent<RecordInfoDlg>();
                // OnScrollRectChange takes the scroll position; -0.05 below the end is too short a
                // pull, and OnDragEnd then loads nothing.
                EngineHost.Build(() => dlg.OnScrollRectChange(new Vector2(0, -0.05f)));
                game.Run("call /Canvas/RecordInfo RecordInfoDlg.OnDragEnd");
                game.Wait(0.5f);
                Assert.Equal(10, game.Find(Records).transform.childCount);              // not pulled far enough
                // A pull to -0.5 is past the threshold, so on drag end the eleventh, oldest record
                // is fetched and appended.
                EngineHost.Build(() => dlg.OnScrollRectChange(new Vector2(0, -0.5f)));
                game.Run("call /Canvas/RecordInfo RecordInfoDlg.OnDragEnd");
                Assert.True(InRoom.WaitFor(game, () => game.Find(Records).transform.childCount == 11));
                Assert.Equal(11, Me.recordItemDataList.Count);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        /// <summary>
        /// Storing my record costs 10 diamonds and putting it on the list 20. Starting from 0 the
        /// store is refused; with 30 it goes 30 -&gt; 20 -&gt; 0. The share code then goes to the
        /// clipboard.
        /// </summary>
        [Fact]
        public void MyRecordIsKeptForDiamondsPutOnTheListAndShared()
        {
            using (var game = new Game())
            {
                PlayUno(game, play: false);
                OpenMyRecords(game);
                // the players by their places: the winner first, me second
                Assert.Contains("TextName [Text \"乙1\"]", game.Run("show \"" + Item + "/Rows/0\""));
                Assert.DoesNotContain("ImageMe", game.Run("show \"" + Item + "/Rows/0\""));
                Assert.Contains("ImageMe", game.Run("show \"" + Item + "/Rows/1\""));
                // ImageStatus "mid" marks my middle place, and ButtonStore starts "unstore" since
                // nothing is stored yet.
                Assert.Contains("ImageStatus [Image mid]", game.Run("show " + Item));
                Assert.Contains("ButtonStore [Image unstore]", game.Run("show " + Item));

                // keeping it costs diamonds the player has not got yet
                game.Run("call \"" + Item + "\" RecordInfoItem.OnClick_Store");
                Assert.Contains("收藏此录像需要花费10钻石", game.Run("show /Canvas/RecordInfo/AskDlg"));
                // Confirming with 0 diamonds is refused by the server with the not-enough message,
                // and the record stays unstored.
                game.Run("call /Canvas/RecordInfo RecordInfoDlg.OnClick_ConfirmBuy");
                game.Wait(0.5f);
                Assert.Contains("钻石不足", InRoom.Message());
                GameServer.User me = game.Server.GetUser(InRoom.UserId);
                // Setting Stone here, with no lock, is made before the next request that reads it.
                me.Stone = 30;
                game.Run("call \"" + Item + "\" RecordInfoItem.OnClick_Store");
                game.Run("call /Canvas/RecordInfo RecordInfoDlg.OnClick_ConfirmBuy");
                Assert.True(InRoom.WaitFor(game, () => game.Run("show " + Item).Contains("ButtonStore [Image stored]")));
                Assert.Equal(20, me.Stone);
                game.Run("call \"" + Item + "\" RecordInfoItem.OnClick_Store");
                // A stored record is not charged twice; a second store only shows the
                // already-stored message.
                Assert.Contains("此录像已收藏", InRoom.Message());

                // on the list: a title is asked for
                game.Run("call \"" + Item + "\" RecordInfoItem.OnClick_OnList");
                Assert.Contains("此操作每次花费20钻石", game.Run("show /Canvas/RecordInfo/OnListDlg"));
                // The title input is empty, so confirming is refused before any diamonds are
                // spent.
                game.Run("call /Canvas/RecordInfo RecordInfoDlg.OnClick_ConfirmOnList");
                Assert.Contains("录像标题不能为空", InRoom.Message());
                game.Run("type /Canvas/RecordInfo/OnListDlg/InputField 精彩一局");
                game.Run("call /Canvas/RecordInfo RecordInfoDlg.OnClick_ConfirmOnList");
                // 20 - 20 = 0 once the listing goes through; waiting on the server's balance shows
                // the request finished.
                Assert.True(InRoom.WaitFor(game, () => me.Stone == 0));
                game.Run("call /Canvas/RecordInfo RecordInfoDlg.OnClick_Return");
                OpenMyRecords(game);
                // My records must be opened again to see the new rank, 1 on both lists since it is
                // the only listed record.
                Assert.True(InRoom.WaitFor(game, () => game.Run("show " + Item).Contains("新榜：1")));
                Assert.Contains("热榜：1", game.Run("show " + Item));

                // the share code goes to the clipboard
                game.Run("call \"" + Item + "\" RecordInfoItem.OnClick_Share");
                // The clipboard text carries the code between '¥' marks; Split('¥')[1] takes the
                // part after the first.
                string code = GUIUtility.systemCopyBuffer.Split('¥')[1];
                // The decrypted code is the user id, the record id and my nickname joined by '#'.
                Assert.Equal(InRoom.UserId + "#1#甲", DESEncrypt.Decrypt(code));
                Assert.True(game.Find("/Canvas/RecordInfo/Share").activeSelf);
                game.Run("call /Canvas/RecordInfo/Share ShareRecordDlg.BtnClick 0");
                Assert.Contains("游戏口令已复制到粘贴板", InRoom.Message());
                // The clipboard is cleared so a later test's focus check does not pick up this
                // share code.
                GUIUtility.systemCopyBuffer = "";
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        const string Featured = "/Canvas/UIRoot/ReUseUI/RecommendRecord";
        const string FeaturedItem = Featured + "/Loop Vertical Scroll Rect/m_Content/RecommendRecordItem";

        /// <summary>
        /// PK tab 2's featured-record dialog fills asynchronously, so the wait is for the first
        /// row.
        /// </summary>
        static void OpenFeatured(Game game)
        {
            game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 2");
            game.Run("call /Canvas/UIRoot/MainPanel/UpPanel/PK PKGameDlg.OnClick_RecommendRecord");
            Assert.True(InRoom.WaitFor(game, () => game.Find(FeaturedItem) != null));
        }

        /// <summary>
        /// Lists my record as featured, then watches it, likes it and comments on it during play.
        /// The server counts each play, and a restart from the first step counts a second.
        /// </summary>
        [Fact]
        public void AFeaturedRecordIsWatchedLikedAndCommentedAndCountsItsPlays()
        {
            using (var game = new Game())
            {
                PlayUno(game, play: false);
                // 20 diamonds pay exactly for the listing request sent directly on the next line.
                game.Server.GetUser(InRoom.UserId).Stone = 20;
                EngineHost.Build(() => WebSendMessage.Instance().SendRecommendGameReport(1, "精彩一局"));
                game.Wait(0.5f);
                // Returning to news leaves the Hall for the Login scene, whose PK tab holds the
                // featured list.
                game.Run("call /Canvas/Hall HallDlg.OnClick_ReturnNews");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Login"));
                OpenFeatured(game);
                string item = game.Run("show \"" + FeaturedItem + "\"");
                Assert.Contains("1、精彩一局 - 游诺牌", item);
                // A new listing starts with no plays, comments or likes.
                Assert.Contains("0播放 0弹幕 0赞", item);
                string first = game.Run("show \"" + FeaturedItem + "/Player1\"");      // the winner first
                Assert.Contains("TextName [Text \"乙1\"]", first);
                Assert.Contains("ImageResult [Image spriteWin]", first);

                game.Run("call \"" + FeaturedItem + "\" RecommendRecordItem.OnClick_Watch");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno" && game.Find("/Canvas/Replay") != null, 8));
                Assert.True(InRoom.WaitFor(game, () => Step(game) == "1/4", 10));
                // The like and comment buttons only show when the replay comes from the featured
                // list.
                Assert.True(game.Find("/Canvas/Replay/recommendBtnRoot").activeSelf);
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Support");
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Comment");
                Assert.True(game.Find("/Canvas/Replay/commentRoot").activeSelf);
                // SendComment takes the text directly; it shows in the barrage, and switching the
                // curtain hides the barrage.
                game.Run("call /Canvas/Replay ReplayDlg.SendComment 好牌");
                Assert.Contains("好牌", game.Run("show /Canvas/Replay/barrageDlg"));
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_SwitchCurtain");
                Assert.False(game.Find("/Canvas/Replay/barrageDlg").activeSelf);
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameOver") != null, 20));
                var record = game.Server.Records[0];
                // Reaching the end has been counted as one play, and the like and comment are each
                // stored once.
                Assert.Equal(1, record.PlayCount);
                Assert.Equal(2, Assert.Single(record.Supports)["step"].GetValue<int>());   // the step the record stands before
                Assert.Equal("好牌", (string)Assert.Single(record.Comments)["comment"]);

                // played again from the start: a second play counted
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Restart");
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/Replay") != null && Step(game) == "1/4", 10));
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Return");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Login"));
                // Leaving a featured replay returns to the Login scene with the PK tab showing.
                Assert.True(game.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK").activeSelf);
                OpenFeatured(game);
                game.Run("call " + Featured + " RecommendRecordDlg.OnClick_Hottest");
                // The hottest order shows the counts: 2 plays, 1 comment and 1 like.
                Assert.True(InRoom.WaitFor(game, () => game.Run("show \"" + FeaturedItem + "\"").Contains("2播放 1弹幕 1赞")));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        /// <summary>
        /// The focus event reads the clipboard: my own share code is ignored and left in place.
        /// Another account that logs in sees a dialog offering the record and can play it to its
        /// end.
        /// </summary>
        [Fact]
        public void AShareCodeOnTheClipboardOpensTheRecordForAnotherPlayer()
        {
            using (var game = new Game())
            {
                PlayUno(game, play: false);
                OpenMyRecords(game);
                game.Run("call \"" + Item + "\" RecordInfoItem.OnClick_Share");
                string shared = GUIUtility.systemCopyBuffer;
                // one's own code asks for nothing
                EngineHost.SendApplicationFocus(true);
                game.Wait(0.5f);
                Assert.Equal(shared, GUIUtility.systemCopyBuffer);
                Assert.Null(game.Find("/Canvas/WatchShareRelayDlg"));

                game.Server.AddUser("bob", "pw2", "Bob");
                // Account info is deleted before Restart so the next launch does not log the first
                // account back in.
                EngineHost.Build(CommonFunc.DeleteAccountInfo);
                game.Restart();
                game.Login("bob", "pw2");
                EngineHost.SendApplicationFocus(true);
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/WatchShareRelayDlg") != null));
                string dlg = game.Run("show /Canvas/WatchShareRelayDlg");
                Assert.Contains("你将通过甲分享的游戏口令播放", dlg);
                Assert.Contains("【游诺牌】精彩录像对战", dlg);
                // Once the other account has read the code the clipboard is emptied, so the offer
                // is not made again.
                Assert.Equal("", GUIUtility.systemCopyBuffer);

                game.Run("call /Canvas/WatchShareRelayDlg WatchShareRelayDlg.OnClick_ButtonGo");
                // The shared replay must run to the same end, with 乙1 on 60 points, for a player
                // who was not in the game.
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameOver") != null, 30));
                Assert.Equal(RunMode.Replay, Uno_GameController.runMode);
                Assert.Contains("score0 [Text \"60分\"]", game.Run("show /Canvas/GameOver"));
                game.Run("call /Canvas/Replay ReplayDlg.OnClick_Return");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Login"));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        const string Achievements = "/Canvas/Achievement/ImageBg/Loop Vertical Scroll Rect/m_Content/AchievementItem";

        /// <summary>
        /// One game counts toward achievements; the one that is done gives its gold once, while one
        /// not done is refused. The Hall's red dot shows and clears with the reward.
        /// </summary>
        [Fact]
        public void AchievementsCountTheGamesPlayedAndADoneOneGivesItsReward()
        {
            using (var game = new Game())
            {
                PlayUno(game, play: false);
                // out of the room, the hall's list comes with the red dot: a reward to take
                game.Run("call /Canvas/Room RoomDlg.OnClick_Return");
                // The red dot only updates with a room-list refresh, which is why the list is
                // refreshed before each check.
                game.Run("call /Canvas/Hall HallDlg.SendFreshRoomList true");
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/HallBottom/ButtonAchievement/IconRemind")?.activeSelf == true));
                game.Run("call /Canvas/HallBottom HallBottomDlg.OnClick_Achievement");
                Assert.True(InRoom.WaitFor(game, () => game.Find(Achievements) != null));
                Assert.False(game.Find("/Canvas/Hall").activeSelf);
                // 1/4 is the total shown after one game; item [2] still needs a win at 0/1, while
                // item [0] is done and waits to be taken ("undraw").
                Assert.Contains("1/4", game.Run("show /Canvas/Achievement/ImageBg/TextTotal"));
                string won = game.Run("show \"" + Achievements + "[2]\"");
                Assert.Contains("旗开得胜", won);
                Assert.Contains("TextProgress [Text \"0/1\"]", won);
                Assert.Contains("ButtonGet [Image undone]", won);
                Assert.Contains("ButtonGet [Image undraw]", game.Run("show \"" + Achievements + "[0]\""));

                // one not done yet gives nothing
                game.Run("call \"" + Achievements + "[2]\" AchievementItem.OnClick_Get");
                Assert.Contains("请完成后再来领取", InRoom.Message());
                game.Run("call \"" + Achievements + "[0]\" AchievementItem.OnClick_Get");
                Assert.True(InRoom.WaitFor(game, () => game.Run("show \"" + Achievements + "[0]\"").Contains("ButtonGet [Image drawn]")));
                Assert.Contains("成就奖励领取成功", InRoom.Message());
                // Taking the reward brings the server's gold to 1100, and a second take changes
                // nothing.
                Assert.Equal(1100, game.Server.GetUser(InRoom.UserId).Gold);
                game.Run("call \"" + Achievements + "[0]\" AchievementItem.OnClick_Get");    // taken: nothing asked again
                game.Wait(0.5f);
                Assert.Equal(1100, game.Server.GetUser(InRoom.UserId).Gold);

                game.Run("call /Canvas/Achievement AchievementDlg.OnClick_Return");
                Assert.True(game.Find("/Canvas/Hall").activeSelf);
                game.Run("call /Canvas/Hall HallDlg.SendFreshRoomList true");
                // With the only reward taken, the next refresh must hide the red dot.
                Assert.True(InRoom.WaitFor(game, () => !game.Find("/Canvas/HallBottom/ButtonAchievement/IconRemind").activeSelf));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        /// <summary>
        /// Ranks order the players by strength, score and charm; with two accounts my own rank
        /// shows at the bottom and follows the list chosen.
        /// </summary>
        [Fact]
        public void RankListsOrderThePlayersByCharmScoreAndWins()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("bob", "pw2", "Bob").Meili = 5;
                PlayUno(game, play: false, myScore: 80);
                game.Run("call /Canvas/HallBottom HallBottomDlg.OnClick_Rank");
                const string Ranks = "/Canvas/Rank/ScrollView/m_Content/RankItem";
                Assert.True(InRoom.WaitFor(game, () => game.Find(Ranks) != null));
                Assert.False(game.Find("/Canvas/HallBottom").activeSelf);
                Assert.Contains("TextScore [Text \"战力:1\"]", game.Run("show \"" + Ranks + "[0]\""));
                Assert.Contains("自己的排名: 1", game.Run("show /Canvas/Rank/ImageBg/TextInfo"));

                game.Run("call /Canvas/Rank RankDlg.OnClick_Score");
                Assert.True(InRoom.WaitFor(game, () => game.Run("show \"" + Ranks + "[0]\"").Contains("积分:80")));
                game.Run("call /Canvas/Rank RankDlg.OnClick_Meili");
                Assert.True(InRoom.WaitFor(game, () => game.Run("show /Canvas/Rank/ImageBg/TextInfo").Contains("自己的排名: 2")));
                Assert.Contains("TextName [Text \"Bob\"]", game.Run("show \"" + Ranks + "[0]\""));
                // The charm list puts the other account first with 5 and my rank shows as 2.
                Assert.Contains("魅力:5", game.Run("show \"" + Ranks + "[0]\""));

                game.Run("call /Canvas/Rank RankDlg.OnClick_Return");
                Assert.True(game.Find("/Canvas/HallBottom").activeSelf);
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    }
}
