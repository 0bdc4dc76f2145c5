/*
 * Runs the Uno scene end to end as xUnit facts. Each fact opens a Game host and reaches the Uno
 * scene in one of three ways: by setting the controller's static run mode and loading the Switch
 * scene, through JSON envelopes the test server pushes into a room, or through a replay message
 * list. It then acts through Player.Commands on scene paths and reads Uno_GameController state.
 * Helpers find a card's slot among the active children of the bottom hand, drag it, and poll with
 * game.Wait until the local turn or a panel shows. Most facts finish by checking that
 * EngineHost.Exceptions is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class UnoTests
    {
        /// <summary>
        /// Path of the cloned hand-card prefab under CardsBtm; Play appends a bracketed child index
        /// to pick one card.
        /// </summary>
        const string Hand = "/Canvas/CardsBtm/prefab_cardBtm(Clone)";
        const string Controller = "/Canvas/GameController";

        // as the Hall's AI button and the first-entry tutorial do: the mode, then the scene through Switch
        static Uno_GameController Start(Game game, RunMode mode)
        {
            // Both statics are set before the engine is built, so they are in place by the time
            // the scenes load.
            Uno_GameController.runMode = mode;
            SwitchScene.nextSceneName = "Uno";
            EngineHost.Build(() => SceneManager.LoadScene("Switch"));
            game.Wait(0.5f);
            // Half a second is the time allowed for Switch to hand over to Uno; if the scene is
            // still Switch or elsewhere, the fact stops here.
            Assert.Equal("Uno", game.Scene);
            return Uno_GameController.Instance();
        }

        /// <summary>
        /// Seat 0 is the local player. The list returned is the live one, so later plays and draws
        /// change its Count in place.
        /// </summary>
        static List<int> MyHand(Uno_GameController ctl) => ctl.GetPlayerList()[0].cardIDList;

        /// <summary>
        /// Returns the child index of the first active card whose Uno_CardInHand holds cardID, or
        /// -1 if none does. Inactive children are skipped, so the index matches the visible card
        /// the drag targets.
        /// </summary>
        static int Slot(Game game, int cardID)
        {
            Transform cards = game.Find("/Canvas/CardsBtm").transform;
            for (int i = 0; i < cards.childCount; i++)
                if (cards.GetChild(i).gameObject.activeSelf && cards.GetChild(i).GetComponent<Uno_CardInHand>().GetCardID() == cardID) return i;
            return -1;
        }

        /// <summary>
        /// Drags the card from its hand slot. The fact then checks the hand size to see whether the
        /// controller accepted the play.
        /// </summary>
        static void Play(Game game, int cardID) => Player.Commands.Drag(Hand + "[" + Slot(game, cardID) + "]", 0, 1000);

        /// <summary>
        /// Null or inactive both count as not shown, so a panel that exists but is hidden reads
        /// false.
        /// </summary>
        static bool Shown(Game game, string path) => game.Find(path) != null && game.Find(path).activeInHierarchy;

        static void WaitForMyTurn(Game game, Uno_GameController ctl)
        {
            // Polls up to 60 times at 0.5 s (30 s in all) until it is the local turn and the draw
            // button is visible, since the button can lag behind the turn flag.
            for (int i = 0; i < 60 && !(ctl.IsLocalPlayerTurn() && Shown(game, Controller + "/btnDraw")); i++) game.Wait(0.5f);
            Assert.True(ctl.IsLocalPlayerTurn());
        }

        [Fact]
        public void SinglePlayerAgainstThreeComputersRefusesAnOffColourCardAndPlaysAMatchingOne()
        {
            using (var game = new Game(withServer: false))
            {
                Uno_GameController ctl = Start(game, RunMode.Single);
                Assert.True(Shown(game, "/Canvas/ChoosePlayerNum"));
                Player.Commands.Call("/Canvas/ChoosePlayerNum", "Uno_ChoosePlayerNumDlg.OnClick_Choose", "4");
                Assert.Equal(4, ctl.GetPlayerList().Count);
                WaitForMyTurn(game, ctl);

                // The hand is a reference to the controller's list, so count keeps the size from
                // before any play.
                var hand = MyHand(ctl);
                int count = hand.Count;
                // An uncastable card, if one exists, must leave the hand unchanged when dragged.
                // With none, this check is skipped.
                int refused = hand.FirstOrDefault(c => !ctl.gameData.CouldCastCard(c), -1);
                if (refused >= 0)
                {
                    Play(game, refused);
                    Assert.Equal(count, hand.Count);
                }
                // Ids at or above CARDID_GENERAL are excluded, because playing them opens the
                // colour dialog (see the tutorial fact), which this fact does not handle.
                int playable = hand.FirstOrDefault(c => ctl.gameData.CouldCastCard(c) && c < Uno_Data.CARDID_GENERAL, -1);
                if (playable < 0)
                {
                    // nothing to play: draw, then pass the drawn card
                    Player.Commands.Call(Controller, "Uno_GameController.OnClick_Draw");
                    game.Wait(1);
                    // The draw must add exactly one card. The pass button is pressed only if it
                    // shows, and either way the turn must leave the local player.
                    Assert.Equal(count + 1, hand.Count);
                    if (Shown(game, Controller + "/btnJump")) Player.Commands.Call(Controller, "Uno_GameController.OnClick_JumpAfterDraw");
                    Assert.False(ctl.IsLocalPlayerTurn());
                    return;
                }
                Play(game, playable);
                Assert.Equal(count - 1, hand.Count);
                Assert.Equal(playable, ctl.curRevealCardID);
                game.Wait(0.5f);
                // The half-second wait lets the controller update onlyColor to the played card's
                // colour.
                Assert.Equal(Uno_Data.GetCardColor(playable), ctl.onlyColor);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void SinglePlayerDrawingTheLastCardRebuildsTheDeckWithoutThatCardAndTheFaceUpOne()
        {
            using (var game = new Game(withServer: false))
            {
                Uno_GameController ctl = Start(game, RunMode.Single);
                Player.Commands.Call("/Canvas/ChoosePlayerNum", "Uno_ChoosePlayerNumDlg.OnClick_Choose", "4");
                WaitForMyTurn(game, ctl);

                // the deck down to its last card, one no hand holds and not face-up
                var hands = ctl.GetPlayerList().Select(p => p.cardIDList);
                // Takes the smallest id from 1 to 12 that is neither face-up nor in any hand, so
                // the deck could still hold a copy of it.
                int last = Enumerable.Range(1, 12).First(c => c != ctl.curRevealCardID && !hands.Any(h => h.Contains(c)));
                // Emptying the deck and pushing one card makes the next draw take its last card,
                // which triggers the rebuild.
                ctl.gameData.ClearCardIDList();
                ctl.gameData.PushOneCardFromServer(last);
                Player.Commands.Call(Controller, "Uno_GameController.OnClick_Draw");
                Assert.Equal(last, MyHand(ctl).Last());

                // the new deck holds the 108 cards but the hands and the face-up one: one copy of the drawn card is left
                var deck = (List<int>)typeof(Uno_Data).GetField("cardIDList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ctl.gameData);
                // Deck plus all hands plus the single face-up card must total 108. For example,
                // hands holding 29 cards leave 78 in the deck.
                Assert.Equal(108, deck.Count + hands.Sum(h => h.Count) + 1);
                // The drawn copy sits in the local hand, so the rebuilt deck keeps only the other
                // copy of that id.
                Assert.Equal(1, deck.Count(c => c == last));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void TutorialWalksItsTenStepsToTheWinAndRefusesWhatItDoesNotTeach()
        {
            using (var game = new Game(withServer: false))
            {
                Uno_GameController ctl = Start(game, RunMode.Tutorial);
                Assert.True(Shown(game, "/Canvas/Tutorial/ImageAskSkip"));
                Player.Commands.Call("/Canvas/Tutorial", "Uno_Tutorial.OnClick_Start");
                // GetStep is read on each pass to keep the loop in step with the tutorial, not
                // just counted locally.
                Uno_Tutorial tutorial = game.Find("/Canvas/Tutorial").GetComponent<Uno_Tutorial>();
                var hand = MyHand(ctl);
                // the card each step asks for, from the tutorial's fixed deal
                int[] asked = { 3, 20, 23, 24, 25, 52, 53, -1, 43, 44 };
                for (int step = 0; step < asked.Length; step++)
                {
                    // Waits up to 40 × 0.25 s (10 s) for the tutorial to reach this step, the
                    // local turn and the guide panel together.
                    for (int i = 0; i < 40 && !(tutorial.GetStep() == step && ctl.IsLocalPlayerTurn() && Shown(game, "/Canvas/Tutorial/Guide")); i++) game.Wait(0.25f);
                    // On failure, the message carries both step numbers, every recorded exception
                    // and the current command view, to help diagnosis.
                    Assert.True(step == tutorial.GetStep(), step + " " + tutorial.GetStep() + string.Join("\n", EngineHost.Exceptions) + Player.Commands.Show());
                    if (step == 7)
                    {
                        Player.Commands.Call(Controller, "Uno_GameController.OnClick_Draw");
                        game.Wait(1);
                        // passing the drawn card is not what the tutorial teaches
                        Player.Commands.Call(Controller, "Uno_GameController.OnClick_JumpAfterDraw");
                        Assert.Contains("请打出黄色卡牌1", Player.Commands.Show("/Canvas/ChooseColor"));
                        Play(game, 40);
                    }
                    else
                    {
                        if (step == 8)
                        {
                            // the second-to-last card goes only after UNO is called
                            Play(game, asked[step]);
                            // Played before UNO is called, the card must stay in the hand; after
                            // OnClick_Uno the same card is played again below.
                            Assert.Contains(asked[step], hand);
                            Player.Commands.Call(Controller, "Uno_GameController.OnClick_Uno");
                        }
                        Assert.Contains(asked[step], hand);
                        Play(game, asked[step]);
                        Assert.DoesNotContain(asked[step], hand);
                    }
                    game.Wait(0.5f);
                    // Cards from CARDID_GENERAL up open the colour dialog, polled for up to 5 s.
                    if (asked[step] >= Uno_Data.CARDID_GENERAL)
                    {
                        for (int i = 0; i < 20 && !Shown(game, "/Canvas/ChooseColor"); i++) game.Wait(0.25f);
                        Assert.True(Shown(game, "/Canvas/ChooseColor"));
                        Player.Commands.Call("/Canvas/ChooseColor", "Uno_ChooseColorDlg.OnClick_Choose", "0");
                        // Choosing index 0 is refused with a hint; index 2 is the choice that the
                        // next assertion shows sets onlyColor to red.
                        Assert.Contains("请选择红色", Player.Commands.Show("/Canvas/ChooseColor"));
                        Player.Commands.Call("/Canvas/ChooseColor", "Uno_ChooseColorDlg.OnClick_Choose", "2");
                        Assert.Equal((int)Uno_Data.CardType.eRed, ctl.onlyColor);
                    }
                }
                game.Wait(1);
                Assert.Empty(hand);
                Assert.Contains("恭喜你获得了胜利！", Player.Commands.Show("/Canvas/GameEnd"));
                // After the tutorial win the again button stays hidden, and restarting returns to
                // the Uno scene at the skip prompt.
                Assert.False(Shown(game, "/Canvas/GameEnd/ButtonAgain"));

                Player.Commands.Call("/Canvas/GameEnd", "Uno_GameEndDlg.OnClick_Restart");
                game.Wait(0.5f);
                Assert.Equal("Uno", game.Scene);
                Assert.True(Shown(game, "/Canvas/Tutorial/ImageAskSkip"));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void TutorialSkipReturnsToTheHall()
        {
            using (var game = new Game(withServer: false))
            {
                Start(game, RunMode.Tutorial);
                // Skipping from the opening prompt leaves the Uno scene, so the Hall must be
                // loaded after 0.2 s.
                Player.Commands.Call("/Canvas/Tutorial", "Uno_Tutorial.OnClick_Jump");
                game.Wait(0.2f);
                Assert.Equal("Hall", game.Scene);
            }
        }
    

        /// <summary>
        /// Wraps a body string in the envelope the client reads from the server: a numeric code,
        /// the body as text and fromserver true.
        /// </summary>
        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        /// <summary>
        /// Lists the local user at seat 0 and two others. Each other nickname takes its seat index,
        /// so -201 becomes 乙1, which the result check below looks for.
        /// </summary>
        static string Members(int me) => "{\"playerlist\":[" + string.Join(",", new[] { me, -201, -202 }.Select((u, i) =>
            "{\"userid\":" + u + ",\"nickname\":\"" + (u == me ? "甲" : "乙" + i) + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}")) + "]}";

        [Fact]
        public void OnlineTheServerDealsThePlayerPlaysAMatchingCardAndTheGameOverPanelShowsTheResult()
        {
            using (var game = new Game())
            {
                var sent = new List<string>();
                // The handler adds to sent while the test thread reads it, so every access takes
                // the same lock.
                game.Server.RoomMessage += (r, u, m) => { lock (sent) sent.Add(m); };
                InRoom.LogIn(game, GameType.Uno);
                int room = InRoom.Create(game, 3);
                int me = InRoom.UserId;
                game.Server.Push(room, Env(120, Members(me)));
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":16}"));
                // The member list and then the room envelope with gameid 16 must move the client
                // into the Uno scene.
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno"));
                game.Wait(0.5f);
                Uno_GameController ctl = Uno_GameController.Instance();
                Assert.Equal(RunMode.Online, Uno_GameController.runMode);

                // the deal: mine are blue 1..6 and red 5, the face-up card blue 9
                game.Server.Push(room, Env(301, "[{\"userid\":" + me + ",\"cardList\":[1,2,3,4,5,6,31]},{\"userid\":-201,\"cardList\":[13,14,15,16,17,18,19]},{\"userid\":-202,\"cardList\":[39,40,41,42,43,44,45]},{\"userid\":-1,\"cardList\":[9]}]"));
                // Six seconds gives the deal time to reach the controller before hand and face-up
                // card are checked.
                game.Wait(6);
                // The message includes the room member count and any exceptions, to show why the
                // player list differs from 3.
                Assert.True(3 == ctl.GetPlayerList().Count, NetManager.Instance().userData.roomMemberDataList.Count + " " + string.Join("\n", EngineHost.Exceptions));
                Assert.Equal(7, MyHand(ctl).Count);
                Assert.Equal(9, ctl.curRevealCardID);
                game.Server.Push(room, Env(302, "{\"userid\":" + me + "}"));
                game.Wait(0.5f);
                // After the 302 envelope naming the local user, the controller must give that user
                // the turn.
                Assert.True(ctl.IsLocalPlayerTurn());

                // red 5 does not go on blue 9: nothing is sent
                Play(game, 31);
                game.Wait(0.3f);
                // The refused red 5 must not reach the server, so no sent message may contain 303.
                lock (sent) Assert.DoesNotContain(sent, m => m.Contains("303"));
                Play(game, 3);
                Assert.True(InRoom.WaitFor(game, () => { lock (sent) return sent.Any(m => m.Contains("303")); }));
                // The local hand shrinks only after the server echoes the cast, so the 6-card and
                // face-up checks come after this push.
                game.Server.Push(room, Env(304, "{\"userid\":" + me + ",\"cardid\":3,\"drawcardidlist\":\"[]\",\"unodrawcards\":\"\"}"));
                game.Wait(1);
                Assert.Equal(6, MyHand(ctl).Count);
                Assert.Equal(3, ctl.curRevealCardID);

                game.Server.Push(room, Env(125, "[{\"userid\":-201,\"nickname\":\"乙1\",\"sortnum\":1,\"score\":60},{\"userid\":" + me + ",\"nickname\":\"甲\",\"sortnum\":2,\"score\":0},{\"userid\":-202,\"nickname\":\"乙2\",\"sortnum\":3,\"score\":0}]"));
                game.Wait(1);
                // The whole canvas text is read, so the result panel is found wherever it sits
                // beneath it.
                string shown = Player.Commands.Show("/Canvas");
                Assert.Contains("乙1", shown);
                Assert.Contains("60", shown);
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    

        /// <summary>
        /// The same deal as the online fact, with -201 in place of the local user, so card 3 is in
        /// -201's hand.
        /// </summary>
        const string Deal = "[{\"userid\":-201,\"cardList\":[1,2,3,4,5,6,31]},{\"userid\":-202,\"cardList\":[13,14,15,16,17,18,19]},{\"userid\":-203,\"cardList\":[39,40,41,42,43,44,45]},{\"userid\":-1,\"cardList\":[9]}]";

        /// <summary>
        /// No entry is the local user, which is what puts the controller into Watch mode, as
        /// asserted below.
        /// </summary>
        static string Others() => "{\"playerlist\":[" + string.Join(",", new[] { -201, -202, -203 }.Select((u, i) =>
            "{\"userid\":" + u + ",\"nickname\":\"乙" + i + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}")) + "]}";

        [Fact]
        public void WatchingShowsTheServersDealAndCastsAndTakesNoInput()
        {
            using (var game = new Game())
            {
                InRoom.LogIn(game, GameType.Uno);
                int room = InRoom.Create(game, 3);
                game.Server.Push(room, Env(120, Others()));
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":16}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno"));
                game.Wait(0.5f);
                Assert.Equal(RunMode.Watch, Uno_GameController.runMode);
                Uno_GameController ctl = Uno_GameController.Instance();
                game.Server.Push(room, Env(301, Deal));
                game.Wait(6);
                Assert.Equal(3, ctl.GetPlayerList().Count);
                game.Server.Push(room, Env(302, "{\"userid\":-201}"));
                game.Wait(0.5f);
                // a watcher's draw does nothing
                Player.Commands.Call(Controller, "Uno_GameController.OnClick_Draw");
                game.Server.Push(room, Env(304, "{\"userid\":-201,\"cardid\":3,\"drawcardidlist\":\"[]\",\"unodrawcards\":\"\"}"));
                game.Wait(1);
                Assert.Equal(3, ctl.curRevealCardID);
                Assert.Equal(6, ctl.GetPlayerList().First(p => p.userid == -201).cardIDList.Count);
                Assert.All(ctl.GetPlayerList().Where(p => p.userid != -201), p => Assert.Equal(7, p.cardIDList.Count));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void ReplayPlaysARecordedGame()
        {
            using (var game = new Game(withServer: false))
            {
                // The replay list begins with a bare room record and not an envelope; the recorded
                // envelopes follow in order.
                NetManager.Instance().userData.gameid = (int)GameType.Uno;
                var list = NetManager.Instance().userData.replayNetMsgList;
                list.Clear();
                list.Add("{\"roomid\":5,\"nownum\":3,\"maxnum\":3,\"timeout\":20,\"status\":1,\"gameid\":16}");
                list.Add(Env(120, Others()));
                list.Add(Env(301, Deal));
                list.Add(Env(302, "{\"userid\":-201}"));
                list.Add(Env(304, "{\"userid\":-201,\"cardid\":3,\"drawcardidlist\":\"[]\",\"unodrawcards\":\"\"}"));
                list.Add(Env(302, "{\"userid\":-202}"));
                // ReplayStart builds the engine itself, so no run mode is set beforehand; Replay
                // is asserted once the scene is up.
                EngineHost.Build(CommonFunc.ReplayStart);
                game.Wait(0.5f);
                Assert.Equal("Uno", game.Scene);
                Assert.Equal(RunMode.Replay, Uno_GameController.runMode);
                Uno_GameController ctl = Uno_GameController.Instance();
                // Polls up to 40 × 0.5 s (20 s) for the recorded cast of card 3 to reach the
                // face-up card.
                for (int i = 0; i < 40 && ctl.curRevealCardID != 3; i++) game.Wait(0.5f);
                Assert.Equal(3, ctl.curRevealCardID);
                Assert.Equal(6, ctl.GetPlayerList().First(p => p.userid == -201).cardIDList.Count);
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    }
}
