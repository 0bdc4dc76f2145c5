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
            // a new session: nothing of the client's network state of an earlier game is left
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

        public void Dispose()
        {
            EngineHost.Reset();
            Server.Stop();
        }
    }
}
