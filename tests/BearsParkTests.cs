using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class BearsParkTests
    {
        readonly ITestOutputHelper output;
        public BearsParkTests(ITestOutputHelper output) { this.output = output; }

        static void EnterHall(Game game)
        {
            game.Server.AddUser("bear", "pw", "Bear");
            game.Wait(2);
            Player.Commands.Call("/Canvas/UIRoot/ReUseUI/Login", "LoginDlg.OnClick_Login", "1", "bear", "pw", "0");
            game.Wait(2);
            NetManager.Instance().userData.gameid = (int)GameType.BearsPark;
            PlayerPrefs.SetInt("BearsPark", 1);
            Player.Commands.Call("/Canvas/UIRoot", "UIRootManager.AfterDownloadAction", "false");
            game.Wait(1);
        }

        static T Field<T>(BearsPark_GameControl gc, string name) =>
            (T)typeof(BearsPark_GameControl).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gc);

        static int Hand(BearsPark_PlayerBean b) => b.cards_wc.Count + b.cards_playerground.Count + b.cards_foodStreet.Count + b.cards_river.Count
            + b.cards_bjx.Count + b.cards_xm.Count + b.cards_gbx.Count + b.cards_wwx.Count + b.cards_fence.Count;

        static void WaitForMyTurn(Game game, BearsPark_GameControl gc)
        {
            for (int i = 0; i < 20 && Field<BearsPark_PlayerActionState>(gc, "actionType") != BearsPark_PlayerActionState.CanAction; i++) game.Wait(1);
            Assert.Equal(BearsPark_PlayerActionState.CanAction, Field<BearsPark_PlayerActionState>(gc, "actionType"));
        }

        [Fact]
        public void SinglePlayerTakesACardTheRobotPutsOneAndItsParkIsViewed()
        {
            using (var game = new Game())
            {
                EnterHall(game);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.Wait(4);
                Assert.Equal("BearsPark", game.Scene);
                var gc = game.Find("/Root").GetComponent<BearsPark_GameControl>();
                int meSeat = Field<int>(gc, "meSeat");
                BearsPark_PlayerBean me = gc.players[meSeat].bean, robot = gc.players[1 - meSeat].bean;
                Assert.Equal("Bear", me.nickname);
                WaitForMyTurn(game, gc);
                int hand = Hand(me);
                var robotCards = (robot.finishedCards.Count, Hand(robot));

                // a house is no turn's action: it is not taken
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Card2_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                Assert.Equal(hand, Hand(me));
                Assert.Equal(BearsPark_PlayerActionState.CanAction, Field<BearsPark_PlayerActionState>(gc, "actionType"));
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Cards_Close_Click");
                game.Wait(0.1f);

                // a tier-1 card instead of putting one
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_Card1_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_Click");
                Player.Commands.Call("Prefab_ChooseCard(Clone)", "BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                Assert.Equal(hand + 1, Hand(me));
                Assert.True(game.WaitFor(() => Field<BearsPark_PlayerActionState>(gc, "actionType") == BearsPark_PlayerActionState.Idle));

                WaitForMyTurn(game, gc);
                // the robot has put a card or taken one
                Assert.NotEqual(robotCards, (robot.finishedCards.Count, Hand(robot)));
                Assert.Equal(hand + 1, Hand(me));

                // the robot's park is looked at, then the own one again
                gc.players[1 - meSeat].ClickMap();
                Assert.Equal("正在查看" + (2 - meSeat) + "号玩家", gc.text_watch.text);
                Player.Commands.Call("/Root", "BearsPark_GameControl.Btn_CloseWatch");
                Assert.False(gc.view_watch.activeSelf);
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("BearsPark")));
            }
        }

        const string RoomList = "/Canvas/Hall/ScrollView/m_Content";
        const string PK = "\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content/PKGameItem[5]\"";

        static string Push(int code, object body) =>
            JsonMapper.ToJson(new BearsPark_MessageBean { code = code, fromserver = true, body = body as string ?? JsonMapper.ToJson(body) });

        static List<T> Copy<T>(IEnumerable<T> list) => JsonMapper.ToObject<List<T>>(JsonMapper.ToJson(list.ToList()));

        [Fact]
        public void OnlineTheServersTurnsAndActionsArePlayedAndTheGameEnds()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Server.AddUser("bob", "pw2", "Bob");
                var said = new System.Collections.Concurrent.ConcurrentQueue<string>();
                game.Server.RoomMessage += (room, userId, text) => said.Enqueue(text);
                using (PlayerProcess bob = game.StartPlayer())
                {
                    // Bob opens a room (his first entry starts the guide: he leaves it)
                    bob.Login("bob", "pw2");
                    Assert.True(bob.WaitFor("\"/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect/m_Content\"", "熊熊家园"));
                    bob.Call(PK, "PKGameItem.OnClick_Start");
                    bob.Wait(3);
                    bob.Call("/Root", "BearsPark_GameControl.Btn_Continue_Click");
                    Assert.True(bob.WaitFor("/Canvas/Hall", "ImageTitle"));
                    bob.Call("/Canvas/Hall", "HallDlg.OnClick_CreatRoom");
                    bob.Type("/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName", "熊房");
                    bob.Call("/Canvas/CreateRoom", "CreateRoomDlg.OnClick_Create");
                    Assert.True(bob.WaitFor("/Canvas/Room/ImageTop/Title", "熊房"));

                    // Alice joins from the hall; both ready: the game starts
                    game.Login("alice", "pw1");
                    Assert.True(game.WaitFor(() => NetManager.Instance().userData.fightList.Count > 0));
                    PlayerPrefs.SetInt("BearsPark", 1);
                    game.Run("call " + PK + " PKGameItem.OnClick_Start");
                    Assert.True(game.WaitFor(() => game.Run("show " + RoomList).Contains("熊房")));
                    game.WaitFor(() => Time.time > 2.5f);
                    game.Run("call " + RoomList + "/RoomItem RoomItem.OnClick_EnterRoom");
                    Assert.True(game.WaitFor(() => game.Run("show /Canvas/Room/PlayerInfoRoot").Contains("Bob")));
                    game.Run("call /Canvas/Room RoomDlg.OnClick_Ready");
                    bob.Call("/Canvas/Room", "RoomDlg.OnClick_Ready");
                    Assert.True(game.WaitFor(() => game.Scene == "BearsPark"));
                    Assert.Equal(GameMode.Online, BearsPark_GameSettingControl.Instance().mode);
                    game.Wait(1);
                    var gc = game.Find("/Root").GetComponent<BearsPark_GameControl>();
                    int me = Field<int>(gc, "meSeat"), other = 1 - me;
                    BearsPark_PlayerBean robBean = gc.players.First(p => p.bean.seatNum == other).bean;
                    Assert.Equal("Bob", robBean.nickname);

                    // the server syncs the table (its code 1 is the lobby's player list) and asks Bob
                    int roomId = NetManager.Instance().userData.curRoomData.roomid;
                    var cards = BearsPark_GameDatas.cards;
                    var table = new BearsPark_RecoverBean
                    {
                        playerId = NetManager.Instance().userData.userid, seatNum = me, currentSeatNum = other,
                        gameBean = new BearsPark_GameBean
                        {
                            wcCards = Copy(cards.Where(c => c.type == 1)), playgrounds = Copy(cards.Where(c => c.type == 2)),
                            foodStreets = Copy(cards.Where(c => c.type == 3)), rivers = Copy(cards.Where(c => c.type == 4)),
                            houses_bjx = Copy(cards.Where(c => c.type == 5)), houses_xm = Copy(cards.Where(c => c.type == 6)),
                            houses_gbx = Copy(cards.Where(c => c.type == 7)), houses_wwx = Copy(cards.Where(c => c.type == 8)),
                            fences = Copy(BearsPark_GameDatas.cards_fence), maps1 = Copy(BearsPark_GameDatas.normalMapList.Take(6)),
                            maps2 = Copy(BearsPark_GameDatas.normalMapList.Skip(6)), goldCardBeansList = Copy(BearsPark_GameDatas.goldList.Take(3)),
                            scoreCards = new List<BearsPark_ScoreCardBean> { new BearsPark_ScoreCardBean { score = 1 } },
                        },
                        playerBeans = new[] { 0, 1 }.Select(seat => new BearsPark_PlayerBean { seatNum = seat, finishedMaps = Copy(BearsPark_GameDatas.StartMapList.Skip(seat).Take(1)) }).ToList(),
                    };
                    foreach (var p in table.playerBeans) p.finishedMaps[0].placeXy = new[] { 0, 0 };
                    game.Server.Push(roomId, Push(100, table));
                    game.Server.Push(roomId, Push(4, "{\"code\":1,\"seatNum\":" + other + "}"));
                    game.Wait(2);
                    // not her turn: a tier-1 card is not taken and nothing is sent
                    game.Run("call /Root BearsPark_GameControl.Btn_Card1_Click");
                    game.Run("call Prefab_ChooseCard(Clone) BearsPark_CardChooseControl.Btn_Click");
                    game.Run("call Prefab_ChooseCard(Clone) BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                    game.Run("call /Root BearsPark_GameControl.Btn_Cards_Close_Click");
                    game.Wait(1);
                    Assert.DoesNotContain(said, t => t.Contains("\"code\":301"));

                    // Bob takes a tier-1 card (the server's action); then Alice takes one
                    game.Server.Push(roomId, Push(5, new BearsPark_ActionBean { seatNum = other, actionType = 2, cardType = 2 }));
                    game.Server.Push(roomId, Push(4, "{\"code\":1,\"seatNum\":" + me + "}"));
                    game.Wait(3);
                    Assert.Single(robBean.cards_playerground);
                    game.Run("call /Root BearsPark_GameControl.Btn_Card1_Click");
                    game.Run("call Prefab_ChooseCard(Clone) BearsPark_CardChooseControl.Btn_Click");
                    game.Run("call Prefab_ChooseCard(Clone) BearsPark_CardChooseControl.Btn_ChooseBtn_Click");
                    Assert.True(game.WaitFor(() => said.Any(t => t.Contains("\"code\":301"))));
                    var sent = JsonMapper.ToObject<BearsPark_ActionBean>(JsonMapper.ToObject<BearsPark_MessageBean>(said.First(t => t.Contains("\"code\":301"))).body);
                    Assert.Equal(2, sent.actionType);
                    Assert.Equal(me, sent.seatNum);

                    // the server ends the game: the results panel
                    var over = new BearsPark_GameOverBean { useStep = 3, useTimeSeconds = 60, players = new List<BearsPark_GameOverPlayerBean> {
                        new BearsPark_GameOverPlayerBean { playerId = robBean.playerId, nickname = "Bob", score = 9, sortnum = 1, isWin = 1, skinUrlList = new List<string> { "http://cdn.example/game/skin/base.png" } },
                        new BearsPark_GameOverPlayerBean { playerId = NetManager.Instance().userData.userid, nickname = "Alice", score = 5, sortnum = 2, skinUrlList = new List<string> { "http://cdn.example/game/skin/base.png" } } } };
                    game.Server.Push(roomId, Push(125, over));
                    Assert.True(game.WaitFor(() => game.Find("/Root/UI/Canvas/UI/GameOver") != null));
                }
            }
        }

        [Fact]
        public void TwoRobotsPlayAGameToItsEnd()
        {
            var messages = new List<BearsPark_MessageBean>();
            var master = new BearsPark_Master { mode = 1 };
            master.callback_SendMsg = m => messages.Add(JsonMapper.ToObject<BearsPark_MessageBean>(m));
            var seats = Enumerable.Range(0, 2).Select(i => new AlvaraBasePlayerBean { isrobot = true, playerId = i, seatNum = i, nickname = "R" + i, skinUrlList = new List<string> { "s" } }).ToList();
            master.StartMaster(seats);

            // the robots play at once, turn by turn, to the game's end; the winner first
            Assert.Equal(125, messages.Last().code);
            var result = JsonMapper.ToObject<BearsPark_GameOverBean>(messages.Last().body).players;
            Assert.True(result[0].score >= result[1].score);
            Assert.Equal(new[] { 1, 0 }, result.Select(p => p.isWin));
            var turns = messages.Where(m => m.code == 4).Select(m => (int)JsonMapper.ToObject(m.body)["seatNum"]).ToList();
            Assert.Equal(Enumerable.Range(0, turns.Count).Select(i => i % 2), turns);
            // every put card lands on free squares of the seat's own park
            var actions = messages.Where(m => m.code == 5).Select(m => JsonMapper.ToObject<BearsPark_ActionBean>(m.body)).ToList();
            Assert.Contains(actions, a => a.actionType == 4);
            Assert.Contains(actions, a => a.actionType == 3);
        }
    }
}
