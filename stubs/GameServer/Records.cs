// Stand-in for the game server: the records of the games its rooms played (the record file of each game, the players'
// record lists, buying and putting on the featured list, plays, likes and comments), and the achievements and rank
// lists counted from those records.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class RecordPlayer
    {
        public int UserId;
        public string Nickname = "";
        public string IconUrl = "";
        public int Seat;
        public int Score;
        public int SortNum;
        public bool IsWin;
        public bool Escaped;
    }

    /// <summary>One game a room played: line 0 the room, line 1 its players, then the room's messages from the start on.</summary>
    public class GameRecord
    {
        public int Id;
        public int GameId;
        public int RoomId;
        public long DateTime;
        public readonly List<string> Lines = new List<string>();
        public readonly List<RecordPlayer> Players = new List<RecordPlayer>();
        /// <summary>Put on the featured list (by whom, when, under which title).</summary>
        public bool Listed;
        public int ListedBy;
        public long ListedTime;
        public string Title = "";
        public int PlayCount;
        public readonly List<JsonObject> Comments = new List<JsonObject>();
        public readonly List<JsonObject> Supports = new List<JsonObject>();
    }

    public partial class Server
    {
        /// <summary>Diamonds to keep a record, and to put one on the featured list (each time).</summary>
        public const int BuyRecordCost = 10, ListRecordCost = 20;
        public const string RecordHost = "http://wd.boardgame-service.example/record/";

        int nextRecordId = 1;
        int nextRecordNoteId = 1;
        readonly List<GameRecord> records = new List<GameRecord>();
        readonly Dictionary<int, GameRecord> openRecords = new Dictionary<int, GameRecord>();
        readonly Dictionary<int, string> lastFlush = new Dictionary<int, string>();
        readonly Dictionary<int, HashSet<int>> favourites = new Dictionary<int, HashSet<int>>();
        readonly Dictionary<int, HashSet<int>> claimedAchievements = new Dictionary<int, HashSet<int>>();

        public List<GameRecord> Records
        {
            get { lock (Sync) return records.ToList(); }
        }

        static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        // ---------- keeping (callers hold Sync) ----------

        /// <summary>
        /// Every message the server sends to a room passes here. The last player list before the start is the record's players;
        /// the start opens a record; the game's messages (not the seats, ready flags, chat and voice) are kept.
        /// </summary>
        void Keep(Room r, string body)
        {
            int code = CodeOf(body, out _);
            if (code == FlushRoomPlayers)
            {
                if (!openRecords.ContainsKey(r.Id))
                    lastFlush[r.Id] = body;
                return;
            }
            if (code == StartCode)
            {
                if (!lastFlush.TryGetValue(r.Id, out string flush))
                    return;
                JsonObject room = RoomJson(r, null);
                room["status"] = 1;
                room["password"] = "";
                GameRecord rec = new GameRecord { GameId = r.GameId, RoomId = r.Id, DateTime = Now() };
                rec.Lines.Add(room.ToJsonString(JsonOptions));
                rec.Lines.Add(flush);
                openRecords[r.Id] = rec;
                return;
            }
            if (code == ReadyCode || code == KickCode || code == CheckRoomStatus || code == VoiceMemberIDChange || code == ChatInRoom)
                return;
            if (openRecords.TryGetValue(r.Id, out GameRecord open))
                open.Lines.Add(body);
        }

        /// <summary>The game of the room is over: its record is kept, the players ranked by the scores given (userid -> score).</summary>
        void CloseRecord(Room r, IDictionary<int, int> scores)
        {
            if (!openRecords.TryGetValue(r.Id, out GameRecord rec))
                return;
            openRecords.Remove(r.Id);
            lastFlush.Remove(r.Id);
            if (rec.Lines.Count <= 2)
                return;
            JsonObject env = JsonNode.Parse(rec.Lines[1]).AsObject();
            JsonArray list = JsonNode.Parse((string)env["body"])["playerlist"].AsArray();
            foreach (JsonObject p in list.OfType<JsonObject>())
            {
                int id = Services.Int(p, "userid");
                int score = 0;
                scores?.TryGetValue(id, out score);
                Member m = r.Members.FirstOrDefault(x => x.UserId == id);
                rec.Players.Add(new RecordPlayer
                {
                    UserId = id, Nickname = Services.Str(p, "nickname"), IconUrl = Services.Str(p, "iconurl"), Seat = Services.Int(p, "seatnum"),
                    Score = score, Escaped = m != null && !m.Online,
                });
            }
            List<RecordPlayer> ranked = rec.Players.OrderByDescending(p => p.Score).ThenBy(p => p.Seat).ToList();
            int best = ranked.Count > 0 ? ranked[0].Score : 0;
            for (int i = 0; i < ranked.Count; i++)
            {
                ranked[i].SortNum = i;
                ranked[i].IsWin = scores != null && ranked[i].Score == best && !ranked[i].Escaped;
            }
            rec.Id = nextRecordId++;
            records.Add(rec);
            Log($"room {r.Id}: record {rec.Id} kept ({rec.Lines.Count - 2} messages, {string.Join(", ", ranked.Select(p => $"{p.Nickname} {p.Score}"))})");
        }

        /// <summary>The record file the client downloads: one message a line.</summary>
        internal string RecordFile(string name, out int status)
        {
            lock (Sync)
            {
                GameRecord rec = int.TryParse(name, out int id) ? records.FirstOrDefault(x => x.Id == id) : null;
                status = rec == null ? 404 : 200;
                return rec == null ? "" : string.Join("\n", rec.Lines);
            }
        }

        // ---------- services (callers hold Sync); null: not a service of records ----------

        string RecordService(string service, JsonObject q, User me, int gameId)
        {
            switch (service)
            {
                case "GetUserGameRecordService":
                {
                    int page = Math.Max(1, Services.Int(q, "page", 1));
                    int limit = Math.Max(1, Services.Int(q, "limit", 10));
                    IEnumerable<GameRecord> mine = records.Where(x => x.GameId == gameId && x.Players.Any(p => p.UserId == me.Id))
                        .OrderByDescending(x => x.Id).Skip((page - 1) * limit).Take(limit);
                    return Services.Ok(new JsonArray(mine.Select(x => (JsonNode)RecordItemJson(x, me)).ToArray()));
                }
                case "GetGameCostItems":
                    return Services.Ok(new JsonArray(new JsonObject { ["cost"] = BuyRecordCost }, new JsonObject { ["cost"] = ListRecordCost }));
                case "BuyGameReport":
                {
                    GameRecord rec = FindRecord(q);
                    if (rec == null)
                        return Services.Fail("战报不存在");
                    HashSet<int> mine = Favourites(me.Id);
                    if (mine.Contains(rec.Id))
                        return Services.Fail("此录像已收藏");
                    if (me.Stone < BuyRecordCost)
                        return Services.Fail("钻石不足");
                    me.Stone -= BuyRecordCost;
                    mine.Add(rec.Id);
                    Log($"user {me.Nickname}({me.Id}) keeps record {rec.Id}");
                    return Services.Ok(new JsonObject { ["recordid"] = rec.Id });
                }
                case "RecommendGameReport":
                {
                    GameRecord rec = FindRecord(q);
                    if (rec == null || !rec.Players.Any(p => p.UserId == me.Id))
                        return Services.Fail("战报不存在");
                    if (me.Stone < ListRecordCost)
                        return Services.Fail("钻石不足");
                    me.Stone -= ListRecordCost;
                    rec.Listed = true;
                    rec.ListedBy = me.Id;
                    rec.ListedTime = Now();
                    rec.Title = Services.Str(q, "comment");
                    Log($"user {me.Nickname}({me.Id}) puts record {rec.Id} on the list: {rec.Title}");
                    return Services.Ok();
                }
                case "GetRecommendGameRecordService":
                {
                    List<GameRecord> list = Services.Int(q, "type") == 1 ? Hottest() : Newest();
                    return Services.Ok(new JsonArray(list.Take(50).Select(x => (JsonNode)RecommendJson(x)).ToArray()));
                }
                case "GetGameRecordInfoService":
                {
                    GameRecord rec = FindRecord(q);
                    if (rec == null)
                        return Services.Fail("战报不存在");
                    return Services.Ok(new JsonObject
                    {
                        ["userid"] = rec.Listed ? rec.ListedBy : rec.Players.Select(p => p.UserId).FirstOrDefault(), ["gameid"] = rec.GameId,
                        ["recordid"] = rec.Id, ["gamereport"] = RecordHost + rec.Id, ["createtime"] = rec.DateTime,
                        ["comments"] = new JsonArray(rec.Comments.Select(c => c.DeepClone()).ToArray()),
                        ["supports"] = new JsonArray(rec.Supports.Select(s => s.DeepClone()).ToArray()),
                    });
                }
                case "AddGameRecordPlay":
                case "AddGameRecordSupport":
                case "AddGameRecordComment":
                {
                    GameRecord rec = FindRecord(q);
                    if (rec == null)
                        return Services.Fail("战报不存在");
                    if (service == "AddGameRecordPlay")
                    {
                        rec.PlayCount++;
                        return Services.Ok();
                    }
                    JsonObject note = new JsonObject
                    {
                        ["id"] = nextRecordNoteId++, ["userid"] = me.Id, ["recordid"] = rec.Id, ["step"] = Services.Int(q, "step"), ["createtime"] = Now(),
                    };
                    if (service == "AddGameRecordSupport")
                    {
                        rec.Supports.Add(note);
                        return Services.Ok();
                    }
                    string text = Services.Str(q, "comment");
                    if (text.Length == 0)
                        return Services.Fail("弹幕不能为空");
                    note["isvip"] = false;
                    note["comment"] = text;
                    note["nickname"] = me.Nickname;
                    rec.Comments.Add(note);
                    Log($"record {rec.Id}: {me.Nickname}({me.Id}) at step {note["step"]}: {text}");
                    return Services.Ok();
                }
                case "GetAllUserAchievement":
                    return Services.Ok(new JsonArray(Achievements.Select(a => (JsonNode)AchievementJson(a, me, gameId)).ToArray()));
                case "ActiveAchievement":
                {
                    int id = Services.Int(q, "achievementid");
                    Achievement a = Achievements.FirstOrDefault(x => x.Series == id % 100);
                    int game = id / 100;
                    if (a == null || GameInfo.Get(game) == null)
                        return Services.Fail("成就不存在");
                    if (Progress(a, me, game) < a.AskNum)
                        return Services.Fail("成就未完成");
                    HashSet<int> claimed = Claimed(me.Id);
                    if (!claimed.Add(id))
                        return Services.Fail("奖励已领取");
                    me.Gold += a.Gold;
                    me.Stone += a.Stone;
                    me.Meili += a.Meili;
                    Log($"user {me.Nickname}({me.Id}) takes the reward of {a.Name} ({GameInfo.NameOf(game)})");
                    return Services.Ok();
                }
                case "GetGameSortedListService":
                {
                    int type = Services.Int(q, "sorttype", 1);
                    Func<User, int> value = u => type == 1 ? u.Meili : type == 2 ? ScoreOf(u.Id, gameId) : WinsOf(u.Id, gameId);
                    JsonArray list = new JsonArray(users.Values.OrderByDescending(value).ThenBy(u => u.Id).Take(50)
                        .Select(u => (JsonNode)new JsonObject { ["userid"] = u.Id, ["nickname"] = u.Nickname, ["iconurl"] = u.IconUrl, ["value"] = value(u) }).ToArray());
                    return Services.Ok(new JsonObject { ["sorttype"] = type, ["sortedlist"] = list });
                }
            }
            return null;
        }

        GameRecord FindRecord(JsonObject q)
        {
            int id = Services.Int(q, "recordid");
            return records.FirstOrDefault(x => x.Id == id);
        }

        HashSet<int> Favourites(int userId) => favourites.TryGetValue(userId, out HashSet<int> s) ? s : favourites[userId] = new HashSet<int>();

        HashSet<int> Claimed(int userId) => claimedAchievements.TryGetValue(userId, out HashSet<int> s) ? s : claimedAchievements[userId] = new HashSet<int>();

        // the featured list: the most played first (then the most liked), or the last put on it first
        List<GameRecord> Hottest() => records.Where(x => x.Listed).OrderByDescending(x => x.PlayCount).ThenByDescending(x => x.Supports.Count)
            .ThenByDescending(x => x.ListedTime).ToList();

        List<GameRecord> Newest() => records.Where(x => x.Listed).OrderByDescending(x => x.ListedTime).ThenByDescending(x => x.Id).ToList();

        JsonObject PlayerJson(GameRecord rec, RecordPlayer p)
        {
            return new JsonObject
            {
                ["userid"] = p.UserId, ["nickname"] = p.Nickname, ["iconurl"] = p.IconUrl, ["sortnum"] = p.SortNum, ["gold"] = 0, ["exp"] = 0,
                ["score"] = p.Score, ["standings"] = 0, ["isescape"] = p.Escaped, ["iswin"] = p.IsWin, ["recordid"] = rec.Id, ["reprot"] = RecordHost + rec.Id,
            };
        }

        JsonObject RecordItemJson(GameRecord rec, User me)
        {
            JsonObject o = new JsonObject
            {
                ["datetime"] = rec.DateTime, ["isfavourite"] = Favourites(me.Id).Contains(rec.Id),
                ["players"] = new JsonArray(rec.Players.OrderBy(p => p.SortNum).Select(p => (JsonNode)PlayerJson(rec, p)).ToArray()),
            };
            if (rec.Listed)
            {
                o["recommondhotsort"] = Hottest().IndexOf(rec) + 1;
                o["recommondnewsort"] = Newest().IndexOf(rec) + 1;
            }
            return o;
        }

        JsonObject RecommendJson(GameRecord rec)
        {
            return new JsonObject
            {
                ["recordid"] = rec.Id, ["gameid"] = rec.GameId, ["datetime"] = rec.DateTime, ["playcount"] = rec.PlayCount,
                ["supportcount"] = rec.Supports.Count, ["commentcount"] = rec.Comments.Count, ["comment"] = rec.Title,
                ["players"] = new JsonArray(rec.Players.OrderBy(p => p.SortNum).Select(p => (JsonNode)PlayerJson(rec, p)).ToArray()),
            };
        }

        // ---------- achievements and ranks, counted from the records ----------

        class Achievement
        {
            public int Series;
            public string Name;
            public string Description;
            public bool Wins;
            public int AskNum;
            public int Gold;
            public int Stone;
            public int Meili;
        }

        static readonly Achievement[] Achievements =
        {
            new Achievement { Series = 1, Name = "初出茅庐", Description = "完成1局游戏", AskNum = 1, Gold = 100 },
            new Achievement { Series = 2, Name = "身经百战", Description = "完成10局游戏", AskNum = 10, Gold = 500 },
            new Achievement { Series = 3, Name = "旗开得胜", Description = "赢得1局游戏", Wins = true, AskNum = 1, Meili = 5 },
            new Achievement { Series = 4, Name = "常胜将军", Description = "赢得10局游戏", Wins = true, AskNum = 10, Stone = 5 },
        };

        int Progress(Achievement a, User u, int gameId) => a.Wins ? WinsOf(u.Id, gameId) : records.Count(x => x.GameId == gameId && x.Players.Any(p => p.UserId == u.Id));

        int WinsOf(int userId, int gameId) => records.Count(x => x.GameId == gameId && x.Players.Any(p => p.UserId == userId && p.IsWin));

        int ScoreOf(int userId, int gameId) => records.Where(x => x.GameId == gameId).SelectMany(x => x.Players).Where(p => p.UserId == userId).Sum(p => p.Score);

        JsonObject AchievementJson(Achievement a, User me, int gameId)
        {
            int id = gameId * 100 + a.Series;
            int now = Progress(a, me, gameId);
            return new JsonObject
            {
                ["gameid"] = gameId, ["achievementid"] = id, ["name"] = a.Name, ["description"] = a.Description, ["icon"] = "",
                ["gold"] = a.Gold, ["stone"] = a.Stone, ["meili"] = a.Meili, ["skin"] = "", ["asknum"] = a.AskNum, ["series"] = a.Series,
                ["nownum"] = now, ["isaward"] = Claimed(me.Id).Contains(id) ? 1 : 0, ["isfinished"] = now >= a.AskNum ? 1 : 0,
                ["honor"] = null, ["honorid"] = null,
            };
        }

        /// <summary>An achievement of that game done and its reward not taken yet (the red dot on the hall's button).</summary>
        bool AchievementToClaim(User me, int gameId) =>
            Achievements.Any(a => Progress(a, me, gameId) >= a.AskNum && !Claimed(me.Id).Contains(gameId * 100 + a.Series));
    }
}
