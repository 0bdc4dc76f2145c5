// Stand-in for the game server's social part: the gangsdk friend services, invitations, and the MiPush service that delivers pushes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>An invitation into a room, pushed to the invited player; its state 0 open, 1 accepted, 2 refused.</summary>
    public class Invite
    {
        public int Id;
        public int FromId;
        public int ToId;
        public int RoomId;
        public int State;
    }

    public partial class Server
    {
        // friendships both ways, and the private messages
        readonly Dictionary<int, HashSet<int>> friends = new Dictionary<int, HashSet<int>>();
        readonly List<FriendMessage> friendMessages = new List<FriendMessage>();
        readonly Dictionary<int, Invite> invites = new Dictionary<int, Invite>();
        int nextInviteId = 1;
        // the gold a loudspeaker message costs (speak_louder_cost of the config)
        const int LouderCost = 10;
        volatile bool stopped;
        // MiPush: the pushes waiting for each account (the user id the client registers)
        readonly Dictionary<string, List<JsonObject>> pushQueues = new Dictionary<string, List<JsonObject>>();

        class FriendMessage
        {
            public int From, To, Type, VoiceTime;
            public string Text;
            public long Time;
        }

        public Invite GetInvite(int id)
        {
            lock (Sync)
                return invites.TryGetValue(id, out Invite i) ? i : null;
        }

        HashSet<int> FriendsOf(int userId)
        {
            if (!friends.TryGetValue(userId, out HashSet<int> set))
                friends[userId] = set = new HashSet<int>();
            return set;
        }

        // ---------- gangsdk: friends and private chat ----------

        internal string Gangsdk(string service, Dictionary<string, string> form)
        {
            JsonObject q;
            try
            {
                q = JsonNode.Parse(Des.Decrypt(form.TryGetValue("json", out string j) ? j : "", Des.GangsdkKey)) as JsonObject;
            }
            catch (Exception e) when (e is FormatException || e is System.Security.Cryptography.CryptographicException || e is System.Text.Json.JsonException)
            {
                return GangsdkAnswer(0, "请求无法解析");
            }
            lock (Sync)
            {
                // the login names the user as the game's "gameuserid", the other services as "userid"
                if (!users.TryGetValue(Services.Int(q, "userid", Services.Int(q, "gameuserid", -1)), out User me))
                    return GangsdkAnswer(0, "请先登录");
                int friendId = Services.Int(q, "friendid", -1);
                switch (service)
                {
                    case "user/LoginService":
                        Log($"gangsdk login: {me.Nickname}({me.Id})");
                        return GangsdkAnswer(1, "");
                    case "friend/AddFriendForGameService":
                        if (!users.TryGetValue(friendId, out User f))
                            return GangsdkAnswer(0, "该玩家不存在");
                        if (f.Id == me.Id)
                            return GangsdkAnswer(0, "不能添加自己为好友");
                        FriendsOf(me.Id).Add(f.Id);
                        FriendsOf(f.Id).Add(me.Id);
                        Log($"friends: {me.Nickname}({me.Id}) and {f.Nickname}({f.Id})");
                        return GangsdkAnswer(1, "");
                    case "friend/GetFriendListFromGameService":
                        return GangsdkAnswer(1, "", new JsonArray(FriendsOf(me.Id).OrderBy(id => id).Select(id => (JsonNode)FriendJson(users[id], null)).ToArray()));
                    case "friend/GetFriendChatListFromGameService":
                    {
                        // the friends with messages either way, the latest conversation first, with its last line
                        var lasts = friendMessages.Where(m => m.From == me.Id || m.To == me.Id)
                            .GroupBy(m => m.From == me.Id ? m.To : m.From).Select(g => g.Last()).Reverse();
                        return GangsdkAnswer(1, "", new JsonArray(lasts.Select(m => (JsonNode)FriendJson(users[m.From == me.Id ? m.To : m.From], m.Text)).ToArray()));
                    }
                    case "friend/GetFriendMessageListFromGameService":
                        return GangsdkAnswer(1, "", new JsonArray(friendMessages
                            .Where(m => (m.From == me.Id && m.To == friendId) || (m.From == friendId && m.To == me.Id))
                            .Select(m => (JsonNode)new JsonObject
                            {
                                ["userid"] = m.From, ["messagetype"] = m.Type, ["message"] = m.Text, ["voicetime"] = m.VoiceTime, ["createtime"] = m.Time,
                            }).ToArray()));
                    case "friend/SendMessageFromGameService":
                    {
                        if (!FriendsOf(me.Id).Contains(friendId))
                            return GangsdkAnswer(0, "对方还不是你的好友");
                        int type = Services.Int(q, "messagetype", 1);
                        string text = Services.Str(q, "message");
                        if (type == 1 && text.Length == 0)
                            return GangsdkAnswer(0, "消息不能为空");
                        friendMessages.Add(new FriendMessage
                        {
                            From = me.Id, To = friendId, Type = type, Text = text, VoiceTime = Services.Int(q, "voicetime"),
                            Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                        });
                        Log($"friend message: {me.Nickname}({me.Id}) -> {friendId}: {text}");
                        return GangsdkAnswer(1, "");
                    }
                    default:
                        return GangsdkAnswer(1, "");
                }
            }
        }

        static JsonObject FriendJson(User u, string lastMessage)
        {
            return new JsonObject
            {
                ["friendid"] = u.Id, ["gameuserid"] = u.Id, ["nickname"] = u.Nickname, ["iconurl"] = u.IconUrl, ["message"] = lastMessage ?? "",
            };
        }

        // the gangsdk answer: {"json": DES (gangsdk key) of {"status","message","data"}}
        static string GangsdkAnswer(int status, string message, JsonNode data = null)
        {
            JsonObject inner = new JsonObject { ["status"] = status, ["message"] = message, ["data"] = data };
            return new JsonObject { ["json"] = Des.Encrypt(inner.ToJsonString(JsonOptions), Des.GangsdkKey) }.ToJsonString(JsonOptions);
        }

        // ---------- invitations ----------

        /// <summary>The users whose app holds its loudspeaker channel open, but me.</summary>
        JsonArray RecentOnlineUsers(User me)
        {
            return new JsonArray(xmpp.LouderUsers().Where(id => id != me.Id && users.ContainsKey(id)).Distinct().OrderBy(id => id).Select(id =>
            {
                User u = users[id];
                return (JsonNode)new JsonObject
                {
                    ["userid"] = u.Id, ["nickname"] = u.Nickname, ["iconurl"] = u.IconUrl, ["gold"] = u.Gold, ["stone"] = u.Stone, ["meili"] = u.Meili,
                };
            }).ToArray());
        }

        /// <summary>Invites those users into the room: each gets a MiPush invitation (pushtype 1).</summary>
        string InviteInto(User me, IEnumerable<int> targets, JsonObject q)
        {
            if (!rooms.TryGetValue(Services.Int(q, "roomid"), out Room r))
                return Services.Fail("房间不存在");
            int n = 0;
            foreach (int id in targets.Where(id => users.ContainsKey(id) && id != me.Id).Distinct())
            {
                Invite invite = new Invite { Id = nextInviteId++, FromId = me.Id, ToId = id, RoomId = r.Id };
                invites[invite.Id] = invite;
                PushTo(id.ToString(), $"{me.Nickname}邀请你一起玩{Services.Str(q, "gamename")}", new JsonObject
                {
                    ["pushtype"] = "1", ["inviteid"] = invite.Id.ToString(), ["fromid"] = me.Id.ToString(), ["fromnick"] = me.Nickname,
                    ["gameid"] = r.GameId.ToString(), ["gamename"] = Services.Str(q, "gamename"), ["invitetype"] = Services.Int(q, "invitetype").ToString(),
                    ["roomid"] = r.Id.ToString(), ["roomname"] = Services.Str(q, "roomname"), ["password"] = Services.Str(q, "password"),
                });
                n++;
            }
            Log($"invite: {me.Nickname}({me.Id}) invites {n} player(s) into room {r.Id}");
            return null;
        }

        void UpdateInvite(JsonObject q)
        {
            if (invites.TryGetValue(Services.Int(q, "inviteid"), out Invite i))
            {
                i.State = Services.Int(q, "invitestate");
                Log($"invite {i.Id}: {(i.State == 1 ? "accepted" : i.State == 2 ? "refused" : "state " + i.State)}");
            }
        }

        // ---------- MiPush ----------

        /// <summary>
        /// Pushes a message to the device that registered that account: description is the alert text, extra the
        /// string fields the app reads (pushtype 1 invitation, 2 broadcast, 4 battle report).
        /// </summary>
        public void PushTo(string account, string description, JsonObject extra)
        {
            lock (Sync)
            {
                // Pushes are only queued in memory for the account here and wait until that device
                // pulls them through MiPush; the MiPush service itself delivers pushes to the
                // device. A queue that is never pulled keeps growing.
                if (!pushQueues.TryGetValue(account, out List<JsonObject> queue))
                    pushQueues[account] = queue = new List<JsonObject>();
                queue.Add(new JsonObject { ["description"] = description, ["extra"] = extra });
                Monitor.PulseAll(Sync);
            }
        }

        /// <summary>The device's pull: the pushes waiting for the account, waiting up to 20 s for one.</summary>
        internal string MiPush(string service, Dictionary<string, string> form)
        {
            string account = form.TryGetValue("account", out string a) ? a : "";
            DateTime until = DateTime.UtcNow.AddSeconds(20);
            lock (Sync)
            {
                List<JsonObject> queue;
                while (!pushQueues.TryGetValue(account, out queue) || queue.Count == 0)
                {
                    TimeSpan left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || stopped)
                        return "[]";
                    Monitor.Wait(Sync, left < TimeSpan.FromSeconds(1) ? left : TimeSpan.FromSeconds(1));
                }
                JsonArray list = new JsonArray(queue.Select(m => (JsonNode)m.DeepClone()).ToArray());
                queue.Clear();
                return list.ToJsonString(JsonOptions);
            }
        }
    }
}
