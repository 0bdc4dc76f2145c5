using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tests
{
    /// <summary>The lobby's way into a game room: an account logs in, picks the game on the main panel and plays in a room.</summary>
    static class InRoom
    {
        public static int UserId;

        /// <summary>Logs in and starts the game from the main panel: its tutorial on a first start, else the Hall.</summary>
        public static void LogIn(Game game, GameType gameType, bool firstStart = false)
        {
            UserId = game.Server.AddUser("13800000001", "secret", "甲").Id;
            game.Wait(2);
            Player.Commands.Call("/Canvas/UIRoot/ReUseUI/Login", "LoginDlg.OnClick_Login", "1", "13800000001", "secret", "0");
            game.Wait(1);
            if (!firstStart) PlayerPrefs.SetInt(gameType.ToString(), 1);
            NetManager.Instance().userData.DescribeData.gameLaunchId = (int)gameType;
            Player.Commands.Call("/Canvas/UIRoot", "UIRootManager.NormalStart");
            game.Wait(1);
        }

        /// <summary>Logs that account in and enters the game's Hall as the download's end does (its guide first unless seen).</summary>
        public static void EnterHall(Game game, GameType gameType, string account, string nickname, bool guideSeen = true)
        {
            game.Server.AddUser(account, "pw", nickname);
            game.Wait(2);
            Player.Commands.Call("/Canvas/UIRoot/ReUseUI/Login", "LoginDlg.OnClick_Login", "1", account, "pw", "0");
            game.Wait(2);
            NetManager.Instance().userData.gameid = (int)gameType;
            if (guideSeen) PlayerPrefs.SetInt(gameType.ToString(), 1);
            Player.Commands.Call("/Canvas/UIRoot", "UIRootManager.AfterDownloadAction", "false");
            game.Wait(1);
        }

        /// <summary>Creates a room in the Hall (the Hall's own request) and returns its id once the room channel has it.</summary>
        public static int Create(Game game, int maxNum)
        {
            WebSendMessage.Instance().SendCreateRoomService("房间", 0, -1, 0, maxNum, 60, string.Empty);
            NetManager.Instance().room = null;
            WaitFor(game, () => NetManager.Instance().room != null && game.Find("/Canvas/Room")?.activeSelf == true);
            lock (game.Server.Sync) return game.Server.Rooms.Last().Id;
        }

        /// <summary>The server's list of the room's players, seat by seat, after its own on the user's joining; true once the player holds it.</summary>
        public static bool SeatPlayers(Game game, int room, params (int userid, string nickname)[] players)
        {
            game.Server.Push(room, Env(120, "{\"playerlist\":[" + string.Join(",", players.Select((p, seat) => "{\"userid\":" + p.userid + ",\"nickname\":\"" + p.nickname
                + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true}")) + "]}"));
            return WaitFor(game, () => NetManager.Instance().userData.roomMemberDataList.Count == players.Length);
        }

        /// <summary>Starts the replay of the record the server kept last, from its link as a record list starts it.</summary>
        public static void ReplayLastRecord(Game game, GameType gameType)
        {
            int record;
            lock (game.Server.Sync) record = game.Server.Records.Last().Id;
            EngineHost.Build(() => CommonFunc.StartLoadReplay(GameServer.Server.RecordHost + record, (int)gameType, false));
        }

        /// <summary>Runs frames until the condition holds (at most that many seconds of game time); messages on their way get a moment between frames.</summary>
        public static bool WaitFor(Game game, System.Func<bool> condition, float seconds = 5)
        {
            var real = System.Diagnostics.Stopwatch.StartNew();
            for (int frame = 0; frame < seconds * 30 || real.ElapsedMilliseconds < 3000; frame++)
            {
                if (condition()) return true;
                System.Threading.Thread.Sleep(2);
                EngineHost.Step();
            }
            return condition();
        }

        /// <summary>The room messages the player sends from now on.</summary>
        public static List<string> Record(Game game)
        {
            var sent = new List<string>();
            game.Server.RoomMessage += (room, user, text) => { lock (sent) sent.Add(text); };
            return sent;
        }

        public static string[] Codes(List<string> sent, int code)
        {
            lock (sent) return sent.Where(s => s.Contains("\"code\":" + code + ",")).ToArray();
        }

        /// <summary>A server message shaped as the game reads it: the body is JSON text inside the envelope.</summary>
        public static string Env(int code, string body) =>
            LitJson.JsonMapper.ToJson(new LitJson.JsonData { ["code"] = code, ["body"] = body, ["fromserver"] = true });

        /// <summary>Sends a server message to the player's current room.</summary>
        public static void Push(Game game, int code, string body) =>
            game.Server.Push(NetManager.Instance().userData.curRoomData.roomid, Env(code, body));

        public static string Message() => Player.Commands.Show("/Canvas/messageBox");
    }
}
