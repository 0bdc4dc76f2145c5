/*
 * Drives the account flows end to end: each test opens a Game, seeds users on its server, then
 * steps the UI with text commands ("call" a dialog method on a node path with optional arguments,
 * "type" text into a field, "show" a node, "key" a key) and waits in game time between steps.
 * Assertions read back the message box text, the user data held by NetManager, PlayerPrefs, and
 * what the server recorded. Tests that reboot through Player.Commands.Boot or game.Restart check
 * what survives through PlayerPrefs. Node paths are absolute from the canvas root.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Fields ends with a slash because the field name is appended directly in the command
        /// strings; the find-password test declares a local Fields of its own that hides this one.
        /// </summary>
        const string Register = "/Canvas/UIRoot/ReUseUI/Register";
        const string Fields = Register + "/NavigationBar/InputField/";

        /// <summary>
        /// The null-conditional makes a missing message box give null rather than throw, which the
        /// location test relies on with Assert.Null; a box that exists without a Text component
        /// would still throw.
        /// </summary>
        static string Message(Game game) => game.Find("/Canvas/messageBox")?.GetComponent<Text>().text;

        /// <summary>
        /// Waits for the Login scene before pressing bottom button 4 of the main panel; every
        /// caller then drives the ReUseUI/Login dialog, and the half-second wait gives it time to
        /// open.
        /// </summary>
        static void OpenLoginPanel(Game game)
        {
            game.WaitFor(() => game.Scene == "Login");
            game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 4");
            game.Wait(0.5f);
        }

        [Fact]
        public void RegisterWithTheSmsCodeThenTheNewAccountIsLoggedIn()
        {
            using (var game = new Game())
            {
                OpenLoginPanel(game);
                game.Run("call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_Register");
                game.Wait(0.5f);
                game.Run("type " + Fields + "InputFieldMobileNum 13800000001");
                game.Run("call " + Register + " RegisterDlg.SendCode");
                game.Wait(1);
                // The code is read from the server only after SendCode and a one-second wait, so
                // the request has reached the server that issues it.
                game.Run("type " + Fields + "VerificationCode " + game.Server.SmsCode("13800000001"));
                game.Run("type " + Fields + "InputFieldNickname newbie");
                game.Run("type " + Fields + "InputFieldPwd abc123");
                // The confirmation differs from the password by one character (abc124), so the
                // first registration must be refused with the mismatch message.
                game.Run("type " + Fields + "InputFieldPwdAg abc124");
                game.Run("call " + Register + " RegisterDlg.OnClick_Register");
                game.Wait(0.5f);
                Assert.Equal("密码不一致", Message(game));

                // Only the confirmation is retyped; the other fields keep their text, and the
                // longer wait covers registering and the login that follows.
                game.Run("type " + Fields + "InputFieldPwdAg abc123");
                game.Run("call " + Register + " RegisterDlg.OnClick_Register");
                game.Wait(2);
                Assert.Equal("newbie", NetManager.Instance().userData.nickname);
                Assert.Contains("newbie", game.Run("show /Canvas/UIRoot/MainPanel/UpPanel/PK/txtName"));
                // The saved account is the phone number, not the nickname.
                Assert.Equal("13800000001", UnityEngine.PlayerPrefs.GetString("account"));
            }
        }
    
        [Fact]
        public void FindPasswordSetsANewOneThatLogsInWhereTheOldIsRefused()
        {
            // These locals hide the class-level Fields so the shared type commands point into the
            // FindPwd dialog.
            const string FindPwd = "/Canvas/UIRoot/PopWindow/FindPwd", Fields = FindPwd + "/ImageBG/InputField/";
            using (var game = new Game())
            {
                game.Server.AddUser("13800000002", "old111", "forgetful");
                OpenLoginPanel(game);
                game.Run("call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_ForgetPassword");
                game.Wait(0.5f);
                game.Run("type " + Fields + "InputFieldMobileNum 13800000002");
                game.Run("call " + FindPwd + " FindPwdDlg.SendCode");
                game.Wait(1);
                game.Run("type " + Fields + "VerificationCode " + game.Server.SmsCode("13800000002"));
                // Only the new password is typed and its confirmation is left empty, so the
                // empty-password message is expected.
                game.Run("type " + Fields + "InputFieldPwd new222");
                game.Run("call " + FindPwd + " FindPwdDlg.OnClick_Confirm");
                game.Wait(0.5f);
                Assert.Equal("密码不能为空", Message(game));

                game.Run("type " + Fields + "InputFieldPwdAg new222");
                game.Run("call " + FindPwd + " FindPwdDlg.OnClick_Confirm");
                game.Wait(2);
                // LoginCommands yields a list of commands run one by one; the old password must be
                // refused, leaving userid at -1, the value a guest has.
                foreach (string line in Game.LoginCommands("13800000002", "old111")) game.Run(line);
                Assert.Equal(-1, NetManager.Instance().userData.userid);
                foreach (string line in Game.LoginCommands("13800000002", "new222")) game.Run(line);
                Assert.Equal("forgetful", NetManager.Instance().userData.nickname);
            }
        }
    
        [Fact]
        public void SettingsSavePushAcrossARestartChangeThePasswordAndLogOutClearsTheSavedAccount()
        {
            const string Setup = "/Canvas/UIRoot/ReUseUI/SetupDlg";
            using (var game = new Game())
            {
                game.Server.AddUser("settler", "pw4444", "settler");
                game.Login("settler", "pw4444");
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 4");
                game.Run("call /Canvas/UIRoot/MainPanel/UpPanel/Personal MainUI_PersonalDlg.Onclick_Setting");
                game.Wait(0.5f);
                // Push is toggled once here, and its saved value is checked only after the reboot
                // at the end of the test.
                game.Run("call " + Setup + " SetupDlg.OnClick_Push");
                const string Change = "/Canvas/UIRoot/PopWindow/ChangePasswordDlg", Fields = Change + "/ImageBG/InputField/";
                game.Run("call " + Setup + " SetupDlg.OnClick_ChangePassword");
                game.Run("type " + Fields + "InputFieldOldPwd pw4444");
                game.Run("type " + Fields + "InputFieldPwd pw5555");
                // The confirmation differs by one digit, so the first confirm must give the
                // mismatch message.
                game.Run("type " + Fields + "InputFieldPwdAg pw5556");
                game.Run("call " + Change + " ChangePasswordDlg.OnClick_Confirm");
                Assert.Equal("密码不一致", Message(game));
                game.Run("type " + Fields + "InputFieldPwdAg pw5555");
                game.Run("call " + Change + " ChangePasswordDlg.OnClick_Confirm");
                game.Wait(1);
                Assert.Equal("密码修改成功", Message(game));
                // A successful change must also store the new password in PlayerPrefs under
                // "password".
                Assert.Equal("pw5555", UnityEngine.PlayerPrefs.GetString("password"));

                const string Bind = "/Canvas/UIRoot/PopWindow/BindMobileDlg";
                game.Run("call " + Setup + " SetupDlg.OnClick_BindMoblie");
                game.Run("type " + Bind + "/ImageBG/InputField/InputFieldMobileNum 13800000044");
                game.Run("call " + Bind + " BindMobileDlg.SendCode");
                game.Wait(1);
                game.Run("type " + Bind + "/ImageBG/InputField/VerificationCode " + game.Server.SmsCode("13800000044"));
                game.Run("call " + Bind + " BindMobileDlg.OnClick_Confirm");
                game.Wait(1);
                // The binding is checked on the server's record, found by the account name.
                Assert.Equal("13800000044", game.Server.FindUser("settler").Phone);

                const string Invitor = "/Canvas/UIRoot/PopWindow/BindInvitor";
                game.Run("call " + Setup + " SetupDlg.OnClick_BindInvitor");
                game.Wait(0.5f);
                game.Run("type " + Invitor + "/ImageBG/InputField/InputFieldInvitationCode ABC123");
                game.Run("call " + Invitor + " BindInvitorDlg.OnClick_Confirm");
                game.Wait(0.5f);
                // Opening BindInvitor a second time must not offer the form again but a message
                // naming the code already bound, ABC123.
                game.Run("call " + Setup + " SetupDlg.OnClick_BindInvitor");
                game.Wait(0.5f);
                Assert.Equal("您的账号已经绑定邀请码：ABC123", Message(game));
                game.Run("call " + Setup + " SetupDlg.OnClick_ClearCache");
                Assert.Equal("缓存已清理", Message(game));
                // QuitTip asks for confirmation; cancelling must keep the saved account, while
                // confirming below logs out and deletes the key.
                game.Run("call " + Setup + " SetupDlg.OnClick_QuitTip");
                game.Run("call /Canvas/UIRoot/PopWindow/ConfirmDlg ConfirmDlg.OnClick_Cancel");
                game.Wait(0.5f);
                Assert.Equal("settler", UnityEngine.PlayerPrefs.GetString("account"));

                game.Run("call " + Setup + " SetupDlg.OnClick_QuitTip");
                game.Run("call /Canvas/UIRoot/PopWindow/ConfirmDlg ConfirmDlg.OnClick_Confirm");
                game.Wait(0.5f);
                Assert.Equal(-1, NetManager.Instance().userData.userid);
                Assert.False(UnityEngine.PlayerPrefs.HasKey("account"));

                // Boot restarts the app in the same process; push reading 0 both in PlayerPrefs
                // and in the freshly loaded user data shows the earlier toggle was saved.
                Player.Commands.Boot();
                game.WaitFor(() => game.Scene == "Login");
                Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("push"));
                Assert.False(NetManager.Instance().userData.pushSetting);
            }
        }
    
        [Fact]
        public void AGuestBrowsesAndAnAccountButtonOpensTheLoginPanel()
        {
            using (var game = new Game())
            {
                game.WaitFor(() => game.Scene == "Login");
                // No Login call is made, so the user stays a guest with userid -1.
                Assert.Equal(-1, NetManager.Instance().userData.userid);
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 2");
                // As a guest, the competition button must hide the PK panel and show the login
                // dialog instead of entering the competition.
                game.Run("call /Canvas/UIRoot/MainPanel/UpPanel/PK PKGameDlg.OnClick_Competition");
                Assert.False(game.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK").activeSelf);
                Assert.True(game.Find("/Canvas/UIRoot/ReUseUI/Login").activeSelf);
            }
        }

        [Fact]
        public void QQAndWeChatSignInAnswerThatThisVersionHasNone()
        {
            using (var game = new Game())
            {
                OpenLoginPanel(game);
                game.Run("call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_QQLogin");
                // Each button answers with its own message and no login happens, so userid stays
                // -1.
                Assert.Equal("电脑版本暂不支持QQ登陆！", Message(game));
                game.Run("call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_WechatLogin");
                Assert.Equal("电脑版本暂不支持微信登陆！", Message(game));
                Assert.Equal(-1, NetManager.Instance().userData.userid);
            }
        }

        [Fact]
        public void AFirstThirdPartyLoginAsksANicknameThenLogsIn()
        {
            const string Nickname = "/Canvas/UIRoot/PopWindow/Nickname";
            using (var game = new Game())
            {
                OpenLoginPanel(game);
                // Login type 2 with an openid and two further values passed as given; the account
                // is new, so the nickname dialog comes up.
                game.Run("call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_Login 2 qq-openid-1 123456 1");
                game.Wait(1);
                // The first attempt has no nickname and must be refused with the prompt to set
                // one.
                game.Run("call " + Nickname + " SetNicknameDlg.OnClick_SetNickname");
                Assert.Equal("请设置昵称", Message(game));
                // Here the nickname is set straight on the component's input field, where the
                // later QQ test types it through a command.
                game.Find(Nickname).GetComponent<SetNicknameDlg>().nicknameInputF.text = "qqer";
                game.Run("call " + Nickname + " SetNicknameDlg.OnClick_SetNickname");
                game.Wait(2);
                Assert.Equal("qqer", NetManager.Instance().userData.nickname);
                // The server record found by the openid must carry the openid as its account.
                Assert.Equal("qq-openid-1", game.Server.FindUser("qq-openid-1").Account);
            }
        }
    
        [Fact]
        public void ANewerReleaseIsOfferedAndUpdateNowOpensItsDownload()
        {
            using (var game = new Game())
            {
                // An empty download url with ismust 0 keeps the update optional, so Update Now can
                // only report that no download address was found, and Update Later hides the
                // dialog.
                game.Server.Release = new System.Text.Json.Nodes.JsonObject { ["version"] = "1.1", ["updateinfo"] = "新版本", ["downloadurl"] = "", ["ismust"] = 0, ["size"] = 0 };
                game.WaitFor(() => game.Scene == "Login");
                game.Wait(0.5f);
                Assert.Contains("新版本", game.Run("show /Canvas/UIRoot/PopWindow/Update"));
                game.Run("call /Canvas/UIRoot/PopWindow/Update UpdateDlg.OnClick_UpdateNow");
                Assert.Equal("未获取到应用下载地址，请前往应用市场下载", Message(game));
                game.Run("call /Canvas/UIRoot/PopWindow/Update UpdateDlg.OnClick_UpdateLater");
                Assert.False(game.Find("/Canvas/UIRoot/PopWindow/Update").activeSelf);

                // The JsonObject is changed in place before the reboot; with ismust 1 the Later
                // button must be gone and Update Now must pass the url to EngineHost.OpenedUrls.
                game.Server.Release["downloadurl"] = "http://download.example/app";
                game.Server.Release["ismust"] = 1;
                Player.Commands.Boot();
                game.WaitFor(() => game.Scene == "Login");
                game.Wait(0.5f);
                Assert.DoesNotContain("ButtonLater", game.Run("show /Canvas/UIRoot/PopWindow/Update"));
                game.Run("call /Canvas/UIRoot/PopWindow/Update UpdateDlg.OnClick_UpdateNow");
                Assert.Contains("http://download.example/app", EngineHost.OpenedUrls);
            }
        }

        [Fact]
        public void EscapeWalksBackThroughPanelsThenAsksToQuitAndFocusIsReported()
        {
            using (var game = new Game())
            {
                GameServer.User user = game.Server.AddUser("13800000005", "pw5555", "escaper");
                game.Login("13800000005", "pw5555");
                // Focus loss and return are sent through the host, and the server's Active flag
                // must follow each within half a second.
                EngineHost.SendApplicationFocus(false);
                game.Wait(0.5f);
                Assert.False(user.Active);
                EngineHost.SendApplicationFocus(true);
                game.Wait(0.5f);
                Assert.True(user.Active);

                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 4");
                game.Run("call /Canvas/UIRoot/MainPanel/UpPanel/Personal MainUI_PersonalDlg.Onclick_Setting");
                game.Wait(0.5f);
                // The first Escape closes SetupDlg so that Find gives null for it; the second,
                // with no panel left, opens the quit confirmation.
                game.Run("key Escape");
                game.Wait(0.5f);
                Assert.Null(game.Find("/Canvas/UIRoot/ReUseUI/SetupDlg"));
                game.Run("key Escape");
                Assert.Contains("确定要退出应用吗？", game.Run("show /Canvas/UIRoot/PopWindow/ConfirmDlg"));
                Assert.True(NetManager.Instance().IsLoudspeakerClientConnected());
                game.Run("call /Canvas/UIRoot/PopWindow/ConfirmDlg ConfirmDlg.OnClick_Confirm");
                Assert.False(NetManager.Instance().IsLoudspeakerClientConnected());   // OnApplicationQuit closed the channels
                game.Wait(0.5f);
                // The quit request is checked after the wait, whereas the channels were already
                // closed when Confirm returned; the user must end inactive on the server.
                Assert.True(EngineHost.QuitRequested);
                Assert.False(user.Active);
            }
        }
    
        [Fact]
        public void ALoginShowsNoToastAndReportsThePhonesLocation()
        {
            var log = new System.Collections.Generic.List<string>();
            // The location is fed through a process-wide environment variable, so the finally
            // clears it even when an assertion fails.
            System.Environment.SetEnvironmentVariable("UNITY_LOCATION", "31.25,121.5");
            try
            {
                using (var game = new Game())
                {
                    // The log list is locked both when lines are added and when it is searched, as
                    // the handler can run apart from the test's own steps.
                    game.Server.Logged += line => { lock (log) log.Add(line); };
                    GameServer.User user = game.Server.AddUser("13800000006", "pw6666", "walker");
                    game.Login("13800000006", "pw6666");
                    // A login must leave no message box at all, which Message reports as null.
                    Assert.Null(Message(game));
                    lock (log) Assert.Contains("user " + user.Id + " is at 31.25,121.5", log);
                }
            }
            finally { System.Environment.SetEnvironmentVariable("UNITY_LOCATION", null); }
        }

        [Fact]
        public void AfterARefusedSmsCodeTheNextCountdownRunsOnceASecond()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("13800000008", "pw", "known");
                OpenLoginPanel(game);
                game.Run("call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_Register");
                game.Wait(0.5f);
                game.Run("type " + Fields + "InputFieldMobileNum 13800000008");
                game.Run("call " + Register + " RegisterDlg.SendCode");
                game.Wait(1);
                // The phone was seeded as a user beforehand, so the code request must be refused
                // with the already-registered message.
                Assert.Equal("该手机号已注册", Message(game));
                game.Run("type " + Fields + "InputFieldMobileNum 13800000009");
                game.Run("call " + Register + " RegisterDlg.SendCode");
                // After ten seconds the countdown must read 50s, that is one tick per second from
                // 60; the refused first request must not leave a second timer that would make it
                // run faster.
                game.Wait(10);
                Assert.Contains("\"50s\"", game.Run("show " + Register));
            }
        }

        /// <summary>
        /// BindPhone and the two phone-binding tests share these; the settings test declares locals
        /// of the same names that hide them.
        /// </summary>
        const string Setup = "/Canvas/UIRoot/ReUseUI/SetupDlg", Bind = "/Canvas/UIRoot/PopWindow/BindMobileDlg", SetPwd = "/Canvas/UIRoot/PopWindow/BindPhoneSetPwdDlg";

        /// <summary>
        /// Opens settings from the main panel, binds the phone with the server's SMS code and waits
        /// a second after each request; whether a set-password dialog follows is left to the caller
        /// to check.
        /// </summary>
        static void BindPhone(Game game, string phone)
        {
            game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 4");
            game.Run("call /Canvas/UIRoot/MainPanel/UpPanel/Personal MainUI_PersonalDlg.Onclick_Setting");
            game.Wait(0.5f);
            game.Run("call " + Setup + " SetupDlg.OnClick_BindMoblie");
            game.Run("type " + Bind + "/ImageBG/InputField/InputFieldMobileNum " + phone);
            game.Run("call " + Bind + " BindMobileDlg.SendCode");
            game.Wait(1);
            game.Run("type " + Bind + "/ImageBG/InputField/VerificationCode " + game.Server.SmsCode(phone));
            game.Run("call " + Bind + " BindMobileDlg.OnClick_Confirm");
            game.Wait(1);
        }

        [Fact]
        public void AnAccountLoggedInWithItsPasswordAtTheStartBindsAPhoneWithoutBeingAskedForAPassword()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("starter", "pw7777", "starter");
                game.Login("starter", "pw7777");
                // With a saved password login the restart must log in again by itself, so the test
                // waits for a positive userid rather than the Login scene.
                game.Restart();
                game.WaitFor(() => NetManager.Instance().userData.userid > 0);
                BindPhone(game, "13800000077");
                Assert.Equal("13800000077", game.Server.FindUser("starter").Phone);
                // An account that logged in with a password must not be asked to set one after
                // binding.
                Assert.Null(game.Find(SetPwd));
            }
        }

        [Fact]
        public void AQQAccountThatBindsAPhoneSetsAPasswordThatLogsInWithThatPhone()
        {
            using (var game = new Game())
            {
                OpenLoginPanel(game);
                game.Run("call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_Login 2 qq-openid-2 123456 1");
                game.Wait(1);
                // The nickname is typed through a command into the nicknameInputF node, reaching
                // the same field the earlier QQ test sets directly.
                game.Run("type /Canvas/UIRoot/PopWindow/Nickname/nicknameInputF qqer");
                game.Run("call /Canvas/UIRoot/PopWindow/Nickname SetNicknameDlg.OnClick_SetNickname");
                game.Wait(2);
                BindPhone(game, "13800000088");
                // A QQ account that binds a phone is asked for a password, which here matches its
                // confirmation, so setting it must succeed.
                game.Run("type " + SetPwd + "/ImageBG/InputField/InputFieldPwd qq8888");
                game.Run("type " + SetPwd + "/ImageBG/InputField/InputFieldPwdAg qq8888");
                game.Run("call " + SetPwd + " BindPhoneSetPwdDlg.OnClick_Confirm");
                game.Wait(1);
                Assert.Equal("密码设置成功", Message(game));

                game.Restart();
                game.WaitFor(() => NetManager.Instance().userData.userid > 0);
                Assert.Equal("qqer", NetManager.Instance().userData.nickname);   // the QQ login goes on at the start
                PlayerPrefs.DeleteKey("logintype");   // no saved login: the phone logs in by hand
                game.Restart();
                game.Login("13800000088", "qq8888");
                // The phone and the password set above must reach the same user as the QQ login,
                // shown by its nickname.
                Assert.Equal("qqer", NetManager.Instance().userData.nickname);
            }
        }

        [Fact]
        public void HallMusicAndSoundTogglesAreSavedAcrossARestart()
        {
            using (var game = new Game())
            {
                game.WaitFor(() => game.Scene == "Login");
                PlayerPrefs.SetInt("Carcassonne", 1);   // its tutorial was seen
                game.EnterHall((int)GameType.Carcassonne);
                game.WaitFor(() => game.Scene == "Hall");
                game.Run("call /Canvas/HallBottom HallBottomDlg.OnClick_Personal");
                // Music and audio are each toggled once; the music switch must be off in memory
                // before the reboot, and both PlayerPrefs keys must read 0 after it.
                game.Run("call /Canvas/Personal PersonalDlg.OnClick_Music");
                game.Run("call /Canvas/Personal PersonalDlg.OnClick_Audio");
                Assert.False(NetManager.Instance().userData.musicSwitcher);

                Player.Commands.Boot();
                game.WaitFor(() => game.Scene == "Login");
                Assert.Equal(0, PlayerPrefs.GetInt("music"));
                Assert.Equal(0, PlayerPrefs.GetInt("audio"));
            }
        }
    }
}
