// Stand-in for the game server: the public face (start, stop, push, louder, state), the room relay and the quick match.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// A plain stand-in of the platform's server: HTTP (waoapi, BoardGame, mns) and the real-time channel
    /// (room relay, loudspeaker). It computes no game rules: Push and Louder play the server's game part.
    /// </summary>
    public partial class Server
    {
        public readonly object Sync = new object();

        /// <summary>UTF-8 text as is; only what JSON needs is escaped.</summary>
        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>Where the server tells what happens (Console.Out by default; TextWriter.Null to silence it).</summary>
        public TextWriter Out = Console.Out;

        /// <summary>The release offered to older clients (update_info: version, updateinfo, downloadurl, ismust, size); none by default.</summary>
        public JsonObject Release;

        /// <summary>Every line the server prints.</summary>
        public event Action<string> Logged;

        /// <summary>Every room message a client sends: room, sender userid, the text as sent.</summary>
        public event Action<Room, int, string> RoomMessage;

        public int HttpPort => http?.Port ?? 0;
        public int XmppPort => xmpp?.Port ?? 0;

        HttpFront http;
        XmppChannel xmpp;

        /// <summary>Starts both listeners on 127.0.0.1; a port of 0 takes a free one (see HttpPort, XmppPort).</summary>
        public void Start(int httpPort = 8080, int xmppPort = 5222)
        {
            xmpp = new XmppChannel(this);
            xmpp.Start(xmppPort);
            http = new HttpFront(this);
            http.Start(httpPort);
            Log($"listening: http 127.0.0.1:{HttpPort} (proxy for the client's hosts), channel 127.0.0.1:{XmppPort}");
        }

        public void Stop()
        {
            stopped = true;
            http?.Stop();
            xmpp?.Stop();
        }

        internal void Log(string line)
        {
            string text = DateTime.Now.ToString("HH:mm:ss ") + line;
            lock (Out)
                Out.WriteLine(text);
            Logged?.Invoke(line);
        }

        // ---------- the console's game part ----------

        /// <summary>Sends json as a room message body to every connection in the room.</summary>
        public bool Push(int roomId, string json)
        {
            lock (Sync)
            {
                if (!rooms.TryGetValue(roomId, out Room r))
                    return false;
                if (CodeOf(json, out JsonObject env) == DataSync && env?["fromserver"]?.GetValueKind() == JsonValueKind.True)
                    r.LastSync = json;
                SendRoom(r, json);
                return true;
            }
        }

        /// <summary>Sends json on that user's loudspeaker channel.</summary>
        public bool Louder(int userId, string json)
        {
            return xmpp != null && xmpp.SendLouder(userId, json) > 0;
        }

        void SendRoom(Room r, string body)
        {
            Keep(r, body);
            Relay(r, body);
        }

        /// <summary>A client's own send goes to the room as it came, and is not kept: a record holds what the server sends.</summary>
        void Relay(Room r, string body) => xmpp?.SendRoom(r.ChatId, body, userId => r.Find(userId) != null);

        void BroadcastLouder(string json) => xmpp?.SendLouder(-1, json);

        static int CodeOf(string text, out JsonObject obj)
        {
            obj = null;
            try
            {
                obj = JsonNode.Parse(text) as JsonObject;
            }
            catch (JsonException)
            {
            }
            return obj != null && obj["code"] is JsonValue v && v.TryGetValue(out int c) ? c : -1;
        }

        // ---------- the room channel (called by XmppChannel) ----------

        /// <summary>A room channel join: the user must be in the room (through Create/Join) or becomes a spectator.</summary>
        internal string OnChannelJoin(int userId, string chatId, string password, Action<Room> attach, Action<string> sendToJoiner)
        {
            lock (Sync)
            {
                Room r = rooms.Values.FirstOrDefault(x => x.ChatId == chatId);
                if (r == null)
                    return "房间不存在";
                Member m = r.Find(userId);
                if (m == null)
                {
                    if (r.Password != "" && r.Password != password)
                        return "密码错误";
                    if (!users.TryGetValue(userId, out User u))
                        return "未登录";
                    m = JoinRoom(r, u, false);
                }
                attach(r);
                m.Online = true;
                sendToJoiner(new JsonObject { ["type"] = "joined", ["room"] = chatId }.ToJsonString(Server.JsonOptions));
                BroadcastFlush(r);
                if (m.PendingEntry && r.Status == 1)
                {
                    m.PendingEntry = false;
                    sendToJoiner(RoomLine(r.ChatId, StartMessage(r)));
                }
                return null;
            }
        }

        internal void OnChannelLeave(int userId, Room r)
        {
            lock (Sync)
            {
                if (rooms.ContainsKey(r.Id))
                    LeaveRoom(r, userId);
            }
        }

        internal static string RoomLine(string chatId, string body)
        {
            return new JsonObject { ["type"] = "msg", ["room"] = chatId, ["body"] = body }.ToJsonString(Server.JsonOptions);
        }

        /// <summary>
        /// A client's room message: the lobby codes the server owns are answered here; recover requests are answered
        /// from the last pushed DataSync; everything else goes to everyone in the room, the sender too (a chat room echoes),
        /// Santorini's moves as the server's own.
        /// </summary>
        internal void OnRoomMessage(int userId, Room r, string text, Action<string> reply)
        {
            RoomMessage?.Invoke(r, userId, text);
            lock (Sync)
            {
                if (!rooms.ContainsKey(r.Id))
                    return;
                int code = CodeOf(text, out JsonObject env);
                JsonObject body = null;
                if (env?["body"] is JsonValue bv && bv.TryGetValue(out string bodyText))
                {
                    try
                    {
                        body = JsonNode.Parse(bodyText) as JsonObject;
                    }
                    catch (JsonException)
                    {
                    }
                }
                Member m = r.Find(userId);
                string who = m != null ? $"{m.Nickname}({userId})" : userId.ToString();

                switch (code)
                {
                    case AlreadyInGame:
                        if (m != null)
                            m.InGame = true;
                        Log($"room {r.Id}: {who} is in the game scene");
                        if (r.Status == 1 && r.Seated.All(x => x.Robot || x.InGame || !x.Online))
                            Log($"room {r.Id}: all players are in the game scene (push the game's first messages now)");
                        return;
                    case CheckRoomStatus:
                        reply(RoomLine(r.ChatId, Envelope(CheckRoomStatus,
                            new JsonObject { ["playerid"] = userId, ["roomstatus"] = r.Status, ["isloading"] = false })));
                        return;
                    case CompetitionScore:
                        return;
                    case VoiceMemberIDChange:
                        if (m != null && body?["memberid"] is JsonValue mv && mv.TryGetValue(out int memberId))
                            m.VoiceId = memberId;
                        SendRoom(r, text);
                        return;
                    case ChatInRoom:
                        SendRoom(r, text);
                        return;
                }

                if (IsRecoverRequest(r.GameId, code, env, body))
                {
                    if (r.Status != 1)
                    {
                        reply(RoomLine(r.ChatId, Envelope(CheckRoomStatus,
                            new JsonObject { ["playerid"] = userId, ["roomstatus"] = r.Status, ["isloading"] = false })));
                    }
                    else if (r.LastSync != null)
                    {
                        reply(RoomLine(r.ChatId, Readdress(r.LastSync, userId)));
                        Log($"room {r.Id}: {who} asks to recover: last DataSync resent");
                    }
                    else
                    {
                        Log($"room {r.Id}: {who} asks to recover (code {code}): push the game state for userid {userId} (DataSync, code 100)");
                    }
                    return;
                }

                // Santorini's placements and moves (src/Santorini/GameControl.cs: 301, 302) are played by the
                // clients, each keeping the board: the server relays them to the room as its own messages
                if (r.GameId == 12 && (code == 301 || code == 302) && body != null)
                {
                    Log($"room {r.Id}: {who} -> relayed {Shorten(text)}");
                    SendRoom(r, Envelope(code, body));
                    return;
                }

                Log($"room {r.Id}: {who} -> {Shorten(text)}");
                Relay(r, text);
            }
        }

        /// <summary>Each game's recover request (src/NetSendMsg*.Send_RequestRecover and NetManager's default).</summary>
        static bool IsRecoverRequest(int gameId, int code, JsonObject env, JsonObject body)
        {
            switch (gameId)
            {
                case 1: return env?["action"] is JsonValue a && a.TryGetValue(out int action) && action == 205;
                case 2: return code == 99;
                case 7: return code == 300 && body?["action"] is JsonValue s && s.TryGetValue(out string name) && name == "request_gameinfo";
                case 8: return code == 307;
                case 9: return code == 710;
                case 10: return code == 305;
                case 11: return code == 1321;
                case 13: return code == 1010;
                case 14: return code == 1791;
                case 15: case 16: case 19: return code == 320;
                case 17: return code == 1991;
                default: return code == DataSync;
            }
        }

        /// <summary>The DataSync body names the user it is for (userid, or playerId).</summary>
        static string Readdress(string sync, int userId)
        {
            JsonObject env = JsonNode.Parse(sync).AsObject();
            JsonObject body = JsonNode.Parse((string)env["body"]).AsObject();
            if (body.ContainsKey("playerId") && !body.ContainsKey("userid"))
                body["playerId"] = userId;
            else
                body["userid"] = userId;
            env["body"] = body.ToJsonString(Server.JsonOptions);
            return env.ToJsonString(Server.JsonOptions);
        }

        static string Shorten(string s) => s.Length > 200 ? s.Substring(0, 200) + "..." : s;

        // ---------- quick match ----------

        class MatchEntry
        {
            public int UserId;
            public List<int> GameIds;
            public int RivalLevel;
            public int BountyLevel;
            public long Since;
        }

        readonly List<MatchEntry> matchQueue = new List<MatchEntry>();

        void QueueMatch(User u, List<int> gameIds, int rivalLevel, int bountyLevel)
        {
            matchQueue.RemoveAll(e => e.UserId == u.Id);
            matchQueue.Add(new MatchEntry
            {
                UserId = u.Id, GameIds = gameIds, RivalLevel = rivalLevel, BountyLevel = bountyLevel,
                Since = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            });
            Log($"match: {u.Nickname}({u.Id}) waits for {string.Join(",", gameIds.Select(GameInfo.NameOf))}");
            // the match is made after the answer to this request has gone out, as a matching server does
            System.Threading.Tasks.Task.Delay(300).ContinueWith(_ => { lock (Sync) MatchWaiting(); });
        }

        void MatchWaiting()
        {
            foreach (GameInfo g in GameInfo.All)
            {
                List<MatchEntry> waiting = matchQueue.Where(e => e.GameIds.Contains(g.Id)).ToList();
                if (waiting.Count < g.MinPlayers)
                    continue;
                List<MatchEntry> group = waiting.Take(g.MinPlayers).ToList();
                MakeMatch(g, group);
                return;
            }
        }

        void CancelMatch(User u)
        {
            if (matchQueue.RemoveAll(e => e.UserId == u.Id) > 0)
                Log($"match: {u.Nickname}({u.Id}) cancels");
        }

        void MakeMatch(GameInfo g, List<MatchEntry> group)
        {
            foreach (MatchEntry e in group)
                matchQueue.Remove(e);
            List<User> players = group.Select(e => users[e.UserId]).ToList();
            Room r = CreateRoom(players[0], g.Id, "匹配房", g.MinPlayers, 45, 0, 0, -1, "");
            r.Matched = true;
            for (int i = 1; i < players.Count; i++)
            {
                LeaveCurrentRoom(players[i].Id);
                r.Members.Add(NewMember(players[i], i));
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            JsonArray list = new JsonArray();
            foreach (MatchEntry e in group)
            {
                list.Add(new JsonObject
                {
                    ["userId"] = e.UserId, ["gameId"] = g.Id, ["standings"] = 0, ["startMatchTime"] = e.Since,
                    ["iconurl"] = users[e.UserId].IconUrl, ["rivalLevel"] = e.RivalLevel, ["gameBountyLevel"] = e.BountyLevel,
                    ["endMatchTime"] = now, ["robot"] = false,
                });
            }
            Log($"match: room {r.Id} for {g.Name}: {string.Join(", ", players.Select(p => $"{p.Nickname}({p.Id})"))}");
            foreach (User p in players)
            {
                JsonObject msg = new JsonObject
                {
                    ["code"] = 1, ["players"] = list.DeepClone(), ["roomInfo"] = RoomJson(r, p), ["countDown"] = 15,
                };
                xmpp?.SendLouder(p.Id, msg.ToJsonString(Server.JsonOptions));
            }
        }
    }
}
