// Stand-in for the game server: users, the game catalogue and the rooms (seats, ready, start, the room messages the server itself sends).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class User
    {
        public int Id;
        public string Account;
        public string PasswordMd5;
        public string Nickname;
        public string IconUrl = "";
        // the skin every account wears from the start (the games draw a player with the first worn skin)
        public string SkinUrl = "http://cdn.example/game/skin/base.png";
        public string Phone = "";
        public string Title = "";
        public string InvitationCode = "";
        public int Sex;
        // how the account registered: 1 phone, 2 QQ, 3 WeChat
        public int LoginType = 1;
        // whether the app is in front (ChangeActiveService)
        public bool Active = true;
        public int Gold = 1000;
        public int Stone;
        public int Meili;
    }

    /// <summary>A person (or robot) in a room: seated when Seat >= 0, else a spectator.</summary>
    public class Member
    {
        public int UserId;
        public string Nickname;
        public string IconUrl = "";
        public string SkinUrl = "";
        public string Title = "";
        public int Seat = -1;
        public bool Ready;
        public bool Online = true;
        public bool Robot;
        public bool InGame;
        public int VoiceId = -1;
        /// <summary>Entered by Join/FastJoin/CheckUserInRoom while the game runs: the room channel join gets a Start.</summary>
        public bool PendingEntry;
    }

    public class Room
    {
        public int Id;
        public int GameId;
        public string Title = "";
        public string Password = "";
        public int MaxNum;
        public int Timeout;
        public int GameMode;
        public int TeamMode;
        public int BountyId = -1;
        /// <summary>0 waiting, 1 playing.</summary>
        public int Status;
        public bool Ai;
        public bool Matched;
        public int OwnerId;
        public string ChatId => "room" + Id;
        public readonly List<Member> Members = new List<Member>();
        /// <summary>Last DataSync (code 100) pushed to this room, resent on a recover request.</summary>
        public string LastSync;

        public IEnumerable<Member> Seated => Members.Where(m => m.Seat >= 0).OrderBy(m => m.Seat);
        public IEnumerable<Member> Spectators => Members.Where(m => m.Seat < 0);
        public Member Find(int userId) => Members.FirstOrDefault(m => m.UserId == userId && !m.Robot);
        public int NowNum => Members.Count(m => m.Seat >= 0);

        public int FreeSeat()
        {
            for (int s = 0; s < Math.Max(MaxNum, 1); s++)
                if (!Members.Any(m => m.Seat == s))
                    return s;
            return -1;
        }
    }

    public class GameInfo
    {
        public int Id;
        public string Name;
        public string ChineseName;
        public int MinPlayers;
        public int MaxPlayers;

        /// <summary>GameType ids of src/GameType.cs (ToyBlast, 20, is only a sentinel).</summary>
        public static readonly GameInfo[] All =
        {
            new GameInfo { Id = 1, Name = "Carcassonne", ChineseName = "卡卡城", MinPlayers = 2, MaxPlayers = 5 },
            new GameInfo { Id = 2, Name = "Manila", ChineseName = "马尼拉", MinPlayers = 3, MaxPlayers = 5 },
            new GameInfo { Id = 3, Name = "Stones", ChineseName = "宝石商人", MinPlayers = 2, MaxPlayers = 4 },
            new GameInfo { Id = 4, Name = "Bricks", ChineseName = "花砖新语", MinPlayers = 2, MaxPlayers = 4 },
            new GameInfo { Id = 5, Name = "CatanIsland", ChineseName = "坎探岛", MinPlayers = 2, MaxPlayers = 4 },
            new GameInfo { Id = 6, Name = "BearsPark", ChineseName = "熊熊家园", MinPlayers = 2, MaxPlayers = 4 },
            new GameInfo { Id = 7, Name = "MrJack", ChineseName = "杰克先生", MinPlayers = 2, MaxPlayers = 2 },
            new GameInfo { Id = 8, Name = "Duel", ChineseName = "长安对决", MinPlayers = 2, MaxPlayers = 2 },
            new GameInfo { Id = 9, Name = "Dominion", ChineseName = "领地", MinPlayers = 2, MaxPlayers = 4 },
            new GameInfo { Id = 10, Name = "Art", ChineseName = "拍卖艺术", MinPlayers = 3, MaxPlayers = 5 },
            new GameInfo { Id = 11, Name = "Avalon", ChineseName = "阿瓦隆", MinPlayers = 5, MaxPlayers = 10 },
            new GameInfo { Id = 12, Name = "Santorini", ChineseName = "圣坛封神传", MinPlayers = 2, MaxPlayers = 2 },
            new GameInfo { Id = 13, Name = "LoveLetter", ChineseName = "情书", MinPlayers = 2, MaxPlayers = 4 },
            new GameInfo { Id = 14, Name = "MillionsOfDollars", ChineseName = "百万生辰纲", MinPlayers = 4, MaxPlayers = 8 },
            new GameInfo { Id = 15, Name = "Citadels", ChineseName = "富饶之地", MinPlayers = 2, MaxPlayers = 7 },
            new GameInfo { Id = 16, Name = "Uno", ChineseName = "游诺牌", MinPlayers = 2, MaxPlayers = 8 },
            new GameInfo { Id = 17, Name = "Saboteur", ChineseName = "矮人矿工", MinPlayers = 3, MaxPlayers = 10 },
            new GameInfo { Id = 18, Name = "Gizmos", ChineseName = "武学发明", MinPlayers = 2, MaxPlayers = 4 },
            new GameInfo { Id = 19, Name = "SpiceRoad", ChineseName = "香料物语", MinPlayers = 2, MaxPlayers = 5 },
        };

        public static GameInfo Get(int id) => All.FirstOrDefault(g => g.Id == id);
        public static string NameOf(int id) => Get(id)?.Name ?? ("game " + id);
    }

    public partial class Server
    {
        // MessageCode numbers of src/MessageCode.cs
        public const int FlushRoomPlayers = 120, DataSync = 100, StartCode = 101, ReadyCode = 102, KickCode = 103, SendGiftCode = 104,
            ShowServerMsg = 105, CheckRoomStatus = 106, VoiceMemberIDChange = 107, ChatInRoom = 108, CompetitionScore = 109,
            AlreadyInGame = 119;

        public const int RobotUserId = 0;

        int nextUserId = 100001;
        int nextRoomId = 1001;
        readonly Dictionary<int, User> users = new Dictionary<int, User>();
        readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();

        // ---------- users ----------

        /// <summary>Registers an account (the password in clear; it is kept as the client sends it, MD5 lowercase hex).</summary>
        public User AddUser(string account, string password, string nickname)
        {
            lock (Sync)
                return CreateUser(account, Md5(password), nickname);
        }

        User CreateUser(string account, string passwordMd5, string nickname)
        {
            User u = new User
            {
                Id = nextUserId++,
                Account = account,
                PasswordMd5 = passwordMd5,
                Nickname = string.IsNullOrEmpty(nickname) ? account : nickname,
                // a phone account is bound to its number; a QQ/WeChat or named account has none yet
                Phone = System.Text.RegularExpressions.Regex.IsMatch(account, "^1[0-9]{10}$") ? account : "",
            };
            users[u.Id] = u;
            return u;
        }

        public static string Md5(string s)
        {
            byte[] h = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(s));
            return Convert.ToHexString(h).ToLowerInvariant();
        }

        public User FindUser(string account)
        {
            lock (Sync)
                return users.Values.FirstOrDefault(u => u.Account == account);
        }

        public User GetUser(int id)
        {
            lock (Sync)
                return users.TryGetValue(id, out User u) ? u : null;
        }

        public List<User> Users
        {
            get { lock (Sync) return users.Values.ToList(); }
        }

        public List<Room> Rooms
        {
            get { lock (Sync) return rooms.Values.ToList(); }
        }

        public Room GetRoom(int id)
        {
            lock (Sync)
                return rooms.TryGetValue(id, out Room r) ? r : null;
        }

        Room RoomOf(int userId) => rooms.Values.FirstOrDefault(r => r.Find(userId) != null);

        // ---------- JSON shapes the client reads ----------

        JsonObject UserJson(User u)
        {
            JsonArray gamedatas = new JsonArray();
            foreach (GameInfo g in GameInfo.All)
            {
                gamedatas.Add(new JsonObject
                {
                    ["gameid"] = g.Id, ["userid"] = u.Id, ["gamename"] = g.ChineseName, ["gameiconurl"] = "",
                    ["score"] = 0, ["exp"] = 0, ["level"] = 1, ["totalbout"] = 0, ["winbout"] = 0, ["losebout"] = 0,
                    ["escapebout"] = 0, ["standings"] = 0, ["unlocked"] = Unlocked(u.Id, g.Id),
                });
            }
            Room r = RoomOf(u.Id);
            return new JsonObject
            {
                ["userid"] = u.Id,
                ["nickname"] = u.Nickname,
                ["isplayer"] = r != null && r.Status == 1,
                ["phonenum"] = u.Phone,
                ["iconurl"] = u.IconUrl,
                ["title"] = u.Title,
                ["gold"] = u.Gold,
                ["stone"] = u.Stone,
                ["meili"] = u.Meili,
                ["integral"] = 0,
                ["promotioncode"] = PromotionCode(u),
                ["invitationcode"] = u.InvitationCode,
                ["isgameopen"] = true,
                ["gamedatas"] = gamedatas,
                ["goods"] = new JsonArray(u.SkinUrl),
                ["isvip"] = IsVip(u.Id),
                ["cangetsysgift"] = !PurseOf(u.Id).SysGiftTaken,
            };
        }

        /// <summary>Room object of Create/Join/FastJoin/CheckUserInRoom and of a match (ParseRoomData / ParseRoomInfo).</summary>
        JsonObject RoomJson(Room r, User forUser)
        {
            JsonObject o = new JsonObject
            {
                ["roomid"] = r.Id, ["gameid"] = r.GameId, ["title"] = r.Title, ["nownum"] = r.NowNum, ["maxnum"] = r.MaxNum,
                ["timeout"] = r.Timeout, ["status"] = r.Status, ["gamemode"] = r.GameMode, ["teammode"] = r.TeamMode,
                ["password"] = r.Password, ["chatid"] = r.ChatId, ["host"] = "127.0.0.1", ["port"] = XmppPort,
                ["domain"] = "localhost", ["nickname"] = forUser?.Nickname ?? "", ["chatservice"] = "conference", ["total"] = 1,
            };
            if (r.BountyId > 0)
                o["bountyid"] = r.BountyId;
            return o;
        }

        JsonObject RoomItemJson(Room r)
        {
            JsonObject o = new JsonObject
            {
                ["roomid"] = r.Id, ["title"] = r.Title, ["nownum"] = r.NowNum, ["maxnum"] = r.MaxNum, ["timeout"] = r.Timeout,
                ["status"] = r.Status, ["gamemode"] = r.GameMode, ["teammode"] = r.TeamMode, ["password"] = r.Password,
            };
            if (r.BountyId > 0)
                o["bountyid"] = r.BountyId;
            return o;
        }

        /// <summary>Server room message: {"code":C,"body":"<json text>","fromserver":true}, code first.</summary>
        public static string Envelope(int code, JsonNode body)
        {
            return new JsonObject { ["code"] = code, ["body"] = body.ToJsonString(Server.JsonOptions), ["fromserver"] = true }.ToJsonString(Server.JsonOptions);
        }

        // ---------- room operations (callers hold Sync) ----------

        Room CreateRoom(User owner, int gameId, string title, int maxNum, int timeout, int gameMode, int teamMode, int bountyId, string password)
        {
            LeaveCurrentRoom(owner.Id);
            Room r = new Room
            {
                Id = nextRoomId++, GameId = gameId, Title = title ?? "", MaxNum = maxNum, Timeout = timeout, GameMode = gameMode,
                TeamMode = teamMode, BountyId = bountyId, Password = password ?? "", Ai = maxNum == 1, OwnerId = owner.Id,
            };
            rooms[r.Id] = r;
            r.Members.Add(NewMember(owner, 0));
            Log($"room {r.Id}: {owner.Nickname}({owner.Id}) creates \"{r.Title}\" ({GameInfo.NameOf(gameId)}, {maxNum} seats{(r.Ai ? ", AI room" : "")}{(r.Password != "" ? ", password" : "")})");
            return r;
        }

        static Member NewMember(User u, int seat) => new Member
        {
            UserId = u.Id, Nickname = u.Nickname, IconUrl = u.IconUrl, SkinUrl = u.SkinUrl, Title = u.Title, Seat = seat,
        };

        /// <summary>Adds the user to the room (a free seat while waiting, else a spectator); a member already there stays.</summary>
        Member JoinRoom(Room r, User u, bool flush = true)
        {
            Member m = r.Find(u.Id);
            if (m == null)
            {
                LeaveCurrentRoom(u.Id);
                m = NewMember(u, r.Status == 0 ? r.FreeSeat() : -1);
                r.Members.Add(m);
                Log($"room {r.Id}: {u.Nickname}({u.Id}) joins {(m.Seat >= 0 ? "seat " + m.Seat : "as spectator")}");
            }
            m.Online = true;
            // a player back to a running game gets Start again; a spectator enters it by itself (watch mode)
            m.PendingEntry = r.Status == 1 && m.Seat >= 0;
            if (flush)
                BroadcastFlush(r);
            return m;
        }

        void LeaveCurrentRoom(int userId)
        {
            Room old = RoomOf(userId);
            if (old != null)
                LeaveRoom(old, userId);
        }

        /// <summary>Leaving a waiting room drops the member; leaving a running game marks the player offline.</summary>
        void LeaveRoom(Room r, int userId)
        {
            Member m = r.Find(userId);
            if (m == null)
                return;
            if (r.Status == 1 && m.Seat >= 0)
            {
                if (!m.Online)
                    return;
                m.Online = false;
                Log($"room {r.Id}: {m.Nickname}({m.UserId}) goes offline during the game");
            }
            else
            {
                r.Members.Remove(m);
                Log($"room {r.Id}: {m.Nickname}({m.UserId}) leaves");
                if (r.OwnerId == userId)
                {
                    Member next = r.Members.FirstOrDefault(x => !x.Robot && x.Seat >= 0) ?? r.Members.FirstOrDefault(x => !x.Robot);
                    r.OwnerId = next?.UserId ?? 0;
                }
            }
            if (!r.Members.Any(x => !x.Robot && x.Online))
            {
                rooms.Remove(r.Id);
                Log($"room {r.Id}: closed (nobody left)");
                return;
            }
            BroadcastFlush(r);
        }

        void BroadcastFlush(Room r)
        {
            JsonArray list = new JsonArray();
            foreach (Member m in r.Seated)
            {
                JsonObject p = new JsonObject
                {
                    ["userid"] = m.UserId, ["nickname"] = m.Nickname, ["iconurl"] = m.IconUrl, ["seatnum"] = m.Seat,
                    ["isready"] = m.Ready, ["isonline"] = m.Online, ["title"] = m.Title, ["isvip"] = false, ["isrobot"] = m.Robot,
                    ["skinurl"] = m.SkinUrl == "" ? new JsonArray() : new JsonArray(m.SkinUrl), ["level"] = 1, ["exp"] = 0, ["standings"] = 0,
                };
                if (m.VoiceId >= 0)
                    p["memberid"] = m.VoiceId;
                list.Add(p);
            }
            SendRoom(r, Envelope(FlushRoomPlayers, new JsonObject { ["playerlist"] = list }));
        }

        string Seat(Room r, User u, bool seat, int seatNum = -1)
        {
            Member m = r.Find(u.Id);
            if (m == null)
                return "你不在这个房间里";
            if (r.Status != 0)
                return "游戏已开始";
            if (seat)
            {
                int s = seatNum >= 0 ? seatNum : (m.Seat >= 0 ? m.Seat : r.FreeSeat());
                if (s < 0 || s >= Math.Max(r.MaxNum, 1) || r.Members.Any(x => x != m && x.Seat == s))
                    return "座位已满";
                m.Seat = s;
                Log($"room {r.Id}: {u.Nickname}({u.Id}) sits at seat {s}");
            }
            else
            {
                m.Seat = -1;
                m.Ready = false;
                Log($"room {r.Id}: {u.Nickname}({u.Id}) stands up");
            }
            BroadcastFlush(r);
            return null;
        }

        string Ready(Room r, User u, bool ready, bool withBots)
        {
            Member m = r.Find(u.Id);
            if (m == null || m.Seat < 0)
                return "未上座，无法准备";
            if (r.Status != 0)
                return "游戏已开始";
            m.Ready = ready;
            Log($"room {r.Id}: {u.Nickname}({u.Id}) {(ready ? "ready" : "not ready")}");
            SendRoom(r, Envelope(ReadyCode, new JsonObject { ["userid"] = u.Id, ["isready"] = ready }));
            if (withBots && r.Ai && !r.Members.Any(x => x.Robot))
            {
                int s = 1;
                while (r.Members.Any(x => x.Seat == s))
                    s++;
                r.Members.Add(new Member { UserId = RobotUserId, Nickname = "机器人", Seat = s, Ready = true, Robot = true });
                Log($"room {r.Id}: robot sits at seat {s}");
            }
            BroadcastFlush(r);
            TryStart(r);
            return null;
        }

        void TryStart(Room r)
        {
            if (r.Status != 0)
                return;
            List<Member> seated = r.Seated.ToList();
            bool full = r.Ai ? seated.Any(x => x.Robot) : seated.Count >= r.MaxNum;
            if (!full || seated.Count == 0 || seated.Any(x => !x.Ready))
                return;
            r.Status = 1;
            r.LastSync = null;
            foreach (Member m in r.Members)
            {
                m.InGame = false;
                m.PendingEntry = false;
            }
            Log($"room {r.Id}: START {GameInfo.NameOf(r.GameId)} with {string.Join(", ", seated.Select(x => $"{x.Nickname}({x.UserId})@{x.Seat}"))}");
            SendRoom(r, StartMessage(r));
        }

        static string StartMessage(Room r) => Envelope(StartCode, new JsonObject { ["roomid"] = r.Id, ["gameid"] = r.GameId });

        /// <summary>The game is over: its record is kept (scores: userid -> score), the room waits again, ready flags cleared, offline players dropped.</summary>
        public bool EndGame(int roomId, IDictionary<int, int> scores = null)
        {
            lock (Sync)
            {
                if (!rooms.TryGetValue(roomId, out Room r))
                    return false;
                CloseRecord(r, scores);
                r.Status = 0;
                r.Members.RemoveAll(m => !m.Online && !m.Robot);
                foreach (Member m in r.Members)
                {
                    m.Ready = m.Robot;
                    m.InGame = false;
                }
                Log($"room {r.Id}: game over, waiting again");
                if (!r.Members.Any(x => !x.Robot))
                {
                    rooms.Remove(r.Id);
                    Log($"room {r.Id}: closed (nobody left)");
                    return true;
                }
                BroadcastFlush(r);
                return true;
            }
        }

        string Kick(Room r, User u, int target)
        {
            if (r.OwnerId != u.Id)
                return "只有房主可以踢人";
            Member m = r.Find(target);
            if (m == null || target == u.Id)
                return "该玩家不在房间里";
            if (r.Status != 0)
                return "游戏已开始";
            Log($"room {r.Id}: {u.Nickname}({u.Id}) kicks {m.Nickname}({m.UserId})");
            SendRoom(r, Envelope(KickCode, new JsonObject { ["userid"] = target }));
            r.Members.Remove(m);
            BroadcastFlush(r);
            return null;
        }
    }
}
