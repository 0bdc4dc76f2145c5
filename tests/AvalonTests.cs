/*
 * Plays Avalon against scripted room messages and checks role sprites, panels, texts and the
 * messages the client sends. Table logs a new user in, creates a room through the hall, and pushes
 * the member list and the start; a test then pushes codes with Push and collects the client's
 * replies with TakeSent. The seated test runs a whole round up to the end screen, the watching
 * test checks what stays hidden, and the theory test skips the server and builds a bare seat
 * hierarchy to call ConfirmRoles directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalon;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A room of the stand-in server, the player seated at 0 (or watching) and the others beside, started by the
    /// server's own messages: the lobby's way into an online game.</summary>
    internal sealed class Table
    {
        public readonly Game Game;
        /// <summary>
        /// Taken from the only room on the server once creation returns; every Push targets it.
        /// </summary>
        public int RoomId;
        /// <summary>
        /// Raw texts of every room message, filled by the server event and drained by TakeSent; the
        /// lock keeps an add from overlapping the copy and clear.
        /// </summary>
        public readonly List<string> Sent = new List<string>();
        /// <summary>
        /// One id per seat: seat 0 is the local user only when seated, and every other seat i gets
        /// 20001 + i.
        /// </summary>
        public readonly int[] UserIds;

        public Table(Game game, GameType gameType, int players, bool seated = true)
        {
            Game = game;
            game.Server.AddUser("alice", "pw", "Alice");
            // The handler is attached before login, so nothing sent later is missed.
            game.Server.RoomMessage += (room, user, text) => { lock (Sent) Sent.Add(text); };
            game.Wait(3);
            Player.Commands.Call("/Canvas/UIRoot/ReUseUI/Login", "LoginDlg.OnClick_Login", "1", "alice", "pw", "0");
            game.Wait(2);
            // not the first entry: no tutorial
            PlayerPrefs.SetInt(gameType.ToString(), 1);
            // The launch id is set before the room check, and the hall must follow.
            NetManager.Instance().userData.DescribeData.gameLaunchId = (int)gameType;
            EngineHost.Build(() => WebSendMessage.Instance().SendCheckUserInRoomService());
            game.Wait(2);
            Assert.Equal("Hall", game.Scene);
            // Creation must leave exactly one room on the server, otherwise Single throws.
            EngineHost.Build(() => WebSendMessage.Instance().SendCreateRoomService("桌", 0, 0, 0, players, 30, ""));
            game.Wait(2);
            RoomId = game.Server.Rooms.Single().Id;
            int me = NetManager.Instance().userData.userid;
            // Worked: with five seats, seated gives [me, 20002, 20003, 20004, 20005], and watching
            // gives [20001, 20002, 20003, 20004, 20005].
            UserIds = Enumerable.Range(0, players).Select(i => i == 0 && seated ? me : 20001 + i).ToArray();
            // The seat holding the local id gets its login display name, and others get P plus
            // their seat number.
            string list = string.Join(",", UserIds.Select((id, i) => "{\"userid\":" + id + ",\"nickname\":\"" + (UserIds[i] == me ? "Alice" : "P" + i) + "\",\"iconurl\":\"\",\"seatnum\":" + i
                + ",\"isready\":true,\"isonline\":true,\"title\":\"\",\"isvip\":false,\"isrobot\":false,\"skinurl\":[\"http://cdn.example/skin/0.png\"],\"level\":1,\"exp\":0,\"standings\":0}"));
            // The member list precedes the start so the seats are known when the scene opens; the
            // scene name then has to equal the enum name.
            Push(120, "{\"playerlist\":[" + list + "]}");
            Push(101, "{\"roomid\":" + RoomId + ",\"gameid\":" + (int)gameType + "}");
            game.Wait(3);
            Assert.Equal(gameType.ToString(), game.Scene);
        }

        /// <summary>A room message from the server: code and body.</summary>
        public void Push(int code, string body)
        {
            // The body is serialized as a JSON string inside the envelope, and the assert fails if
            // the server rejects the push.
            Assert.True(Game.Server.Push(RoomId, "{\"code\":" + code + ",\"body\":" + System.Text.Json.JsonSerializer.Serialize(body) + ",\"fromserver\":true}"));
            Game.Wait(0.5f);
        }

        /// <summary>The codes and bodies the player sent to the room since the last call.</summary>
        public List<LitJson.JsonData> TakeSent()
        {
            lock (Sent)
            {
                // Each text is parsed with LitJson, and the clear makes the next call return only
                // newer messages.
                var list = Sent.Select(s => LitJson.JsonMapper.ToObject(s)).ToList();
                Sent.Clear();
                return list;
            }
        }
    }

    public class AvalonTests
    {
        static void Click(string path) => Player.Commands.Click(path);

        static string Text(Game game, string path) => game.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        static string Sprite(Game game, string path) => game.Find(path).GetComponent<UnityEngine.UI.Image>().sprite.name;

        const string Roles = "{\"playerroles\":[6,3,1,4,5]}";

        /// <summary>
        /// Lists five seats with names matching Table, plus exp_, gold_ and stand_ keys suffixed
        /// with seat 0's id; when watching, seat 0 is 20001, so the gold text is never resolved.
        /// </summary>
        static string GameOver(Table table) =>
            "{\"wintype\":2,\"playerroles\":[6,3,1,4,5],\"players\":[" + string.Join(",", Enumerable.Range(0, 5).Select(i => "{\"seatnum\":" + i + ",\"nickname\":\"" + (i == 0 ? "Alice" : "P" + i) + "\"}"))
            + "],\"exp_" + table.UserIds[0] + "\":10,\"gold_" + table.UserIds[0] + "\":-5,\"stand_" + table.UserIds[0] + "\":1}";

        [Fact]
        public void OnlineTheAssassinPlaysARoundAndKillsMerlin()
        {
            using (var game = new Game())
            {
                var table = new Table(game, GameType.Avalon, 5);
                table.Push(1300, Roles);
                // the assassin sees Morgana among the bad, the others unknown
                Assert.Equal("RoleSprites5", Sprite(game, "/Canvas/GameRoot/playerRoot/seat0/ImageRole"));
                Assert.Equal("RoleSprites1", Sprite(game, "/Canvas/GameRoot/playerRoot/seat4/ImageRole"));
                Assert.Equal("RoleSprites8", Sprite(game, "/Canvas/GameRoot/playerRoot/seat1/ImageRole"));
                table.Push(1301, "{\"index\":1}");
                Assert.True(game.Find("/Canvas/GameRoot/playerRoot/seat1/ImageSpeak").activeSelf);
                // Earlier messages are discarded so the final comparison starts with the team
                // pick.
                table.TakeSent();

                // the leader picks two for the first mission: a third pick is refused
                table.Push(1303, "{\"makerId\":" + table.UserIds[0] + ",\"round\":1}");
                Click("/Canvas/GameRoot/playerRoot/seat0/ButtonSkin");
                Click("/Canvas/GameRoot/playerRoot/seat2/ButtonSkin");
                Click("/Canvas/GameRoot/playerRoot/seat3/ButtonSkin");
                // Two seats are already picked, so the third click leaves seat 3 unchosen.
                Assert.False(game.Find("/Canvas/GameRoot/playerRoot/seat3/ImageChoose").activeSelf);
                Click("/Canvas/GameRoot/bottom/ButtonConfirm");
                table.Push(1305, "{\"teammembers\":[0,2]}");
                Assert.Equal("1号玩家提议由:\n1,3号玩家组成队伍\n超过半数同意则组队成功", Text(game, "/Canvas/GameRoot/panelVote/ImagePanel/TextDetails"));
                Click("/Canvas/GameRoot/panelVote/ImagePanel/ButtonAgree");
                table.Push(1307, "{\"result\":1,\"teammembers\":[0,2],\"agreelist\":[0,1,2],\"disagreelist\":[3,4]}");
                Assert.Equal("1号玩家提议由:\n1,3号玩家组成队伍\n1,2,3号玩家赞成\n4,5号玩家反对", Text(game, "/Canvas/GameRoot/panelVoteResult/TextDetails"));
                // The eight-second waits give the result panels time before the next phase is
                // pushed.
                game.Wait(8);

                table.Push(1308, "{\"teammembers\":[0,2]}");
                Click("/Canvas/GameRoot/panelActionVote/ImagePanel/ButtonFail");
                table.Push(1310, "{\"round\":1,\"issucess\":0,\"makerIndex\":0,\"agreeCount\":1,\"disagreeCount\":1,\"membersIndex\":[0,2]}");
                Assert.Equal("第1局\n1号玩家提议由\n1,3号玩家组成队伍\n赞成：1， 反对：1", Text(game, "/Canvas/GameRoot/panelActionVoteResult/TextDetails"));
                table.Push(1311, "{}");
                game.Wait(8);
                Assert.Equal("missionSprites0", Sprite(game, "/Canvas/GameRoot/bottom/MissionGrid/0"));

                table.Push(1312, "{\"index\":0}");
                Click("/Canvas/GameRoot/panelSpeakTurn/ImagePanel/ButtonAgree");
                table.Push(1315, "{\"index\":0}");
                Click("/Canvas/GameRoot/playerRoot/seat1/ButtonSkin");
                Click("/Canvas/GameRoot/bottom/ButtonConfirm");
                game.Wait(0.5f);
                // Worked: a sent body like {"teammembers":[0,2],"userid":…} is cut before
                // ,"userid" and closed with }, giving {"teammembers":[0,2]}.
                Assert.Equal(new[] { "1304 {\"teammembers\":[0,2]}", "1306 {\"votetype\":1}", "1309 {\"votetype\":0}", "1309 {\"votetype\":1}", "1316 {\"toindex\":1}" },
                    table.TakeSent().Select(m => m["code"] + " " + ((string)m["body"]).Split(",\"userid\"")[0] + "}"));

                table.Push(1316, "{\"result\":1,\"index\":0,\"toindex\":1}");
                Assert.Equal("1号玩家刺杀2号玩家", Text(game, "/Canvas/GameRoot/panelAssassinResult/Text"));
                game.Wait(3);
                table.Push(1399, GameOver(table));
                Assert.True(game.Find("/Canvas/GameRoot/gameEnd/ImageBg/TiTle/ImageLoyalLose").activeSelf);
                Assert.Equal("-5", Text(game, "/Canvas/GameRoot/gameEnd/ImageBg/Goods/TextGold"));
                Assert.Equal("P1", Text(game, "/Canvas/GameRoot/gameEnd/ImageBg/LoyalItem0/TextNickName"));
                Assert.Equal("Alice", Text(game, "/Canvas/GameRoot/gameEnd/ImageBg/LackeyItem2/TextNickName"));
            }
        }

        [Fact]
        public void WatchSeesNoRolesAndNoVotesButTheEnd()
        {
            using (var game = new Game())
            {
                var table = new Table(game, GameType.Avalon, 5, seated: false);
                // Because seat 0 is not the local user, the data reports watch mode.
                Assert.Equal(RunMode.Watch, Avalon_Data.Instance().runMode);
                table.Push(1300, Roles);
                // Every seat shows RoleSprites8 to a watcher, whatever its role.
                for (int i = 0; i < 5; i++)
                    Assert.Equal("RoleSprites8", Sprite(game, "/Canvas/GameRoot/playerRoot/seat" + i + "/ImageRole"));
                table.Push(1303, "{\"makerId\":" + table.UserIds[1] + ",\"round\":1}");
                Assert.Equal("2号玩家正在组队", Text(game, "/Canvas/GameRoot/bottom/TextProcessTip"));
                table.Push(1305, "{\"teammembers\":[1,2]}");
                // A watcher gets no vote panel at all, so the path resolves to null.
                Assert.Null(EngineHost.Resolve("/Canvas/GameRoot/panelVote"));
                table.Push(1399, GameOver(table));
                Assert.True(game.Find("/Canvas/GameRoot/gameEnd/ImageBg/TiTle/ImageLoyalLose").activeSelf);
                Assert.Null(EngineHost.Resolve("/Canvas/GameRoot/gameEnd/ImageBg/Goods/TextGold", true));
            }
        }

        [Theory]
        // Merlin sees the bad but Modred; Percivale sees Merlin and Morgana alike; the bad see each other but not Oberyn
        [InlineData(1, "9,3,9,9,2,2,2,9,2")]
        [InlineData(3, "9,10,9,4,10,9,9,9,9")]
        [InlineData(4, "9,9,9,9,5,2,9,2,2")]
        public void EachRoleSeesWhatItsRoleAllows(int seat, string seen)
        {
            var shown = new List<int>();
            // Nine seats with the roles each theory row is judged against; seat picks whose view
            // is checked.
            var roles = new List<int> { 1, 3, 1, 4, 5, 6, 7, 8, 2 };
            using (var game = new Game(withServer: false))
            {
                // The Game only supplies a running engine; shown is filled before it is disposed.
                ConfirmRoles(roles, seat, shown);
            }
            Assert.Equal(seen, string.Join(",", shown));
        }

        static void ConfirmRoles(List<int> roles, int seat, List<int> shown)
        {
            var go = new GameObject("GameRoot");
            var root = new GameObject("playerRoot");
            root.transform.SetParent(go.transform, false);
            var control = root.AddComponent<Avalon_PlayerRootControl>();
            // Ten separate one-pixel sprites, so IndexOf can tell which one a seat shows.
            control.RoleSprites = Enumerable.Range(0, 10).Select(i => UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToList();
            for (int i = 0; i < roles.Count; i++)
            {
                var item = new GameObject("seat" + i);
                item.transform.SetParent(root.transform, false);
                // Each seat object is named seatN and holds only the item control.
                item.AddComponent<Avalon_PlayerItemControl>();
            }
            var game = go.AddComponent<Avalon_GameRootControl>();
            game.playerRoot = root.transform;
            // The caller's role is roles[seat], passed along with its seat.
            game.ConfirmRoles(roles, roles[seat], seat);
            foreach (Transform item in root.transform)
                shown.Add(control.RoleSprites.IndexOf(item.Find("ImageRole").GetComponent<UnityEngine.UI.Image>().sprite) + 1);
        }
    }
}
