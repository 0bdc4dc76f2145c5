using System.Linq;
using MillionsOfDollars;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MillionsOfDollarsTests
    {
        static string J(string s) => System.Text.Json.JsonSerializer.Serialize(s);

        static void Call(string path, string method, params string[] args) => Player.Commands.Call(path, method, args);

        static string Text(Game game, string path) => game.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        static void Start(Table t)
        {
            string players = "[" + string.Join(",", t.UserIds.Select((id, i) => "{\"userid\":" + id + ",\"seatNum\":" + i + ",\"role\":0,\"chooseRole\":false,\"dollars\":100,"
                + "\"deltaDollars\":0,\"playerState\":0,\"isOut\":false,\"threatenCardCount\":1,\"threatenList\":[],\"declareRole\":0,\"declareAttitude\":0}")) + "]";
            t.Push(1700, "{\"round\":1,\"state\":0,\"roundtarget\":" + J("{\"dollars\":300,\"ticket\":20,\"buffRole\":2}") + ",\"playerdatalist\":" + J(players)
                + ",\"enablerolelist\":" + J("[1,2,3,4,5]") + "}");
            t.Push(1702, "{\"enablerolelist\":" + J("[1,2,3,4,5]") + "}");
        }

        static void Discuss(Table t)
        {
            t.Push(1705, "{\"state\":2,\"playerdollars\":" + J("[80,80,80,80,80]") + ",\"randomroles\":" + J("[5,3]") + ",\"ticket\":20}");
            t.Game.Wait(6);
        }

        static void RobAndEnd(Table t)
        {
            t.Push(1719, "{\"needkick\":false,\"state\":4,\"gaomizhe\":" + J("[]") + "}");
            t.Push(1722, "{\"kickbaotu\":false,\"baotulist\":" + J("[]") + ",\"kicksiji\":false,\"sijilist\":" + J("[]") + ",\"kickegun\":false,\"egunlist\":" + J("[]")
                + ",\"kickmoushi\":false,\"moushilist\":" + J("[]") + ",\"roblist\":" + J("[{\"seatNum\":0,\"role\":2},{\"seatNum\":1,\"role\":1}]")
                + ",\"quitlist\":" + J("[{\"seatNum\":3,\"role\":4}]") + ",\"success\":2}");
            t.Game.Wait(3);
            Assert.Equal("1 2 号玩家进行抢劫", Text(t.Game, "/Canvas/GameRoot/bottom/TextProcessTip"));
            t.Push(1799, "[{\"userid\":" + t.UserIds[0] + ",\"nickname\":\"Alice\",\"avatarUrl\":\"\",\"sortnum\":1,\"score\":375,\"addExp\":10,\"addGold\":5,\"addStanding\":1,\"iswin\":1}]");
            Assert.Equal("游戏结束", Text(t.Game, "/Canvas/GameRoot/bottom/TextProcessTip"));
            Assert.NotNull(t.Game.Find("/Canvas/GameRoot/GameOver"));
        }

        [Fact]
        public void OnlineAPlayerChoosesDealsThreatensDeclaresAndInsists()
        {
            using (var game = new Game())
            {
                var t = new Table(game, GameType.MillionsOfDollars, 5);
                Start(t);
                Assert.Equal("300<color=#000000ff>万两银票</color>", Text(game, "/Canvas/GameRoot/table/TextDollars"));
                Assert.Equal("<color=#000000ff>需付保证金：</color>20<color=#000000ff>万</color>", Text(game, "/Canvas/GameRoot/table/TextTicket"));
                Assert.True(game.Find("/Canvas/GameRoot/ChooseRole").activeSelf);
                // before the talks nobody may insist or quit
                Call("/Canvas/GameRoot", "MillionsOfDollars_GameRootControl.OnClick_Insist");
                Call("/Canvas/GameRoot/ChooseRole", "MillionsOfDollars_DealPanelCtrl.OnClick_ChooseRole", "2");
                t.Push(1704, "{\"isautoaction\":false,\"index\":0,\"role\":2}");
                game.Wait(3);
                Assert.Equal("cardSprites2", game.Find("/Canvas/GameRoot/playerRoot/seat0/ImageRoleTagBg").GetComponent<UnityEngine.UI.Image>().sprite.name);
                Discuss(t);
                Assert.Equal("80", Text(game, "/Canvas/GameRoot/playerRoot/seat1/TextDollars"));

                // the deal panel opens over the seat clicked
                Player.Commands.Click("/Canvas/GameRoot/playerRoot/seat1/ButtonSkin");
                Call("/Canvas/GameRoot/deal", "MillionsOfDollars_DealPanelCtrl.OnClick_Deal", "5");
                t.Push(1708, "{\"toindex\":1,\"index\":0,\"dealnum\":5,\"playerdollarslist\":" + J("[75,85,80,80,80]") + "}");
                game.Wait(2);
                Assert.Equal("85", Text(game, "/Canvas/GameRoot/playerRoot/seat1/TextDollars"));
                Player.Commands.Click("/Canvas/GameRoot/playerRoot/seat2/ButtonSkin");
                Call("/Canvas/GameRoot/deal", "MillionsOfDollars_DealPanelCtrl.OnClick_Threaten");
                t.Push(1710, "{\"issuccess\":true,\"index\":0,\"toindex\":2,\"role\":3,\"threatenCardCount\":0}");
                Call("/Canvas/GameRoot", "MillionsOfDollars_GameRootControl.OnClick_RoleList", "2");
                t.Push(1715, "{\"index\":0,\"role\":2}");
                Call("/Canvas/GameRoot", "MillionsOfDollars_GameRootControl.OnClick_AttitudeList", "1");
                t.Push(1717, "{\"index\":0,\"attitude\":1}");
                Assert.Equal("attitudeprites1", game.Find("/Canvas/GameRoot/playerRoot/seat0/ImageAttitude").GetComponent<UnityEngine.UI.Image>().sprite.name);
                Call("/Canvas/GameRoot", "MillionsOfDollars_GameRootControl.OnClick_Insist");
                t.Push(1712, "{\"index\":0,\"playerstate\":1,\"ticket\":20,\"restoreticket\":false}");
                t.Push(1712, "{\"index\":3,\"playerstate\":2,\"ticket\":20,\"restoreticket\":true,\"dollars\":100}");
                Assert.True(game.Find("/Canvas/GameRoot/playerRoot/seat0/ImageInsist").activeSelf);
                Assert.True(game.Find("/Canvas/GameRoot/playerRoot/seat3/ImageQuit").activeSelf);
                Assert.Equal(new[] { "1703 {\"index\":0,\"role\":2}", "1707 {\"index\":0,\"toindex\":1,\"dealnum\":5}", "1709 {\"index\":0,\"toindex\":2}",
                        "1714 {\"index\":0,\"role\":2}", "1716 {\"index\":0,\"attitude\":1}", "1711 {\"index\":0,\"playerstate\":1}" },
                    t.TakeSent().Where(m => (int)m["code"] != 119).Select(m => m["code"] + " " + ((string)m["body"]).Split(",\"userid\"")[0] + "}"));
                RobAndEnd(t);
            }
        }

        [Fact]
        public void WatchGetsNoRoleChoiceNorDealsButTheEnd()
        {
            using (var game = new Game())
            {
                var t = new Table(game, GameType.MillionsOfDollars, 5, seated: false);
                Assert.Equal(RunMode.Watch, MillionsOfDollars_Data.Instance().runMode);
                Start(t);
                Assert.False(game.Find("/Canvas/GameRoot/ChooseRole").activeSelf);
                Discuss(t);
                // a watcher's click on a seat opens no deal
                Player.Commands.Click("/Canvas/GameRoot/playerRoot/seat1/ButtonSkin");
                Assert.False(game.Find("/Canvas/GameRoot/deal").activeSelf);
                RobAndEnd(t);
            }
        }
    }
}
