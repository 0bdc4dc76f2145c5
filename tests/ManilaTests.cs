/*
 * Drives Manila through the player's command layer and checks both the screen and the game's
 * state: the tutorial played locally, online play where the test pushes server messages through a
 * Table and inspects what the player sent back, watching from outside the seats, and a replay read
 * from a file. Each test builds a fresh Game in a using block, so Dispose resets the engine and
 * stops the server between tests. The online tests always push code 7 (player list and bank
 * stocks) first, then each phase's message in the order the game expects it. Most tests end by
 * asserting that no exception EngineHost caught has a Manila or MNL_ frame in its stack trace.
 */
using System.Linq;
using Manila;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ManilaTests
    {
        /// <summary>
        /// Forwards to Player.Commands.Call: the method is named as Class.Method and every argument
        /// travels as a string, as a command line would give it.
        /// </summary>
        static void Call(string path, string method, params string[] args) => Player.Commands.Call(path, method, args);

        /// <summary>
        /// Reads what the Text component on that object shows, so the asserts compare rendered
        /// strings such as "29" and not the model's numbers.
        /// </summary>
        static string Text(Game game, string path) => game.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>Logs in and starts Manila from the game list the first time: the lobby runs its tutorial.</summary>
        static void StartTutorial(Game game)
        {
            // The account must exist on the server before the login click, or the login has no
            // user to answer with.
            game.Server.AddUser("alice", "pw", "Alice");
            game.Wait(3);
            Call("/Canvas/UIRoot/ReUseUI/Login", "LoginDlg.OnClick_Login", "1", "alice", "pw", "0");
            game.Wait(2);
            // a first entry into Manila
            PlayerPrefs.DeleteKey("Manila");
            // what the game list's start button does for Manila
            NetManager.Instance().userData.DescribeData.gameLaunchId = (int)GameType.Manila;
            // Goes through EngineHost.Build, as Game.EnterHall does for NormalStart, and not
            // through a command line.
            EngineHost.Build(() => WebSendMessage.Instance().SendCheckUserInRoomService());
            game.Wait(3);
            // The deleted PlayerPrefs key is what makes the mode Tutorial rather than Online.
            Assert.Equal("Manila", game.Scene);
            Assert.Equal(RunMode.Tutorial, MNL_MainGame.mode);
        }

        [Fact]
        public void TutorialPlaysARoundFromTheBidToTheRanking()
        {
            using (var game = new Game())
            {
                StartTutorial(game);
                // The guide notice only comes up on a first entry; its confirm has to be pressed
                // before the bid panel takes clicks.
                Assert.True(game.Find("/Canvas/PanelGuideNotice").activeSelf);
                Call("/Canvas/PanelGuideNotice", "MNL_PanelGameGuideNotice.BtnConfirm");
                game.Wait(1);
                // Seat 0 holds the logged-in account, so player0 in the Canvas paths below is
                // Alice.
                Assert.Equal("Alice", MNL_MainGame.players[0].nickname);

                // the harbour master's bid opens at 11 and goes down no lower, since it must beat the 10 bid
                Call("/Game/panelBidDirector", "PanelBidDirector.OnClickDec");
                Call("/Game/panelBidDirector", "PanelBidDirector.OnClickDec");
                // Two decrements still leave 11: the panel clamps the price at one above the 10
                // bid.
                Assert.Equal("11", Text(game, "/Game/panelBidDirector/textPrice"));
                Call("/Game/panelBidDirector", "PanelBidDirector.Confirm");
                game.Wait(2);
                // After the 11 bid is paid, Alice shows 29.
                Assert.Equal("29", Text(game, "/Canvas/PlayerInfo/player0/textGoldNum"));

                // only the first share is offered: another one is refused; at price 0 it costs 5
                Call("/Game/panelBuyStock", "PanelBuyStock.Onclick", "1");
                // Share 1 is not on offer in the tutorial, so Confirm keeps the panel open.
                Call("/Game/panelBuyStock", "PanelBuyStock.Confirm");
                Assert.True(game.Find("/Game/panelBuyStock").activeSelf);
                Call("/Game/panelBuyStock", "PanelBuyStock.Onclick", "0");
                Call("/Game/panelBuyStock", "PanelBuyStock.Confirm");
                game.Wait(2);
                // Share 0 costs 5 at price 0: 29 - 5 = 24.
                Assert.Equal("24", Text(game, "/Canvas/PlayerInfo/player0/textGoldNum"));

                // Picks goods 0, 1 and 2 in that order; the assert below checks that ship i
                // carries goods i.
                foreach (string goods in new[] { "0", "1", "2" }) Call("/Game/panelSelectStock", "PanelSelectStock.Onclick", goods);
                Call("/Game/panelSelectStock", "PanelSelectStock.Confirm");
                game.Wait(1);
                Assert.Equal(new[] { 0, 1, 2 }, MNL_MainGame.Instance().ships.Select(s => s.GetGoods().id));

                // the ships' start points must add up to 9
                Call("/Game/panelShipSetPoint", "PanelShipSetPoint.BtnAddStep", "0");
                // With only 1 point placed, Confirm is refused and the panel stays active.
                Call("/Game/panelShipSetPoint", "PanelShipSetPoint.Confirm");
                Assert.True(game.Find("/Game/panelShipSetPoint").activeSelf);
                // Eight more clicks bring ship 0 to 5, ship 1 to 3 and ship 2 to 1: 5 + 3 + 1 = 9,
                // so this Confirm is accepted.
                foreach (string ship in new[] { "0", "0", "0", "0", "1", "1", "1", "2" }) Call("/Game/panelShipSetPoint", "PanelShipSetPoint.BtnAddStep", ship);
                Call("/Game/panelShipSetPoint", "PanelShipSetPoint.Confirm");
                game.Wait(4);

                // A click on the pirates' place opens the pay hint, which names the position
                // before any coin is paid.
                Player.Commands.Click("/Game/Pirates");
                game.Wait(1);
                Assert.Equal("海盗船长", Text(game, "/Game/panelPayCoinHint/textPositionName"));
                Call("/Game/panelPayCoinHint", "PanelPayCoinHint.Confirm");
                // 24 seconds of game time pass before the robbery panel is expected to be up.
                game.Wait(24);

                // the pirate captain boards the ship at 13 and sends it to port
                Assert.True(game.Find("/Game/panelPirateRobberyAction").activeSelf);
                Call("/Game/panelPirateRobberyAction", "PanelPirateRobberyAction.Confirm");
                // 40 more seconds of game time pass before the ranking panel is checked.
                game.Wait(40);

                Assert.True(game.Find("/Game/panelGameOver").activeSelf);
                Assert.Equal("Alice", Text(game, "/Game/panelGameOver/playerRankInfo0/TextNickname"));
                // the first ship's cargo is shared by the three partners on its seats, one of each player
                Assert.Equal("88", Text(game, "/Game/panelGameOver/playerRankInfo0/TextGoldNum"));
                Assert.Equal("77", Text(game, "/Game/panelGameOver/playerRankInfo1/TextGoldNum"));
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace.Contains("Manila") || e.StackTrace.Contains("MNL_"));
            }
        }

        /// <summary>
        /// Builds a stocks array where index i becomes flag i at price i*5 with no loans; Stocks(2,
        /// 0, 3, 3) gives flags 0 to 3 with counts 2, 0, 3, 3 and prices 0, 5, 10, 15.
        /// </summary>
        static string Stocks(params int[] nums) => "[" + string.Join(",", nums.Select((n, i) => "{\"num\":" + n + ",\"flag\":" + i + ",\"loannum\":0,\"price\":" + (i * 5) + "}")) + "]";

        [Fact]
        public void OnlineTheHarbourMasterBidsBuysAShareAndPlacesAPartner()
        {
            using (var game = new Game())
            {
                // Three seats with the player seated, which puts the game in Online mode.
                var table = new Table(game, GameType.Manila, 3);
                Assert.Equal(RunMode.Online, MNL_MainGame.mode);
                // Every seat starts with 30 money, 3 partners and one share each of flags 0 and 1.
                string players = string.Join(",", table.UserIds.Select((id, i) => "{\"userid\":" + id + ",\"seatnum\":" + i
                    + ",\"money\":30,\"partnernum\":3,\"stocknum\":2,\"loannum\":0,\"stocks\":" + Stocks(1, 1, 0, 0) + ",\"initstocks\":[0,1]}"));
                table.Push(7, "{\"playerlist\":[" + players + "],\"stocks\":" + Stocks(2, 0, 3, 3) + "}");
                // The Canvas shows the pushed money for the other seats too.
                Assert.Equal("30", Text(game, "/Canvas/PlayerInfo/player1/textGoldNum"));

                // Code 8 opens the bid at 4 for seat 0; the player raises once and confirms, then
                // code 10 confirms 6 as the winning price.
                table.Push(8, "{\"seatnum\":0,\"price\":4}");
                Call("/Game/panelBidDirector", "PanelBidDirector.OnClickInc");
                Call("/Game/panelBidDirector", "PanelBidDirector.Confirm");
                table.Push(10, "{\"seatnum\":0,\"price\":6}");
                // The winning bid is taken from the purse: 30 - 6 = 24.
                Assert.Equal("24", Text(game, "/Canvas/PlayerInfo/player0/textGoldNum"));

                // the second share is sold out: refused without a message to the server
                table.Push(11, "{\"seatnum\":0,\"stocks\":" + Stocks(2, 0, 3, 3) + "}");
                // In Stocks(2, 0, 3, 3) flag 1 has a count of 0, so this Confirm keeps the panel
                // open.
                Call("/Game/panelBuyStock", "PanelBuyStock.Onclick", "1");
                Call("/Game/panelBuyStock", "PanelBuyStock.Confirm");
                Assert.True(game.Find("/Game/panelBuyStock").activeSelf);
                // Flag 2 costs 10; once code 12 confirms the buy, 24 - 10 = 14.
                Call("/Game/panelBuyStock", "PanelBuyStock.Onclick", "2");
                Call("/Game/panelBuyStock", "PanelBuyStock.Confirm");
                table.Push(12, "{\"seatnum\":0,\"flag\":2,\"isskip\":false}");
                Assert.Equal("14", Text(game, "/Canvas/PlayerInfo/player0/textGoldNum"));

                // Code 17 gives seat 0 the turn to place a partner; clicking seat4 opens the pay
                // hint for that place.
                table.Push(17, "{\"seatnum\":0}");
                Player.Commands.Click("/Game/Board/seat4");
                Assert.Equal("码头A", Text(game, "/Game/panelPayCoinHint/textPositionName"));
                Call("/Game/panelPayCoinHint", "PanelPayCoinHint.Confirm");
                // Code 18 confirms position 4 at a cost of 4 coins, and the partner count drops
                // from 3 to 2.
                table.Push(18, "{\"seatnum\":0,\"isskip\":false,\"position\":4,\"costcoin\":4}");
                game.Wait(2);
                Assert.Equal("2", Text(game, "/Canvas/PlayerInfo/player0/textPartnerNum"));
                // Messages with code 119 or the voice member change are left out, and each body is
                // cut at its userid field so the check does not depend on the ids the Table hands
                // out. What remains is one message each for the bid, the share and the placement,
                // in that order.
                Assert.Equal(new[] { "{\"price\":6,\"isskip\":false", "{\"flag\":2,\"isskip\":false", "{\"position\":4,\"costcoin\":4,\"isskip\":false" },
                    table.TakeSent().Where(m => (int)m["code"] != 119 && (int)m["code"] != (int)MessageCode.VoiceMemberIDChange).Select(m => ((string)m["body"]).Split(",\"userid\"")[0]));

                // Code 29 carries the ranking: money 50, 40 and 30 for seats 0, 1 and 2, with only
                // Alice marked with standing 1.
                table.Push(29, "[" + string.Join(",", table.UserIds.Select((id, i) => "{\"userid\":" + id + ",\"nickname\":\"" + (i == 0 ? "Alice" : "P" + i) + "\",\"iconurl\":\"\",\"seatnum\":" + i
                    + ",\"money\":" + (50 - i * 10) + ",\"exp\":5,\"gold\":3,\"standings\":" + (i == 0 ? 1 : -1) + ",\"iscomplete\":false}")) + "]");
                Assert.True(game.Find("/Game/panelGameOver").activeSelf);
                Assert.Equal("50", Text(game, "/Game/panelGameOver/playerRankInfo0/TextGoldNum"));
                // The third rank row shows seat 2's nickname P2.
                Assert.Equal("P2", Text(game, "/Game/panelGameOver/playerRankInfo2/TextNickname"));
            }
        }

        [Fact]
        public void WatchShowsWhoActsButNoPanelsThenTheRanking()
        {
            using (var game = new Game())
            {
                // With seated: false the player only watches, so the mode is Watch.
                var table = new Table(game, GameType.Manila, 3, seated: false);
                Assert.Equal(RunMode.Watch, MNL_MainGame.mode);
                string players = string.Join(",", table.UserIds.Select((id, i) => "{\"userid\":" + id + ",\"seatnum\":" + i
                    + ",\"money\":30,\"partnernum\":3,\"stocknum\":2,\"loannum\":0,\"stocks\":" + Stocks(1, 1, 0, 0) + ",\"initstocks\":[0,1]}"));
                table.Push(7, "{\"playerlist\":[" + players + "],\"stocks\":" + Stocks(2, 0, 3, 3) + "}");
                // A watcher has no own player panel.
                Assert.False(game.Find("/Game/panelPlayerSelf").activeSelf);
                // Seat 1's buy turn reaches a watcher only as a hint that names the acting player;
                // no buy panel opens.
                table.Push(11, "{\"seatnum\":1,\"stocks\":" + Stocks(2, 0, 3, 3) + "}");
                Assert.False(game.Find("/Game/panelBuyStock").activeSelf);
                Assert.Contains("P1", Text(game, "/Game/panelGameActionHint/gameObjectHint/TextHint"));
                // A ranking of a single entry is enough to fill the first row with its 44.
                table.Push(29, "[{\"userid\":" + table.UserIds[1] + ",\"nickname\":\"P1\",\"iconurl\":\"\",\"seatnum\":1,\"money\":44,\"exp\":0,\"gold\":0,\"standings\":0,\"iscomplete\":false}]");
                Assert.Equal("44", Text(game, "/Game/panelGameOver/playerRankInfo0/TextGoldNum"));
            }
        }
    
        [Fact]
        public void OnlineTheNavigatorMovesAShipAndAShareIsMortgaged()
        {
            using (var game = new Game())
            {
                var table = new Table(game, GameType.Manila, 3);
                // Seat 0 alone holds three shares, two of them of flag 0, which the mortgage below
                // uses.
                string players = string.Join(",", table.UserIds.Select((id, i) => "{\"userid\":" + id + ",\"seatnum\":" + i
                    + ",\"money\":30,\"partnernum\":3,\"stocknum\":" + (i == 0 ? 3 : 2) + ",\"loannum\":0,\"stocks\":" + Stocks(i == 0 ? 2 : 1, 1, 0, 0) + ",\"initstocks\":[0,1]}"));
                table.Push(7, "{\"playerlist\":[" + players + "],\"stocks\":" + Stocks(1, 0, 3, 3) + "}");
                // Code 14 loads goods 0, 1 and 2, and code 16 starts every ship at 3.
                table.Push(14, "{\"seatnum\":1,\"goods\":[0,1,2]}");
                table.Push(16, "{\"seatnum\":1,\"steps\":[3,3,3]}");
                game.Wait(2);
                // Drops everything sent so far, so the final check sees only this test's navigator
                // and mortgage messages.
                table.TakeSent();

                // the big navigator moves two steps in all: a third is refused
                table.Push(22, "{\"seatnum\":0,\"position\":1}");
                Assert.True(game.Find("/Game/panelNavigatorMoveShip").activeSelf);
                // Two clicks on ship 0 use up the navigator's two steps, so the click on ship 1
                // leaves its point at 0.
                foreach (string ship in new[] { "0", "0", "1" }) Call("/Game/panelNavigatorMoveShip", "PanelNavigatorMoveShip.OnClickInc", ship);
                Assert.Equal("0", Text(game, "/Game/panelNavigatorMoveShip/textPoint1"));
                Call("/Game/panelNavigatorMoveShip", "PanelNavigatorMoveShip.Confirm");
                // Code 23 applies the move: ship 0 goes from 3 to 3 + 2 = 5.
                table.Push(23, "{\"seatnum\":0,\"steps\":[2,0,0]}");
                game.Wait(3);
                Assert.Equal(5, MNL_MainGame.Instance().ships[0].GetCurrentChannel());

                // a mortgage of nothing is refused; two shares of jade go as one loan, the server's answer pays 24
                Assert.False(game.Find("/Game/panelMortgageStock").activeSelf);
                Call("/Game/panelMortgageHintMessage", "PanelMortgageHintMessage.Confirm");
                Assert.True(game.Find("/Game/panelMortgageStock").activeSelf);
                // Confirm with no share picked keeps the panel open.
                Call("/Game/panelMortgageStock", "PanelMortgageStock.Confirm");
                Assert.True(game.Find("/Game/panelMortgageStock").activeSelf);
                // Two clicks on flag 0 put 2 shares in one loan; the next Confirm closes the
                // panel.
                Call("/Game/panelMortgageStock", "PanelMortgageStock.OnClick", "0");
                Call("/Game/panelMortgageStock", "PanelMortgageStock.OnClick", "0");
                Assert.Equal("2", Text(game, "/Game/panelMortgageStock/textStockMortgageNum0"));
                Call("/Game/panelMortgageStock", "PanelMortgageStock.Confirm");
                Assert.False(game.Find("/Game/panelMortgageStock").activeSelf);
                // Code 21 sets money 54 and loannum 2 for seat 0, and both the Canvas and the
                // player model take them.
                table.Push(21, "{\"userid\":" + table.UserIds[0] + ",\"seatnum\":0,\"money\":54,\"partnernum\":3,\"stocknum\":3,\"loannum\":2,\"stocks\":[{\"num\":2,\"flag\":0,\"loannum\":2,\"price\":0}]}");
                Assert.Equal("54", Text(game, "/Canvas/PlayerInfo/player0/textGoldNum"));
                Assert.Equal(2, MNL_MainGame.players[0].GetPlayerInfo().loannum);
                // Sent messages are compared with their code in front: the navigator move 23, then
                // the mortgage 20 with one loan of two flag 0 shares.
                Assert.Equal(new[] { "23 {\"position\":1,\"steps\":[2,0,0]", "20 {\"loans\":[{\"flag\":0,\"num\":2,\"price\":0,\"loannum\":0}]" },
                    table.TakeSent().Where(m => (int)m["code"] != 119 && (int)m["code"] != (int)MessageCode.VoiceMemberIDChange).Select(m => (int)m["code"] + " " + ((string)m["body"]).Split(",\"userid\"")[0]));
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace.Contains("Manila") || e.StackTrace.Contains("MNL_"));
            }
        }

        [Fact]
        public void OnlineThePirateBoardsAShipAndSendsItToTheWreck()
        {
            using (var game = new Game())
            {
                var table = new Table(game, GameType.Manila, 3);
                string players = string.Join(",", table.UserIds.Select((id, i) => "{\"userid\":" + id + ",\"seatnum\":" + i
                    + ",\"money\":30,\"partnernum\":3,\"stocknum\":2,\"loannum\":0,\"stocks\":" + Stocks(1, 1, 0, 0) + ",\"initstocks\":[0,1]}"));
                table.Push(7, "{\"playerlist\":[" + players + "],\"stocks\":" + Stocks(2, 0, 3, 3) + "}");
                // Seat 0 takes position 2 through code 18, and code 16 starts ship 0 at 13, the
                // spot the pirate acts on.
                table.Push(14, "{\"seatnum\":1,\"goods\":[0,1,2]}");
                table.Push(18, "{\"seatnum\":0,\"isskip\":false,\"position\":2,\"costcoin\":5}");
                table.Push(16, "{\"seatnum\":1,\"steps\":[13,3,3]}");
                game.Wait(4);
                // Clears the setup traffic, so the final check sees only the boarding and the
                // robbery.
                table.TakeSent();

                // boarding with no ship chosen is refused
                table.Push(24, "{\"seatnum\":0,\"position\":2}");
                Assert.True(game.Find("/Game/panelPirateBoardAction").activeSelf);
                Call("/Game/panelPirateBoardAction", "PanelPirateBoardAction.Confirm");
                Assert.True(game.Find("/Game/panelPirateBoardAction").activeSelf);
                // With ship 0 chosen the same Confirm is accepted and the panel closes.
                Call("/Game/panelPirateBoardAction", "PanelPirateBoardAction.Onclick", "0");
                Call("/Game/panelPirateBoardAction", "PanelPirateBoardAction.Confirm");
                Assert.False(game.Find("/Game/panelPirateBoardAction").activeSelf);
                // Code 25 moves the pirate onto place 20 of the ship, where the red cost button
                // then shows a partner.
                table.Push(25, "{\"seatnum\":0,\"position\":2,\"toposition\":20,\"isboarding\":true}");
                game.Wait(2);
                Assert.True(MNL_MainGame.Instance().redCostButtons[20].HasPartnerStayOn());

                // Code 26 opens the robbery panel; the player picks ship 0, and code 27 with ship
                // 0 set to false takes it to the wreck and not to the first port.
                table.Push(26, "{\"seatnum\":0,\"position\":2}");
                Assert.True(game.Find("/Game/panelPirateRobberyAction").activeSelf);
                Call("/Game/panelPirateRobberyAction", "PanelPirateRobberyAction.OnClick", "0");
                Call("/Game/panelPirateRobberyAction", "PanelPirateRobberyAction.Confirm");
                table.Push(27, "{\"seatnum\":0,\"ships\":{\"0\":false}}");
                game.Wait(4);
                Assert.True(MNL_MainGame.Instance().ships[0].isShipPirateRobbery());
                Assert.True(MNL_MainGame.Instance().ports[3].isShipArrived());      // the first wreck
                Assert.False(MNL_MainGame.Instance().ports[0].isShipArrived());
                // Only the boarding (25) and the robbery (27) remain after the filter, each cut at
                // its userid.
                Assert.Equal(new[] { "25 {\"position\":2,\"toposition\":20,\"isboarding\":true", "27 {\"position\":2,\"ships\":{\"0\":false}" },
                    table.TakeSent().Where(m => (int)m["code"] != 119 && (int)m["code"] != (int)MessageCode.VoiceMemberIDChange).Select(m => (int)m["code"] + " " + ((string)m["body"]).Split(",\"userid\"")[0]));
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace.Contains("Manila") || e.StackTrace.Contains("MNL_"));
            }
        }

        /// <summary>
        /// Same envelope as InRoom.Env: the code, the body as JSON text, and fromserver set to
        /// true.
        /// </summary>
        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        [Fact]
        public void ReplayOfARecordShowsTheMovesToTheRanking()
        {
            // A replay reads its record from a file, so no server is started.
            using (var game = new Game(withServer: false))
            {
                int[] ids = { 31, 32, 33 };
                string players = string.Join(",", ids.Select((id, i) => "{\"userid\":" + id + ",\"seatnum\":" + i
                    + ",\"money\":30,\"partnernum\":3,\"stocknum\":2,\"loannum\":0,\"stocks\":" + Stocks(1, 1, 0, 0) + ",\"initstocks\":[0,1]}"));
                // One record entry per line: the room's data first, then enveloped messages in
                // play order, from entering room 5 (code 101) through the bid, the share and the
                // ranking.
                string record = string.Join("\n", new[] {
                    "{\"roomid\":5,\"nownum\":3,\"maxnum\":3,\"timeout\":30,\"status\":1,\"gameid\":" + (int)GameType.Manila + "}",
                    Env(101, "{\"roomid\":5,\"gameid\":" + (int)GameType.Manila + "}"),
                    Env(7, "{\"playerlist\":[" + players + "],\"stocks\":" + Stocks(2, 0, 3, 3) + "}"),
                    Env(8, "{\"seatnum\":0,\"price\":4}"),
                    Env(10, "{\"seatnum\":0,\"price\":6}"),
                    Env(11, "{\"seatnum\":0,\"stocks\":" + Stocks(2, 0, 3, 3) + "}"),
                    Env(12, "{\"seatnum\":0,\"flag\":2,\"isskip\":false}"),
                    Env(29, "[" + string.Join(",", ids.Select((id, i) => "{\"userid\":" + id + ",\"nickname\":\"P" + i + "\",\"iconurl\":\"\",\"seatnum\":" + i
                        + ",\"money\":" + (50 - i * 10) + ",\"exp\":5,\"gold\":3,\"standings\":0,\"iscomplete\":false}")) + "]"),
                });
                // A new file name for each run, so no earlier record can be read back.
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "manila-record-" + System.Guid.NewGuid().ToString("N") + ".txt");
                System.IO.File.WriteAllText(file, record);
                // 99 is none of the recorded ids 31 to 33, so the viewer holds no seat.
                NetManager.Instance().userData.userid = 99;
                EngineHost.Build(() => CommonFunc.StartLoadReplay("file://" + file, (int)GameType.Manila, false));
                game.Wait(1);
                Assert.Equal("Manila", game.Scene);
                Assert.Equal(RunMode.Replay, MNL_MainGame.mode);
                // Runs half a second of game time at a time, 120 steps at most (60 seconds), until
                // the first rank row shows 50.
                for (int t = 0; t < 120 && EngineHost.Resolve("/Game/panelGameOver/playerRankInfo0/TextGoldNum", true)?.GetComponent<UnityEngine.UI.Text>().text != "50"; t++) EngineHost.RunFor(0.5f);
                Assert.Equal("14", Text(game, "/Canvas/PlayerInfo/player0/textGoldNum"));   // 30, 6 for the bid, 10 for a share
                Assert.False(game.Find("/Game/panelBuyStock").activeSelf);                   // nobody plays in a replay
                Assert.True(game.Find("/Game/panelGameOver").activeSelf);
                Assert.Equal("50", Text(game, "/Game/panelGameOver/playerRankInfo0/TextGoldNum"));
                Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace.Contains("Manila") || e.StackTrace.Contains("MNL_"));
            }
        }
}
}
