using System;
using System.Net;
using System.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The game booted through the player, with the stand-in server in-process.</summary>
    public sealed class Game : IDisposable
    {
        public readonly GameServer.Server Server = new GameServer.Server { Out = System.IO.TextWriter.Null };

        public Game(bool withServer = true)
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "games-tests-" + Guid.NewGuid().ToString("N")));
            // a closed port stands for no server at all
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
            if (withServer) StartServer();
            // each game starts as a fresh start of the app: no login, no room left from the test before
            typeof(NetManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Player.Commands.Boot();
        }

        public void StartServer()
        {
            Server.Start(0, 0);
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Server.HttpPort);
        }

        public string Scene => SceneManager.GetActiveScene().name;

        public void Wait(float seconds) => Player.Commands.Wait(seconds);

        public GameObject Find(string path) => EngineHost.Resolve(path, true);

        /// <summary>Runs frames until that scene is up (at most `seconds` of game time).</summary>
        public void WaitForScene(string name, float seconds = 10) => WaitFor(() => Scene == name, seconds);

        /// <summary>Runs frames until the condition holds (at most `seconds` of game time).</summary>
        public void WaitFor(Func<bool> condition, float seconds = 10)
        {
            for (float t = 0; t < seconds && !condition(); t += 0.5f) Wait(0.5f);
        }

        /// <summary>Logs a new account in on the Login scene and enters that game's Hall, as a game item's click does.</summary>
        public GameServer.User EnterHall(int gameId, string account = "tester")
        {
            GameServer.User user = Server.AddUser(account, "pw", account);
            Wait(1);
            Player.Commands.Call("/Canvas/UIRoot/ReUseUI/Login", "LoginDlg.OnClick_Login", "1", account, "pw", "0");
            Wait(1);
            NetManager.Instance().userData.DescribeData.gameLaunchId = gameId;
            EngineHost.Build(() => UIRootManager.Instance.NormalStart());
            Wait(1);
            return user;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Server.Stop();
        }
    }
}
