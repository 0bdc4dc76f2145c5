// Stand-in for the game server: a game's hall settings (bounty levels) and the gold a bounty room asks of a seat.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        // bounty levels of every game: level, base reward, most won or lost, gold a score point is worth (0: score difference not counted)
        static readonly int[][] BountyLevels = { new[] { 1, 50, 200, 0 }, new[] { 2, 200, 2000, 10 }, new[] { 3, 500, 5000, 50 } };

        static int BountyId(int gameId, int level) => gameId * 10 + level;

        /// <summary>GetGameConfigService's gameBountys: the bounty levels of the game.</summary>
        static JsonArray GameBountys(int gameId)
        {
            return new JsonArray(BountyLevels.Select(b => (JsonNode)new JsonObject
            {
                ["bountyid"] = BountyId(gameId, b[0]), ["gameid"] = gameId, ["level"] = b[0], ["rewardtype"] = 0,
                ["basereward"] = b[1], ["maxreward"] = b[2], ["rate"] = b[3], ["isdefault"] = b[0] == 1 ? 1 : 0,
            }).ToArray());
        }

        /// <summary>The page of a game's rules (the hall's rule button shows it in a web view).</summary>
        static string RuleUrl(int gameId) => "http://cdn.example/game/rule/" + gameId + ".html";

        /// <summary>A waiting room that user opens, as its create request does (for a console or a test).</summary>
        public Room OpenRoom(User owner, int gameId, string title, int maxNum)
        {
            lock (Sync)
                return CreateRoom(owner, gameId, title, maxNum, 45, 0, 0, -1, "");
        }

        /// <summary>The gold a seat in this room asks: the most a bounty game can lose; 0 without bounty.</summary>
        static int NeedGold(Room r)
        {
            int[] level = BountyLevels.FirstOrDefault(b => BountyId(r.GameId, b[0]) == r.BountyId);
            return level == null ? 0 : level[2];
        }
    }
}
