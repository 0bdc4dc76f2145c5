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
            NewSession();
            Player.Commands.Boot();
        }

        // the lobby's plain singletons (user, room, channels) live as long as the process: each game starts as a fresh install
        static void NewSession()
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            NetManager.Instance().ResetAllClient();
            // every plain singleton of the game (NetManager, WebManager, the games' data) and the games' run modes
            foreach (Type type in typeof(NetManager).Assembly.GetTypes())
                foreach (var field in type.GetFields(flags | System.Reflection.BindingFlags.Public))
                {
                    if (field.IsLiteral || field.IsInitOnly) continue;
                    if (field.Name == "instance" && field.FieldType == type && !typeof(UnityEngine.Object).IsAssignableFrom(type))
                        field.SetValue(null, null);
                    else if (field.FieldType.IsEnum && field.FieldType.Name.EndsWith("RunMode"))
                        field.SetValue(null, Activator.CreateInstance(field.FieldType));
                }
        }

        public void StartServer()
        {
            Server.Start(0, 0);
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Server.HttpPort);
        }

        /// <summary>The app is closed and started again on the same phone (its saved PlayerPrefs stay).</summary>
        public void Restart()
        {
            EngineHost.Reset();
            NewSession();
            Player.Commands.Boot();
        }

        public string Scene => SceneManager.GetActiveScene().name;

        public void Wait(float seconds) => Player.Commands.Wait(seconds);

        public GameObject Find(string path) => EngineHost.Resolve(path, true);

        /// <summary>Runs one of the player's command lines (call, click, type, key, wait, show) and returns what it prints.</summary>
        public string Run(string line) => Player.Program.Run(line);

        /// <summary>Runs frames until done holds (checked every tenth of a second of game time); false when it never does.</summary>
        public bool WaitFor(Func<bool> done, float seconds = 10)
        {
            for (float waited = 0; waited < seconds; waited += 0.1f)
            {
                if (done()) return true;
                Wait(0.1f);
            }
            return done();
        }

        /// <summary>A second player in a process of its own, on this game's server.</summary>
        public PlayerProcess StartPlayer() => new PlayerProcess(Server.HttpPort);

        /// <summary>
        /// How a guest logs in on the Login scene: the Personal tab opens the login dialog (LoginDlg), account and
        /// password are typed, Login is pressed; the answer comes within the wait.
        /// </summary>
        public static string[] LoginCommands(string account, string password) => new[] {
            "call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 4",
            "type /Canvas/UIRoot/ReUseUI/Login/LoginPanel/AccountLine/Account " + account,
            "type /Canvas/UIRoot/ReUseUI/Login/LoginPanel/PasswordLine/Password " + password,
            "call /Canvas/UIRoot/ReUseUI/Login LoginDlg.OnClick_Login",
            "wait 1",
        };

        /// <summary>Waits for the Login scene and logs the user in there (see LoginCommands).</summary>
        public void Login(string account, string password)
        {
            WaitFor(() => Scene == "Login");
            foreach (string line in LoginCommands(account, password)) Run(line);
        }

        /// <summary>Runs frames until that scene is up (at most `seconds` of game time).</summary>
        public void WaitForScene(string name, float seconds = 10) => WaitFor(() => Scene == name, seconds);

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
