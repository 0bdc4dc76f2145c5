using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BricksTests
    {
        static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        // as the Hall's AI button and tutorial start it: the mode fields, then the Switch scene
        static Bricks.GameControl Start(Game game, GameMode mode)
        {
            game.Wait(0.5f);
            EngineHost.Build(() =>
            {
                NetManager.Instance().userData.gameid = (int)GameType.Bricks;
                Bricks.GameSettingControl.Instance().mode = mode;
                Bricks.GameSettingControl.Instance().playerNum = 2;
                SwitchScene.nextSceneName = GameType.Bricks.ToString();
                SceneManager.LoadScene("Switch");
            });
            game.Wait(0.5f);
            Assert.Equal("Bricks", game.Scene);
            return game.Find("/Root").GetComponent<Bricks.GameControl>();
        }

        static Bricks.PlayerBean Bean(Bricks.GameControl control, int seat) =>
            ((System.Collections.Generic.List<GameObject>)Field(control, "players")).Select(p => p.GetComponent<Bricks.PlayerControl>().playerBean).First(b => b.seatnum == seat);

        static UIBrakeControl ShownColour(int colour = -1) =>
            EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<UIBrakeControl>()).First(u => colour < 0 || u.color == colour);

        [Fact]
        public void SingleGameTakesTilesFromADishPutsThemOnALineAndTheBotAnswers()
        {
            using (var game = new Game())
            {
                var control = Start(game, GameMode.Single);
                game.Wait(3.5f);
                // seat 0 opens the first round; the user's seat is drawn
                for (int i = 0; i < 20 && Field(control, "state").ToString() != "PlayerTurn"; i++) game.Wait(1);
                Assert.Equal("PlayerTurn", Field(control, "state").ToString());
                int me = (int)Field(control, "meSeat");

                int dish = Enumerable.Range(0, 5).First(d => !Dish(d).isEmpty);
                Player.Commands.Call("/Dish(Clone)[" + dish + "]", "Bricks.DishControl.Click");
                UIBrakeControl shown = ShownColour();
                int colour = shown.color;
                int taken = EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<UIBrakeControl>()).Count(u => u.color == colour);
                Player.Commands.Click(EngineHost.PathOf(shown.gameObject));
                // the first line holds one tile: with more taken it still may take them, the rest fall to the floor
                Player.Commands.Click("/Root/view_showBoard_Lines2");
                Assert.True(game.Find("/Root/btn_submit").GetComponent<Button>().interactable);
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_click_sure");
                for (int i = 0; i < 20 && Field(control, "state").ToString() != "PlayerTurn"; i++) game.Wait(1);

                Bricks.BrakeBean line = Bean(control, me).playerData.roundData.linesNum[2];
                Assert.Equal(colour, line.tiling);
                Assert.Equal(System.Math.Min(taken, 3), line.num);
                Assert.Equal(System.Math.Max(0, taken - 3), Bean(control, me).playerData.wasteData.wasteBrakes.Count);
                Assert.True(Dish(dish).isEmpty);
                // the bot took its tiles and the turn came back
                Assert.Equal("PlayerTurn", Field(control, "state").ToString());
                Assert.True(Bean(control, 1 - me).playerData.roundData.linesNum.Any(l => l.num > 0) || Bean(control, 1 - me).playerData.wasteData.wasteBrakes.Count > 0);

                // a line holding another colour refuses the tiles: nothing to submit
                Player.Commands.Call("/Dish(Clone)[" + Enumerable.Range(0, 5).First(d => !Dish(d).isEmpty && Player.Commands.Find("/Dish(Clone)[" + d + "]").GetComponentsInChildren<Bricks.BrakeControl>().Any(b => b.brakeBean.tiling != colour)) + "]", "Bricks.DishControl.Click");
                UIBrakeControl other = EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<UIBrakeControl>()).First(u => u.color != colour);
                Player.Commands.Click(EngineHost.PathOf(other.gameObject));
                Player.Commands.Click("/Root/view_showBoard_Lines2");
                Assert.False(game.Find("/Root/btn_submit").GetComponent<Button>().interactable);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Bricks")));
            }
        }

        static Bricks.DishControl Dish(int i) => Player.Commands.Find("/Dish(Clone)[" + i + "]").GetComponent<Bricks.DishControl>();

        [Fact]
        public void GuideWalksThroughAPickAndARoundScoreToTheGameOver()
        {
            using (var game = new Game())
            {
                var control = Start(game, GameMode.Guide);
                // only the hinted dish, then only colour 2, then only line 1 move the guide on
                Player.Commands.Call("/Dish(Clone)[0]", "Bricks.DishControl.Click");
                Assert.Equal("", string.Join("\n", EngineHost.Exceptions.Where(e => !e.StackTrace.Contains("PKGameDlg"))));
                Assert.Equal("PlayerTurn", Field(control, "state").ToString());
                Player.Commands.Call("/Dish(Clone)[3]", "Bricks.DishControl.Click");
                Player.Commands.Click(EngineHost.PathOf(ShownColour(2).gameObject));
                Player.Commands.Click("/Root/view_showBoard_Lines2");
                Assert.False(game.Find("/Root/btn_submit").GetComponent<Button>().interactable);
                Player.Commands.Click("/Root/view_showBoard_Lines1");
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_click_sure");
                game.Wait(4);
                Assert.Equal(2, Bean(control, 0).playerData.roundData.linesNum[1].num);

                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_guideContinue_click");
                game.Wait(8);
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_guideContinue_click");
                game.Wait(8);
                for (int i = 0; i < 30 && !game.Find("/Root/panel_gameOver").activeSelf; i++) game.Wait(1);
                Assert.True(game.Find("/Root/panel_gameOver").activeSelf);
                Assert.EndsWith(" 获胜", game.Find("/Root/text_winner").GetComponent<Text>().text);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Bricks")));
            }
        }
    }
}
