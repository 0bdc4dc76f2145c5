using System.Linq;
using UnityEngine;

namespace Tests
{
    /// <summary>The lobby's way into a game room: an account logs in, picks the game in the Hall and creates a room there.</summary>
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

        /// <summary>Runs frames until the condition holds (at most that many seconds of game time).</summary>
        public static bool WaitFor(Game game, System.Func<bool> condition, float seconds = 5)
        {
            for (float t = 0; t < seconds; t += 0.2f)
            {
                if (condition()) return true;
                game.Wait(0.2f);
            }
            return condition();
        }

        /// <summary>Creates a room in the Hall (maxNum seats, the Hall's own request) and waits until the room channel has it.</summary>
        public static int Create(Game game, int maxNum, int roundTime = 60)
        {
            WebSendMessage.Instance().SendCreateRoomService("房间", 0, -1, 0, maxNum, roundTime, string.Empty);
            game.Wait(1);
            lock (game.Server.Sync) return game.Server.Rooms.Last().Id;
        }
    }
}
