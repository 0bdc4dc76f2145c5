using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StonesTests
    {
        static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        // as the Hall's AI button and tutorial start it: the rule setting, then the Switch scene
        static Stones.StonesGame Start(Game game, GameMode mode)
        {
            game.Wait(0.5f);
            EngineHost.Build(() =>
            {
                NetManager.Instance().userData.gameid = (int)GameType.Stones;
                Stones.GameRuleSetting.instance().mode = mode;
                Stones.GameRuleSetting.instance().gameRule = Stones.DataResources.instance().player2Mode;
                SwitchScene.nextSceneName = GameType.Stones.ToString();
                SceneManager.LoadScene("Switch");
            });
            game.Wait(0.5f);
            Assert.Equal("Stones", game.Scene);
            return game.Find("/Canvas/Root").GetComponent<Stones.StonesGame>();
        }

        static string State(Stones.StonesGame control) => Field(control, "state").ToString();

        static void WaitForMyTurn(Game game, Stones.StonesGame control)
        {
            for (int i = 0; i < 30 && State(control) != "PlayerTurn"; i++) game.Wait(1);
            Assert.Equal("PlayerTurn", State(control));
        }

        // the top stone of a colour on the table (15 white ... 19 brown, 20 gold)
        static string TableStone(int index)
        {
            var stones = Player.Commands.Find("/Canvas/Root/stonesLayer").GetComponentsInChildren<Stones.Stone>().ToList();
            return "/Canvas/Root/stonesLayer/Prefab_stone(Clone)[" + stones.FindLastIndex(s => s.index == index && !s.choosed) + "]";
        }

        [Fact]
        public void SingleGameTakesThreeGemsAndTheBotPlaysItsTurn()
        {
            using (var game = new Game())
            {
                var control = Start(game, GameMode.Single);
                WaitForMyTurn(game, control);
                var me = ((GameObject)Field(control, "me")).GetComponent<Stones.Player>();
                var bot = ((GameObject[])Field(control, "players")).Select(p => p.GetComponent<Stones.Player>()).First(p => p != me);
                int botGems = bot.bean.stones.allStoneNum() + bot.bean.wanteds.Count * 10 + bot.bean.whiteCards.Count + bot.bean.blueCards.Count
                    + bot.bean.greenCards.Count + bot.bean.redCards.Count + bot.bean.brownCards.Count;

                Player.Commands.Click(TableStone(15));
                game.Wait(1);
                Player.Commands.Click(TableStone(16));
                game.Wait(1);
                // a second white after two colours: the rules refuse it
                Player.Commands.Click(TableStone(15));
                game.Wait(1);
                Assert.Equal(2, me.actionBean.stones_click.Count);
                Player.Commands.Click(TableStone(17));
                game.Wait(1);
                Assert.True(game.Find("/Canvas/Root/btn_submit").activeSelf);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(2);

                Assert.Equal(new[] { 1, 1, 1, 0, 0 }, new[] { me.bean.stones.white, me.bean.stones.blue, me.bean.stones.green, me.bean.stones.red, me.bean.stones.brown });
                WaitForMyTurn(game, control);
                Assert.True(bot.bean.stones.allStoneNum() + bot.bean.wanteds.Count * 10 + bot.bean.whiteCards.Count + bot.bean.blueCards.Count
                    + bot.bean.greenCards.Count + bot.bean.redCards.Count + bot.bean.brownCards.Count > botGems);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }
    
        [Fact]
        public void GuideTakesTheShownGemsThenWinsTheSecondTableWithACardAndANoble()
        {
            using (var game = new Game())
            {
                var control = Start(game, GameMode.Guide);
                game.Wait(1);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_click_guide");
                var me = ((GameObject)Field(control, "me")).GetComponent<Stones.Player>();
                // the guide shows white, blue, green in turn: red is refused
                Player.Commands.Click(TableStone(18));
                game.Wait(1);
                Assert.Empty(me.actionBean.stones_click);
                foreach (int stone in new[] { 15, 16, 17 })
                {
                    Player.Commands.Click(TableStone(stone));
                    game.Wait(1);
                }
                Assert.Equal(3, me.actionBean.stones_click.Count);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(2);
                Assert.Equal(3, me.bean.stones.allStoneNum());

                // on through the pages to the second table
                for (int i = 0; i < 7; i++) Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_click_guide");
                game.Wait(1);
                me = ((GameObject)Field(control, "me")).GetComponent<Stones.Player>();
                Assert.Equal(11, me.bean.score);
                Player.Commands.Click("/Canvas/Root/showCardsLayer/Prefab_card(Clone)[4]");
                game.Wait(2);
                Player.Commands.Call("/Canvas/Root", "Stones.StonesGame.Btn_Submit_Click");
                game.Wait(4);
                Assert.Equal(15, me.bean.score);
                Assert.Equal("End", State(control));
                Assert.True(game.Find("/Canvas/Root/view_gameOver").activeInHierarchy);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Stones")));
            }
        }
    }
}
