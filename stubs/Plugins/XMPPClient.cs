// Stand-in for the maker's XMPP client library: one JSON object per line over TCP (UTF-8, '\n') to the host/port that the server's replies name; received lines are handed to the callbacks on Unity's main thread.
//
// Lines, client -> server:
//   {"type":"login","user":<userid>,"nick":"<nick>"}                   first line after connecting
//   {"type":"join","room":"<chatid>","nick":"<nick>","password":"<pwd>"}
//   {"type":"leave","room":"<chatid>"}
//   {"type":"msg","room":"<chatid>","body":"<text>"}
// Lines, server -> client:
//   {"type":"joined","room":"<chatid>"}
//   {"type":"msg","room":"<chatid>","body":"<text>"}                   "room" is absent on the per-user (loudspeaker) channel
//   {"type":"error","msg":"<text>"}
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;
using UnityEngine;

namespace XMPP
{
    public class XMPPClient
    {
        public readonly string host;
        public readonly int port;

        /// <summary>Body of every "msg" line, on the main thread.</summary>
        public Action<string> onMessage;
        /// <summary>The connection was lost or closed by the server, on the main thread.</summary>
        public Action<XMPPClient> onDisconnected;

        private TcpClient tcp;
        private StreamWriter writer;
        private volatile bool connected;
        private volatile bool closed;
        private readonly object sendLock = new object();
        private readonly Dictionary<string, XMPPRoom> rooms = new Dictionary<string, XMPPRoom>();

        public XMPPClient(string host, int port)
        {
            this.host = host;
            this.port = port;
            XMPPDispatcher.Ensure();
        }

        public bool IsConnected { get { return connected; } }

        /// <summary>
        /// Connects on a background thread and logs in as userid/nick. One of the callbacks is called on the main thread.
        /// </summary>
        public void Connect(int userid, string nick, Action<XMPPClient> onConnected, Action<XMPPClient> onFailed)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    TcpClient client = new TcpClient();
                    client.NoDelay = true;
                    client.Connect(host, port);
                    NetworkStream stream = client.GetStream();
                    tcp = client;
                    writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                    connected = true;

                    JsonData login = new JsonData();
                    login["type"] = "login";
                    login["user"] = userid;
                    login["nick"] = nick ?? string.Empty;
                    WriteLine(login);

                    // posted before the reader starts, so the callback runs before any received line
                    if (onConnected != null)
                        XMPPDispatcher.Post(() => onConnected(this));

                    Thread reader = new Thread(() => ReadLoop(stream));
                    reader.IsBackground = true;
                    reader.Start();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("XMPP connect " + host + ":" + port + " failed: " + e.Message);
                    connected = false;
                    if (onFailed != null)
                        XMPPDispatcher.Post(() => onFailed(this));
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Joins the group room; onJoined is called on the main thread when the server confirms.
        /// </summary>
        public XMPPRoom JoinRoom(string name, string nick, string password, Action<XMPPRoom> onJoined)
        {
            XMPPRoom room = new XMPPRoom(this, name, onJoined);
            lock (rooms)
            {
                rooms[name ?? string.Empty] = room;
            }

            JsonData join = new JsonData();
            join["type"] = "join";
            join["room"] = name ?? string.Empty;
            join["nick"] = nick ?? string.Empty;
            join["password"] = password ?? string.Empty;
            WriteLine(join);
            return room;
        }

        public void SendMessage(string room, string body)
        {
            JsonData msg = new JsonData();
            msg["type"] = "msg";
            msg["room"] = room ?? string.Empty;
            msg["body"] = body ?? string.Empty;
            WriteLine(msg);
        }

        internal void Leave(XMPPRoom room)
        {
            lock (rooms)
            {
                rooms.Remove(room.name ?? string.Empty);
            }

            JsonData leave = new JsonData();
            leave["type"] = "leave";
            leave["room"] = room.name ?? string.Empty;
            WriteLine(leave);
        }

        public void Close()
        {
            closed = true;
            connected = false;
            try
            {
                if (tcp != null)
                    tcp.Close();
            }
            catch (Exception)
            {
            }
        }

        private void WriteLine(JsonData data)
        {
            if (!connected)
                return;
            string line = JsonMapper.ToJson(data);
            try
            {
                lock (sendLock)
                {
                    writer.WriteLine(line);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("XMPP send failed: " + e.Message);
            }
        }

        private void ReadLoop(NetworkStream stream)
        {
            try
            {
                StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                        continue;
                    string received = line;
                    XMPPDispatcher.Post(() => HandleLine(received));
                }
            }
            catch (Exception)
            {
            }

            connected = false;
            if (!closed)
            {
                XMPPDispatcher.Post(() =>
                {
                    if (onDisconnected != null)
                        onDisconnected(this);
                });
            }
        }

        private void HandleLine(string line)
        {
            if (closed)
                return;

            JsonData data = JsonMapper.ToObject(line);
            string type = data.Keys.Contains("type") ? (string)data["type"] : string.Empty;
            switch (type)
            {
                case "msg":
                    if (onMessage != null)
                        onMessage((string)data["body"]);
                    break;
                case "joined":
                    XMPPRoom room;
                    lock (rooms)
                    {
                        rooms.TryGetValue((string)data["room"], out room);
                    }
                    if (room != null)
                        room.OnJoined();
                    break;
                case "error":
                    Debug.LogWarning("XMPP error: " + (data.Keys.Contains("msg") ? (string)data["msg"] : line));
                    break;
            }
        }
    }

    /// <summary>
    /// A group room joined through an XMPPClient.
    /// </summary>
    public class XMPPRoom
    {
        public readonly XMPPClient client;
        public readonly string name;
        public bool joined;
        private Action<XMPPRoom> onJoined;

        internal XMPPRoom(XMPPClient client, string name, Action<XMPPRoom> onJoined)
        {
            this.client = client;
            this.name = name;
            this.onJoined = onJoined;
        }

        internal void OnJoined()
        {
            joined = true;
            Action<XMPPRoom> callback = onJoined;
            onJoined = null;
            if (callback != null)
                callback(this);
        }

        public void SendMessage(string body)
        {
            client.SendMessage(name, body);
        }

        public void leave()
        {
            joined = false;
            onJoined = null;
            client.Leave(this);
        }
    }

    /// <summary>
    /// Hidden object that runs the received lines on the main thread, in its Update.
    /// </summary>
    internal class XMPPDispatcher : MonoBehaviour
    {
        private static XMPPDispatcher instance;
        private static readonly Queue<Action> actions = new Queue<Action>();

        internal static void Ensure()
        {
            // a dispatcher destroyed with the scenes (engine reset) is made again
            if (instance)
                return;
            GameObject go = new GameObject("XMPPDispatcher");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<XMPPDispatcher>();
        }

        internal static void Post(Action action)
        {
            lock (actions)
            {
                actions.Enqueue(action);
            }
        }

        void Update()
        {
            while (true)
            {
                Action action;
                lock (actions)
                {
                    if (actions.Count == 0)
                        return;
                    action = actions.Dequeue();
                }
                action();
            }
        }
    }
}
