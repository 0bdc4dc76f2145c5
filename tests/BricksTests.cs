/*
 * Tests that drive the Bricks tile game in single, guide, online and replay modes. Start sets the
 * mode fields and loads the Switch scene inside EngineHost.Build. Field reads private state such
 * as state and meSeat by reflection; Bean finds a seat's player bean among the control's player
 * objects; Dish and ShownColour find dish controls and tile choices. The online and replay tests
 * feed Env envelopes to the client and check the lines, the floor list (wasteBrakes) and the
 * winner text. Every test ends by asserting that no exception stack trace mentions Bricks.
 */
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
        /// <summary>
        /// Reads a public or non-public instance field by name and returns it as object. Callers
        /// cast the result or compare its ToString, as with the state enum and "PlayerTurn". A
        /// wrong name makes GetField return null and GetValue throw.
        /// </summary>
        static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        // as the Hall's AI button and tutorial start it: the mode fields, then the Switch scene
        static Bricks.GameControl Start(Game game, GameMode mode)
        {
            // Half-second waits before and after the load give the scene time to switch, which the
            // assertion then checks.
            game.Wait(0.5f);
            EngineHost.Build(() =>
            {
                // The game id, mode and two-player count are all set before the Switch scene loads
                // Bricks by the next scene name.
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

        /// <summary>
        /// Finds the seat's bean through the private players list of GameObjects. First throws when
        /// no player holds that seat.
        /// </summary>
        static Bricks.PlayerBean Bean(Bricks.GameControl control, int seat) =>
            ((System.Collections.Generic.List<GameObject>)Field(control, "players")).Select(p => p.GetComponent<Bricks.PlayerControl>().playerBean).First(b => b.seatnum == seat);

        /// <summary>
        /// With the default -1 it returns the first tile choice found in any root; with a colour of
        /// 0 or more it returns the first choice of that colour, for example ShownColour(2).
        /// </summary>
        static UIBrakeControl ShownColour(int colour = -1) =>
            EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<UIBrakeControl>()).First(u => colour < 0 || u.color == colour);

        [Fact]
        public void SingleGameTakesTilesFromADishPutsThemOnALineAndTheBotAnswers()
        {
            using (var game = new Game())
            {
                var control = Start(game, GameMode.Single);
                // A fixed wait before the turn polling starts.
                game.Wait(3.5f);
                // seat 0 opens the first round; the user's seat is drawn
                for (int i = 0; i < 20 && Field(control, "state").ToString() != "PlayerTurn"; i++) game.Wait(1);
                Assert.Equal("PlayerTurn", Field(control, "state").ToString());
                int me = (int)Field(control, "meSeat");

                // Picks the first non-empty dish of the five.
                int dish = Enumerable.Range(0, 5).First(d => !Dish(d).isEmpty);
                Player.Commands.Call("/Dish(Clone)[" + dish + "]", "Bricks.DishControl.Click");
                UIBrakeControl shown = ShownColour();
                int colour = shown.color;
                // Counts the shown choices of the picked colour across all roots. That count is
                // the number of tiles the take brings.
                int taken = EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<UIBrakeControl>()).Count(u => u.color == colour);
                Player.Commands.Click(EngineHost.PathOf(shown.gameObject));
                // the first line holds one tile: with more taken it still may take them, the rest fall to the floor
                Player.Commands.Click("/Root/view_showBoard_Lines2");
                Assert.True(game.Find("/Root/btn_submit").GetComponent<Button>().interactable);
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_click_sure");
                for (int i = 0; i < 20 && Field(control, "state").ToString() != "PlayerTurn"; i++) game.Wait(1);

                Bricks.BrakeBean line = Bean(control, me).playerData.roundData.linesNum[2];
                Assert.Equal(colour, line.tiling);
                // Line index 2 keeps at most three tiles and the rest go to the floor. With 4
                // taken, 3 lie on the line and 1 in wasteBrakes; with 2 taken, 2 and 0.
                Assert.Equal(System.Math.Min(taken, 3), line.num);
                Assert.Equal(System.Math.Max(0, taken - 3), Bean(control, me).playerData.wasteData.wasteBrakes.Count);
                Assert.True(Dish(dish).isEmpty);
                // the bot took its tiles and the turn came back
                Assert.Equal("PlayerTurn", Field(control, "state").ToString());
                // Passes when the bot has put tiles on any of its lines or on its floor.
                Assert.True(Bean(control, 1 - me).playerData.roundData.linesNum.Any(l => l.num > 0) || Bean(control, 1 - me).playerData.wasteData.wasteBrakes.Count > 0);

                // a line holding another colour refuses the tiles: nothing to submit
                Player.Commands.Call("/Dish(Clone)[" + Enumerable.Range(0, 5).First(d => !Dish(d).isEmpty && Player.Commands.Find("/Dish(Clone)[" + d + "]").GetComponentsInChildren<Bricks.BrakeControl>().Any(b => b.brakeBean.tiling != colour)) + "]", "Bricks.DishControl.Click");
                UIBrakeControl other = EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<UIBrakeControl>()).First(u => u.color != colour);
                Player.Commands.Click(EngineHost.PathOf(other.gameObject));
                Player.Commands.Click("/Root/view_showBoard_Lines2");
                // The submit button stays disabled, so the colour mismatch was refused before
                // anything could be sent.
                Assert.False(game.Find("/Root/btn_submit").GetComponent<Button>().interactable);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Bricks")));
            }
        }

        [Fact]
        public void SingleGameRestartsInPlaceAndItsExitAlertLeavesForTheHall()
        {
            using (var game = new Game())
            {
                var control = Start(game, GameMode.Single);
                for (int i = 0; i < 20 && Field(control, "state").ToString() != "PlayerTurn"; i++) game.Wait(1);
                int me = (int)Field(control, "meSeat");
                int dish = Enumerable.Range(0, 5).First(d => !Dish(d).isEmpty);
                Player.Commands.Call("/Dish(Clone)[" + dish + "]", "Bricks.DishControl.Click");
                Player.Commands.Click(EngineHost.PathOf(ShownColour().gameObject));
                Player.Commands.Click("/Root/view_showBoard_Lines2");
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_click_sure");
                for (int i = 0; i < 20 && Field(control, "state").ToString() != "PlayerTurn"; i++) game.Wait(1);
                // Passes when something landed on line index 2 or on the floor.
                Assert.NotEqual(0, Bean(control, me).playerData.roundData.linesNum[2].num + Bean(control, me).playerData.wasteData.wasteBrakes.Count);

                // the game-over panel's restart: a new game drawn afresh (the bot may open it), the user's lines empty
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_click_Restart");
                // Restart puts the state back to Idle at once, before the new deal.
                Assert.Equal("Idle", Field(control, "state").ToString());
                for (int i = 0; i < 20 && Field(control, "state").ToString() != "PlayerTurn"; i++) game.Wait(1);
                Assert.Equal("PlayerTurn", Field(control, "state").ToString());
                // At least four of the five dishes are full again, which allows for one dish taken
                // by the bot if it opens.
                Assert.True(Enumerable.Range(0, 5).Count(d => !Dish(d).isEmpty) >= 4);
                // meSeat is read again because the restart draws the seat afresh.
                me = (int)Field(control, "meSeat");
                Assert.All(Bean(control, me).playerData.roundData.linesNum, l => Assert.Equal(0, l.num));
                Assert.Empty(Bean(control, me).playerData.wasteData.wasteBrakes);

                // the exit alert: cancelled it stays, confirmed it goes back to the Hall
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_exit");
                // The exit alert only shows a view: cancelling hides it and the scene stays
                // Bricks.
                Assert.True(control.view_SureExit.activeSelf);
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_CancelExit_Click");
                Assert.False(control.view_SureExit.activeSelf);
                Assert.Equal("Bricks", game.Scene);
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_exit");
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_SureExit_Click");
                game.Wait(1);
                Assert.Equal("Hall", game.Scene);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Bricks")));
            }
        }

        /// <summary>
        /// Looks up the dish by its index among the Dish(Clone) objects.
        /// </summary>
        static Bricks.DishControl Dish(int i) => Player.Commands.Find("/Dish(Clone)[" + i + "]").GetComponent<Bricks.DishControl>();

        [Fact]
        public void GuideWalksThroughAPickAndARoundScoreToTheGameOver()
        {
            using (var game = new Game())
            {
                var control = Start(game, GameMode.Guide);
                // only the hinted dish, then only colour 2, then only line 1 move the guide on
                Player.Commands.Call("/Dish(Clone)[0]", "Bricks.DishControl.Click");
                // Exceptions from PKGameDlg are left out. Joining the rest into the expected ""
                // puts every other exception's text into the failure message.
                Assert.Equal("", string.Join("\n", EngineHost.Exceptions.Where(e => !e.StackTrace.Contains("PKGameDlg"))));
                Assert.Equal("PlayerTurn", Field(control, "state").ToString());
                Player.Commands.Call("/Dish(Clone)[3]", "Bricks.DishControl.Click");
                Player.Commands.Click(EngineHost.PathOf(ShownColour(2).gameObject));
                Player.Commands.Click("/Root/view_showBoard_Lines2");
                // Line index 2 is refused during the guide, so the button is disabled until line
                // index 1 is clicked.
                Assert.False(game.Find("/Root/btn_submit").GetComponent<Button>().interactable);
                Player.Commands.Click("/Root/view_showBoard_Lines1");
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_click_sure");
                game.Wait(4);
                // The guided take puts two colour 2 tiles on line index 1 of seat 0.
                Assert.Equal(2, Bean(control, 0).playerData.roundData.linesNum[1].num);

                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_guideContinue_click");
                game.Wait(8);
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_guideContinue_click");
                game.Wait(8);
                // After the two continue clicks and their waits, polls up to 30 seconds for the
                // game-over panel.
                for (int i = 0; i < 30 && !game.Find("/Root/panel_gameOver").activeSelf; i++) game.Wait(1);
                Assert.True(game.Find("/Root/panel_gameOver").activeSelf);
                Assert.EndsWith(" 获胜", game.Find("/Root/text_winner").GetComponent<Text>().text);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Bricks")));
            }
        }
    
        /// <summary>
        /// Builds the envelope as JsonData. The body stays a JSON string nested in the outer JSON.
        /// </summary>
        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        [Fact]
        public void OnlineGameDrawsTheServersRoundSendsTheChoiceAndASurrenderEndsIt()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Bricks);
                int room = InRoom.Create(game, 2);
                // The second user is added to the server so that it can be seated with the first.
                int me = InRoom.UserId, other = game.Server.AddUser("13800000002", "secret", "乙").Id;
                var sent = new System.Collections.Generic.List<string>();
                // The list is locked on both sides because the server's callback adds to it while
                // the test reads it.
                game.Server.RoomMessage += (r, u, m) => { lock (sent) sent.Add(m); };
                // the second player sits and the server starts the game
                Assert.True(InRoom.SeatPlayers(game, room, (me, "甲"), (other, "乙")));
                // Code 101 with the room and game id switches the client to the Bricks scene.
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":" + (int)GameType.Bricks + "}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Bricks"));
                game.Wait(0.5f);
                var control = game.Find("/Root").GetComponent<Bricks.GameControl>();

                // Builds five trays with index 1 to 5, where tray i holds colours i-1, 1, 2 and 3.
                // Tray 1 holds 0,1,2,3 and tray 2 holds 1,1,2,3, with two colour 1 tiles.
                string trays = string.Join(",", Enumerable.Range(1, 5).Select(i => "{\"index\":" + i + ",\"tilingsNum\":4,\"tilings\":[" + (i - 1) + ",1,2,3]}"));
                game.Server.Push(room, Env(201, "{\"trays\":[" + trays + "],\"table\":{\"index\":0,\"tilingsNum\":0,\"tilings\":[]},\"playerId\":" + me + "}"));
                // Code 213 gives the turn to the user, which the state polling then waits for.
                game.Server.Push(room, Env(213, "{\"playerId\":" + me + "}"));
                Assert.True(InRoom.WaitFor(game, () => Field(control, "state").ToString() == "PlayerTurn"));

                // dish 1 holds colours 0,1,2,3: the user takes colour 2 onto line 1
                Player.Commands.Call("/Dish(Clone)[0]", "Bricks.DishControl.Click");
                Player.Commands.Click(EngineHost.PathOf(ShownColour(2).gameObject));
                Player.Commands.Click("/Root/view_showBoard_Lines0");
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_click_sure");
                game.Wait(1);
                // The choice is nested as a JSON string inside the body, which is why its quotes
                // appear escaped.
                lock (sent) Assert.Contains(sent, m => m.Contains("202") && m.Contains("choiceFrom") && m.Contains("\\\"choiceTiling\\\":2"));
                game.Server.Push(room, Env(203, "{\"choiceFrom\":1,\"choiceTiling\":2,\"choiceLine\":1,\"playerId\":" + me + "}"));
                // Echoing the choice with code 203 applies it, putting colour 2 on line index 0 of
                // seat 0.
                Assert.True(InRoom.WaitFor(game, () => Bean(control, 0).playerData.roundData.linesNum[0].tiling == 2, 10));

                // the other player's move as the server tells it: both tiles of colour 1 in dish 2 onto line 2
                game.Server.Push(room, Env(213, "{\"playerId\":" + other + "}"));
                game.Server.Push(room, Env(203, "{\"choiceFrom\":2,\"choiceTiling\":1,\"choiceLine\":2,\"playerId\":" + other + "}"));
                // Tray 2 holds two colour 1 tiles, so choiceLine 2 leaves linesNum[1] at two tiles
                // of colour 1.
                Assert.True(InRoom.WaitFor(game, () => Bean(control, 1).playerData.roundData.linesNum[1].num == 2, 15));
                Assert.Equal(1, Bean(control, 1).playerData.roundData.linesNum[1].tiling);

                // the surrender alert: cancelled it stays closed; confirmed it sends 215, too early the server refuses with 400
                System.Func<string> toast = () => control.toast.transform.Find("Text").GetComponent<Text>().text;
                Assert.True(control.btn_surrender.activeSelf);
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_SurrenderGame");
                Assert.True(control.view_SureSurrender.activeSelf);
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_CancelSurrender_Click");
                Assert.False(control.view_SureSurrender.activeSelf);
                // Nothing with 215 was sent after the cancel.
                lock (sent) Assert.DoesNotContain(sent, m => m.Contains("215"));
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_SurrenderGame");
                Player.Commands.Call("/Root", "Bricks.GameControl.Btn_SureSurrender_Click");
                game.Wait(1);
                lock (sent) Assert.Contains(sent, m => m.Contains("215") && m.Contains("\\\"playerId\\\":" + me));
                game.Server.Push(room, Env(400, "{\"playerId\":" + me + ",\"leftTime\":125}"));
                // The leftTime of 125 seconds is shown as 2 minutes and 5 seconds, since 125 = 2 ×
                // 60 + 5.
                Assert.True(InRoom.WaitFor(game, () => toast() == "2分5秒后才允许认输"));
                // Code 208 ends the game with the other player as winner and this user as the one
                // who surrendered.
                game.Server.Push(room, Env(208, "{\"surrenderPlayerId\":" + me + ",\"winner\":[" + other + "],\"playerlist\":[{\"playerId\":" + other + ",\"playerScore\":12,\"addGold\":5,\"addStanding\":1,\"addExp\":10},{\"playerId\":" + me + ",\"playerScore\":3,\"addGold\":1,\"addStanding\":0,\"addExp\":5}],\"gamecosttime\":300,\"countor\":1}"));
                game.Wait(3);
                Assert.True(game.Find("/Root/panel_gameOver").activeSelf);
                Assert.Equal("乙 获胜", game.Find("/Root/text_winner").GetComponent<Text>().text);
                Assert.Equal("你认输了", toast());

                // the server keeps the game: its record holds the server's messages, and the replay asks for each to the end
                Assert.True(game.Server.EndGame(room));
                InRoom.ReplayLastRecord(game, GameType.Bricks);
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Root/UILayer/Canvas/Replay/num")?.GetComponent<Text>().text == "5/5", 60));     // the turn prompts (213) are not replayed
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Root/panel_gameOver").activeSelf, 10));
                Assert.Equal("乙 获胜", game.Find("/Root/text_winner").GetComponent<Text>().text);
                // The control is looked up again because the replay loads a new Bricks scene.
                Assert.Equal(2, Bean(game.Find("/Root").GetComponent<Bricks.GameControl>(), 1).playerData.roundData.linesNum[1].num);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Bricks")));
            }
        }
    
        [Fact]
        public void ReplayPlaysTheRecordedMovesOfBothPlayersToTheResult()
        {
            using (var game = new Game())
            {
                game.Wait(0.5f);
                // a record of two players' game, watched by a third: the replay feeds the messages to the room handler
                EngineHost.Build(() =>
                {
                    NetManager.Instance().userData.gameid = (int)GameType.Bricks;
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 501, nickName = "甲", seatNum = 0 });
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 502, nickName = "乙", seatNum = 1 });
                    NetManager.Instance().userData.curRoomData.maxNum = 2;
                    // Prepares the client for a replay (GameMode.History) before the scene loads.
                    // The two room members hold seats 0 and 1.
                    NetRecvMsgBricks.ResetBeforeLoadBricks(GameMode.History);
                    SwitchScene.nextSceneName = GameType.Bricks.ToString();
                    SceneManager.LoadScene("Switch");
                });
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Bricks"));
                game.Wait(0.5f);
                var control = game.Find("/Root").GetComponent<Bricks.GameControl>();
                // Each replayed message goes through the client's in-game receive path inside
                // EngineHost.Build.
                System.Action<int, string> replay = (code, body) => EngineHost.Build(() => NetManager.Instance().netRecvMsg.RecvMessageInGame(Env(code, body)));

                string trays = string.Join(",", Enumerable.Range(1, 5).Select(i => "{\"index\":" + i + ",\"tilingsNum\":4,\"tilings\":[" + (i - 1) + ",1,2,3]}"));
                replay(201, "{\"trays\":[" + trays + "],\"table\":{\"index\":0,\"tilingsNum\":0,\"tilings\":[]},\"playerId\":501}");
                replay(213, "{\"playerId\":501}");
                // Tray 3 holds colours 2,1,2,3, so colour 2 brings two tiles. choiceLine 3 puts
                // them on linesNum[2] of seat 0.
                replay(203, "{\"choiceFrom\":3,\"choiceTiling\":2,\"choiceLine\":3,\"playerId\":501}");
                game.Wait(6);
                replay(213, "{\"playerId\":502}");
                // Tray 1 holds one colour 0 tile. With choiceLine 6 it ends in seat 1's
                // wasteBrakes, as the single-element assertion checks.
                replay(203, "{\"choiceFrom\":1,\"choiceTiling\":0,\"choiceLine\":6,\"playerId\":502}");
                game.Wait(6);
                Assert.Equal(new[] { 2, 2 }, new[] { Bean(control, 0).playerData.roundData.linesNum[2].tiling, Bean(control, 0).playerData.roundData.linesNum[2].num });
                Assert.Single(Bean(control, 1).playerData.wasteData.wasteBrakes);
                // a viewer has no seat: the dishes only show
                Player.Commands.Call("/Dish(Clone)[1]", "Bricks.DishControl.Click");
                // A click from the viewer leaves the state at Wait.
                Assert.Equal("Wait", Field(control, "state").ToString());

                // Player 501 sits at seat 0, so the winner text names that member.
                replay(208, "{\"surrenderPlayerId\":0,\"winner\":[501],\"playerlist\":[{\"playerId\":501,\"playerScore\":20,\"addGold\":5,\"addStanding\":1,\"addExp\":10},{\"playerId\":502,\"playerScore\":8,\"addGold\":1,\"addStanding\":0,\"addExp\":5}],\"gamecosttime\":300,\"countor\":1}");
                game.Wait(3);
                Assert.Equal("甲 获胜", game.Find("/Root/text_winner").GetComponent<Text>().text);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Bricks")));
            }
        }
    }
}
