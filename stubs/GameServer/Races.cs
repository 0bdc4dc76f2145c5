// Stand-in for the game server: races (competitions): the list, sign-up, the groups, each group's room and the rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>A race of one game: players sign up (state 0), play in groups of two (state 1), the winners take the rewards (state 2).</summary>
    public class Race
    {
        public int Id;
        public int GameId;
        public string Title = "";
        public string Rule = "";
        /// <summary>0 signing up, 1 racing, 2 ended.</summary>
        public int State;
        public int CostGold;
        public int CostStone;
        public long StartTime;
        public long EndTime;
        public readonly List<int> Players = new List<int>();
        /// <summary>Rank (1 first) of each winner, set when the race ends.</summary>
        public readonly Dictionary<int, int> Ranks = new Dictionary<int, int>();
        public readonly HashSet<int> Claimed = new HashSet<int>();
        /// <summary>The room of each group (index of the group), made when one of it starts.</summary>
        public readonly Dictionary<int, int> GroupRooms = new Dictionary<int, int>();
    }

    public partial class Server
    {
        const int RaceGroupSize = 2;
        // reward of each rank: gold, stones
        static readonly int[][] RaceRewards = { new[] { 1000, 10 }, new[] { 500, 0 } };

        int nextRaceId = 1;
        readonly List<Race> races = new List<Race>();

        public List<Race> Races
        {
            get { lock (Sync) return races.ToList(); }
        }

        /// <summary>A race of that game, open for sign-up from now on for a day (for a console or a test).</summary>
        public Race AddRace(int gameId, string title, int costGold)
        {
            lock (Sync)
            {
                long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                Race race = new Race
                {
                    Id = nextRaceId++, GameId = gameId, Title = title, CostGold = costGold, StartTime = now + 3600000, EndTime = now + 86400000,
                    Rule = "两人一组对战，胜者晋级",
                };
                races.Add(race);
                Log($"race {race.Id}: \"{title}\" ({GameInfo.NameOf(gameId)}), sign-up {costGold} gold");
                return race;
            }
        }

        /// <summary>Moves the race on: 1 starts it, 2 ends it with these users ranked first, second...</summary>
        public void SetRaceState(Race race, int state, params int[] ranking)
        {
            lock (Sync)
            {
                race.State = state;
                for (int i = 0; i < ranking.Length; i++)
                    race.Ranks[ranking[i]] = i + 1;
                Log($"race {race.Id}: state {state}");
            }
        }

        Race FindRace(JsonObject q) => races.FirstOrDefault(r => r.Id == Services.Int(q, "raceid"));

        List<List<int>> RaceGroups(Race race)
        {
            List<List<int>> groups = new List<List<int>>();
            for (int i = 0; i + RaceGroupSize <= race.Players.Count; i += RaceGroupSize)
                groups.Add(race.Players.GetRange(i, RaceGroupSize));
            return groups;
        }

        /// <summary>One race as GetRaceListService and SignUpRaceService give it (UpdateOneRaceInfo).</summary>
        JsonObject RaceJson(Race race, User me)
        {
            JsonObject o = new JsonObject
            {
                ["raceinfo"] = new JsonObject
                {
                    ["raceid"] = race.Id, ["gameid"] = race.GameId, ["gamemode"] = 0, ["title"] = race.Title, ["rule"] = race.Rule,
                    ["state"] = race.State, ["createtime"] = race.StartTime - 3600000, ["currentstepid"] = 1, ["factioncount"] = RaceGroupSize,
                    ["factionplayercount"] = 1, ["maxplayercount"] = 64, ["minplayercount"] = RaceGroupSize, ["roomtimeout"] = 45,
                    ["signcostgold"] = race.CostGold, ["signcoststone"] = race.CostStone,
                },
                ["racesteps"] = new JsonArray(new JsonObject
                {
                    ["raceid"] = race.Id, ["stepid"] = 1, ["steptype"] = 0, ["title"] = "决赛", ["racecount"] = 1,
                    ["starttime"] = race.StartTime, ["endtime"] = race.EndTime, ["lasttime"] = race.EndTime - race.StartTime,
                }),
                ["racerewardinfos"] = new JsonArray(RaceRewards.Select((r, i) => (JsonNode)new JsonObject
                {
                    ["raceid"] = race.Id, ["rankid"] = i + 1, ["rankname"] = "第" + (i + 1) + "名", ["ranking"] = i + 1, ["rewardid"] = i + 1,
                    ["rewardcash"] = 0, ["rewardgold"] = r[0], ["rewardstone"] = r[1],
                }).ToArray()),
                ["racerewardplayerinfos"] = new JsonArray(race.Ranks.Where(k => k.Value <= RaceRewards.Length && users.ContainsKey(k.Key)).Select(k => (JsonNode)new JsonObject
                {
                    ["raceid"] = race.Id, ["rewardid"] = k.Value, ["ranking"] = k.Value, ["rewardcash"] = 0,
                    ["rewardgold"] = RaceRewards[k.Value - 1][0], ["rewardstone"] = RaceRewards[k.Value - 1][1],
                    ["userid"] = k.Key, ["nickname"] = users[k.Key].Nickname, ["iconurl"] = users[k.Key].IconUrl,
                }).ToArray()),
            };
            int group = RaceGroups(race).FindIndex(g => g.Contains(me.Id));
            o["raceplayerinfo"] = race.Players.Contains(me.Id)
                ? new JsonObject
                {
                    ["raceid"] = race.Id, ["userid"] = me.Id, ["status"] = "signed", ["nickname"] = me.Nickname, ["isrise"] = race.Ranks.ContainsKey(me.Id) ? 1 : 0,
                    ["groupid"] = group + 1, ["groupname"] = group < 0 ? null : "第" + (group + 1) + "组",
                }
                : null;
            return o;
        }

        /// <summary>The race services; null for another service.</summary>
        string RaceService(string service, JsonObject q, User me)
        {
            switch (service)
            {
                case "GetRaceListService":
                    return Services.Ok(new JsonArray(races.Select(r => (JsonNode)RaceJson(r, me)).ToArray()));
                case "SignUpRaceService":
                {
                    Race race = FindRace(q);
                    if (race == null)
                        return Services.Fail("比赛不存在");
                    if (race.State != 0)
                        return Services.Fail("报名已截止");
                    if (race.Players.Contains(me.Id))
                        return Services.Fail("已报名");
                    if (me.Gold < race.CostGold || me.Stone < race.CostStone)
                        return Services.Fail(me.Gold < race.CostGold ? "金币不足" : "钻石不足");
                    me.Gold -= race.CostGold;
                    me.Stone -= race.CostStone;
                    race.Players.Add(me.Id);
                    Log($"race {race.Id}: {me.Nickname}({me.Id}) signs up");
                    return Services.Ok(RaceJson(race, me));
                }
                case "GetRaceGroupService":
                {
                    Race race = FindRace(q);
                    if (race == null)
                        return Services.Fail("比赛不存在");
                    List<List<int>> groups = RaceGroups(race);
                    return Services.Ok(new JsonArray(groups.Select((g, i) => (JsonNode)new JsonObject
                    {
                        ["groupid"] = i + 1, ["groupname"] = "第" + (i + 1) + "组", ["isend"] = race.State == 2,
                        ["raceteams"] = new JsonArray(g.Select(id => (JsonNode)new JsonObject
                        {
                            ["groupid"] = i + 1, ["teamid"] = id, ["isrise"] = race.Ranks.ContainsKey(id) ? 1 : 0, ["wincount"] = race.Ranks.ContainsKey(id) ? 1 : 0,
                            ["raceplayers"] = new JsonArray(new JsonObject
                            {
                                ["raceid"] = race.Id, ["status"] = "signed", ["userid"] = id, ["groupid"] = i + 1, ["groupname"] = "第" + (i + 1) + "组",
                                ["nickname"] = users[id].Nickname, ["iconurl"] = users[id].IconUrl,
                            }),
                        }).ToArray()),
                    }).ToArray()));
                }
                case "StartRaceService":
                {
                    Race race = FindRace(q);
                    if (race == null || race.State != 1)
                        return Services.Fail("比赛未开始");
                    int group = RaceGroups(race).FindIndex(g => g.Contains(me.Id));
                    if (group < 0)
                        return Services.Fail("您没有参加这场比赛");
                    if (!race.GroupRooms.TryGetValue(group, out int roomId) || !rooms.ContainsKey(roomId))
                    {
                        Room r = CreateRoom(me, race.GameId, race.Title, RaceGroupSize, 45, 0, 0, -1, "");
                        r.Matched = true;   // the group's own room: in no public list
                        race.GroupRooms[group] = roomId = r.Id;
                    }
                    return Services.Ok(new JsonObject { ["roomid"] = roomId });
                }
                case "GetRaceRewardService":
                {
                    Race race = FindRace(q);
                    if (race == null || !race.Ranks.TryGetValue(me.Id, out int rank) || rank != Services.Int(q, "rewardid") || rank > RaceRewards.Length)
                        return Services.Fail("没有可领取的奖励");
                    if (!race.Claimed.Add(me.Id))
                        return Services.Fail("奖励已领取");
                    me.Gold += RaceRewards[rank - 1][0];
                    me.Stone += RaceRewards[rank - 1][1];
                    Log($"race {race.Id}: {me.Nickname}({me.Id}) takes the reward of rank {rank}");
                    return Services.Ok();
                }
            }
            return null;
        }
    }
}
