/*
 * Drives the Citadels game scene headlessly through EngineHost and checks what it shows and what
 * it sends in each run mode: single player against robots, the guided tutorial, an online room,
 * watching and replaying a record. The Start helper and the watch test both enter the game through
 * the Switch scene, with the mode or recovery set in SwitchScene's actions before loading. The UI
 * is driven by resolving object paths and calling handlers by name, and the game's state is read
 * back through Cita_Game and Cita_RobotGameJudge. The online, watch and replay tests also
 * hand-build the server's JSON messages, wrapped in an envelope by Env.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test runs inside a using block on a Game, so each starts from a fresh host and
    /// disposes it at the end; the single-player, tutorial, judge and replay tests pass withServer:
    /// false.
    /// </summary>
    public class CitadelsTests
    {
        /// <summary>
        /// The local user id, written into NetManager's user data by Start and by the replay test,
        /// and then used to look up this player's data; the judge tests also seat robots under the
        /// ids 100002 to 100004.
        /// </summary>
        const int Me = 7;

        // as the Hall's AI button and the tutorial start do: the mode set, then the scene through Switch
        static void Start(RunMode mode, System.Action complete = null)
        {
            // The user data has to be filled before the scene loads, because the game reads the
            // game id, user id and nickname while it builds the table.
            NetManager.Instance().userData.gameid = (int)GameType.Citadels;
            NetManager.Instance().userData.userid = Me;
            NetManager.Instance().userData.nickname = "me";
            SwitchScene.nextSceneName = GameType.Citadels.ToString();
            // The run mode is set inside beforeLoadAction rather than before Build, so it is in
            // place just before the Citadels scene loads; gameScenceFine is true only for the
            // tutorial.
            SwitchScene.beforeLoadAction = () => { Cita_Game.SetRunMode(mode); Cita_Game.gameScenceFine = mode == RunMode.Tutorial; };
            SwitchScene.completeAction = complete;
            // Loading Switch rather than Citadels directly sends the game through the same loading
            // path as real play, with nextSceneName naming where Switch goes next.
            EngineHost.Build(() => SceneManager.LoadScene("Switch"));
            EngineHost.RunFor(1);
        }

        /// <summary>
        /// The true argument to Resolve is passed the same way by every helper here; Text throws if
        /// the object is missing, while Active below returns false.
        /// </summary>
        static string Text(string path) => EngineHost.Resolve(path, true).GetComponent<Text>().text;
        /// <summary>
        /// Reads the first Text found under the message box, which is where the refusal messages
        /// checked below appear.
        /// </summary>
        static string Message() => EngineHost.Resolve("/Canvas/messageBox", true).GetComponentInChildren<Text>().text;
        static bool Active(string path) { GameObject go = EngineHost.Resolve(path, true); return go != null && go.activeInHierarchy; }
        /// <summary>
        /// Calls a handler on the object at the path by its type-qualified name, with every
        /// argument passed as a string, as a click on a button wired to that handler would.
        /// </summary>
        static void Call(string path, string method, params string[] args) => Player.Commands.Call(path, method, args);

        /// <summary>
        /// Steps the engine half a second at a time until the condition holds or the time is used
        /// up; for example 60 seconds allows at most 120 steps. The final check is returned, so a
        /// condition that turns true on the last step still passes.
        /// </summary>
        static bool RunUntil(System.Func<bool> condition, float seconds)
        {
            for (float t = 0; t < seconds && !condition(); t += 0.5f) EngineHost.RunFor(0.5f);
            return condition();
        }

        [Fact]
        public void SinglePlayerPlaysRoundsAgainstTheRobotsToTheScores()
        {
            // The whole game is played by simulated input: hero choice, coins, builds and turn
            // ends, until the game-over panel appears.
            using (var game = new Game(withServer: false))
            {
                Start(RunMode.Single);
                Assert.Equal("Citadels", game.Scene);
                Cita_Game cita = Cita_Game.Instance();
                bool mistakes = false;
                // At most 3000 half-second steps, about 1500 seconds of game time; the loop ends
                // early once the game-over panel is active.
                for (int i = 0; i < 3000 && !Active("/Canvas/GameOver"); i++)
                {
                    EngineHost.RunFor(0.5f);
                    Cita_TableData table = cita.GetTableData();
                    // The hero panel is also shown while others choose; only this hint text marks
                    // that it is the local player's turn to choose.
                    if (Active("/Game/panelSelectedHero") && Text("/Game/panelSelectedHero/textHint") == "请选择您的英雄")
                    {
                        // The first hero in the table's roles that nobody has selected yet is
                        // picked, so the choice is always one the panel can take.
                        int hero = table.heroRoles.First(h => !table.selectedHeroRoles.Contains(h));
                        Call("/Game/panelSelectedHero", "Cita_PanelSelectedHero.OnClickedHero", hero.ToString());
                        EngineHost.RunFor(2);
                        Assert.Equal(hero, cita.GetPlayerDataByUserid(Me).heroid);
                        continue;
                    }
                    // Everything below needs the action panel to be open and the current user to
                    // be the local player; otherwise the loop just keeps the engine running.
                    if (!Active("/Game/panelPlayerAction") || cita.GetCurrentUserid() != Me) continue;
                    Cita_PlayerData me = cita.GetPlayerDataByUserid(Me);
                    // While the coin-or-card button is still interactable, the player has not yet
                    // taken income this turn, so this branch takes coins before any build is
                    // tried.
                    if (EngineHost.Resolve("/Game/panelPlayerAction/btnCoinOrCard").GetComponent<Button>().interactable)
                    {
                        // The refused builds are tried once only, on the first turn that reaches
                        // this point, and the mistakes flag records that they were checked.
                        if (!mistakes)
                        {
                            // building with no card chosen, then a card dearer than the purse: both refused
                            Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedBuildCard");
                            Assert.Equal("请选择要建造的建筑！", Message());
                            // The index passed to OnSelectedCard is a position in the hand sorted
                            // by card id, which the test takes to match the order of the hand
                            // panel.
                            List<int> sorted = me.cards.OrderBy(c => c).ToList();
                            int dear = sorted.FindIndex(c => Cita_CardHelper.Instance().GetCardDataByID(c).cost > me.coin);
                            if (dear >= 0)
                            {
                                // A card that costs more than the purse is selected, and the build
                                // click must then be refused with the not-enough-coins message.
                                Call("/Canvas/PanelPlayers/PanelPlayer0/Content/Cards", "Cita_UpdateSelfHandCard.OnSelectedCard", dear.ToString());
                                Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedBuildCard");
                                Assert.Equal("金币不足，不能建造此建筑！", Message());
                                // The same card is sent to OnSelectedCard again after the refusal,
                                // before the turn goes on to take coins.
                                Call("/Canvas/PanelPlayers/PanelPlayer0/Content/Cards", "Cita_UpdateSelfHandCard.OnSelectedCard", dear.ToString());
                            }
                            // After both refused builds the player must still have no buildings.
                            Assert.Empty(cita.GetPlayerDataByUserid(Me).buildCards);
                            mistakes = true;
                        }
                        int coins = me.coin;
                        Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedCoinOrCard");
                        Call("/Game/panelSelectCoinOrCardAction", "Cita_PanelSelectCoinOrCardAction.OnClickedCoin");
                        EngineHost.RunFor(2);
                        // two coins taken (a merchant gets one more)
                        Assert.InRange(cita.GetPlayerDataByUserid(Me).coin, coins + 2, coins + 3);
                        continue;
                    }
                    // Income has been taken, so the test now looks for a card it can pay for that
                    // is not already among the player's buildings; for example with 3 coins and a
                    // hand of ids 2, 5, 9 costing 1, 5, 3, index 0 is chosen.
                    List<int> hand = me.cards.OrderBy(c => c).ToList();
                    int affordable = hand.FindIndex(c => Cita_CardHelper.Instance().GetCardDataByID(c).cost <= me.coin && !me.buildCards.Contains(c));
                    // The build button has to be interactable as well, since the game can disable
                    // it for the rest of the turn.
                    if (EngineHost.Resolve("/Game/panelPlayerAction/btnBuildCard").GetComponent<Button>().interactable && affordable >= 0)
                    {
                        int built = me.buildCards.Count;
                        Call("/Canvas/PanelPlayers/PanelPlayer0/Content/Cards", "Cita_UpdateSelfHandCard.OnSelectedCard", affordable.ToString());
                        Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedBuildCard");
                        EngineHost.RunFor(3);
                        // One build adds exactly one building; the player data is fetched again
                        // because the game may have updated the record after the call.
                        Assert.Equal(built + 1, cita.GetPlayerDataByUserid(Me).buildCards.Count);
                        continue;
                    }
                    // Nothing left to do this turn, so the turn is ended and the robots play on.
                    Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedActionStop");
                }
                // If the local player never reached an action turn, the flag is still false, and
                // the message lists any engine exceptions to explain why.
                Assert.True(mistakes, string.Join(";", EngineHost.Exceptions));
                EngineHost.RunFor(6);
                Assert.Empty(EngineHost.Exceptions);

                // the judge's scores, highest first, on the game-over panel
                Assert.StartsWith("本局游戏共经历 ", Text("/Canvas/GameOver/textRound"));
                // Each score text ends in the score unit character, which is trimmed before
                // parsing, so "28分" gives 28.
                int[] scores = Enumerable.Range(0, 4).Select(i => int.Parse(Text("/Canvas/GameOver/score" + i).TrimEnd('分'))).ToArray();
                // The panel lists the four scores highest first, so the parsed array must equal
                // itself sorted in descending order.
                Assert.Equal(scores.OrderByDescending(s => s), scores);
                string[] names = Enumerable.Range(0, 4).Select(i => Text("/Canvas/GameOver/nickname" + i)).ToArray();
                // Sorting the names with "me" mapped to an empty string puts the local player
                // first and the robots after it in their own order, so the seating order on the
                // panel does not matter.
                Assert.Equal(new[] { "me", "机器人1号", "机器人2号", "机器人3号" }, names.OrderBy(n => n == "me" ? "" : n));
                // The game ended because some player reached seven buildings.
                Assert.Contains(cita.panelPlayerList.Select(p => p.playerData), p => p.buildCards.Count >= 7);
            }
        }

        [Fact]
        public void TutorialWalksItsStepsToTheFinalScores()
        {
            using (var game = new Game(withServer: false))
            {
                // The guide is started in the scene's completeAction, after the Switch scene has
                // finished loading Citadels.
                Start(RunMode.Tutorial, () => Cita_GameGuide.Instance().StartGuide());
                // Each step is an object path and a handler with its arguments; a step with only a
                // path is performed as a plain click. The steps must run in this order, because
                // each one has to match the hint the guide shows at that index.
                string[][] steps = {
                    new[] { "/Canvas/PanelGuideNotice", "Cita_PanelGameGuideNotice.BtnConfirm" },
                    new[] { "/Game/panelSelectedHero", "Cita_PanelSelectedHero.OnClickedHero", "8" },
                    new[] { "/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedCoinOrCard" },
                    new[] { "/Game/panelSelectCoinOrCardAction", "Cita_PanelSelectCoinOrCardAction.OnClickedCoin" },
                    new[] { "/Canvas/PanelPlayers/PanelPlayer0/Content/Cards/prefab_HandCard(Clone)" },
                    new[] { "/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedBuildCard" },
                    new[] { "/Canvas/PanelPlayers/PanelPlayer0/Content/Hero/Skill1", "Cita_ButtonHeroSkill.OnClickedSkill" },
                    new[] { "/Canvas/PanelPlayers/PanelPlayer0/Content/Hero/Skill2", "Cita_ButtonHeroSkill.OnClickedSkill" },
                    new[] { "/Canvas/PanelPlayers/PanelPlayer2", "Cita_PanelPlayer.OnClickedPanelPlayer" },
                    new[] { "/Canvas/PanelPreviewOrDestroyCard", "Cita_PanelPreviewOrDestroyCard.OnClickedCard", "0" },
                    new[] { "/Canvas/PanelPreviewOrDestroyCard", "Cita_PanelPreviewOrDestroyCard.OnClickedConfirm" },
                    new[] { "/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedActionStop" },
                    new[] { "/GameGuide", "Cita_GameGuide.OnStepFinish" },
                };
                Cita_Game cita = Cita_Game.Instance();
                for (int i = 0; i < steps.Length; i++)
                {
                    // The first two steps get 12 seconds so that the scene and the dealing can
                    // finish; later steps get 4.
                    EngineHost.RunFor(i <= 1 ? 12 : 4);
                    // The hint for step i must be active before its action is performed. When it
                    // is not, the message reads the guide's private step_num by reflection, so it
                    // shows where the guide really stands, along with any engine exceptions.
                    Assert.True(Active("/GameGuide/Step_" + i), "hint of step " + i + " at " + typeof(Cita_GameGuide).GetField("step_num", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Cita_GameGuide.Instance()) + string.Join(";", EngineHost.Exceptions));
                    if (i == 3)
                    {
                        // the tutorial takes coins only: taking cards is refused and the step stays
                        Call("/Game/panelSelectCoinOrCardAction", "Cita_PanelSelectCoinOrCardAction.OnClickedCard");
                        EngineHost.RunFor(2);
                        Assert.True(Active("/GameGuide/Step_3") && Active("/Game/panelSelectCoinOrCardAction"));
                    }
                    // Steps with more than two entries pass their third entry onward as the
                    // handler's string arguments, for example "8" for the hero and "0" for the
                    // card.
                    if (steps[i].Length == 1) Player.Commands.Click(steps[i][0]);
                    else Call(steps[i][0], steps[i][1], steps[i].Skip(2).ToArray());
                }
                EngineHost.RunFor(8);
                Assert.Empty(EngineHost.Exceptions);
                // The hero chosen in step 1 must still belong to the master user after the
                // scripted round.
                Assert.Equal(8, cita.GetPlayerDataByUserid(cita.GetMasterUserid()).heroid);
                Assert.Equal("本局游戏共经历 1 轮", Text("/Canvas/GameOver/textRound"));
                // The scripted round of the tutorial always ends with the first score at 28.
                Assert.Equal("28分", Text("/Canvas/GameOver/score0"));
            }
        }

        [Fact]
        public void JudgeScoresBuildingsTheFiveTypesTheFinishAndTheSpecialDistricts()
        {
            using (var game = new Game(withServer: false))
            {
                Start(RunMode.Single);
                // These checks call the robot judge's scoring directly on player data built in the
                // test, without playing a game.
                Cita_RobotGameJudge judge = Cita_RobotGameJudge.Instance();
                var p = new Cita_PlayerData { coin = 4 };
                p.buildCards.AddRange(new[] { 1, 5, 9, 12, 21 });   // five types: 1+1+3+1+5, +3, 许愿井 +1 for its own kind
                // Of the five-building total of 15: 11 from the buildings, 3 for the five types,
                // and 1 from the special district; no finish bonus.
                var s = judge.CalulatePlayerScore(p);
                Assert.Equal(new[] { 11, 3, 0, 0, 1, 15 }, new[] { s.buildScore, s.fiveTypeScore, s.firstFinishScore, s.otherFinishScore, s.specialScore, s.totalScore });

                // Four buildings with one of them standing for a missing type still give 0, and
                // adding a fifth type gives the 3.
                p.buildCards = new List<int> { 1, 5, 9, 18 };        // 梦鬼街 stands for a missing kind, but four is not five
                Assert.Equal(0, judge.CalulatePlayerScore(p).fiveTypeScore);
                p.buildCards.Add(12);
                Assert.Equal(3, judge.CalulatePlayerScore(p).fiveTypeScore);

                // Each special district adds its own amount: 4 for the four coins, 2 for the two
                // cards in hand, and 2 from the third district, giving 8.
                p.buildCards = new List<int> { 24, 26, 29 };          // treasury: the purse, map room: the hand, dragon gate: 2
                p.cards = new List<int> { 3, 4 };
                Assert.Equal(4 + 2 + 2, judge.CalulatePlayerScore(p).specialScore);

                // seven buildings: the first to finish gets 4, a later one 2
                Cita_PlayerData first = judge.GetPlayerDataByUserid(Me);
                first.buildCards = new List<int> { 1, 2, 3, 5, 6, 7, 9 };
                // ResetHeroInfo and the action-complete event for hero 7 let the judge record this
                // player as the first to reach seven buildings.
                first.ResetHeroInfo(7, true);
                judge.OnRecvHeroActionComplete(Me, 7);
                Assert.Equal(4, judge.CalulatePlayerScore(first).firstFinishScore);
                // A second player with the same seven buildings, scored after the first finisher
                // is on record, gets only the later-finisher bonus.
                Cita_PlayerData later = judge.GetPlayerDataByUserid(100002);
                later.buildCards = new List<int>(first.buildCards);
                Assert.Equal(new[] { 0, 2 }, new[] { judge.CalulatePlayerScore(later).firstFinishScore, judge.CalulatePlayerScore(later).otherFinishScore });
            }
        }

        [Fact]
        public void JudgeSettlesKillStealAndTheCharactersIncome()
        {
            using (var game = new Game(withServer: false))
            {
                Start(RunMode.Single);
                // Extra time lets the single-player table set up first, so that the judge holds
                // player data for the local player and for the robots 100002 to 100004.
                EngineHost.RunFor(8);
                Cita_RobotGameJudge judge = Cita_RobotGameJudge.Instance();
                Cita_PlayerData assassin = judge.GetPlayerDataByUserid(Me), thief = judge.GetPlayerDataByUserid(100002),
                    merchant = judge.GetPlayerDataByUserid(100003), warlord = judge.GetPlayerDataByUserid(100004);
                // Heroes are assigned directly: local player 1, 100002 hero 2, 100003 hero 6,
                // 100004 hero 8, matching the variable names.
                assassin.ResetHeroInfo(1, false); thief.ResetHeroInfo(2, false); merchant.ResetHeroInfo(6, false); warlord.ResetHeroInfo(8, false);
                thief.coin = 1; merchant.coin = 5; warlord.coin = 3;
                // The warlord owns buildings 5, 6 and 1, two of which count for the warlord's
                // income below.
                warlord.buildCards = new List<int> { 5, 6, 1 };        // two military districts
                merchant.buildCards = new List<int> { 6 };

                // The assassin's skill targets hero 8 and the thief's targets hero 6, both before
                // the merchant's turn opens.
                judge.OnRecvPlayerActionUseSkill(Me, new Cita_SkillData(Cita_SkillHelper.HERO_SKILLID_0) { targetHeroid = 8 });
                judge.OnRecvPlayerActionUseSkill(100002, new Cita_SkillData(Cita_SkillHelper.HERO_SKILLID_1) { targetHeroid = 6 });
                // When the robbed merchant's turn starts, the thief takes its five coins, 1 + 5 =
                // 6, and the merchant is left with only the one coin of its own income.
                judge.OnRecvHeroActionStart(6, 45);
                Assert.Equal(new[] { 6, 1 }, new[] { thief.coin, merchant.coin });   // the thief takes the purse, the merchant then gets 1

                // Skill 12 gives the warlord 2 coins for its two military districts, 3 + 2 = 5.
                // Skill 13 then destroys building 6 of user 100003, and the coins go from 5 to 4.
                judge.OnRecvPlayerActionUseSkill(100004, new Cita_SkillData(12));
                Assert.Equal(5, warlord.coin);                                          // 1 per military district
                judge.OnRecvPlayerActionUseSkill(100004, new Cita_SkillData(13) { targetUserid = 100003, destroyCardid = 6 });
                Assert.Equal(4, warlord.coin);                                          // destroying costs one less than the district
                Assert.Empty(merchant.buildCards);

                // Hero 8 was the assassin's target, so starting its turn must not make the warlord
                // appear.
                judge.OnRecvHeroActionStart(8, 45);                                     // the killed warlord is skipped
                Assert.False(warlord.isHeroAppear);
            }
        }
        /// <summary>
        /// Wraps a body in the server envelope: the body is stored as a JSON string rather than a
        /// nested object, together with the message code and a fromserver flag.
        /// </summary>
        static string Env(int code, string body) => LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        [Fact]
        public void OnlineRoomPlaysTheServersTurnsAndItsScores()
        {
            using (var game = new Game())
            {
                // Collects every room message the client sends; the list is locked because the
                // server's handler and the test's checks both use it.
                var sent = new List<string>();
                game.Server.RoomMessage += (r, u, m) => { lock (sent) sent.Add(m); };
                // Waits until some sent message has the given code and a body containing the given
                // fragment; bodies are matched as text, so a fragment such as "\"heroid\":6" must
                // match the client's JSON exactly.
                System.Func<int, string, bool> wasSent = (code, part) => InRoom.WaitFor(game, () => { lock (sent) return sent.Select(m => LitJson.JsonMapper.ToObject(m)).Any(m => (int)m["code"] == code && ((string)m["body"]).Contains(part)); });
                InRoom.LogIn(game, GameType.Citadels);
                int room = InRoom.Create(game, 4);
                int me = InRoom.UserId;
                game.Server.Push(room, Env(101, "{\"roomid\":" + room + ",\"gameid\":15}"));   // the room is full: the server starts it
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Citadels"));
                game.Wait(1);
                Assert.Equal(RunMode.Online, Cita_Game.runMode);

                // Builds four seats in order: the local user at seat 0 with cards 1, 5, 8, 9, and
                // users 21 to 23 with cards 2, 3, 4, 6, each starting with 2 coins.
                string players = string.Join(",", new[] { me, 21, 22, 23 }.Select((id, seat) =>
                    "{\"userid\":" + id + ",\"nickName\":\"" + (id == me ? "甲" : "乙" + seat) + "\",\"seatNum\":" + seat + ",\"coin\":2,\"cards\":[" + (id == me ? "1,5,8,9" : "2,3,4,6") + "],\"skinUrlList\":[]}"));
                game.Server.Push(room, Env(301, "{\"playerDatas\":[" + players + "],\"tableData\":{\"heroRoles\":[1,2,4,6,7,8],\"hideHeroRoles\":[3],\"showHeroRoles\":[5]}}"));
                game.Wait(8);
                // The 303 message names the local user and gives a 45 timeout, after which the
                // hero panel takes the local player's choice.
                game.Server.Push(room, Env(303, "{\"userid\":" + me + ",\"timeout\":45,\"isLast\":false}"));
                game.Wait(1);
                Call("/Game/panelSelectedHero", "Cita_PanelSelectedHero.OnClickedHero", "3");           // hidden: refused, nothing sent
                Call("/Game/panelSelectedHero", "Cita_PanelSelectedHero.OnClickedHero", "6");
                Assert.True(wasSent(304, "\"heroid\":6"));
                // The server confirms the local choice and then the other three, and the last of
                // them, user 23, carries isLast true.
                game.Server.Push(room, Env(304, "{\"userid\":" + me + ",\"heroid\":6,\"isLast\":false}"));
                foreach (var (id, hero) in new[] { (21, 1), (22, 4), (23, 8) })
                    game.Server.Push(room, Env(304, "{\"userid\":" + id + ",\"heroid\":" + hero + ",\"isLast\":" + (id == 23 ? "true" : "false") + "}"));
                game.Wait(4);
                Assert.Equal(6, Cita_Game.Instance().GetPlayerDataByUserid(me).heroid);

                // the merchant's turn: coins, a refused build, a build, the end of the turn
                game.Server.Push(room, Env(305, "{\"heroid\":6,\"timeout\":45}"));
                game.Wait(6);
                Assert.True(Active("/Game/panelPlayerAction"));
                Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedCoinOrCard");
                Call("/Game/panelSelectCoinOrCardAction", "Cita_PanelSelectCoinOrCardAction.OnClickedCoin");
                Assert.True(wasSent(307, "\"userid\":" + me));
                game.Server.Push(room, Env(307, "{\"userid\":" + me + "}"));
                game.Wait(3);
                // The merchant's turn starts from the 2 coins dealt, plus 1 of the merchant's own
                // income, plus 2 taken, for 5; building card 9 at cost 3 later leaves 2.
                Assert.Equal(5, Cita_Game.Instance().GetPlayerDataByUserid(me).coin);  // 2, the merchant's 1, and 2 taken
                Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedBuildCard");
                Assert.Equal("请选择要建造的建筑！", Message());
                // The hand is 1, 5, 8, 9, so index 3 is card 9.
                Call("/Canvas/PanelPlayers/PanelPlayer0/Content/Cards", "Cita_UpdateSelfHandCard.OnSelectedCard", "3");   // card 9, cost 3
                Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedBuildCard");
                Assert.True(wasSent(310, "\"cardid\":9"));
                game.Server.Push(room, Env(310, "{\"userid\":" + me + ",\"cardid\":9}"));
                game.Wait(4);
                Assert.Equal(new[] { 9 }, Cita_Game.Instance().GetPlayerDataByUserid(me).buildCards);
                // The coins drop only after the server's 310 echo, so the client's purse follows
                // the server's confirmation.
                Assert.Equal(2, Cita_Game.Instance().GetPlayerDataByUserid(me).coin);
                Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedActionStop");
                // The 306 message ends the turn, and the action panel must close.
                game.Server.Push(room, Env(306, "{\"userid\":" + me + ",\"heroid\":6}"));
                game.Wait(1);
                Assert.False(Active("/Game/panelPlayerAction"));

                // Each game-over entry is (user id, total score, win flag); the local user is
                // listed first with 14 and the win.
                game.Server.Push(room, Env(125, "{\"gameOver\":[" + string.Join(",", new[] { (me, 14, 1), (21, 11, 0), (22, 9, 0), (23, 6, 0) }.Select(r =>
                    "{\"playerId\":" + r.Item1 + ",\"nickname\":\"" + (r.Item1 == me ? "甲" : "乙") + "\",\"iswin\":" + r.Item3 + ",\"scoreSet\":{\"totalScore\":" + r.Item2 + "}}")) + "]}"));
                Assert.True(InRoom.WaitFor(game, () => Active("/Canvas/GameOver"), 10));
                game.Wait(1);
                Assert.Equal("14分", Text("/Canvas/GameOver/score0"));
                Assert.Equal("甲", Text("/Canvas/GameOver/nickname0"));
                // The client's game codes above 300 must appear in exactly this order: the refused
                // hero click and the refused build sent nothing, and ending the turn sent 306.
                lock (sent) Assert.Equal(new[] { 304, 307, 310, 306 }, sent.Select(m => (int)LitJson.JsonMapper.ToObject(m)["code"]).Where(c => c >= 300).Distinct());
                Assert.Empty(EngineHost.Exceptions);
            }
        }
        [Fact]
        public void WatchingShowsTheServersTableAndMovesAndTakesNoInput()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                InRoom.LogIn(game, GameType.Citadels);
                int room = InRoom.Create(game, 4);
                // the four seats hold others: this user watches
                game.Server.Push(room, Env(120, "{\"playerlist\":[" + string.Join(",", new[] { 21, 22, 23, 24 }.Select((id, seat) =>
                    "{\"userid\":" + id + ",\"nickname\":\"乙" + seat + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}")) + "]}"));
                // Marking the server room as playing matters because the lobby's path into a
                // running game goes through recovery rather than a fresh start.
                game.Server.GetRoom(room).Status = 1;
                // as the lobby enters a room already playing: the scene through Switch, then the game asked for
                SwitchScene.nextSceneName = GameType.Citadels.ToString();
                // Resetting before the load and calling RecoverGame once the scene is loaded make
                // the client ask the server for the game's state, which shows up below as a sent
                // 320.
                SwitchScene.beforeLoadAction = NetManager.Instance().netRecvMsg.ResetBeforeLoadGameScene;
                SwitchScene.completeAction = NetManager.Instance().RecoverGame;
                EngineHost.Build(() => SceneManager.LoadScene("Switch"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Citadels"));
                Assert.Equal(RunMode.Watch, Cita_Game.runMode);
                Assert.True(InRoom.WaitFor(game, () => InRoom.Codes(sent, 320).Length > 0));

                // the server's answer to the recover request: the table in the merchant's turn
                string players = string.Join(",", new[] { 21, 22, 23, 24 }.Select((id, seat) =>
                    "{\"userid\":" + id + ",\"nickName\":\"乙" + seat + "\",\"seatNum\":" + seat + ",\"coin\":4,\"heroid\":" + (seat + 5) + ",\"cards\":[2,3,4,6],\"buildCards\":[" + (seat == 0 ? "1" : "") + "],\"skinUrlList\":[]}"));
                // The recovery data gives hero seat + 5 to each seat, so 5 to 8, gives seat 0,
                // user 21, a single building, and makes user 22 the current player in the
                // merchant's turn.
                game.Server.Push(room, Env(100, "{\"userid\":" + InRoom.UserId + ",\"gameRecoverData\":{\"currentPlayerId\":22,\"currentHeroId\":6,\"currentCrownPlayerID\":21,\"nowMsgCode\":307,\"timeLeft\":30,\"roundNum\":2," +
                    "\"playerDataList\":[" + players + "],\"tableData\":{\"heroRoles\":[1,2,4,5,6,7,8],\"selectedHeroRoles\":[5,6,7,8],\"hideHeroRoles\":[3],\"showHeroRoles\":[]}}}"));
                game.Wait(2);
                Cita_Game cita = Cita_Game.Instance();
                // The watcher takes the buildings and the current player from the recovery
                // message, and no action panel opens for it.
                Assert.Equal(new[] { 1 }, cita.GetPlayerDataByUserid(21).buildCards);
                Assert.Equal(22, cita.GetCurrentUserid());
                Assert.False(Active("/Game/panelPlayerAction"));

                // another's build shows; the watcher's build click sends nothing
                game.Server.Push(room, Env(310, "{\"userid\":22,\"cardid\":3}"));
                game.Wait(3);
                Assert.Equal(new[] { 3 }, cita.GetPlayerDataByUserid(22).buildCards);
                // A watcher's click on build must send no game message; only the 320 recovery
                // request may have a code above 300.
                Call("/Game/panelPlayerAction", "Cita_PanelPlayerAction.OnClickedBuildCard");
                game.Wait(1);
                lock (sent) Assert.DoesNotContain(sent, m => (int)LitJson.JsonMapper.ToObject(m)["code"] > 300 && (int)LitJson.JsonMapper.ToObject(m)["code"] != 320);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void ReplayOfARecordShowsTheMovesAndTheScores()
        {
            using (var game = new Game(withServer: false))
            {
                // The record's players are 31 to 34 with two coins and the same hand each.
                string players = string.Join(",", new[] { 31, 32, 33, 34 }.Select((id, seat) =>
                    "{\"userid\":" + id + ",\"nickName\":\"乙" + seat + "\",\"seatNum\":" + seat + ",\"coin\":2,\"cards\":[2,3,4,6],\"skinUrlList\":[]}"));
                // A record is one JSON object per line: the room details first, then the server
                // messages in the order they are played back, ending with the game-over scores.
                string record = string.Join("\n", new[] {
                    "{\"roomid\":5,\"nownum\":4,\"maxnum\":4,\"timeout\":45,\"status\":1,\"gameid\":15}",
                    Env(101, "{\"roomid\":5,\"gameid\":15}"),
                    Env(301, "{\"playerDatas\":[" + players + "],\"tableData\":{\"heroRoles\":[1,2,4,6,7,8],\"hideHeroRoles\":[3],\"showHeroRoles\":[5]}}"),
                    Env(304, "{\"userid\":31,\"heroid\":2,\"isLast\":false}"),
                    Env(304, "{\"userid\":32,\"heroid\":6,\"isLast\":false}"),
                    Env(305, "{\"heroid\":2,\"timeout\":45}"),
                    Env(307, "{\"userid\":31}"),
                    Env(310, "{\"userid\":31,\"cardid\":2}"),
                    Env(306, "{\"userid\":31,\"heroid\":2}"),
                    Env(125, "{\"gameOver\":[{\"playerId\":31,\"nickname\":\"乙0\",\"iswin\":1,\"scoreSet\":{\"totalScore\":9}},{\"playerId\":32,\"nickname\":\"乙1\",\"iswin\":0,\"scoreSet\":{\"totalScore\":4}}]}"),
                });
                // A unique temporary file name keeps runs from overwriting each other's records.
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "citadels-record-" + System.Guid.NewGuid().ToString("N") + ".txt");
                System.IO.File.WriteAllText(file, record);
                NetManager.Instance().userData.userid = Me;
                // The replay is loaded from a file URL for the Citadels game id.
                EngineHost.Build(() => CommonFunc.StartLoadReplay("file://" + file, (int)GameType.Citadels, false));
                game.Wait(1);
                Assert.Equal("Citadels", game.Scene);
                Assert.Equal(RunMode.Watch, Cita_Game.runMode);
                // Playback is waited on rather than stepped, so up to 60 seconds are allowed for
                // user 31's build of card 2 to appear.
                Assert.True(RunUntil(() => Cita_Game.Instance().GetPlayerDataByUserid(31) != null && Cita_Game.Instance().GetPlayerDataByUserid(31).buildCards.Contains(2), 60));
                Assert.Equal(2, Cita_Game.Instance().GetPlayerDataByUserid(31).coin);     // 2, 2 taken, 2 paid for the church
                Assert.False(Active("/Game/panelPlayerAction"));                           // nobody plays in a replay
                // The game-over panel must follow once the last message is played back, and then
                // shows the first entry of the record.
                Assert.True(RunUntil(() => Active("/Canvas/GameOver"), 30));
                EngineHost.RunFor(1);
                Assert.Equal(new[] { "乙0", "9分" }, new[] { Text("/Canvas/GameOver/nickname0"), Text("/Canvas/GameOver/score0") });
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    }
}
