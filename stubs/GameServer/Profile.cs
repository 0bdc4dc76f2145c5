// Stand-in for the game server: the player's profile (nickname, avatar upload and icon, titles) and the board-game content
// (the catalogue's details and filters, recommendations, the news feed and its ad banner).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>A game's page in the catalogue: play time in minutes, difficulty 1 毛线 .. 4 重度策略, grade out of 10.</summary>
    public class CatalogueEntry
    {
        public int MinDuration;
        public int MaxDuration;
        public int Difficulty;
        public double Grade;
        public string Description = "";
    }

    /// <summary>One news item: type 1 a web page, any other a battle report (Url the record file, GameId its game).</summary>
    public class NewsItem
    {
        public int Id;
        public string Title = "";
        public string ImageUrl = "";
        public string Url = "";
        public string Owner = "";
        public string Date = "";
        public int Type = 1;
        public int GameId;
    }

    public partial class Server
    {
        /// <summary>Diamonds a nickname change and an avatar change cost (the system config tells the client); free by default.</summary>
        public int NicknameCost, IconCost;

        /// <summary>Where the uploaded avatars are (their names are the upload's number).</summary>
        public const string IconHost = "http://wd.boardgame-service.example/upload/icon/";

        /// <summary>The titles there are; every player holds the first from the start.</summary>
        public static readonly Dictionary<int, string> Honors = new Dictionary<int, string>
        {
            [1] = "桌游新人", [2] = "城堡建筑师", [3] = "宝石大亨", [4] = "常胜将军",
        };

        /// <summary>The news feed, newest first; tests and the console may add to it.</summary>
        public readonly List<NewsItem> News = new List<NewsItem>
        {
            new NewsItem { Id = 1, Title = "卡卡城新手入门：城市、道路与修道院", Url = "http://wd.boardgame-service.example/news/1.html", Owner = "桌游小编", Date = "2026-12-01 10:00:00.0" },
            new NewsItem { Id = 2, Title = "本周桌游排行榜", Url = "http://wd.boardgame-service.example/news/2.html", Owner = "桌游小编", Date = "2026-12-07 10:00:00.0" },
        };

        /// <summary>The info page's banner ads (adType 1), in their slots.</summary>
        public readonly List<JsonObject> Ads = new List<JsonObject>
        {
            new JsonObject { ["adOrder"] = 1, ["adImageUrl"] = "http://wd.boardgame-service.example/ads/1.png", ["adUrl"] = "http://wd.boardgame-service.example/ads/1.html", ["adContent"] = "新游上线" },
            new JsonObject { ["adOrder"] = 2, ["adImageUrl"] = "http://wd.boardgame-service.example/ads/2.png", ["adUrl"] = "http://wd.boardgame-service.example/ads/2.html", ["adContent"] = "周末赛事" },
        };

        static readonly Dictionary<int, CatalogueEntry> Catalogue = new Dictionary<int, CatalogueEntry>
        {
            [1] = new CatalogueEntry { MinDuration = 30, MaxDuration = 45, Difficulty = 2, Grade = 7.4, Description = "拼接地图板块，建造城市、道路和修道院。" },
            [2] = new CatalogueEntry { MinDuration = 45, MaxDuration = 60, Difficulty = 2, Grade = 6.7, Description = "竞拍港务长，押注货船能否靠港。" },
            [3] = new CatalogueEntry { MinDuration = 30, MaxDuration = 30, Difficulty = 2, Grade = 7.5, Description = "收集宝石，购买发展卡，吸引贵族。" },
            [4] = new CatalogueEntry { MinDuration = 30, MaxDuration = 45, Difficulty = 2, Grade = 7.8, Description = "从工厂取砖，铺满自己的墙面。" },
            [5] = new CatalogueEntry { MinDuration = 60, MaxDuration = 120, Difficulty = 2, Grade = 7.1, Description = "采集资源，修路建村，交易致富。" },
            [6] = new CatalogueEntry { MinDuration = 30, MaxDuration = 45, Difficulty = 1, Grade = 7.0, Description = "摆放园区板块，建设熊熊乐园。" },
            [7] = new CatalogueEntry { MinDuration = 30, MaxDuration = 30, Difficulty = 2, Grade = 7.5, Description = "一人扮演开膛手杰克，一人扮演侦探。" },
            [8] = new CatalogueEntry { MinDuration = 30, MaxDuration = 30, Difficulty = 3, Grade = 8.1, Description = "两人对决，经历三个时代发展文明。" },
            [9] = new CatalogueEntry { MinDuration = 30, MaxDuration = 30, Difficulty = 2, Grade = 7.6, Description = "构筑牌库，扩张领地。" },
            [10] = new CatalogueEntry { MinDuration = 45, MaxDuration = 45, Difficulty = 2, Grade = 7.1, Description = "拍卖名画，炒高身价。" },
            [11] = new CatalogueEntry { MinDuration = 30, MaxDuration = 30, Difficulty = 1, Grade = 7.6, Description = "正义与邪恶的阵营对抗。" },
            [12] = new CatalogueEntry { MinDuration = 20, MaxDuration = 20, Difficulty = 1, Grade = 7.4, Description = "移动工人，建造高塔，登顶获胜。" },
            [13] = new CatalogueEntry { MinDuration = 20, MaxDuration = 20, Difficulty = 1, Grade = 7.2, Description = "把情书送到公主手中。" },
            [14] = new CatalogueEntry { MinDuration = 30, MaxDuration = 45, Difficulty = 1, Grade = 6.9, Description = "劫取生辰纲，谈判分赃。" },
            [15] = new CatalogueEntry { MinDuration = 20, MaxDuration = 60, Difficulty = 2, Grade = 7.1, Description = "选择角色，建造城区。" },
            [16] = new CatalogueEntry { MinDuration = 30, MaxDuration = 30, Difficulty = 1, Grade = 5.5, Description = "出同色或同数的牌，先出完者胜。" },
            [17] = new CatalogueEntry { MinDuration = 30, MaxDuration = 30, Difficulty = 1, Grade = 6.6, Description = "矮人挖金矿，小心破坏者。" },
            [18] = new CatalogueEntry { MinDuration = 40, MaxDuration = 50, Difficulty = 2, Grade = 7.3, Description = "收集能量球，打造发明引擎。" },
            [19] = new CatalogueEntry { MinDuration = 30, MaxDuration = 45, Difficulty = 2, Grade = 7.4, Description = "交换香料，完成订单。" },
        };

        int nextUpload = 1;
        readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>();
        readonly Dictionary<int, HashSet<int>> heldHonors = new Dictionary<int, HashSet<int>>();
        // game id -> user id -> 1 recommends, -1 does not
        readonly Dictionary<int, Dictionary<int, int>> recommendations = new Dictionary<int, Dictionary<int, int>>();
        // game id -> its comments, oldest first
        readonly Dictionary<int, List<JsonObject>> comments = new Dictionary<int, List<JsonObject>>();

        /// <summary>Puts a news item on top of the feed: a web page, or with a game id the battle report whose record file is at url.</summary>
        public NewsItem AddNews(string title, string url, int gameId = 0)
        {
            lock (Sync)
            {
                NewsItem n = new NewsItem
                {
                    Id = News.Count == 0 ? 1 : News.Max(x => x.Id) + 1, Title = title, Url = url, Type = gameId > 0 ? 2 : 1, GameId = gameId,
                    Owner = "桌游小编", Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.f"),
                };
                News.Insert(0, n);
                return n;
            }
        }

        /// <summary>The uploaded file at that address (null when there is none).</summary>
        public byte[] Upload(string url)
        {
            lock (Sync)
                return uploads.TryGetValue(url, out byte[] data) ? data : null;
        }

        /// <summary>Gives a player a title (by its id in Honors).</summary>
        public void GiveHonor(int userId, int honorId)
        {
            lock (Sync)
                HonorsOf(userId).Add(honorId);
        }

        HashSet<int> HonorsOf(int userId)
        {
            if (!heldHonors.TryGetValue(userId, out HashSet<int> held))
                heldHonors[userId] = held = new HashSet<int> { 1 };
            return held;
        }

        // a player's own code to hand on (RegisterService's invitationcode of those who join through it)
        static string PromotionCode(User u) => "WD" + u.Id;

        /// <summary>FileUpload: the form's file (the client's userid with it) is kept and its address answered.</summary>
        internal string FileUpload(Dictionary<string, string> form)
        {
            lock (Sync)
            {
                if (!form.TryGetValue("userid", out string id) || !int.TryParse(id, out int uid) || !users.TryGetValue(uid, out User me))
                    return Services.Fail("请先登录");
                byte[] data;
                try
                {
                    data = Convert.FromBase64String(form.TryGetValue("file", out string file) ? file : "");
                }
                catch (FormatException)
                {
                    data = Array.Empty<byte>();
                }
                if (data.Length == 0)
                    return Services.Fail("上传的文件为空");
                string url = IconHost + uid + "-" + nextUpload++ + ".png";
                uploads[url] = data;
                Log($"user {me.Nickname}({me.Id}) uploads {data.Length} bytes: {url}");
                return Services.Ok(new JsonObject { ["url"] = url });
            }
        }

        /// <summary>The waoapi services of the profile; null for the others.</summary>
        string ProfileService(string service, JsonObject q, User me)
        {
            switch (service)
            {
                case "ModifyNicknameService":
                {
                    string nick = Services.Str(q, "nickname");
                    if (nick.Length == 0)
                        return Services.Fail("昵称不可为空");
                    if (me.Stone < NicknameCost)
                        return Services.Fail("宝石不足");
                    me.Stone -= NicknameCost;
                    Log($"user {me.Nickname}({me.Id}) is now called {nick} ({NicknameCost} diamonds)");
                    me.Nickname = nick;
                    return Services.Ok();
                }
                case "ModifyIconService":
                {
                    string url = Services.Str(q, "iconurl");
                    if (!uploads.ContainsKey(url))
                        return Services.Fail("头像不存在");
                    // a VIP changes it for free
                    int cost = IsVip(me.Id) ? 0 : IconCost;
                    if (me.Stone < cost)
                        return Services.Fail("宝石不足");
                    me.Stone -= cost;
                    me.IconUrl = url;
                    Log($"user {me.Nickname}({me.Id}) wears the icon {url} ({cost} diamonds)");
                    return Services.Ok();
                }
                case "GetAllUserHonor":
                    return Services.Ok(new JsonArray(HonorsOf(me.Id).OrderBy(h => h)
                        .Select(h => (JsonNode)new JsonObject { ["honorid"] = h, ["title"] = Honors[h] }).ToArray()));
                case "ActiveUserHonor":
                {
                    int honor = Services.Int(q, "honorid", -1);
                    if (honor != -1 && !HonorsOf(me.Id).Contains(honor))
                        return Services.Fail("未获得该称号");
                    me.Title = honor == -1 ? "" : Honors[honor];
                    Log($"user {me.Nickname}({me.Id}) wears the title \"{me.Title}\"");
                    return Services.Ok();
                }
            }
            return null;
        }

        /// <summary>The game's catalogue page with its recommendations, as that user sees it.</summary>
        void AddCatalogue(JsonObject item, GameInfo g, int userId)
        {
            CatalogueEntry c = Catalogue[g.Id];
            recommendations.TryGetValue(g.Id, out Dictionary<int, int> votes);
            item["gameMinDuration"] = c.MinDuration;
            item["gameMaxDuration"] = c.MaxDuration;
            item["gameDifficultyIndex"] = c.Difficulty;
            item["gameGrade"] = c.Grade;
            item["gameDescription"] = c.Description;
            item["gameIntro"] = c.Description;
            item["commentNum"] = comments.TryGetValue(g.Id, out List<JsonObject> said) ? said.Count : 0;
            item["recommendStatus"] = votes != null && votes.TryGetValue(userId, out int mine) ? mine : 0;
            item["recommendNum"] = votes?.Values.Count(v => v == 1) ?? 0;
            item["unRecommendNum"] = votes?.Values.Count(v => v == -1) ?? 0;
        }

        /// <summary>
        /// The encyclopaedia's filters: players 1..8 (9 is more than 8), a play time (durationGreater 2: longer than it),
        /// difficulty; 0 is no limit.
        /// </summary>
        static bool Fits(GameInfo g, int players, int duration, int durationGreater, int difficulty)
        {
            CatalogueEntry c = Catalogue[g.Id];
            if (players > 0 && (players > 8 ? g.MaxPlayers <= 8 : players < g.MinPlayers || players > g.MaxPlayers))
                return false;
            if (duration > 0 && (durationGreater == 2 ? c.MaxDuration <= duration : duration < c.MinDuration || duration > c.MaxDuration))
                return false;
            return difficulty == 0 || c.Difficulty == difficulty;
        }

        static JsonNode NewsJson(NewsItem n) => new JsonObject
        {
            // a battle report's record address goes encrypted, as the client decrypts it
            ["id"] = n.Id, ["infoTitle"] = n.Title, ["infoTitleImageUrl"] = n.ImageUrl, ["infoUrl"] = n.Type == 1 ? n.Url : Des.Encrypt(n.Url), ["infoOwnerId"] = 0,
            ["infoOwner"] = n.Owner, ["infoCreateDate"] = n.Date, ["commentNum"] = 0, ["infoType"] = n.Type, ["gameid"] = n.GameId,
        };

        /// <summary>The BoardGame services of the content; null for the others.</summary>
        string ContentService(string service, Dictionary<string, string> form)
        {
            int F(string k, int def = 0) => form.TryGetValue(k, out string v) && int.TryParse(v, out int n) ? n : def;
            switch (service)
            {
                case "encyclopaedia/GetBoardGamesInfo":
                {
                    int page = Math.Max(1, F("page", 1));
                    int limit = Math.Max(1, F("limit", 15));
                    int user = F("userId", -1);
                    JsonArray content = new JsonArray(GameInfo.All
                        .Where(g => Fits(g, F("gamePlayer"), F("gameDuration"), F("durationGreater", 1), F("gameDifficultyIndex")))
                        .Skip((page - 1) * limit).Take(limit).Select(g => (JsonNode)GameItemJson(g, user)).ToArray());
                    return Services.Plain(new JsonObject { ["fromType"] = F("gameType", 1), ["page"] = page, ["content"] = content });
                }
                case "encyclopaedia/GetBoardGameInfo":
                {
                    GameInfo g = GameInfo.Get(F("boardGameId"));
                    return g == null ? Services.Fail("游戏不存在") : Services.Plain(GameItemJson(g, F("userid", -1)));
                }
                case "encyclopaedia/RecommendBoardGame":
                {
                    GameInfo g = GameInfo.Get(F("boardGameId"));
                    int user = F("userid", -1);
                    int status = F("recommendStatus");
                    if (g == null)
                        return Services.Fail("游戏不存在");
                    if (!users.ContainsKey(user))
                        return Services.Fail("请先登录");
                    if (!recommendations.TryGetValue(g.Id, out Dictionary<int, int> votes))
                        recommendations[g.Id] = votes = new Dictionary<int, int>();
                    if (status == 0)
                        votes.Remove(user);
                    else
                        votes[user] = status > 0 ? 1 : -1;
                    JsonObject item = new JsonObject();
                    AddCatalogue(item, g, user);
                    return Services.Plain(new JsonObject
                    {
                        ["recommendStatus"] = item["recommendStatus"].DeepClone(), ["recommendNum"] = item["recommendNum"].DeepClone(),
                        ["unRecommendNum"] = item["unRecommendNum"].DeepClone(),
                    });
                }
                case "encyclopaedia/FuzzySearchByName":
                {
                    // type 1 the games, 2 the news
                    int type = F("type", 1);
                    string cond = form.TryGetValue("condition", out string c) ? c : "";
                    JsonArray content = type == 1
                        ? new JsonArray(GameInfo.All.Where(g => cond.Length > 0 && (g.ChineseName.Contains(cond) || g.Name.Contains(cond, StringComparison.OrdinalIgnoreCase)))
                            .Select(g => (JsonNode)GameItemJson(g)).ToArray())
                        : new JsonArray(News.Where(n => cond.Length > 0 && n.Title.Contains(cond)).Select(NewsJson).ToArray());
                    return Services.Plain(new JsonObject { ["type"] = type, ["page"] = 1, ["content"] = content });
                }
                case "encyclopaedia/GetBoardGameComments":
                {
                    int page = Math.Max(1, F("page", 1));
                    int limit = Math.Max(1, F("limit", 15));
                    comments.TryGetValue(F("boardGameId"), out List<JsonObject> said);
                    JsonArray content = new JsonArray((said ?? new List<JsonObject>()).AsEnumerable().Reverse().Skip((page - 1) * limit).Take(limit)
                        .Select(x => x.DeepClone()).ToArray());
                    return Services.Plain(new JsonObject { ["page"] = page, ["content"] = content });
                }
                case "encyclopaedia/CommentOnBoardGame":
                {
                    GameInfo g = GameInfo.Get(F("boardGameId"));
                    string text = form.TryGetValue("comment", out string t) ? t.Trim() : "";
                    if (g == null)
                        return Services.Fail("游戏不存在");
                    if (!users.TryGetValue(F("userid", -1), out User u))
                        return Services.Fail("请先登录");
                    if (text.Length == 0)
                        return Services.Fail("评论内容不能为空");
                    if (!comments.TryGetValue(g.Id, out List<JsonObject> said))
                        comments[g.Id] = said = new List<JsonObject>();
                    said.Add(new JsonObject { ["userid"] = u.Id, ["nickname"] = u.Nickname, ["comment"] = text, ["createDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm") });
                    Log($"user {u.Nickname}({u.Id}) comments on {g.Name}: {text}");
                    return Services.Plain(new JsonObject { ["commentNum"] = said.Count });
                }
                case "advertising/GetAds":
                    return Services.Plain(new JsonArray(Ads.Select(a => a.DeepClone()).ToArray()));
                case "infomation/GetInfomations":
                {
                    int page = Math.Max(1, F("page", 1));
                    int limit = Math.Max(1, F("limit", 15));
                    JsonArray content = new JsonArray(News.Skip((page - 1) * limit).Take(limit).Select(NewsJson).ToArray());
                    return Services.Plain(new JsonObject { ["page"] = page, ["content"] = content });
                }
            }
            return null;
        }
    }
}
