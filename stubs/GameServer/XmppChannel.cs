// Stand-in for the game server: the real-time channel, one JSON object a line over TCP (the other end is stubs/Plugins/XMPPClient.cs).
//
// Client -> server: {"type":"login","user":<userid>,"nick":".."} first, then
//   {"type":"join","room":"<chatid>","nick":"..","password":".."}, {"type":"leave","room":"<chatid>"},
//   {"type":"msg","room":"<chatid>","body":"<text>"}; closing the socket = offline.
// Server -> client: {"type":"joined","room":"<chatid>"}, {"type":"msg","room":"<chatid>","body":"<envelope>"},
//   {"type":"msg","body":"<loudspeaker json>"} on a connection that joined no room, {"type":"error","msg":".."}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    class XmppChannel
    {
        class Connection
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public readonly object WriteLock = new object();
            public int UserId = -1;
            public string Nick = "";
            public Room Room;
            public bool EverJoined;

            public void Send(string line)
            {
                try
                {
                    lock (WriteLock)
                        Writer.WriteLine(line);
                }
                catch (Exception)
                {
                    // a closed socket: its reader ends the connection
                }
            }
        }

        readonly Server server;
        readonly List<Connection> conns = new List<Connection>();
        TcpListener listener;
        volatile bool stopping;

        public int Port { get; private set; }

        public XmppChannel(Server server)
        {
            this.server = server;
        }

        public void Start(int port)
        {
            // This listens only on the loopback address, so only clients on the same machine can
            // connect, unlike a game server that its players reach over the network.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread t = new Thread(AcceptLoop) { IsBackground = true, Name = "channel accept" };
            t.Start();
        }

        public void Stop()
        {
            stopping = true;
            listener?.Stop();
            lock (conns)
            {
                foreach (Connection c in conns)
                    c.Tcp.Close();
                conns.Clear();
            }
        }

        void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                tcp.NoDelay = true;
                Connection c = new Connection
                {
                    Tcp = tcp,
                    Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true },
                };
                lock (conns)
                    conns.Add(c);
                Thread t = new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "channel reader" };
                t.Start();
            }
        }

        void ReadLoop(Connection c)
        {
            try
            {
                StreamReader reader = new StreamReader(c.Tcp.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                        HandleLine(c, line);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
            }
            lock (conns)
                conns.Remove(c);
            c.Tcp.Close();
            if (stopping)
                return;
            Room r = c.Room;
            c.Room = null;
            if (r != null)
                server.OnChannelLeave(c.UserId, r);
            else if (c.UserId > 0 && !c.EverJoined)
                server.Log($"channel: {c.Nick}({c.UserId}) loudspeaker closed");
        }

        void HandleLine(Connection c, string line)
        {
            JsonObject o;
            try
            {
                o = JsonNode.Parse(line) as JsonObject;
            }
            catch (JsonException)
            {
                o = null;
            }
            if (o == null)
            {
                Error(c, "bad line");
                return;
            }
            string type = Str(o, "type");
            switch (type)
            {
                case "login":
                    c.UserId = o["user"] is JsonValue v && v.TryGetValue(out int id) ? id : -1;
                    c.Nick = Str(o, "nick");
                    break;
                case "join":
                {
                    if (c.UserId <= 0)
                    {
                        Error(c, "login first");
                        return;
                    }
                    if (c.Room != null)
                        Leave(c);
                    c.EverJoined = true;
                    string error = server.OnChannelJoin(c.UserId, Str(o, "room"), Str(o, "password"), r => c.Room = r, c.Send);
                    if (error != null)
                        Error(c, error);
                    break;
                }
                case "leave":
                    Leave(c);
                    break;
                case "msg":
                    if (c.Room == null)
                    {
                        Error(c, "not in a room");
                        return;
                    }
                    server.OnRoomMessage(c.UserId, c.Room, Str(o, "body"), c.Send);
                    break;
                default:
                    Error(c, "unknown type " + type);
                    break;
            }
        }

        void Leave(Connection c)
        {
            Room r = c.Room;
            c.Room = null;
            if (r != null)
                server.OnChannelLeave(c.UserId, r);
        }

        static void Error(Connection c, string msg)
        {
            c.Send(new JsonObject { ["type"] = "error", ["msg"] = msg }.ToJsonString(Server.JsonOptions));
        }

        static string Str(JsonObject o, string key)
        {
            return o[key] is JsonValue v && v.TryGetValue(out string s) ? s : "";
        }

        /// <summary>The body to every connection in the room whose user is a member of it.</summary>
        public void SendRoom(string chatId, string body, Func<int, bool> isMember)
        {
            string line = Server.RoomLine(chatId, body);
            foreach (Connection c in Snapshot())
            {
                Room r = c.Room;
                if (r != null && r.ChatId == chatId && isMember(c.UserId))
                    c.Send(line);
            }
        }

        /// <summary>The json on the loudspeaker channel of that user (-1: of every user); returns how many got it.</summary>
        public int SendLouder(int userId, string json)
        {
            string line = new JsonObject { ["type"] = "msg", ["body"] = json }.ToJsonString(Server.JsonOptions);
            int n = 0;
            foreach (Connection c in Snapshot())
            {
                if (c.UserId > 0 && !c.EverJoined && (userId < 0 || c.UserId == userId))
                {
                    c.Send(line);
                    n++;
                }
            }
            return n;
        }

        /// <summary>The users holding a loudspeaker channel open.</summary>
        public List<int> LouderUsers() => Snapshot().Where(c => c.UserId > 0 && !c.EverJoined).Select(c => c.UserId).ToList();

        List<Connection> Snapshot()
        {
            lock (conns)
                return conns.ToList();
        }
    }
}
