using System.Collections.Generic;
using System.Linq;
using CatanIsland;
using LitJson;
using Xunit;

namespace Tests
{
    public class CatanIslandSingleTests
    {
        /// <summary>The referee of a game of that many seats, the robots' seats flagged; its messages, newest last.</summary>
        static (GameMaster master, List<MessageBean> sent) Referee(int seats, params int[] robots)
        {
            var sent = new List<MessageBean>();
            var master = new GameMaster { mode = 1, callback_SendMsg = m => sent.Add(JsonMapper.ToObject<MessageBean>(m)) };
            master.StartMaster(Enumerable.Range(0, seats).Select(i => new AlvaraBasePlayerBean { playerId = 700 + i, seatNum = i, nickname = "P" + i, isrobot = robots.Contains(i) }).ToList());
            return (master, sent);
        }

        /// <summary>A seat's action as GameControl sends it.</summary>
        static void Act(GameMaster master, int seat, string action) =>
            master.ReceiveMessage(JsonMapper.ToJson(new MessageBean { code = 301, body = "{\"hasPost\":true,\"seatNum\":" + seat + "," + action + "}" }));

        /// <summary>The next two dice of the stand-in engine's random numbers make that sum.</summary>
        static void Dice(int sum)
        {
            int seed = 0;
            while (true)
            {
                UnityEngine.Random.InitState(++seed);
                if (UnityEngine.Random.Range(1, 7) + UnityEngine.Random.Range(1, 7) == sum) break;
            }
            UnityEngine.Random.InitState(seed);
        }

        static ServerPlayerActionBean Asked(List<MessageBean> sent) => JsonMapper.ToObject<ServerPlayerActionBean>(sent.Last(m => m.code == 201).body);

        [Fact]
        public void AUserWhoOnlyRollsLosesToTheRobots()
        {
            var (master, sent) = Referee(3, 1, 2);
            for (int i = 0; i < 2; i++)
            {
                int corner = Enumerable.Range(0, 54).Last(master.CanPutVillage);
                Act(master, 0, "\"actionType\":3,\"position\":" + corner);
                Act(master, 0, "\"actionType\":5,\"position\":" + MapTool.cornerEdges[corner][0]);
            }
            for (int turn = 0; turn < 400 && sent.Last().code != 125; turn++)
            {
                var asked = Asked(sent);
                Assert.Equal(0, asked.nextSeatNum);
                if (asked.actionType == 2) Act(master, 0, "\"actionType\":2");
                else if (asked.actionType == 9) Act(master, 0, "\"actionType\":9,\"castoff\":" + JsonMapper.ToJson(Enumerable.Range(1, 5).SelectMany(t => Enumerable.Repeat(t, master.playerBeans[0].resource[t - 1])).Take(master.playerBeans[0].resource.Sum() / 2).ToList()));
                else if (asked.actionType == 11) Act(master, 0, "\"actionType\":11,\"position\":" + (master.robberStay + 1) % 19);
                else if (asked.actionType == 7) Act(master, 0, "\"actionType\":7,\"robPlayerSeat\":" + master.RobbableSeats(0, master.robberStay)[0]);
                else Act(master, 0, "\"actionType\":12");
            }
            Assert.Equal(125, sent.Last().code);
            System.Console.WriteLine(sent.Count + " " + sent.Last().body + string.Join(" ", sent.Where(m => m.code == 202).Select(m => JsonMapper.ToObject<PlayerActionBean>(m.body)).GroupBy(a => a.seatNum * 100 + a.actionType).Select(g => g.Key + ":" + g.Count())) + JsonMapper.ToJson(master.playerBeans[2]));
        }
    }
}
