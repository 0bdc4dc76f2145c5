/*
 * Plays a five-seat MillionsOfDollars table by pushing coded server messages through a Table and
 * clicking or calling the UI, then checks the texts, sprites and panels shown and the messages the
 * client sent. Start seats the players and sets the round's target, Discuss moves the table into
 * the talks, and RobAndEnd settles the robbery and closes the game. Each helper expects the state
 * the one before it leaves, so the tests call them in that order. The tests read and clear the
 * outgoing messages through TakeSent, and each one owns its Game for the length of a using block.
 */
using System.Linq;
using MillionsOfDollars;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its own Game and Table, so no state is carried from one test to the next.
    /// </summary>
    public class MillionsOfDollarsTests
    {
        /// <summary>
        /// Serializes a string as a JSON string literal, so nested JSON such as a player list
        /// travels as one escaped string field of the body; for example J("[5,3]") becomes the
        /// quoted "[5,3]".
        /// </summary>
        static string J(string s) => System.Text.Json.JsonSerializer.Serialize(s);

        /// <summary>
        /// Forwards to Player.Commands.Call, which takes the object path, the component's method
        /// and its arguments as strings.
        /// </summary>
        static void Call(string path, string method, params string[] args) => Player.Commands.Call(path, method, args);

        /// <summary>
        /// Finds the object at the path and returns the text of its UI Text component.
        /// </summary>
        static string Text(Game game, string path) => game.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>
        /// Seats every user id of the table in order, then sends the round's opening messages.
        /// </summary>
        static void Start(Table t)
        {
            // Seat numbers come from the index in UserIds, so with five ids the seats run from 0
            // to 4; each player starts with 100 dollars, role 0 and one threaten card.
            string players = "[" + string.Join(",", t.UserIds.Select((id, i) => "{\"userid\":" + id + ",\"seatNum\":" + i + ",\"role\":0,\"chooseRole\":false,\"dollars\":100,"
                + "\"deltaDollars\":0,\"playerState\":0,\"isOut\":false,\"threatenCardCount\":1,\"threatenList\":[],\"declareRole\":0,\"declareAttitude\":0}")) + "]";
            // The target of 300 dollars and ticket 20 are what the first test reads back on the
            // table texts, and the player list is passed through J because the body holds it as a
            // string.
            t.Push(1700, "{\"round\":1,\"state\":0,\"roundtarget\":" + J("{\"dollars\":300,\"ticket\":20,\"buffRole\":2}") + ",\"playerdatalist\":" + J(players)
                + ",\"enablerolelist\":" + J("[1,2,3,4,5]") + "}");
            t.Push(1702, "{\"enablerolelist\":" + J("[1,2,3,4,5]") + "}");
        }

        static void Discuss(Table t)
        {
            // The playerdollars of 80 each equal the seated 100 less the ticket of 20; the wait of
            // 6 lets the talks begin before any seat is clicked.
            t.Push(1705, "{\"state\":2,\"playerdollars\":" + J("[80,80,80,80,80]") + ",\"randomroles\":" + J("[5,3]") + ",\"ticket\":20}");
            t.Game.Wait(6);
        }

        static void RobAndEnd(Table t)
        {
            // Every kick list is empty here, so the robbery goes straight to the rob and quit
            // lists.
            t.Push(1719, "{\"needkick\":false,\"state\":4,\"gaomizhe\":" + J("[]") + "}");
            // roblist names seats 0 and 1, and the tip asserted after the wait shows them as
            // players 1 and 2, so the shown numbers are the seats plus one.
            t.Push(1722, "{\"kickbaotu\":false,\"baotulist\":" + J("[]") + ",\"kicksiji\":false,\"sijilist\":" + J("[]") + ",\"kickegun\":false,\"egunlist\":" + J("[]")
                + ",\"kickmoushi\":false,\"moushilist\":" + J("[]") + ",\"roblist\":" + J("[{\"seatNum\":0,\"role\":2},{\"seatNum\":1,\"role\":1}]")
                + ",\"quitlist\":" + J("[{\"seatNum\":3,\"role\":4}]") + ",\"success\":2}");
            t.Game.Wait(3);
            Assert.Equal("1 2 号玩家进行抢劫", Text(t.Game, "/Canvas/GameRoot/bottom/TextProcessTip"));
            // The score list is checked with no wait, so the tip and the GameOver panel must
            // change as soon as this message is handled.
            t.Push(1799, "[{\"userid\":" + t.UserIds[0] + ",\"nickname\":\"Alice\",\"avatarUrl\":\"\",\"sortnum\":1,\"score\":375,\"addExp\":10,\"addGold\":5,\"addStanding\":1,\"iswin\":1}]");
            Assert.Equal("游戏结束", Text(t.Game, "/Canvas/GameRoot/bottom/TextProcessTip"));
            Assert.NotNull(t.Game.Find("/Canvas/GameRoot/GameOver"));
        }

        [Fact]
        public void OnlineAPlayerChoosesDealsThreatensDeclaresAndInsists()
        {
            using (var game = new Game())
            {
                // Five seats are taken by this client's own user, which sits at seat 0.
                var t = new Table(game, GameType.MillionsOfDollars, 5);
                Start(t);
                // The asserted texts carry the color markup written around the target and the
                // ticket numbers.
                Assert.Equal("300<color=#000000ff>万两银票</color>", Text(game, "/Canvas/GameRoot/table/TextDollars"));
                Assert.Equal("<color=#000000ff>需付保证金：</color>20<color=#000000ff>万</color>", Text(game, "/Canvas/GameRoot/table/TextTicket"));
                Assert.True(game.Find("/Canvas/GameRoot/ChooseRole").activeSelf);
                // before the talks nobody may insist or quit
                Call("/Canvas/GameRoot", "MillionsOfDollars_GameRootControl.OnClick_Insist");
                // Choosing role 2 sends its choice, and the server's echo with the same role is
                // what sets the seat's role tag sprite to cardSprites2.
                Call("/Canvas/GameRoot/ChooseRole", "MillionsOfDollars_DealPanelCtrl.OnClick_ChooseRole", "2");
                t.Push(1704, "{\"isautoaction\":false,\"index\":0,\"role\":2}");
                game.Wait(3);
                Assert.Equal("cardSprites2", game.Find("/Canvas/GameRoot/playerRoot/seat0/ImageRoleTagBg").GetComponent<UnityEngine.UI.Image>().sprite.name);
                Discuss(t);
                Assert.Equal("80", Text(game, "/Canvas/GameRoot/playerRoot/seat1/TextDollars"));

                // the deal panel opens over the seat clicked
                Player.Commands.Click("/Canvas/GameRoot/playerRoot/seat1/ButtonSkin");
                // Seat 1 was clicked just before, so the deal of 5 goes to index 1, as the sent
                // list shows.
                Call("/Canvas/GameRoot/deal", "MillionsOfDollars_DealPanelCtrl.OnClick_Deal", "5");
                // The shown dollars come from playerdollarslist in this reply, so 75 and 85 are
                // the result of moving 5 from seat 0 to seat 1.
                t.Push(1708, "{\"toindex\":1,\"index\":0,\"dealnum\":5,\"playerdollarslist\":" + J("[75,85,80,80,80]") + "}");
                game.Wait(2);
                Assert.Equal("85", Text(game, "/Canvas/GameRoot/playerRoot/seat1/TextDollars"));
                Player.Commands.Click("/Canvas/GameRoot/playerRoot/seat2/ButtonSkin");
                // The threaten request sends only the two indexes; the server's reply reveals role
                // 3 of seat 2 and spends the threaten card, leaving a count of 0.
                Call("/Canvas/GameRoot/deal", "MillionsOfDollars_DealPanelCtrl.OnClick_Threaten");
                t.Push(1710, "{\"issuccess\":true,\"index\":0,\"toindex\":2,\"role\":3,\"threatenCardCount\":0}");
                Call("/Canvas/GameRoot", "MillionsOfDollars_GameRootControl.OnClick_RoleList", "2");
                t.Push(1715, "{\"index\":0,\"role\":2}");
                Call("/Canvas/GameRoot", "MillionsOfDollars_GameRootControl.OnClick_AttitudeList", "1");
                t.Push(1717, "{\"index\":0,\"attitude\":1}");
                Assert.Equal("attitudeprites1", game.Find("/Canvas/GameRoot/playerRoot/seat0/ImageAttitude").GetComponent<UnityEngine.UI.Image>().sprite.name);
                Call("/Canvas/GameRoot", "MillionsOfDollars_GameRootControl.OnClick_Insist");
                // Seat 0 insists (playerstate 1) and seat 3 quits (playerstate 2), getting back
                // its ticket with 100 dollars, which shows as the two seat marks checked next.
                t.Push(1712, "{\"index\":0,\"playerstate\":1,\"ticket\":20,\"restoreticket\":false}");
                t.Push(1712, "{\"index\":3,\"playerstate\":2,\"ticket\":20,\"restoreticket\":true,\"dollars\":100}");
                Assert.True(game.Find("/Canvas/GameRoot/playerRoot/seat0/ImageInsist").activeSelf);
                Assert.True(game.Find("/Canvas/GameRoot/playerRoot/seat3/ImageQuit").activeSelf);
                // Each body is cut at its userid field and closed with a brace, so a body such as
                // {"index":0,"role":2,"userid":7} becomes {"index":0,"role":2}; codes 119 and
                // VoiceMemberIDChange are dropped because they are not moves of the game.
                Assert.Equal(new[] { "1703 {\"index\":0,\"role\":2}", "1707 {\"index\":0,\"toindex\":1,\"dealnum\":5}", "1709 {\"index\":0,\"toindex\":2}",
                        "1714 {\"index\":0,\"role\":2}", "1716 {\"index\":0,\"attitude\":1}", "1711 {\"index\":0,\"playerstate\":1}" },
                    t.TakeSent().Where(m => (int)m["code"] != 119 && (int)m["code"] != (int)MessageCode.VoiceMemberIDChange).Select(m => m["code"] + " " + ((string)m["body"]).Split(",\"userid\"")[0] + "}"));
                RobAndEnd(t);
            }
        }

        [Fact]
        public void OnlineTheInformerKicksARoleAndTheRoundPaysOutBeforeTheNextTarget()
        {
            using (var game = new Game())
            {
                var t = new Table(game, GameType.MillionsOfDollars, 5);
                Start(t);
                Discuss(t);
                // Clears the messages sent so far, so the check after the kick sees only the kick
                // itself.
                t.TakeSent();
                // the informer (seat 0, listed first) gets the kick panel with the roles shown and one card face down
                t.Push(1719, "{\"needkick\":true,\"state\":3,\"gaomizhe\":" + J("[0]") + ",\"randomroles\":" + J("[5,3]") + "}");
                Assert.True(game.Find("/Canvas/GameRoot/ChooseKick").activeSelf);
                Assert.Equal("踢出一种角色", Text(game, "/Canvas/GameRoot/bottom/TextProcessTip"));
                // the face-down card may not be chosen
                Call("/Canvas/GameRoot/ChooseKick", "MillionsOfDollars_KickPanelControl.OnClick_Role", "2");
                Assert.False(game.Find("/Canvas/GameRoot/ChooseKick/ButtonConfirm").activeSelf);
                // Index 0 picks the first of randomroles, so the kick sent names role 5.
                Call("/Canvas/GameRoot/ChooseKick", "MillionsOfDollars_KickPanelControl.OnClick_Role", "0");
                Call("/Canvas/GameRoot/ChooseKick", "MillionsOfDollars_KickPanelControl.OnClick_Confirm");
                game.Wait(1);
                Assert.Equal(new[] { "1718 {\"index\":0,\"role\":5}" },
                    t.TakeSent().Where(m => (int)m["code"] != 119 && (int)m["code"] != (int)MessageCode.VoiceMemberIDChange).Select(m => m["code"] + " " + ((string)m["body"]).Split(",\"userid\"")[0] + "}"));
                Assert.False(game.Find("/Canvas/GameRoot/ChooseKick").activeSelf);
                // kicklist names seat 3, and after the wait that seat is dimmed to half alpha.
                t.Push(1720, "{\"role\":5,\"kicklist\":" + J("[3]") + "}");
                Assert.Equal("智多星重复，出局", Text(game, "/Canvas/GameRoot/bottom/TextProcessTip"));
                game.Wait(4);
                // The dimming is read on the seat's CanvasGroup, and only after the wait of 4.
                Assert.Equal(0.5f, game.Find("/Canvas/GameRoot/playerRoot/seat3").GetComponent<CanvasGroup>().alpha);

                // the round's payout: deposits back, the loot shared, the special role's bonus
                t.Push(1713, "{\"state\":4,\"moushi\":null,\"each\":{\"add\":100,\"ticket\":20,\"list\":" + J("[0,1]") + "},\"siji\":null,\"egunandbaotu\":null,"
                    + "\"buffrole\":{\"index\":0,\"add\":100}}");
                // The payout tips follow one another about 3.5 apart, so each wait lands on the
                // next step.
                Assert.Equal("取回保证金", Text(game, "/Canvas/GameRoot/bottom/TextProcessTip"));
                game.Wait(3.5f);
                Assert.Equal("分配赃款", Text(game, "/Canvas/GameRoot/bottom/TextProcessTip"));
                game.Wait(3.5f);
                Assert.Equal("特殊人物在本次行动中额外获得100万", Text(game, "/Canvas/GameRoot/bottom/TextProcessTip"));
                game.Wait(4);
                // The totals match 80 + 20 + 100 + 100 for seat 0 (deposit, share and bonus) and
                // 80 + 20 + 100 for seat 1; seat 2 is not in the list and keeps 80.
                Assert.Equal("300", Text(game, "/Canvas/GameRoot/playerRoot/seat0/TextDollars"));
                Assert.Equal("200", Text(game, "/Canvas/GameRoot/playerRoot/seat1/TextDollars"));
                Assert.Equal("80", Text(game, "/Canvas/GameRoot/playerRoot/seat2/TextDollars"));

                // the next round shows its own target
                string players = "[" + string.Join(",", t.UserIds.Select((id, i) => "{\"userid\":" + id + ",\"seatNum\":" + i + ",\"role\":0,\"chooseRole\":false,\"dollars\":" + new[] { 300, 200, 80, 80, 80 }[i]
                    + ",\"deltaDollars\":0,\"playerState\":0,\"isOut\":false,\"threatenCardCount\":1,\"threatenList\":[],\"declareRole\":0,\"declareAttitude\":0}")) + "]";
                // A second round with its own target of 500 and ticket 30, which replaces the
                // texts of the first.
                t.Push(1701, "{\"round\":2,\"state\":0,\"roundtarget\":" + J("{\"dollars\":500,\"ticket\":30,\"buffRole\":3}") + ",\"playerdatalist\":" + J(players) + "}");
                game.Wait(4);
                Assert.Equal("500<color=#000000ff>万两银票</color>", Text(game, "/Canvas/GameRoot/table/TextDollars"));
                Assert.Equal("<color=#000000ff>需付保证金：</color>30<color=#000000ff>万</color>", Text(game, "/Canvas/GameRoot/table/TextTicket"));
                Assert.Equal("生辰纲已出现，请各路势力确认生辰纲信息", Text(game, "/Canvas/GameRoot/bottom/TextProcessTip"));
                Assert.Equal("300", Text(game, "/Canvas/GameRoot/playerRoot/seat0/TextDollars"));
                // The new round brings the kicked seat 3 back to full alpha.
                Assert.Equal(1f, game.Find("/Canvas/GameRoot/playerRoot/seat3").GetComponent<CanvasGroup>().alpha);
            }
        }

        [Fact]
        public void WatchGetsNoRoleChoiceNorDealsButTheEnd()
        {
            using (var game = new Game())
            {
                // seated: false joins the table without a seat, which the next line shows as the
                // Watch run mode.
                var t = new Table(game, GameType.MillionsOfDollars, 5, seated: false);
                Assert.Equal(RunMode.Watch, MillionsOfDollars_Data.Instance().runMode);
                Start(t);
                // A watcher is never offered the role choice, though the same opening messages
                // arrive.
                Assert.False(game.Find("/Canvas/GameRoot/ChooseRole").activeSelf);
                Discuss(t);
                // a watcher's click on a seat opens no deal
                Player.Commands.Click("/Canvas/GameRoot/playerRoot/seat1/ButtonSkin");
                Assert.False(game.Find("/Canvas/GameRoot/deal").activeSelf);
                // The robbery and the end are still shown to the watcher, with the same checks as
                // for a seated player.
                RobAndEnd(t);
            }
        }
    }
}
