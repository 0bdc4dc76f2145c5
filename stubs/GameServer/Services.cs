// Stand-in for the game server: the HTTP services the client's WebManager names (waoapi DES-JSON, BoardGame and mns forms, gangsdk).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    static class Des
    {
        // the keys as the client's DESEncrypt has them; DES uses their first 8 bytes, ECB, PKCS7
        public const string Key = "DES_KEY_PLACEHOLDER";
        public const string GangsdkKey = "GANGSDK_KEY_PLACEHOLDER";

        static DES Make(string key)
        {
            DES des = DES.Create();
            des.Key = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            return des;
        }

        public static string Encrypt(string text, string key = Key)
        {
            using DES des = Make(key);
            return Convert.ToBase64String(des.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7));
        }

        public static string Decrypt(string base64, string key = Key)
        {
            using DES des = Make(key);
            return Encoding.UTF8.GetString(des.DecryptEcb(Convert.FromBase64String(base64), PaddingMode.PKCS7));
        }
    }

    static class Services
    {
        // WebStatus numbers of src/WebStatus.cs
        const int Failed = 0, Success = 1, ServerError = 2, UserUnRegist = 3;

        /// <summary>The answer's text, or in file an uploaded file's bytes.</summary>
        public static string Handle(Server server, HttpRequest req, out int status, out byte[] file)
        {
            status = 200;
            file = null;
            string path = req.Path;
            int i;
            if ((i = path.IndexOf("/waoapi/", StringComparison.Ordinal)) >= 0)
                return server.Waoapi(path.Substring(i + 8), req);
            if ((i = path.IndexOf("/BoardGame/", StringComparison.Ordinal)) >= 0)
                return server.Board(path.Substring(i + 11), req.Form());
            if ((i = path.IndexOf("/mns/", StringComparison.Ordinal)) >= 0)
                return server.Mns(path.Substring(i + 5), req.Form());
            if ((i = path.IndexOf("/gangsdk/api/", StringComparison.Ordinal)) >= 0)
                return server.Gangsdk(path.Substring(i + 13), req.Form());
            if ((i = path.IndexOf("/mipush/", StringComparison.Ordinal)) >= 0)
                return server.MiPush(path.Substring(i + 8), req.Form());
            if ((i = path.IndexOf("/record/", StringComparison.Ordinal)) >= 0)
                return server.RecordFile(path.Substring(i + 8), out status);
            if ((i = path.IndexOf("/upload/icon/", StringComparison.Ordinal)) >= 0 && (file = server.Upload(Server.IconHost + path.Substring(i + 13))) != null)
                return "";
            status = 404;
            return "{}";
        }

        /// <summary>waoapi answer: {"status","msg","data": base64 DES of the data JSON, or null}.</summary>
        public static string Answer(int status, string msg, JsonNode data = null)
        {
            return new JsonObject
            {
                ["status"] = status, ["msg"] = msg ?? "", ["data"] = data == null ? null : Des.Encrypt(data.ToJsonString(Server.JsonOptions)),
            }.ToJsonString(Server.JsonOptions);
        }

        public static string Ok(JsonNode data = null) => Answer(Success, "", data);
        public static string Fail(string msg) => Answer(Failed, msg);
        public static string Error(string msg, JsonNode data = null) => Answer(ServerError, msg, data);
        public static string Unregistered(string msg) => Answer(UserUnRegist, msg);

        /// <summary>BoardGame answer: plain JSON data.</summary>
        public static string Plain(JsonNode data) => new JsonObject { ["status"] = Success, ["msg"] = "", ["data"] = data }.ToJsonString(Server.JsonOptions);

        public static int Int(JsonObject o, string key, int def = 0)
        {
            if (o?[key] is not JsonValue v)
                return def;
            if (v.TryGetValue(out int i))
                return i;
            if (v.TryGetValue(out long l))
                return (int)l;
            if (v.TryGetValue(out double d))
                return (int)d;
            if (v.TryGetValue(out bool b))
                return b ? 1 : 0;
            if (v.TryGetValue(out string s) && int.TryParse(s, out i))
                return i;
            if (v.GetValueKind() == JsonValueKind.Number)
                return (int)v.GetValue<double>();
            return def;
        }

        public static bool Bool(JsonObject o, string key, bool def = false)
        {
            if (o?[key] is not JsonValue v)
                return def;
            switch (v.GetValueKind())
            {
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return Int(o, key) != 0;
                default: return def;
            }
        }

        public static string Str(JsonObject o, string key, string def = "")
        {
            if (o?[key] is not JsonValue v)
                return def;
            return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString(Server.JsonOptions);
        }
    }

    public partial class Server
    {
        readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        readonly HashSet<string> checkedPhones = new HashSet<string>();
        readonly Random random = new Random();

        /// <summary>The last SMS code sent to that phone number (it is also printed).</summary>
        public string SmsCode(string phone)
        {
            lock (Sync)
                return smsCodes.TryGetValue(phone, out string c) ? c : null;
        }

        // ---------- mns: SMS codes ----------

        internal string Mns(string service, Dictionary<string, string> form)
        {
            string phone = form.TryGetValue("phonenum", out string p) ? p : "";
            lock (Sync)
            {
                bool known = users.Values.Any(u => u.Account == phone || u.Phone == phone);
                switch (service)
                {
                    case "SendCode":
                    case "SendForgetCode":
                    case "SendBindPhone":
                    {
                        if (phone.Length == 0)
                            return CodeAnswer(0, "电话号码不能为空");
                        if (service == "SendCode" && known)
                            return CodeAnswer(0, "该手机号已注册");
                        if (service == "SendForgetCode" && !known)
                            return CodeAnswer(0, "该手机号未注册");
                        string code = random.Next(100000, 1000000).ToString();
                        smsCodes[phone] = code;
                        checkedPhones.Remove(phone);
                        Log($"SMS to {phone}: code {code}");
                        return CodeAnswer(1, "");
                    }
                    case "CheckCode":
                    {
                        string code = form.TryGetValue("code", out string c) ? c : "";
                        if (!smsCodes.TryGetValue(phone, out string sent) || sent != code)
                            return CodeAnswer(0, "验证码错误");
                        checkedPhones.Add(phone);
                        return CodeAnswer(1, "");
                    }
                }
            }
            return CodeAnswer(0, "未知服务");
        }

        static string CodeAnswer(int status, string message) => new JsonObject { ["status"] = status, ["message"] = message }.ToJsonString(Server.JsonOptions);

        // ---------- BoardGame: the game catalogue ----------

        JsonObject GameItemJson(GameInfo g, int userId = -1)
        {
            int online = rooms.Values.Where(r => r.GameId == g.Id).Sum(r => r.Members.Count(m => !m.Robot));
            JsonObject item = new JsonObject
            {
                ["id"] = g.Id, ["gameLaunchId"] = g.Id, ["gameNameCh"] = g.ChineseName, ["gameNameEn"] = g.Name,
                ["gameMinPlayer"] = g.MinPlayers, ["gameOptimumPlayer"] = g.MinPlayers, ["gameMaxPlayer"] = g.MaxPlayers,
                ["gameMinDuration"] = 20, ["gameMaxDuration"] = 60, ["gameGrade"] = 8.5, ["gameDifficultyIndex"] = 2,
                ["commentNum"] = 0, ["gameIcon"] = "", ["gameCover"] = "", ["gameIntro"] = "", ["gameDescription"] = "",
                ["gameVideoUrl"] = "", ["gameRuleUrl"] = "", ["gameOnlineNum"] = online, ["gameBelongType"] = 1,
                ["unLocked"] = Unlocked(userId, g.Id), ["markType"] = 0, ["gameRanking"] = g.Id, ["recommendStatus"] = 0,
                ["recommendNum"] = 0, ["unRecommendNum"] = 0,
            };
            AddCatalogue(item, g, userId);
            return item;
        }

        internal string Board(string service, Dictionary<string, string> form)
        {
            int F(string k, int def = 0) => form.TryGetValue(k, out string v) && int.TryParse(v, out int n) ? n : def;
            lock (Sync)
            {
                string page = ContentService(service, form);
                if (page != null)
                    return page;
                switch (service)
                {
                    case "encyclopaedia/GetBoardGameInner":
                        return Services.Plain(new JsonObject { ["gameRuleUrl"] = GameInfo.Get(F("boardGameId")) == null ? "" : RuleUrl(F("boardGameId")) });
                    case "encyclopaedia/GetGameUnlockCost":
                        return Services.Plain(UnlockCostJson(F("boardGameId")));
                    case "encyclopaedia/CheckGameUnlocked":
                        return Services.Plain(new JsonObject { ["unLocked"] = Unlocked(F("userId", -1), F("boardGameId")) });
                    default:
                        // information pages and comments: nothing to show
                        return Services.Plain(new JsonObject { ["type"] = 1, ["page"] = Math.Max(1, F("page", 1)), ["content"] = new JsonArray() });
                }
            }
        }

        // ---------- waoapi ----------

        internal string Waoapi(string service, HttpRequest req)
        {
            if (service == "FileUpload")
                return FileUpload(req.Form());

            JsonObject q;
            try
            {
                string raw = req.BodyText.Trim();
                if (raw.IndexOf('%') >= 0)
                    raw = Uri.UnescapeDataString(raw);
                q = JsonNode.Parse(Des.Decrypt(raw)) as JsonObject ?? new JsonObject();
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException || e is JsonException)
            {
                Log($"waoapi {service}: unreadable request");
                return Services.Error("请求无法解析");
            }

            lock (Sync)
            {
                int uid = Services.Int(q, "userid", -1);
                users.TryGetValue(uid, out User me);
                int gameId = Services.Int(q, "gameid");
                switch (service)
                {
                    case "GetSysConfigService":
                        return Services.Ok(SysConfig(Services.Int(q, "version")));
                    case "LoginService":
                        return Login(q);
                    case "RegisterService":
                        return Register(q);
                    case "ForgetPwdService":
                    {
                        string phone = Services.Str(q, "phonenum");
                        User u = users.Values.FirstOrDefault(x => x.Account == phone || x.Phone == phone);
                        if (u == null)
                            return Services.Fail("该手机号未注册");
                        if (!smsCodes.TryGetValue(phone, out string code) || code != Services.Str(q, "checkcode"))
                            return Services.Fail("验证码错误");
                        u.PasswordMd5 = Services.Str(q, "newpwd");
                        Log($"user {u.Nickname}({u.Id}) resets the password");
                        return Services.Ok();
                    }
                    case "ChangeActiveService":
                        if (me != null)
                        {
                            me.Active = Services.Int(q, "actived") == 1;
                            Log($"user {me.Nickname}({me.Id}) is {(me.Active ? "back" : "away")}");
                        }
                        return Services.Ok();
                    case "UpdateInviteStateService":
                        UpdateInvite(q);
                        return Services.Ok();
                    case "UpdateLocationService":
                        Log($"user {uid} is at {Services.Str(q, "latitude")},{Services.Str(q, "longitude")}");
                        return Services.Ok();
                }

                if (me == null)
                    return Services.Fail("请先登录");
                string kept = RecordService(service, q, me, gameId);
                if (kept != null)
                    return kept;
                string economy = Economy(service, q, me);
                if (economy != null)
                    return economy;

                string profile = ProfileService(service, q, me);
                if (profile != null)
                    return profile;
                switch (service)
                {
                    case "QueryUserInfoService":
                    {
                        int target = Services.Int(q, "targetuserid", me.Id);
                        return users.TryGetValue(target, out User t) ? Services.Ok(UserJson(t)) : Services.Fail("用户不存在");
                    }
                    case "ModifyPwdService":
                        // a QQ/WeChat account had no password of its own: it sets one after binding a phone
                        if (!ThirdParty(me.LoginType) && Services.Str(q, "oldpwd") != me.PasswordMd5)
                            return Services.Fail("原密码错误");
                        me.PasswordMd5 = Services.Str(q, "newpwd");
                        Log($"user {me.Nickname}({me.Id}) changes the password");
                        return Services.Ok();
                    case "BindPhonenumService":
                    {
                        string phone = Services.Str(q, "phonenum");
                        if (!smsCodes.TryGetValue(phone, out string code) || code != Services.Str(q, "checkcode"))
                            return Services.Fail("验证码错误");
                        me.Phone = phone;
                        return Services.Ok(new JsonObject { ["phonenum"] = phone });
                    }
                    case "queryInvitationCodeService":
                        return Services.Ok(new JsonObject { ["invitationcode"] = me.InvitationCode });
                    case "BindInvitationCodeService":
                        me.InvitationCode = Services.Str(q, "invitationcode");
                        return Services.Ok();
                    case "GetRedPointService":
                        return Services.Ok(new JsonObject { ["recommendrecordid"] = 0, ["friendmessageid"] = 0 });

                    // ----- rooms -----
                    case "CheckUserInRoomService":
                    {
                        Room r = RoomOf(me.Id);
                        if (r == null || r.Status != 1)
                            return Services.Ok();
                        r.Find(me.Id).PendingEntry = true;
                        return Services.Ok(RoomJson(r, me));
                    }
                    case "GetRoomListService":
                    {
                        int page = Math.Max(1, Services.Int(q, "page", 1));
                        int limit = Math.Max(1, Services.Int(q, "limit", 18));
                        List<Room> list = rooms.Values.Where(r => r.GameId == gameId && !r.Ai && !r.Matched).OrderBy(r => r.Id).ToList();
                        JsonArray content = new JsonArray(list.Skip((page - 1) * limit).Take(limit).Select(r => (JsonNode)RoomItemJson(r)).ToArray());
                        int total = Math.Max(1, (list.Count + limit - 1) / limit);
                        return Services.Ok(new JsonObject { ["page"] = page, ["total"] = total, ["custom"] = new JsonObject { ["lightAchievement"] = AchievementToClaim(me, gameId) }, ["content"] = content });
                    }
                    case "GetRaceRoomListService":
                        return Services.Ok(new JsonObject { ["page"] = 1, ["total"] = 1, ["custom"] = null, ["content"] = new JsonArray() });
                    case "GetGameConfigService":
                        return Services.Ok(new JsonObject { ["gameTips"] = new JsonArray(), ["gameBountys"] = GameBountys(gameId) });
                    case "CreateRoomService":
                    {
                        if (GameInfo.Get(gameId) == null)
                            return Services.Fail("游戏不存在");
                        int maxnum = Services.Int(q, "maxnum", 2);
                        if (maxnum < 1)
                            return Services.Fail("人数错误");
                        Room r = CreateRoom(me, gameId, Services.Str(q, "title"), maxnum, Services.Int(q, "timeout"), Services.Int(q, "gamemode"),
                            Services.Int(q, "teammode"), Services.Int(q, "bountyid", -1), Services.Str(q, "password"));
                        return Services.Ok(RoomJson(r, me));
                    }
                    case "JoinRoomService":
                    {
                        if (!rooms.TryGetValue(Services.Int(q, "roomid"), out Room r))
                            return Services.Fail("房间不存在");
                        if (r.Find(me.Id) == null && r.Password != "" && r.Password != Services.Str(q, "password"))
                            return Services.Fail("密码错误");
                        if (r.Ai && r.Find(me.Id) == null)
                            return Services.Fail("不能加入机器房");
                        JoinRoom(r, me);
                        return Services.Ok(RoomJson(r, me));
                    }
                    case "FastJoinRoomService":
                    {
                        Room r = RoomOf(me.Id);
                        if (r == null)
                        {
                            r = rooms.Values.Where(x => x.GameId == gameId && !x.Ai && !x.Matched && x.Status == 0 && x.Password == "" && x.FreeSeat() >= 0)
                                .OrderByDescending(x => x.NowNum).FirstOrDefault();
                            if (r == null)
                                return Services.Fail("暂时没有可加入的房间，请创建房间");
                        }
                        JoinRoom(r, me);
                        return Services.Ok(RoomJson(r, me));
                    }
                    case "SeatService":
                    case "SeatChoiceService":
                    {
                        if (!rooms.TryGetValue(Services.Int(q, "roomid"), out Room r))
                            return Services.Fail("房间不存在");
                        if (Services.Bool(q, "isseat") && me.Gold < NeedGold(r))
                            return Services.Error("金币不足", new JsonObject { ["needgold"] = NeedGold(r) });
                        string err = Seat(r, me, Services.Bool(q, "isseat"), service == "SeatChoiceService" ? Services.Int(q, "seatnum", -1) : -1);
                        return err == null ? Services.Ok() : Services.Fail(err);
                    }
                    case "ReadyService":
                    {
                        if (!rooms.TryGetValue(Services.Int(q, "roomid"), out Room r))
                            return Services.Fail("房间不存在");
                        if (Services.Bool(q, "isready") && me.Gold < NeedGold(r))
                            return Services.Error("金币不足", new JsonObject { ["needgold"] = NeedGold(r) });
                        string err = Ready(r, me, Services.Bool(q, "isready"), Services.Bool(q, "isbot"));
                        return err == null ? Services.Ok() : Services.Fail(err);
                    }
                    case "KickUserService":
                    {
                        if (!rooms.TryGetValue(Services.Int(q, "roomid"), out Room r))
                            return Services.Fail("房间不存在");
                        string err = Kick(r, me, Services.Int(q, "kickuserid"));
                        return err == null ? Services.Ok() : Services.Fail(err);
                    }
                    case "GetLookerListService":
                    {
                        JsonArray list = new JsonArray();
                        if (rooms.TryGetValue(Services.Int(q, "roomid"), out Room r))
                            foreach (Member m in r.Spectators)
                                list.Add(new JsonObject { ["userid"] = m.UserId, ["iconurl"] = m.IconUrl, ["nickname"] = m.Nickname });
                        return Services.Ok(list);
                    }
                    case "GetUserRoomInfoService":
                    {
                        Room r = RoomOf(Services.Int(q, "targetuserid"));
                        return r == null || r.Ai || r.Matched
                            ? Services.Fail("该玩家不在房间中")
                            : Services.Ok(new JsonObject { ["gameid"] = r.GameId, ["roomid"] = r.Id, ["password"] = r.Password });
                    }
                    case "GetGiftListService":
                        return Services.Ok(Gifts);
                    case "SendGiftService":
                    {
                        int giftId = Services.Int(q, "giftid");
                        JsonObject gift = Gifts.OfType<JsonObject>().FirstOrDefault(g => Services.Int(g, "id") == giftId);
                        if (gift == null)
                            return Services.Fail("礼物不存在");
                        if (me.Gold < Services.Int(gift, "gold"))
                            return Services.Fail("金币不足");
                        me.Gold -= Services.Int(gift, "gold");
                        int target = Services.Int(q, "targetuserid");
                        if (users.TryGetValue(target, out User t))
                            t.Meili += Services.Int(gift, "meili");
                        if (rooms.TryGetValue(Services.Int(q, "roomid"), out Room r))
                            SendRoom(r, Envelope(SendGiftCode, new JsonObject { ["userid"] = me.Id, ["targetuserid"] = target, ["giftid"] = giftId }));
                        return Services.Ok();
                    }
                    case "SendLouderService":
                    {
                        string text = Services.Str(q, "message");
                        if (me.Gold < LouderCost)
                            return Services.Fail("金币不足");
                        me.Gold -= LouderCost;
                        JsonObject data = new JsonObject { ["nickname"] = me.Nickname, ["msg"] = text };
                        string roominfo = Services.Str(q, "roominfo");
                        if (roominfo.Length > 0)
                            data["roominfo"] = roominfo;
                        Log($"loudspeaker: {me.Nickname}({me.Id}): {text}");
                        BroadcastLouder(new JsonObject { ["data"] = data.ToJsonString(Server.JsonOptions) }.ToJsonString(Server.JsonOptions));
                        return Services.Ok();
                    }
                    case "QueryRecentOnlineUsers":
                        return Services.Ok(RecentOnlineUsers(me));
                    case "InviteUserService":
                    {
                        string err = InviteInto(me, Services.Str(q, "targetuserids").Split(',').Select(s => int.TryParse(s, out int id) ? id : -1), q);
                        return err ?? Services.Ok();
                    }
                    case "InviteRecentService":
                    {
                        // the call goes to the players online now who are not in the room yet
                        Room r = rooms.TryGetValue(Services.Int(q, "roomid"), out Room x) ? x : null;
                        string err = InviteInto(me, RecentOnlineUsers(me).Select(u => Services.Int(u as JsonObject, "userid")).Where(id => r?.Find(id) == null), q);
                        return err ?? Services.Ok(new JsonObject { ["delay"] = "60" });
                    }

                    // ----- quick match -----
                    case "GetQuickMatchInfo":
                    {
                        JsonArray games = new JsonArray(GameInfo.All.Select(g => (JsonNode)new JsonObject
                        {
                            ["goldprice"] = 0, ["stoneprice"] = 0, ["id"] = g.Id, ["iconurl"] = "", ["unlock"] = true,
                        }).ToArray());
                        JsonArray bounties = new JsonArray(Enumerable.Range(0, 4).Select(l => (JsonNode)new JsonObject
                        {
                            ["level"] = l, ["maxreward"] = 100 * l, ["unlock"] = true,
                        }).ToArray());
                        return Services.Ok(new JsonObject { ["gameInfoWithUnlocks"] = games, ["bountyInfo"] = bounties });
                    }
                    case "QuickMatchSerivce":
                    {
                        List<int> ids = (q["gameIds"] as JsonArray)?.Select(n => n is JsonValue v && v.TryGetValue(out int id) ? id : 0)
                            .Where(id => GameInfo.Get(id) != null).ToList() ?? new List<int>();
                        if (ids.Count == 0)
                            return Services.Fail("请先选择一款游戏");
                        QueueMatch(me, ids, Services.Int(q, "rivalLevel"), Services.Int(q, "gameBountyLevel"));
                        return Services.Ok(new JsonObject { ["estimatedSecond"] = 30 });
                    }
                    case "CancleMatchService":
                        CancelMatch(me);
                        return Services.Ok(new JsonObject());

                    case "GetRaceListService":
                    case "SignUpRaceService":
                    case "StartRaceService":
                    case "GetRaceGroupService":
                    case "GetRaceRewardService":
                        return RaceService(service, q, me);
                    default:
                        return Services.Ok();
                }
            }
        }

        static readonly JsonArray Gifts = new JsonArray(
            new JsonObject { ["id"] = 1, ["title"] = "鲜花", ["info"] = "魅力+1", ["iconurl"] = "", ["meili"] = 1, ["stone"] = 0, ["gold"] = 10 },
            new JsonObject { ["id"] = 2, ["title"] = "蛋糕", ["info"] = "魅力+5", ["iconurl"] = "", ["meili"] = 5, ["stone"] = 0, ["gold"] = 50 });

        // "1.2.3" -> 10203, as the client numbers its version
        static int VersionNumber(string version) => int.Parse(string.Concat(version.Split('.').Select(part => part.PadLeft(2, '0'))));

        JsonObject SysConfig(int clientVersion)
        {
            return new JsonObject
            {
                ["louder_server"] = "127.0.0.1",
                ["louder_port"] = XmppPort.ToString(),
                ["modify_nickname_cost"] = NicknameCost.ToString(),
                ["modify_icon_cost"] = IconCost.ToString(),
                ["create_room_nopwd_cost"] = "0",
                ["create_room_pwd_cost"] = "0",
                ["speak_louder_cost"] = LouderCost.ToString(),
                ["kick_user_cost"] = "0",
                ["stone_ex_gold_rate"] = StoneExGoldRate.ToString(),
                ["share_reward_gold"] = ShareRewardGold.ToString(),
                ["ad_stone_limit"] = AdStoneLimit.ToString(),
                ["ad_standings_limit"] = AdStandingsLimit.ToString(),
                ["ad_stone_count"] = AdStones.ToString(),
                ["ad_gold_count"] = AdGold.ToString(),
                ["ad_gold_limit"] = AdGoldLimit.ToString(),
                ["ad_gold_delay"] = "0",
                ["gift_daily_gold_count"] = FreeGold.ToString(),
                ["gift_daily_gold_limit"] = FreeGoldLimit.ToString(),
                ["gift_sys_gold_count"] = SysGiftGold.ToString(),
                ["gift_sys_gamecard_count"] = SysGiftCards.ToString(),
                ["is_game_open"] = true,
                ["louder_default_message"] = "欢迎来到桌游大厅",
                ["official_website"] = "http://wd.boardgame-service.example/download",
                ["welcome_pic_url"] = "",
                ["welcome_pic_delay"] = "0",
                // the share text: the record's code (DES of "userid#recordid#nickname") goes in place of $$$$$$, between the ¥ marks
                ["record_share_key"] = "复制这条消息¥$$$$$$¥打开桌游大厅，观看精彩录像",
                // a client older than the release the server offers is told of it
                ["update_info"] = Release != null && clientVersion < VersionNumber((string)Release["version"]) ? Release.DeepClone() : null,
            };
        }

        string Login(JsonObject q)
        {
            string account = Services.Str(q, "username");
            int loginType = Services.Int(q, "logintype", 1);
            if (loginType != 1 && !ThirdParty(loginType))
            {
                Log($"login: {account}: login type {loginType} (guest) is not available");
                return Services.Fail("暂不支持该登录方式，请使用手机号登录");
            }
            // a phone bound to an account logs in to it too
            User u = users.Values.FirstOrDefault(x => x.Account == account) ?? (loginType == 1 ? users.Values.FirstOrDefault(x => x.Phone == account) : null);
            if (u == null && ThirdParty(loginType))
            {
                // a QQ/WeChat account the platform has not seen yet: the client asks a nickname and registers it
                Log($"login: {account}: new {(loginType == 2 ? "QQ" : "WeChat")} account");
                return Services.Unregistered("请设置昵称");
            }
            if (u == null)
            {
                Log($"login: {account}: no such account");
                return Services.Fail("账号不存在，请先注册");
            }
            // a QQ/WeChat account logging in with its platform is checked there (its password may be one set since)
            if (!(ThirdParty(loginType) && u.LoginType == loginType) && u.PasswordMd5 != Services.Str(q, "password"))
            {
                Log($"login: {account}: wrong password");
                return Services.Fail("密码错误");
            }
            Log($"login: {u.Nickname}({u.Id}) account {account}");
            return Services.Ok(UserJson(u));
        }

        // login types 2 and 3: QQ and WeChat (the client sends the platform's open id as account)
        static bool ThirdParty(int loginType) => loginType == 2 || loginType == 3;

        string Register(JsonObject q)
        {
            string account = Services.Str(q, "username");
            int loginType = Services.Int(q, "logintype", 1);
            if (loginType != 1 && !ThirdParty(loginType))
                return Services.Fail("暂不支持该登录方式，请使用手机号注册");
            if (account.Length == 0)
                return Services.Fail("账号不能为空");
            if (users.Values.Any(x => x.Account == account))
                return Services.Fail("该手机号已注册");
            // a QQ/WeChat account is its open id, checked by that platform, not by an SMS code
            if (loginType == 1 && !checkedPhones.Contains(account))
                return Services.Fail("请先验证手机号");
            checkedPhones.Remove(account);
            User u = CreateUser(account, Services.Str(q, "password"), Services.Str(q, "nickname"));
            u.Sex = Services.Int(q, "sex");
            u.LoginType = loginType;
            // the code of the player who invited this one
            u.InvitationCode = Services.Str(q, "invitationcode");
            Log($"register: {u.Nickname}({u.Id}) account {account}");
            return Services.Ok();
        }
    }
}
