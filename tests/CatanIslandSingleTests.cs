/*
 * Exercises the offline game in two ways. The first drives the scene: PlayToTheEnd plays the
 * user's seat by clicking whatever button or prompt is showing until the game-over view appears.
 * The second calls GameMaster directly and captures each message it sends as a MessageBean.
 * Referee builds a master, Act feeds it one seat's action as a code 301 message, Asked reads its
 * latest code 201 request, and Start lays the opening villages and roads in seat order 0, 1, 1, 0.
 * Dice reseeds UnityEngine.Random so the master's next roll has a chosen sum, so it has to come
 * right before the roll action.
 */
using System.Collections.Generic;
using System.Linq;
using CatanIsland;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.InRoom;

namespace Tests
{
    public class CatanIslandSingleTests
    {
        /// <summary>
        /// Scene paths: the root object that carries GameControl, and the picker view used for a
        /// discard or a card's resource.
        /// </summary>
        const string Root = "/Root", Choose = "/Root/Canvas/ViewChooseResources";

        /// <summary>
        /// The toast's text is how each step learns what the scene is asking for and whether the
        /// last click was refused.
        /// </summary>
        static string Toast(GameControl control) => control.toast.transform.Find("Text").GetComponent<Text>().text;

        /// <summary>
        /// The user plays his seat through the scene's buttons until the result: the start villages and
        /// roads where the rules allow, the dice, the discard, the robber and the rob, and the end of each
        /// turn; his first turn begins with a village the rules refuse. Returns the dice he rolled.
        /// </summary>
        static int PlayToTheEnd(Game game, GameControl control)
        {
            // rolls counts dice clicks, and the value 1 marks the user's first turn; village keeps
            // the corner of the latest start village so that its road can go beside it.
            int rolls = 0, village = -1;
            // The 600-step bound ends the loop even if the game never finishes. The branches are
            // tried in a fixed order, so an open picker or a visible dice or end-turn button takes
            // precedence over the toast text.
            for (int step = 0; step < 600 && !control.view_gameOver.activeSelf; step++)
            {
                string toast = Toast(control);
                if (game.Find(Choose).activeSelf)
                {
                    // Every resource type 1 to 5 is offered twenty times before the confirm, so
                    // the picker can take whatever it needs from whatever the hand holds.
                    foreach (int type in Enumerable.Range(1, 5).SelectMany(t => Enumerable.Repeat(t, 20)))
                        Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.ResourceClick", type.ToString());
                    Player.Commands.Call(Choose, "CatanIsland.ViewChooseResourcesControl.Btn_sure_Click");
                }
                else if (control.btn_dice.activeSelf)
                {
                    // Each roll click is counted; the caller asserts the total.
                    Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_Dice_Click");
                    rolls++;
                }
                else if (control.btn_endTurn.activeSelf)
                {
                    // Each end-turn click passes the turn, so this probe runs once, on the turn of
                    // the user's first roll.
                    if (rolls == 1)
                    {
                        // a village far from his roads, unpaid: refused, nothing sent
                        Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_Corner_Click", Enumerable.Range(0, 54).First(c => control.playerControls.All(p => !p.bean.village.Contains(c))
                            && GameControl.cornerSides[c].All(s => GameControl.sideCorners[s].All(n => control.playerControls.All(p => !p.bean.village.Contains(n))))).ToString());
                        // The corner chosen above is the first of the 54 with no village on it and
                        // none on any corner one side away, so distance cannot be the reason for
                        // refusal. Either refusal text is accepted, and the unchanged count of two
                        // start villages shows nothing was built.
                        Assert.Contains(Toast(control), new[] { "村庄要连着自己的道路", "资源不足" });
                        Assert.Equal(2, control.playerControls[0].bean.village.Count);
                    }
                    Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_EndTurn_Click");
                }
                else if (toast == "请建造村庄")
                {
                    // JudgeBuild returns null when a build is allowed; action type 3 is the
                    // village, and the first allowed corner of the 54 is taken and remembered.
                    village = Enumerable.Range(0, 54).First(c => control.JudgeBuild(0, 3, c) == null);
                    Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_Corner_Click", village.ToString());
                }
                else if (toast == "请建造道路")
                {
                    // the second start road beside the first village: refused with a message
                    PlayerBean me = control.playerControls[0].bean;
                    // The Where predicate passes only while the user owns exactly one road, so
                    // this probe runs on his second start road. Take(1) limits it to one free side
                    // beside his first village. On the first start road the loop body never runs.
                    foreach (int side in GameControl.cornerSides[me.village[0]].Where(s => me.road.Count == 1 && control.playerControls.All(p => !p.bean.road.Contains(s))).Take(1))
                    {
                        Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_Side_Click", side.ToString());
                        Assert.Equal(("道路要连着刚建的村庄", 1), (Toast(control), me.road.Count));
                    }
                    // The accepted road is the first side of the latest village that JudgeBuild
                    // allows for action type 5, so it always joins the village just built.
                    Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_Side_Click", GameControl.cornerSides[village].First(s => control.JudgeBuild(0, 5, s) == null).ToString());
                }
                else if (toast == "请移动强盗")
                {
                    // Hexagon 0 is tried first; if the robber already stands there the toast
                    // refuses it and hexagon 1 is clicked instead.
                    Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_Hexagon_Click", "0");
                    if (Toast(control) == "强盗要移到别的地块") Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_Hexagon_Click", "1");
                }
                else if (toast == "请选择抢夺的玩家")
                {
                    // Seat 1 is robbed when it can be; otherwise seat 2 is tried.
                    Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_Player_Click", "1");
                    if (Toast(control) == "不能抢夺这个玩家") Player.Commands.Call(Root, "CatanIsland.GameControl.Btn_Player_Click", "2");
                }
                // Two seconds pass between steps before the toast and the buttons are read again.
                game.Wait(2);
            }
            return rolls;
        }

        [Fact]
        public void ASingleGameFromTheHallIsPlayedWithTwoRobotsToItsWinner()
        {
            using (var game = new Game())
            {
                // With this preference set, the hall's AI game button starts GameMode.Single
                // instead of the guide that a first entry gets in the next test.
                PlayerPrefs.SetInt("CatanIsland", 1);
                game.EnterHall((int)GameType.CatanIsland);
                // Recording starts after the hall is entered, so the empty list at the end shows
                // that the whole single game sent nothing to the server.
                var sent = Record(game);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.WaitForScene("CatanIsland");
                game.Wait(0.5f);
                var control = game.Find(Root).GetComponent<GameControl>();
                // The board holds one child for each hexagon, corner and side: 19 + 54 + 72.
                Assert.Equal((GameMode.Single, 19 + 54 + 72), (control.mode, control.board.childCount));
                // The user takes seat 0 beside two robots, and the fourth seat's panel is hidden
                // in a game of three.
                Assert.Equal(new[] { "tester", "机器人2号", "机器人3号" }, control.playerControls.Take(3).Select(p => p.bean.nickname));
                Assert.False(control.playerControls[3].gameObject.activeSelf);

                // The loop must end in a result after more than three rolls by the user.
                Assert.True(PlayToTheEnd(game, control) > 3);
                // The winner is the first seat with at least 10 points, and the result text is its
                // nickname followed by the win suffix.
                string winner = control.playerControls.First(p => p.bean.score >= 10).bean.nickname;
                Assert.Equal(winner + " 获胜", control.text_winner.text);
                Assert.Empty(sent);
                Assert.Equal("CatanIsland", game.Scene);
                // Any engine exception whose stack trace mentions CatanIsland fails the test.
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("CatanIsland")));
            }
        }

        [Fact]
        public void TheGuideOnAFirstEntryIsTheSameGameAndGoesBackToTheHall()
        {
            using (var game = new Game())
            {
                // Without the preference, entering the hall goes straight into the scene in
                // GameMode.Guide, and the same PlayToTheEnd can finish it.
                game.EnterHall((int)GameType.CatanIsland);
                game.WaitForScene("CatanIsland");
                game.Wait(0.5f);
                var control = game.Find(Root).GetComponent<GameControl>();
                Assert.Equal((GameMode.Guide, "tester"), (control.mode, control.playerControls[0].bean.nickname));
                PlayToTheEnd(game, control);
                Assert.True(control.view_gameOver.activeSelf);
                // No exit is clicked: the scene goes back to the Hall on its own once the game
                // ends.
                game.WaitForScene("Hall");
                Assert.Equal("Hall", game.Scene);
            }
        }

        /// <summary>The referee of a game of that many seats, the robots' seats flagged; its messages, newest last.</summary>
        static (GameMaster master, List<MessageBean> sent) Referee(int seats, params int[] robots)
        {
            var sent = new List<MessageBean>();
            // Mode 1 and the callback make the master hand each outgoing JSON string back as a
            // parsed MessageBean, appended in send order.
            var master = new GameMaster { mode = 1, callback_SendMsg = m => sent.Add(JsonMapper.ToObject<MessageBean>(m)) };
            // Seat i gets player id 700 + i and nickname P followed by i. robots lists the seats
            // flagged as robots; with none given, every seat is a person.
            master.StartMaster(Enumerable.Range(0, seats).Select(i => new AlvaraBasePlayerBean { playerId = 700 + i, seatNum = i, nickname = "P" + i, isrobot = robots.Contains(i) }).ToList());
            return (master, sent);
        }

        /// <summary>A seat's action as GameControl sends it.</summary>
        static void Act(GameMaster master, int seat, string action) =>
            master.ReceiveMessage(JsonMapper.ToJson(new MessageBean { code = 301, body = "{\"hasPost\":true,\"seatNum\":" + seat + "," + action + "}" }));

        /// <summary>The next two dice of the stand-in engine's random numbers make that sum.</summary>
        static void Dice(int sum)
        {
            // Seeds 1, 2, 3 and so on are tried until the first two draws of Random.Range(1, 7),
            // each from 1 to 6, add up to sum. The sum must therefore lie between 2 and 12, or the
            // search never ends.
            int seed = 0;
            do UnityEngine.Random.InitState(++seed);
            while (UnityEngine.Random.Range(1, 7) + UnityEngine.Random.Range(1, 7) != sum);
            // Reseeding with the found seed rewinds the generator, so the master's next two draws
            // repeat that sum. Any other random draw made before the roll would shift them.
            UnityEngine.Random.InitState(seed);
        }

        /// <summary>
        /// The body of the master's latest code 201 message names the seat it waits for and the
        /// action type it expects.
        /// </summary>
        static ServerPlayerActionBean Asked(List<MessageBean> sent) => JsonMapper.ToObject<ServerPlayerActionBean>(sent.Last(m => m.code == 201).body);

        /// <summary>Two seats put their start villages on those corners, each with a road beside it: seat 0, seat 1, seat 1, seat 0.</summary>
        static void Start(GameMaster master, params int[] corners)
        {
            // corners[0] and corners[3] are seat 0's first and second villages, and corners[1] and
            // corners[2] are seat 1's, so the pairs follow the opening's 0, 1, 1, 0 order.
            foreach (var (seat, corner) in new[] { (0, corners[0]), (1, corners[1]), (1, corners[2]), (0, corners[3]) })
            {
                Act(master, seat, "\"actionType\":3,\"position\":" + corner);
                // Action type 5 puts the road on the first side of that corner that the master
                // reports free, which always touches the village just placed.
                Act(master, seat, "\"actionType\":5,\"position\":" + GameControl.cornerSides[corner].First(master.IsFreeSide));
            }
        }

        [Fact]
        public void ARollGivesEachVillageOnItsNumberACardACityTwoAndNoneUnderTheRobber()
        {
            var (master, sent) = Referee(2);
            // seat 0 on the top and bottom corners of a hexagon whose number no other hexagon by them has; seat 1 far off
            var map = master.map.resourceAndIndex;
            // The search takes, among hexagons 0 to 8, one with a dice number where the hexagons
            // touching its corners 0 and 3 carry that number exactly twice. That count is h
            // itself, counted once per corner, so a roll of that number pays seat 0 from h alone.
            int h = Enumerable.Range(0, 9).First(i => map[i].diceResourceNum > 0
                && new[] { 0, 3 }.SelectMany(k => GameControl.cornerHexagons[GameControl.hexagonCorners[i][k]]).Count(x => map[x].diceResourceNum == map[i].diceResourceNum) == 2);
            int[] corners = GameControl.hexagonCorners[h];
            // Seat 1's villages at 41 and 51 are off h, so they do not touch the cards checked
            // here.
            Start(master, corners[0], 41, 51, corners[3]);
            var hand = master.playerBeans[0].resource;
            // hexagonResource runs from 1 to 5 and the hand is indexed 0 to 4, so type is h's
            // slot. before is taken after the opening, so the start cards are left out.
            int type = map[h].hexagonResource - 1, before = hand[type];

            Dice(map[h].diceResourceNum);
            Act(master, 0, "\"actionType\":2");
            // Each of the two villages on h gives one card: before + 2.
            Assert.Equal(before + 2, hand[type]);

            // the first village made a city: three cards on the number
            hand[3] += 2; hand[4] += 3;
            // Action type 4 turns the village at corners[0] into a city, paid from the two rice
            // and three stone just added.
            Act(master, 0, "\"actionType\":4,\"position\":" + corners[0]);
            Assert.Contains(corners[0], master.playerBeans[0].cities);
            // Action type 12 ends seat 0's turn so that seat 1 can roll.
            Act(master, 0, "\"actionType\":12");
            // before is reread after the city, so the city's cost is left out of the next check.
            before = hand[type];
            Dice(map[h].diceResourceNum);
            Act(master, 1, "\"actionType\":2");
            // On seat 1's roll of the same number, the city gives two and the village at
            // corners[3] one, so seat 0 gets before + 3 on another seat's roll.
            Assert.Equal(before + 3, hand[type]);

            // the robber's hexagon gives nothing
            Act(master, 1, "\"actionType\":12");
            // The robber is set on h directly instead of being moved after a seven.
            master.robberStay = h;
            Dice(map[h].diceResourceNum);
            Act(master, 0, "\"actionType\":2");
            // No cards come in, so before + 3 from the last check still holds.
            Assert.Equal(before + 3, hand[type]);
            // After the roll the master asks seat 0 for action type 6, the free part of the turn.
            Assert.Equal((0, 6), (Asked(sent).nextSeatNum, Asked(sent).actionType));
        }

        [Fact]
        public void ASevenHalvesTheBigHandsThenTheRollerMovesTheRobberAndRobsABuilderThere()
        {
            var (master, sent) = Referee(2);
            Start(master, 0, 20, 40, 53);
            // Seat 0 holds nine cards and must discard. Seat 1 holds three and keeps them.
            master.playerBeans[0].resource = new List<int> { 3, 3, 3, 0, 0 };
            master.playerBeans[1].resource = new List<int> { 0, 0, 0, 2, 1 };
            Dice(7);
            Act(master, 0, "\"actionType\":2");
            // nine cards give four; the three of seat 1 are kept
            Assert.Equal((0, 9), (Asked(sent).nextSeatNum, Asked(sent).actionType));
            // The message count taken before the discards shows that a refused discard sends
            // nothing.
            int count = sent.Count;
            // Three cards are too few: half of nine, rounded down, is four.
            Act(master, 0, "\"actionType\":9,\"castoff\":[1,1,1]");
            // Type 4 is rice, and seat 0 holds none in slot 3.
            Act(master, 0, "\"actionType\":9,\"castoff\":[4,1,1,1]");
            Assert.Equal(count, sent.Count);
            // Three wood and one brick turn 3,3,3,0,0 into 0,2,3,0,0.
            Act(master, 0, "\"actionType\":9,\"castoff\":[1,1,1,2]");
            Assert.Equal(new[] { 0, 2, 3, 0, 0 }, master.playerBeans[0].resource);
            // The master then asks seat 0 for action type 11, the robber's move.
            Assert.Equal((0, 11), (Asked(sent).nextSeatNum, Asked(sent).actionType));

            // the robber leaves its hexagon for one by seat 1's village; seat 1 is robbed, not the roller
            int at = master.robberStay, target = GameControl.cornerHexagons[20].First(x => x != at);
            count = sent.Count;
            // Leaving the robber where it stands is refused without a message.
            Act(master, 0, "\"actionType\":11,\"position\":" + at);
            Assert.Equal(count, sent.Count);
            Act(master, 0, "\"actionType\":11,\"position\":" + target);
            // The master moves the robber and asks for action type 7, the rob.
            Assert.Equal((target, 7), (master.robberStay, Asked(sent).actionType));
            count = sent.Count;
            // The roller cannot rob his own seat.
            Act(master, 0, "\"actionType\":7,\"robPlayerSeat\":0");
            Assert.Equal(count, sent.Count);
            Act(master, 0, "\"actionType\":7,\"robPlayerSeat\":1");
            // The code 202 result names the robbed seat and carries the single card taken.
            var rob = JsonMapper.ToObject<PlayerActionBean>(sent.Last(m => m.code == 202).body);
            Assert.Equal((1, 1), (rob.robPlayerSeat, rob.castoff.Count));
            // Seat 0 keeps 5 after the discard and gains 1; seat 1 drops from 3 to 2.
            Assert.Equal((6, 2), (master.playerBeans[0].resource.Sum(), master.playerBeans[1].resource.Sum()));
            // The turn goes on with action type 6.
            Assert.Equal((0, 6), (Asked(sent).nextSeatNum, Asked(sent).actionType));
        }

        [Fact]
        public void ABuildTheRulesRefuseIsNotAnsweredAndCostsNothing()
        {
            var (master, sent) = Referee(2);
            // seat 0's villages on corners 0 and 53, its roads 0 (corners 0-1) and 70; seat 1's on 20 and 40
            Start(master, 0, 20, 40, 53);
            // An 8 avoids the seven, so the turn reaches its building part.
            Dice(8);
            Act(master, 0, "\"actionType\":2");
            var me = master.playerBeans[0];
            // An empty hand means the next road is refused for its cost alone.
            me.resource = new List<int> { 0, 0, 0, 0, 0 };
            int count = sent.Count;
            // unpaid: a road on from his road (side 1, corners 1-2)
            Act(master, 0, "\"actionType\":5,\"position\":1");
            // From here on the hand is full, so every refusal below comes from the placement rules
            // or the turn order.
            me.resource = new List<int> { 5, 5, 5, 5, 5 };
            // paid: a village beside his own (1), one off his roads (30), a city on no village (2), a road joined to
            // nothing (37, corners 29-30); seat 1 building out of its turn (25, by its village 20)
            Act(master, 0, "\"actionType\":3,\"position\":1");
            Act(master, 0, "\"actionType\":3,\"position\":30");
            Act(master, 0, "\"actionType\":4,\"position\":2");
            Act(master, 0, "\"actionType\":5,\"position\":37");
            Act(master, 1, "\"actionType\":5,\"position\":25");
            // None of the refused actions produced a message.
            Assert.Equal(count, sent.Count);
            Assert.Equal(new[] { 5, 5, 5, 5, 5 }, me.resource);

            // The same road on side 1, now paid, is answered with a code 202 result and costs one
            // wood and one brick (5 to 4 each).
            Act(master, 0, "\"actionType\":5,\"position\":1");
            Assert.Equal((1, 4, 4), (JsonMapper.ToObject<PlayerActionBean>(sent.Last(m => m.code == 202).body).position, me.resource[0], me.resource[1]));
        }

        /// <summary>That seat builds those roads, paid.</summary>
        static void Roads(GameMaster master, int seat, params int[] sides)
        {
            foreach (int side in sides)
            {
                // Each road is given exactly one wood and one brick before it is built, so every
                // build is paid and no cards carry over from one road to the next.
                master.playerBeans[seat].resource = new List<int> { 1, 1, 0, 0, 0 };
                Act(master, seat, "\"actionType\":5,\"position\":" + side);
            }
        }

        [Fact]
        public void TheLongestRoadOfFiveIsWorthTwoAndIsTakenOnlyByALongerOne()
        {
            var (master, sent) = Referee(2);
            Start(master, 0, 20, 40, 53);
            // An 8 opens seat 0's building part of the turn without a seven.
            Dice(8);
            Act(master, 0, "\"actionType\":2");
            // round the first hexagon from the start road (corners 0-1): 1-2, 2-3, 3-4, 4-5
            Roads(master, 0, 1, 2, 3);
            // Four roads in a line are below five, so nobody holds the longest road (-1), and the
            // score is just the two villages' 2.
            Assert.Equal((4, -1, 2), (master.playerBeans[0].roadLength, master.longestRoadSeat, master.playerBeans[0].score));
            Roads(master, 0, 4);
            // The fifth road gives seat 0 the longest road: two villages plus two is 4.
            Assert.Equal((5, 0, 4), (master.playerBeans[0].roadLength, master.longestRoadSeat, master.playerBeans[0].score));

            // Seat 0 ends the turn and seat 1 rolls an 8.
            Act(master, 0, "\"actionType\":12");
            Dice(8);
            Act(master, 1, "\"actionType\":2");
            // from seat 1's start road (corners 20-13): 13-12, 12-11, 11-10, 10-7 ties, 7-8 is longer
            Roads(master, 1, 13, 12, 11, 15);
            // A tie at five leaves the longest road with seat 0.
            Assert.Equal((5, 0), (master.playerBeans[1].roadLength, master.longestRoadSeat));
            Roads(master, 1, 7);
            // Six beats five: seat 1 takes the longest road and its 2 points on top of two
            // villages, and seat 0 drops back to 2.
            Assert.Equal((6, 1, 4, 2), (master.playerBeans[1].roadLength, master.longestRoadSeat, master.playerBeans[1].score, master.playerBeans[0].score));
        }
    }
}
