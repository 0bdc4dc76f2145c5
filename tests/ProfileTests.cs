/*
 * These UI tests cover the profile pages: nickname, avatar, title, another player's card, sharing,
 * the encyclopedia's filters and paging, game details, search and the news feed. Each test builds
 * its own Game in a using block and drives the client through game.Run commands ("call", "click",
 * "type", "show") against the fake GameServer. It then asserts on the printed UI tree, on the
 * server's user objects and on NetManager's userData. The static helpers log an account in and
 * open the Personal tab, enter the Hall, build the server's seat push, write temporary PNGs and
 * wait for the message box's text. After login, server-side user fields are changed under
 * Server.Sync.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test ends its Game through the using block, but static state such as
    /// XLPhotos.photoPath outlives it and is put back by the test that set it.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>
        /// Paths are absolute from the Canvas, so they only resolve while the main scene's UIRoot
        /// is loaded; Hall pages use their own "/Canvas/..." paths instead.
        /// </summary>
        const string Personal = "/Canvas/UIRoot/MainPanel/UpPanel/Personal";
        /// <summary>
        /// The Personal page's header block, holding the nickname, gold, diamond, title and avatar
        /// nodes that the assertions read.
        /// </summary>
        const string UserInfo = Personal + "/NavigationBar/PersonalData/ImageBG/UserInfo";
        const string PopWindow = "/Canvas/UIRoot/PopWindow";
        const string Encyclopedia = "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia";
        /// <summary>
        /// GameList holds both the game rows (GameItem(Clone)) and the load-more row
        /// (ItemPrefab1(Clone)) that the paging test clicks.
        /// </summary>
        const string GameList = Encyclopedia + "/ScrollRect/Viewport/Content";
        const string InfoList = "/Canvas/UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content";

        /// <summary>
        /// The ?. makes this null when no message box exists, so a caller can wait for the box to
        /// go as well as compare its text.
        /// </summary>
        static string Message(Game game) => game.Find("/Canvas/messageBox")?.GetComponent<Text>().text;

        /// <summary>Runs frames until the message box shows that text.</summary>
        static void Says(Game game, string text) => Assert.Equal(text, game.WaitFor(() => Message(game) == text, 6) ? text : Message(game));

        /// <summary>
        /// The path is wrapped in quotes so that one containing spaces, such as "Loop Vertical
        /// Scroll Rect", reaches the show command as a single argument; the result is the printed
        /// subtree used by the Contains checks.
        /// </summary>
        static string Show(Game game, string path) => game.Run("show \"" + path + "\"");

        /// <summary>An account with that many diamonds logs in and opens the Personal page.</summary>
        static GameServer.User LogIn(Game game, string account, int diamonds = 0)
        {
            // The nickname is set to the account name, which is why the header is expected to show
            // the account name; the password is always "pw".
            GameServer.User user = game.Server.AddUser(account, "pw", account);
            // Diamonds are set before logging in, so the login reply already carries them and no
            // lock is needed yet.
            user.Stone = diamonds;
            game.Login(account, "pw");
            // Bottom tab 4 opens the Personal page; the one-unit wait lets its header fill from
            // the login data before a test reads it.
            game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 4");
            game.Wait(1);
            return user;
        }

        /// <summary>From the main page into MrJack's Hall (a game without a tutorial).</summary>
        static void EnterHall(Game game)
        {
            // gameLaunchId has to be written before NormalStart, which launches whichever game it
            // names; picking one without a tutorial lets the Hall load without a tutorial step in
            // the way.
            NetManager.Instance().userData.DescribeData.gameLaunchId = (int)GameType.MrJack;
            game.Run("call /Canvas/UIRoot UIRootManager.NormalStart");
            // The extra wait after the scene switch gives the Hall's dialogs time to build before
            // a test calls into them.
            game.WaitForScene("Hall");
            game.Wait(1);
        }

        /// <summary>The room's players as the server flushes them: (userid, nickname) in seat order.</summary>
        static string Seats(params object[] players) => InRoom.Env(120, "{\"playerlist\":[" + string.Join(",", Enumerable.Range(0, players.Length / 2).Select(i =>
            "{\"userid\":" + players[2 * i] + ",\"nickname\":\"" + players[2 * i + 1] + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true,"
            + "\"title\":\"\",\"isvip\":false,\"isrobot\":false,\"skinurl\":[],\"level\":1,\"exp\":0,\"standings\":0}")) + "]}");

        /// <summary>
        /// Writes a PNG of the given size to a temporary file and returns its path; only the
        /// dimensions matter to the avatar test, not the pixels.
        /// </summary>
        static string Picture(int width, int height)
        {
            var png = new Texture2D(width, height);
            // GUID in "N" form (32 hex digits, no dashes) keeps the name unique between runs; the
            // file is not removed afterwards.
            string file = Path.Combine(Path.GetTempPath(), "avatar-" + System.Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(file, png.EncodeToPNG());
            return file;
        }

        /// <summary>
        /// Checks that the header reflects the account and that gold is fetched again when a page
        /// opens, both on the main Personal page and on the Hall's page.
        /// </summary>
        [Fact]
        public void OwnProfileShowsNicknameCurrenciesAndTheGamesLevelAndIsAskedAgainWhenOpened()
        {
            using (var game = new Game())
            {
                GameServer.User alice = LogIn(game, "alice", 25);
                string info = Show(game, UserInfo);
                Assert.Contains("TextName [Text \"alice\"]", info);
                // Nothing sets gold, so 1000 is the amount a fresh server account starts with.
                Assert.Contains("TextGold [Text \"1000\"]", info);
                Assert.Contains("TextDiamond [Text \"25\"]", info);
                Assert.Contains("未获得称号", info);

                // After login the server owns this user, so the write goes under its Sync lock;
                // the client has not been told and still holds 1000.
                lock (game.Server.Sync) alice.Gold = 1500;
                // Switching to tab 2 must ask the server again, since nothing pushed the new 1500;
                // a cached value would still read 1000.
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 2");
                game.Wait(1);
                Assert.Contains("1500", Show(game, "/Canvas/UIRoot/MainPanel/UpPanel/PK/txtGold"));

                EnterHall(game);
                game.Run("call /Canvas/HallBottom HallBottomDlg.OnClick_Personal");
                game.Wait(1);
                // The Hall's Personal dialog repeats the same data in its own layout and shows the
                // game level, which starts at "Lv:1".
                string hall = Show(game, "/Canvas/Personal/Info");
                Assert.Contains("Name [Text \"alice\"]", hall);
                Assert.Contains("Gold [Text \"1500\"]", hall);
                Assert.Contains("Level [Text \"Lv:1\"]", hall);
            }
        }

        /// <summary>
        /// Traces diamonds through two renames at a cost of 10: starting at 15, the first rename
        /// leaves 5; 5 is too few for the second until the balance is set to 10, which leaves 0.
        /// </summary>
        [Fact]
        public void ChangingTheNicknameCostsDiamondsAndAnEmptyNameIsRefused()
        {
            using (var game = new Game())
            {
                game.Server.NicknameCost = 10;
                GameServer.User alice = LogIn(game, "alice", 15);
                game.Run("call " + Personal + " MainUI_PersonalDlg.Onclick_UpdateNickName");
                game.Wait(0.5f);
                Assert.Contains("10", Show(game, PopWindow + "/NicknameChange/DiamondCost"));
                game.Run("click " + PopWindow + "/NicknameChange/BtnGo");
                // Confirming with an untouched input is refused on the client with the empty-name
                // message, and diamonds stay at 15.
                Says(game, "昵称不能为空");

                game.Run("type " + PopWindow + "/NicknameChange/ImageBG/InputField Alicia");
                game.Run("click " + PopWindow + "/NicknameChange/BtnGo");
                Says(game, "修改成功！");
                Assert.Contains("Alicia", Show(game, UserInfo + "/TextName"));
                // The tuple checks name and balance together on the server: 15 - 10 = 5.
                Assert.Equal(("Alicia", 5), (alice.Nickname, alice.Stone));

                // the Hall's page: the server refuses what the purse can't pay, the name stays
                EnterHall(game);
                game.Run("call /Canvas/HallBottom HallBottomDlg.OnClick_Personal");
                // The Hall's page opens its own Nickname panel and input; it does not reuse the
                // PopWindow dialog of the main page.
                game.Run("call /Canvas/Personal PersonalDlg.OnClick_ChangeName");
                game.Run("type /Canvas/Personal/Nickname/ImageBG/InputField Ally");
                game.Run("call /Canvas/Personal PersonalDlg.OnClick_ConfirmNickname");
                // With 5 diamonds against a cost of 10 the server refuses; the client's stored
                // nickname must keep the earlier rename.
                Says(game, "宝石不足");
                Assert.Equal("Alicia", NetManager.Instance().userData.nickname);

                lock (game.Server.Sync) alice.Stone = 10;
                // The typed name is still in the input, so confirming again sends it unchanged,
                // now with 10 diamonds on hand.
                game.Run("call /Canvas/Personal PersonalDlg.OnClick_ConfirmNickname");
                game.Wait(1);
                Assert.Contains("Name [Text \"Ally\"]", Show(game, "/Canvas/Personal/Info"));
                // A successful rename closes the Nickname panel.
                Assert.False(game.Find("/Canvas/Personal/Nickname").activeSelf);
                // 10 - 10 = 0 diamonds, and the server now holds the new name.
                Assert.Equal(("Ally", 0), (alice.Nickname, alice.Stone));
            }
        }

        /// <summary>
        /// Drives the avatar flow through XLPhotos.photoPath, the file the photo picker returns
        /// here: a non-image is refused before any confirm dialog, while a 400 x 300 picture is
        /// shown halved, uploaded and worn.
        /// </summary>
        [Fact]
        public void APickedPhotoIsScaledUploadedAndWornWhereAFileThatIsNoImageIsRefused()
        {
            using (var game = new Game())
            {
                GameServer.User alice = LogIn(game, "alice");
                // GetTempFileName already creates the file; writing text into it gives a path that
                // exists but cannot be decoded as an image.
                string notes = Path.GetTempFileName();
                File.WriteAllText(notes, "a shopping list, not a picture");
                XLPhotos.photoPath = notes;
                game.Run("call " + Personal + " MainUI_PersonalDlg.Onclick_CreatChooseAlbumCamera");
                Says(game, "很抱歉图片识别不了，请更换图片~！");
                // No ConfirmChangeAvatar dialog may appear when the picture cannot be read.
                Assert.Null(game.Find(PopWindow + "/ConfirmChangeAvatar"));
                // the refusal's box goes first (a message shown in the frame the old box goes would go with it)
                Assert.True(game.WaitFor(() => game.Find("/Canvas/messageBox") == null, 5));

                // A 400 x 300 picture is expected back as a 200 x 150 preview, so the scaling
                // keeps the 4:3 ratio.
                XLPhotos.photoPath = Picture(400, 300);
                game.Run("call " + Personal + " MainUI_PersonalDlg.Onclick_CreatChooseAlbumCamera");
                game.Wait(1);
                RawImage preview = game.Find(PopWindow + "/ConfirmChangeAvatar/Preview").GetComponent<RawImage>();
                Assert.Equal((200, 150), (preview.texture.width, preview.texture.height));
                // Confirming uploads the scaled picture, reports success and closes the dialog.
                game.Run("click " + PopWindow + "/ConfirmChangeAvatar/BtnGo");
                Says(game, "修改成功！");
                Assert.Null(game.Find(PopWindow + "/ConfirmChangeAvatar"));

                // the server keeps the uploaded picture, 200 x 150, as the new icon
                byte[] png = game.Server.Upload(alice.IconUrl);
                // The 2 x 2 size is only a placeholder; LoadImage replaces it with the uploaded
                // PNG's own size.
                var uploaded = new Texture2D(2, 2);
                Assert.True(uploaded.LoadImage(png));
                Assert.Equal((200, 150), (uploaded.width, uploaded.height));
                // The client's userData must take the same icon address the server stored.
                Assert.Equal(alice.IconUrl, NetManager.Instance().userData.iconurl);
                // the page wears it, fetched from the address the server handed out
                Assert.True(game.WaitFor(() => game.Find(UserInfo + "/Avatar").GetComponent<CircleImage>().sprite?.texture.width == 200));
                // photoPath is static and outlives this Game, so it is reset to stop later tests
                // picking the file.
                XLPhotos.photoPath = null;
            }
        }

        /// <summary>
        /// Covers titles on three dialogs: the main Personal page, the PK tab and the Hall's
        /// Personal page. The chosen entry is what gets sent, and confirming with nothing chosen
        /// sends nothing.
        /// </summary>
        [Fact]
        public void ATitleIsChosenFromThoseHeldAndWithNothingChosenConfirmingSendsNothing()
        {
            using (var game = new Game())
            {
                GameServer.User alice = LogIn(game, "alice");
                // GiveHonor decides which titles the account holds; the list must show the ones
                // held and leave out one that is not held.
                game.Server.GiveHonor(alice.Id, 3);
                string titles = PopWindow + "/SetTitleDlg/ImageBG/Loop Vertical Scroll Rect/Content";
                game.Run("call " + Personal + " MainUI_PersonalDlg.Onclick_ChangeTitle");
                game.Wait(1);
                string list = Show(game, titles);
                Assert.Contains("桌游新人", list);
                Assert.DoesNotContain("常胜将军", list);
                // Entry [1] is chosen; the confirm sends it, and both the header and the server's
                // Title take it.
                game.Run("call \"" + titles + "/TitleItemInPK[1]\" TitleItemInPK.OnClick_Choose");
                game.Run("call " + PopWindow + "/SetTitleDlg SetTitleDlg.OnClick_Go");
                Says(game, "称号设置成功");
                Assert.Contains("宝石大亨", Show(game, UserInfo + "/ButtonTitle"));
                Assert.Equal("宝石大亨", alice.Title);

                // opened again, the worn title is chosen; choosing another leaves that one alone chosen, and it is sent
                game.Run("call " + Personal + " MainUI_PersonalDlg.Onclick_ChangeTitle");
                game.Wait(1);
                // Reopening marks the worn title's entry as chosen ("btnOn"); choosing [0] must
                // turn [1] off, so only one entry is ever chosen.
                Assert.Contains("btnOn", Show(game, titles + "/TitleItemInPK[1]"));
                game.Run("call \"" + titles + "/TitleItemInPK[0]\" TitleItemInPK.OnClick_Choose");
                Assert.Contains("btnOff", Show(game, titles + "/TitleItemInPK[1]"));
                game.Run("call " + PopWindow + "/SetTitleDlg SetTitleDlg.OnClick_Go");
                // The confirm needs no success message here; the server's Title changing to entry
                // [0] is the check.
                Assert.True(game.WaitFor(() => alice.Title == "桌游新人"));

                // chosen from the PK tab's own dialog, the tab's header wears it at once
                const string PK = "/Canvas/UIRoot/MainPanel/UpPanel/PK";
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 2");
                // PKGameDlg opens the same SetTitleDlg popup, so the list paths under PopWindow
                // still apply.
                game.Run("call " + PK + " PKGameDlg.OnClick_ChangeTitle");
                game.Wait(1);
                game.Run("call \"" + titles + "/TitleItemInPK[1]\" TitleItemInPK.OnClick_Choose");
                game.Run("call " + PopWindow + "/SetTitleDlg SetTitleDlg.OnClick_Go");
                Says(game, "称号设置成功");
                Assert.Contains("宝石大亨", Show(game, PK + "/TopRoot/playerInfo/TextTitle"));
                // The PK header must drop the previous title at once, not just add the new one.
                Assert.DoesNotContain("桌游新人", Show(game, PK));

                // the title worn is one no longer held (not in the list): nothing is chosen, confirming sends nothing
                lock (game.Server.Sync) alice.Title = "常胜将军";
                EnterHall(game);
                game.Run("call /Canvas/HallBottom HallBottomDlg.OnClick_Personal");
                game.Wait(1);
                game.Run("call /Canvas/Personal PersonalDlg.OnClick_Title");
                game.Wait(1);
                game.Run("call /Canvas/TitleOption TitleDlg.OnClick_Confirm");
                // Expected false: within one unit no success message appears, because with nothing
                // chosen the confirm sends no request.
                Assert.False(game.WaitFor(() => Message(game) == "称号设置成功", 1));
                Assert.Equal("常胜将军", alice.Title);

                // the "none" entry takes the title off
                game.Run("call /Canvas/Personal PersonalDlg.OnClick_Title");
                game.Wait(1);
                // Entry [2] of the Hall's list is the "none" entry; choosing it sets the server's
                // Title to an empty string.
                game.Run("call \"/Canvas/TitleOption/Loop Vertical Scroll Rect/Content/TitleItem[2]\" TitleItem.OnClick_Choose");
                game.Run("call /Canvas/TitleOption TitleDlg.OnClick_Confirm");
                Says(game, "称号设置成功");
                Assert.Equal("", alice.Title);
                Assert.Contains("Title [Text \"无\"]", Show(game, "/Canvas/Personal/Info"));
            }
        }

        /// <summary>
        /// Seats a second player beside the logged-in one, opens that player's card from the room's
        /// gift dialog and checks the card's data. A second open straight after is throttled.
        /// </summary>
        [Fact]
        public void AnotherPlayersCardOpensFromTheRoomsGiftDialogAndTooFastAClickIsRefused()
        {
            using (var game = new Game())
            {
                GameServer.User bob = game.Server.AddUser("bob", "pw", "Bob");
                // Charm (Meili) and title are set before the first login, so the card must show
                // these values from the server.
                bob.Meili = 7;
                game.Server.GiveHonor(bob.Id, 4);
                lock (game.Server.Sync) bob.Title = "常胜将军";
                GameServer.User alice = LogIn(game, "alice");
                EnterHall(game);
                // A two-seat room; the returned number is the room id that Push uses.
                int room = InRoom.Create(game, 2);
                // the server seats Bob beside Alice
                game.Server.Push(room, Seats(alice.Id, alice.Nickname, bob.Id, bob.Nickname));
                // The flush must reach userData with both members before the gift dialog can look
                // up the second player.
                Assert.True(InRoom.WaitFor(game, () => NetManager.Instance().userData.roomMemberDataList.Count == 2));

                // ShowDialogGift takes the target's user id; OnClick_Name then asks the server for
                // that player's card.
                game.Run("call /Canvas/Room/ImageGift GiftDlg.ShowDialogGift " + bob.Id);
                game.Run("call /Canvas/Room/ImageGift GiftDlg.OnClick_Name");
                Assert.True(InRoom.WaitFor(game, () => Show(game, "/Canvas/OtherPlayer/ImageVBg").Contains("Bob")));
                string card = Show(game, "/Canvas/OtherPlayer/ImageVBg");
                Assert.Contains("Meili [Text \"7\"]", card);
                Assert.Contains("Title [Text \"常胜将军\"]", card);
                // Loading another player's card must not overwrite the logged-in player's own
                // userData.
                Assert.Equal("alice", NetManager.Instance().userData.nickname);

                // The same two calls right away are refused with the too-fast message; the wait
                // between views is enforced on the client.
                game.Run("call /Canvas/Room/ImageGift GiftDlg.ShowDialogGift " + bob.Id);
                game.Run("call /Canvas/Room/ImageGift GiftDlg.OnClick_Name");
                Says(game, "查看玩家的速度过快，请稍后再点");
            }
        }

        [Fact]
        public void SharingHandsTheInviteWithTheCodeToWeChatAndCopyPutsTheCodeOnTheClipboard()
        {
            // The invite code is "WD" followed by the user id, e.g. id 7 gives "WD7"; the same
            // string must appear on the page, in the shared comment and on the clipboard.
            using (var game = new Game())
            {
                GameServer.User alice = LogIn(game, "alice");
                string code = "WD" + alice.Id;
                Assert.Contains("邀请码：" + code, Show(game, Personal + "/NavigationBar/PersonalData/Text"));
                // SharedContents is static and collects every share, so it is cleared first;
                // Single then fails if the click shares anything other than exactly one item.
                cn.sharesdk.unity3d.ShareSDK.SharedContents.Clear();
                game.Run("call " + Personal + " MainUI_PersonalDlg.Onclick_Share");
                game.Wait(0.5f);
                var shared = cn.sharesdk.unity3d.ShareSDK.SharedContents.Single();
                Assert.Equal(cn.sharesdk.unity3d.PlatformType.WeChat, shared.Key);
                Assert.Contains(code, (string)shared.Value["comment"]);
                Assert.Equal("http://wd.boardgame-service.example/download", shared.Value["url"]);
                // In this setup the share's callback reports failure, so the failure message is
                // what the player sees after the share was handed over.
                Says(game, "分享失败~！");

                game.Run("call " + Personal + " MainUI_PersonalDlg.Onclick_Copy");
                // Copy writes only the code itself, without the label shown on the page.
                Assert.Equal(code, GUIUtility.systemCopyBuffer);
                Says(game, "复制成功");
            }
        }

        /// <summary>
        /// Works the encyclopedia's filters: difficulty, player count and duration each take an
        /// option index, and a list already filtered to nothing stays empty when another filter is
        /// added.
        /// </summary>
        [Fact]
        public void TheEncyclopediaFiltersItsListAndLoadsTheNextPageUntilThereIsNoMore()
        {
            using (var game = new Game())
            {
                // No login: the encyclopedia is reached as a guest from the Login scene's main
                // panel, tab 0.
                game.WaitForScene("Login");
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 0");
                // 重策 chosen before the list came: nothing; back to no limit, the list pages as usual
                game.Run("call " + Encyclopedia + " EncyclopediaDlg.OnGameDifficultyValueChanged 4");
                Says(game, "未检索到数据");
                game.Wait(1);
                game.Run("call " + Encyclopedia + " EncyclopediaDlg.OnGameDifficultyValueChanged 0");
                game.Wait(2);
                // Back to index 0 (no limit) the first page holds 15 games; the load-more row adds
                // the next page, giving 19.
                Assert.Equal(15, NetManager.Instance().userData.encyclopediaList.Count);
                game.Run("click \"" + GameList + "/ItemPrefab1(Clone)/Button\"");
                game.Wait(2);
                Assert.Equal(19, NetManager.Instance().userData.encyclopediaList.Count);
                game.Run("click \"" + GameList + "/ItemPrefab1(Clone)/Button\"");
                game.Wait(2);
                game.Run("click \"" + GameList + "/ItemPrefab1(Clone)/Button\"");
                // After 19 games the further clicks end with the no-more message and request no
                // new page.
                Says(game, "没有更多游戏了");

                // 6 players: only the games that seat six
                game.Run("call " + Encyclopedia + " EncyclopediaDlg.OnPlayerCountValueChanged 6");
                game.Wait(2);
                string list = Show(game, GameList);
                // Both sides are sorted so the check ignores the order in which the server lists
                // the games.
                Assert.Equal(new[] { "阿瓦隆", "百万生辰纲", "富饶之地", "游诺牌", "矮人矿工" }.OrderBy(n => n),
                    NetManager.Instance().userData.encyclopediaList.Select(g => g.gameNameCh).OrderBy(n => n));
                Assert.Contains("矮人矿工", list);
                Assert.DoesNotContain("卡卡城", list);

                // and 重策 too: nothing
                game.Run("call " + Encyclopedia + " EncyclopediaDlg.OnGameDifficultyValueChanged 4");
                Says(game, "未检索到数据");
                Assert.DoesNotContain("GameItem(Clone)", Show(game, GameList));

                // no player filter, 90 minutes: the long game only
                game.Run("call " + Encyclopedia + " EncyclopediaDlg.OnGameDifficultyValueChanged 0");
                game.Run("call " + Encyclopedia + " EncyclopediaDlg.OnPlayerCountValueChanged 0");
                game.Run("call " + Encyclopedia + " EncyclopediaDlg.OnDurationValueChanged 5");
                game.Wait(2);
                Assert.Equal(new[] { "坎探岛" }, NetManager.Instance().userData.encyclopediaList.Select(g => g.gameNameCh));
            }
        }

        /// <summary>
        /// Opens a game's details as a guest, is sent to log in by the first recommendation, then
        /// recommends, comments and changes the recommendation on a later visit.
        /// </summary>
        [Fact]
        public void AGamesDetailsTakeALoggedInPlayersRecommendationAndCommentAndKeepThemForTheNextVisit()
        {
            const string Details = "/Canvas/UIRoot/ReUseUI/GameDetailsDlg";
            using (var game = new Game())
            {
                game.WaitForScene("Login");
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 0");
                game.Wait(2);
                game.Run("click \"" + GameList + "/GameItem(Clone)/Button\"");
                game.Wait(1);
                Assert.Contains("Name [Text \"卡卡城\"]", Show(game, Details));
                Assert.Contains("城市、道路和修道院", Show(game, Details + "/Description"));
                // The details dialog hides the main panel while open, and Onclick_Return must show
                // it again.
                Assert.False(game.Find("/Canvas/UIRoot/MainPanel").activeSelf);

                // a guest is sent to log in
                game.Run("call " + Details + " GameDetailsDlg.Onclick_Recommend 1");
                Assert.True(game.Find("/Canvas/UIRoot/ReUseUI/Login").activeSelf);
                GameServer.User alice = game.Server.AddUser("alice", "pw", "alice");
                game.Run("type /Canvas/UIRoot/ReUseUI/Login/LoginPanel/AccountLine/Account alice");
                game.Run("type /Canvas/UIRoot/ReUseUI/Login/LoginPanel/PasswordLine/Password pw");
                game.Run("call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_Login");
                game.Wait(1);

                game.Run("call " + Details + " GameDetailsDlg.Onclick_Recommend 1");
                game.Wait(1);
                // One recommendation gives counts 1 and 0; switching to -1 later moves them to 0
                // and 1, so a changed vote is not counted twice.
                Assert.Contains("Num [Text \"1\"]", Show(game, Details + "/Recommend"));
                Assert.Contains("Num [Text \"0\"]", Show(game, Details + "/UnRecommend"));

                // a comment: an empty one is refused, a said one heads the list
                Player.Commands.Type(Details + "/Comment/Input", " ");
                game.Run("call " + Details + " GameDetailsDlg.Onclick_Comment");
                Says(game, "评论内容不能为空");
                game.Run("type " + Details + "/Comment/Input 城堡拼起来真好玩");
                game.Run("call " + Details + " GameDetailsDlg.Onclick_Comment");
                Says(game, "评论成功");
                game.Wait(1);
                Assert.Contains("TextContent [Text \"城堡拼起来真好玩\"]", Show(game, Details + "/Comments"));
                // A successful comment heads the comment list and raises the count to 1.
                Assert.Contains("CommentNum [Text \"1\"]", Show(game, Details));
                game.Run("call " + Details + " GameDetailsDlg.Onclick_Return");
                game.Wait(0.5f);
                Assert.True(game.Find("/Canvas/UIRoot/MainPanel").activeSelf);

                // the next visit shows the player's recommendation; changing it moves the count
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 0");
                game.Run("click \"" + GameList + "/GameItem(Clone)/Button\"");
                game.Wait(1);
                // On the next visit the server returns this player's earlier vote, so
                // recommendStatus is already 1 before anything is clicked.
                Assert.Equal(1, NetManager.Instance().userData.DescribeData.recommendStatus);
                Assert.Contains("TextName [Text \"alice\"]", Show(game, Details + "/Comments"));
                game.Run("call " + Details + " GameDetailsDlg.Onclick_Recommend -1");
                game.Wait(1);
                Assert.Contains("Num [Text \"0\"]", Show(game, Details + "/Recommend"));
                Assert.Contains("Num [Text \"1\"]", Show(game, Details + "/UnRecommend"));
            }
        }

        /// <summary>
        /// The search dialog searches whatever tab it is opened from: on the encyclopedia tab it
        /// fills searchGameList, on the Info tab it finds news and leaves that list null.
        /// </summary>
        [Fact]
        public void SearchFindsGamesOnTheEncyclopediaAndNewsOnTheInfoPageAndRefusesAnEmptySearch()
        {
            const string Search = "/Canvas/UIRoot/ReUseUI/SearchDlg";
            using (var game = new Game())
            {
                game.WaitForScene("Login");
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 0");
                game.Wait(1);
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.Onclick_SearchBtn");
                // Two spaces count as empty, so nothing is sent and the empty-search message
                // shows.
                Player.Commands.Type(Search + "/ImageTop/InputSearch", "  ");
                game.Run("call " + Search + " SearchDlg.OnClick_Search");
                Says(game, "搜索内容不能为空");
                game.Run("type " + Search + "/ImageTop/InputSearch 卡卡");
                game.Run("call " + Search + " SearchDlg.OnClick_Search");
                game.Wait(1);
                string found = Show(game, Search + "/ScrollRect");
                Assert.Contains("卡卡城", found);
                // Exactly one game matches the typed text, and only it is kept in searchGameList.
                Assert.Single(NetManager.Instance().userData.searchGameList);
                game.Run("call " + Search + " SearchDlg.OnClick_Return");
                game.Wait(0.5f);

                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 1");
                game.Wait(1);
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.Onclick_SearchBtn");
                game.Run("type " + Search + "/ImageTop/InputSearch 排行");
                game.Run("call " + Search + " SearchDlg.OnClick_Search");
                game.Wait(1);
                Assert.Contains("本周桌游排行榜", Show(game, Search + "/ScrollRect"));
                // A news search does not fill searchGameList, so it stays null rather than empty.
                Assert.Null(NetManager.Instance().userData.searchGameList);
            }
        }

        /// <summary>
        /// Seeds two news items whose content is a record file: the first holds only the room and
        /// its players, the second also the start message. Ads and plain news open in the web view,
        /// a faulty record is refused, and a complete one plays as a replay after login.
        /// </summary>
        [Fact]
        public void TheNewsFeedOpensPagesAndAdsInTheWebViewAndABattleReportAsAReplay()
        {
            using (var game = new Game())
            {
                string Record(params string[] lines)
                {
                    string file = Path.Combine(Path.GetTempPath(), "news-record-" + System.Guid.NewGuid().ToString("N") + ".txt");
                    File.WriteAllText(file, string.Join("\n", lines));
                    return "file://" + file;
                }
                string room = "{\"roomid\":5,\"nownum\":2,\"maxnum\":2,\"timeout\":45,\"status\":1,\"gameid\":16}";
                // The negative ids stand for two seated players, built with the same seat push the
                // room test uses.
                string players = Seats(-201, "甲", -202, "乙");
                game.Server.AddNews("残缺的战报", Record(room, players), (int)GameType.Uno);
                game.Server.AddNews("游诺牌精彩对局", Record(room, players, InRoom.Env(101, "{\"roomid\":5,\"gameid\":16}")), (int)GameType.Uno);
                game.WaitForScene("Login");
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 1");
                game.Wait(2);
                string feed = Show(game, InfoList);
                Assert.Contains("游诺牌精彩对局", feed);
                Assert.Contains("本周桌游排行榜", feed);

                // the centre ad opens its page
                game.Run("call \"" + InfoList + "/Ads(Clone)/Item2\" MyUGUIEnhanceItem.OnClickUGUIButton");
                game.Wait(0.5f);
                Assert.Equal("http://wd.boardgame-service.example/ads/1.html", game.Find("/Canvas/UIRoot/ReUseUI/WebView").GetComponent<WebViewDlg_New>().Url);
                Assert.Contains("新游上线", Show(game, "/Canvas/UIRoot/ReUseUI/WebView/NavBar/Title"));
                game.Run("call /Canvas/UIRoot/ReUseUI/WebView WebViewDlg_New.ReturnBtnClick");
                game.Wait(0.5f);

                // Row [2] of the feed is a plain news page and opens in the web view.
                game.Run("click \"" + InfoList + "/ListItemUI(Clone)[2]/Button\"");
                game.Wait(0.5f);
                Assert.Equal("http://wd.boardgame-service.example/news/1.html", game.Find("/Canvas/UIRoot/ReUseUI/WebView").GetComponent<WebViewDlg_New>().Url);
                game.Run("call /Canvas/UIRoot/ReUseUI/WebView WebViewDlg_New.ReturnBtnClick");
                game.Wait(0.5f);

                // a battle report: a guest logs in first, then it plays as a replay
                game.Run("click \"" + InfoList + "/ListItemUI(Clone)[0]/Button\"");
                Assert.True(game.Find("/Canvas/UIRoot/ReUseUI/Login").activeSelf);
                game.Server.AddUser("alice", "pw", "alice");
                game.Run("type /Canvas/UIRoot/ReUseUI/Login/LoginPanel/AccountLine/Account alice");
                game.Run("type /Canvas/UIRoot/ReUseUI/Login/LoginPanel/PasswordLine/Password pw");
                game.Run("call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_Login");
                game.Wait(1);
                // After login the Info tab is opened again so the feed's rows exist before the
                // clicks.
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 1");
                game.Run("click \"" + InfoList + "/ListItemUI(Clone)[1]/Button\"");
                // Row [1] is the record without a start message; it is refused as faulty and
                // nothing plays.
                Says(game, "录像文件内容有误，无法播放");
                game.Run("click \"" + InfoList + "/ListItemUI(Clone)[0]/Button\"");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno", 10));
                // bGoBackLogin is set when the replay starts from here, so leaving the replay
                // returns to the Login scene rather than to the Hall.
                Assert.True(ReplayDlg.bGoBackLogin);
            }
        }
    }
}
