// Stand-in for the game server: the economy (shop goods, room cards, diamond packages and VIP orders, exchange, unlocking games, gifts, ad and share rewards).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>What a user owns past the balances on User: goods, room cards, unlocked games, the day's claims.</summary>
    public class Purse
    {
        /// <summary>goods id -> how many (a single item counts 1).</summary>
        public readonly Dictionary<int, int> Goods = new Dictionary<int, int>();
        public int WornGoods = -1;
        public int RoomCards;
        public readonly HashSet<int> UnlockedGames = new HashSet<int>();
        public bool SysGiftTaken;
        public DateTime VipUntil;
        // the day's claims (ads, free gold, the share reward)
        public DateTime Day;
        public int AdStones, AdStandings, AdGold, FreeGold, Shares;
    }

    /// <summary>A diamond package or VIP plan ordered; paid when the pay channel says so.</summary>
    class Order
    {
        public string Id;
        public int UserId;
        public bool Vip;
        public JsonObject Item;
        public bool Paid;
    }

    public partial class Server
    {
        // the figures the system config tells the client (GetSysConfigService) and the services below apply
        public const int StoneExGoldRate = 10;
        public const int SysGiftGold = 500, SysGiftCards = 2;
        public const int ShareRewardGold = 100;
        public const int AdStoneLimit = 3, AdStandingsLimit = 3, AdGoldLimit = 3, AdStones = 5, AdStandings = 10, AdGold = 100;
        public const int FreeGoldLimit = 1, FreeGold = 200;
        const string BaseSkin = "http://cdn.example/game/skin/base.png";
        const int RoomCardId = 100;

        readonly Dictionary<int, Purse> purses = new Dictionary<int, Purse>();
        // game id -> unlock price in gold and in diamonds; a game not listed is free
        readonly Dictionary<int, int[]> gamePrices = new Dictionary<int, int[]>();
        readonly List<Order> orders = new List<Order>();

        /// <summary>The goods on sale: skins for diamonds, the room card for gold.</summary>
        static readonly JsonObject[] Goods =
        {
            GoodsJson(1, 1, "骑士", "骑士皮肤：穿上后在游戏中以骑士形象出场", "knight", 0, 20),
            GoodsJson(2, 1, "海盗", "海盗皮肤：穿上后在游戏中以海盗形象出场", "pirate", 0, 50),
            GoodsJson(3, 1, "魔法师", "魔法师皮肤：穿上后在游戏中以魔法师形象出场", "wizard", 0, 80),
            GoodsJson(RoomCardId, 2, "局卡", "每局游戏消耗局卡*1，可代替40金币", "roomcard", 40, 0),
        };

        static JsonObject GoodsJson(int id, int classId, string name, string dec, string art, int gold, int stones) => new JsonObject
        {
            ["id"] = id, ["classid"] = classId, ["goodsname"] = name, ["goodsdec"] = dec, ["goodstype"] = classId,
            ["iconurl"] = $"http://cdn.example/game/goods/{art}_icon.png", ["userurl"] = $"http://cdn.example/game/goods/{art}_user.png",
            ["gameurl"] = $"http://cdn.example/game/skin/{art}.png", ["goldnum"] = gold, ["stonenum"] = stones,
            ["canbuy"] = true, ["issingle"] = classId == 1, ["keepdays"] = 0, ["sex"] = 0,
        };

        /// <summary>Diamond packages (costmoney in yuan).</summary>
        static readonly JsonArray ChargeInfos = new JsonArray(new[] { (6, 60), (30, 300), (68, 680), (128, 1280), (328, 3280), (648, 6480) }
            .Select((p, i) => (JsonNode)new JsonObject { ["id"] = i + 1, ["title"] = $"{p.Item2}钻石", ["iconurl"] = "", ["costmoney"] = p.Item1, ["stonenum"] = p.Item2 }).ToArray());

        static readonly JsonArray VipInfos = new JsonArray(new[] { ("月卡", 30, 30), ("季卡", 80, 90), ("年卡", 298, 365) }
            .Select((v, i) => (JsonNode)new JsonObject { ["id"] = i + 1, ["title"] = $"{v.Item1}：VIP{v.Item3}天", ["iconurl"] = "", ["costmoney"] = v.Item2, ["vipdays"] = v.Item3 }).ToArray());

        public Purse PurseOf(int userId)
        {
            lock (Sync)
            {
                if (!purses.TryGetValue(userId, out Purse p))
                    purses[userId] = p = new Purse();
                if (p.Day != DateTime.Today)
                {
                    p.Day = DateTime.Today;
                    p.AdStones = p.AdStandings = p.AdGold = p.FreeGold = p.Shares = 0;
                }
                return p;
            }
        }

        /// <summary>That game costs gold or diamonds to unlock (each user once); a price of 0 is not offered.</summary>
        public void LockGame(int gameId, int gold, int stones)
        {
            lock (Sync)
                gamePrices[gameId] = new[] { gold, stones };
        }

        public bool Unlocked(int userId, int gameId)
        {
            lock (Sync)
                return !gamePrices.ContainsKey(gameId) || purses.TryGetValue(userId, out Purse p) && p.UnlockedGames.Contains(gameId);
        }

        public bool IsVip(int userId)
        {
            lock (Sync)
                return PurseOf(userId).VipUntil > DateTime.Now;
        }

        /// <summary>
        /// The pay channel's notice that an order is paid (played by a test: no channel reaches this server):
        /// the diamonds or the VIP days are credited once.
        /// </summary>
        public bool OrderPaid(string orderId)
        {
            lock (Sync)
            {
                Order order = orders.FirstOrDefault(o => o.Id == orderId);
                if (order == null || order.Paid || !users.TryGetValue(order.UserId, out User u))
                    return false;
                order.Paid = true;
                if (order.Vip)
                {
                    Purse purse = PurseOf(u.Id);
                    purse.VipUntil = (purse.VipUntil > DateTime.Now ? purse.VipUntil : DateTime.Now).AddDays(Services.Int(order.Item, "vipdays"));
                }
                else
                    u.Stone += Services.Int(order.Item, "stonenum");
                Log($"billing: order {orderId} of {u.Nickname}({u.Id}) is paid: {Services.Str(order.Item, "title")}");
                return true;
            }
        }

        /// <summary>The unlock price of BoardGame encyclopaedia/GetGameUnlockCost.</summary>
        JsonObject UnlockCostJson(int gameId)
        {
            int[] price = gamePrices.TryGetValue(gameId, out int[] p) ? p : new[] { 0, 0 };
            return new JsonObject
            {
                ["gameid"] = gameId, ["goldprice"] = price[0], ["stoneprice"] = price[1], ["golddiscount"] = 1.0,
                ["stonediscount"] = 1.0, ["discountcontent"] = "", ["discountstart"] = "", ["discountexpire"] = "",
            };
        }

        /// <summary>The waoapi economy services (the caller holds Sync); null for a service of another part.</summary>
        string Economy(string service, JsonObject q, User me)
        {
            Purse purse = PurseOf(me.Id);
            switch (service)
            {
                case "GetGoodsListService":
                    return Services.Ok(new JsonArray(Goods.Where(g => Services.Int(g, "classid") == 1).Select(g => (JsonNode)g.DeepClone()).ToArray()));
                case "GetMyGoodsListService":
                    return Services.Ok(new JsonArray(Goods.Where(g => purse.Goods.ContainsKey(Services.Int(g, "id"))).Select(g =>
                    {
                        JsonObject o = g.DeepClone().AsObject();
                        o["goodsnum"] = purse.Goods[Services.Int(g, "id")];
                        o["isweared"] = purse.WornGoods == Services.Int(g, "id") ? 1 : 0;
                        return (JsonNode)o;
                    }).ToArray()));
                case "GetGameCardInfoService":
                    return Services.Ok(Goods.First(g => Services.Int(g, "id") == RoomCardId).DeepClone());
                case "GetMyGameCardNumService":
                    return Services.Ok(new JsonObject { ["userid"] = me.Id, ["num"] = purse.RoomCards });
                case "BuyGoodsService":
                {
                    int id = Services.Int(q, "goodsid"), num = Services.Int(q, "goodsnum");
                    JsonObject g = Goods.FirstOrDefault(x => Services.Int(x, "id") == id);
                    if (g == null)
                        return Services.Fail("商品不存在");
                    if (num <= 0 || Services.Bool(g, "issingle") && num != 1)
                        return Services.Fail("购买数量错误");
                    if (Services.Bool(g, "issingle") && purse.Goods.ContainsKey(id))
                        return Services.Fail("您已拥有该商品");
                    long gold = (long)Services.Int(g, "goldnum") * num, stones = (long)Services.Int(g, "stonenum") * num;
                    if (gold > me.Gold)
                        return Services.Fail("金币不足");
                    if (stones > me.Stone)
                        return Services.Fail("钻石不足");
                    me.Gold -= (int)gold;
                    me.Stone -= (int)stones;
                    if (id == RoomCardId)
                        purse.RoomCards += num;
                    else
                        purse.Goods[id] = purse.Goods.TryGetValue(id, out int had) ? had + num : num;
                    Log($"shop: {me.Nickname}({me.Id}) buys {num} x {Services.Str(g, "goodsname")} for {gold} gold, {stones} diamonds");
                    return Services.Ok(new JsonObject { ["goodsid"] = id, ["goodsnum"] = num, ["gold"] = me.Gold, ["stone"] = me.Stone });
                }
                case "UpdateGoodsUseService":
                {
                    int id = Services.Int(q, "goodsid");
                    bool use = Services.Bool(q, "isused");
                    JsonObject g = Goods.FirstOrDefault(x => Services.Int(x, "id") == id);
                    if (g == null || !purse.Goods.ContainsKey(id))
                        return Services.Fail("您还没有该商品");
                    if (use)
                    {
                        purse.WornGoods = id;
                        me.SkinUrl = Services.Str(g, "gameurl");
                    }
                    else if (purse.WornGoods == id)
                    {
                        purse.WornGoods = -1;
                        me.SkinUrl = BaseSkin;
                    }
                    return Services.Ok(new JsonObject { ["goodsid"] = id, ["isused"] = use });
                }

                case "GetChargeInfoService":
                    return Services.Ok(ChargeInfos.DeepClone());
                case "GetVipInfoService":
                    return Services.Ok(VipInfos.DeepClone());
                case "CreatePayOrderService":
                case "CreateVipPayOrderService":
                {
                    bool vip = service == "CreateVipPayOrderService";
                    int id = Services.Int(q, vip ? "vipid" : "chargeid");
                    JsonObject item = (vip ? VipInfos : ChargeInfos).OfType<JsonObject>().FirstOrDefault(x => Services.Int(x, "id") == id);
                    if (item == null || Services.Int(item, "costmoney") != Services.Int(q, "paymoney"))
                        return Services.Fail("商品不存在");
                    JsonObject order = new JsonObject
                    {
                        ["orderid"] = $"{DateTime.Now:yyyyMMddHHmmss}{orders.Count + 1:D4}", ["userid"] = me.Id, ["paytype"] = Services.Int(q, "paytype"),
                        ["subject"] = Services.Str(item, "title"), ["totalamount"] = Services.Int(item, "costmoney"),
                    };
                    orders.Add(new Order { Id = Services.Str(order, "orderid"), UserId = me.Id, Vip = vip, Item = item });
                    // the payment itself is the billing SDK's part: nothing is credited until it reports one
                    Log($"billing: order {order["orderid"]} for {me.Nickname}({me.Id}): {order["subject"]} ¥{order["totalamount"]}, unpaid");
                    return Services.Ok(order.DeepClone());
                }

                case "StoneToGoldExchangeService":
                {
                    int stones = Services.Int(q, "stonenum");
                    if (stones <= 0)
                        return Services.Fail("请输入正确的钻石数量");
                    if (stones > me.Stone)
                        return Services.Fail("钻石不足");
                    me.Stone -= stones;
                    me.Gold += stones * StoneExGoldRate;
                    Log($"exchange: {me.Nickname}({me.Id}) {stones} diamonds -> {stones * StoneExGoldRate} gold");
                    return Services.Ok(UserJson(me));
                }

                case "BuyGameService":
                {
                    int gameId = Services.Int(q, "gamelaunchid"), buyType = Services.Int(q, "buytype");
                    GameInfo game = GameInfo.Get(gameId);
                    if (game == null)
                        return Services.Fail("游戏不存在");
                    if (Unlocked(me.Id, gameId))
                        return Services.Fail("该游戏已解锁");
                    int[] price = gamePrices[gameId];
                    int cost = buyType == 1 ? price[0] : price[1];
                    if (cost <= 0 || buyType != 1 && buyType != 2)
                        return Services.Fail("不支持该解锁方式");
                    if (cost > (buyType == 1 ? me.Gold : me.Stone))
                        return Services.Fail(buyType == 1 ? "金币不足" : "钻石不足");
                    if (buyType == 1)
                        me.Gold -= cost;
                    else
                        me.Stone -= cost;
                    purse.UnlockedGames.Add(gameId);
                    Log($"unlock: {me.Nickname}({me.Id}) unlocks {game.Name} for {cost} {(buyType == 1 ? "gold" : "diamonds")}");
                    return Services.Ok(new JsonObject
                    {
                        ["gameid"] = gameId, ["gamename"] = game.ChineseName, ["butype"] = buyType, ["goldprice"] = price[0], ["stoneprice"] = price[1],
                        ["golddiscount"] = 1.0, ["stonediscount"] = 1.0, ["goldcost"] = buyType == 1 ? cost : 0, ["stonecost"] = buyType == 2 ? cost : 0,
                        ["gold"] = me.Gold, ["stone"] = me.Stone,
                    });
                }

                case "GetSysGift":
                    if (purse.SysGiftTaken)
                        return Services.Fail("没有可领取的礼包");
                    purse.SysGiftTaken = true;
                    me.Gold += SysGiftGold;
                    purse.RoomCards += SysGiftCards;
                    Log($"gift: {me.Nickname}({me.Id}) takes the newbie gift");
                    return Services.Ok(new JsonObject { ["gold"] = SysGiftGold, ["gamecard"] = SysGiftCards });

                case "AdGetCount":
                    return Services.Ok(new JsonObject
                    {
                        ["stonecountlimit"] = AdStoneLimit, ["stonecount"] = AdStoneLimit - purse.AdStones,
                        ["standingscountlimit"] = AdStandingsLimit, ["standingscount"] = AdStandingsLimit - purse.AdStandings,
                        ["goldcountlimit"] = AdGoldLimit, ["goldcount"] = AdGoldLimit - purse.AdGold,
                        ["freegoldcountlimit"] = FreeGoldLimit, ["freegoldcount"] = FreeGoldLimit - purse.FreeGold,
                    });
                case "AdCanGetGold":
                    return purse.AdGold < AdGoldLimit ? Services.Ok() : Services.Fail("今日观看广告次数已用完");
                // an ad's reward is asked for by the client when the ad SDK reports the ad watched to the end
                case "AdGetStone":
                    if (purse.AdStones >= AdStoneLimit)
                        return Services.Fail("今日观看广告次数已用完");
                    purse.AdStones++;
                    me.Stone += AdStones;
                    return Services.Ok(new JsonObject { ["stone"] = AdStones });
                case "AdGetStandings":
                    if (purse.AdStandings >= AdStandingsLimit)
                        return Services.Fail("今日观看广告次数已用完");
                    purse.AdStandings++;
                    return Services.Ok(new JsonObject { ["standings"] = AdStandings });
                case "AdGetGold":
                    if (purse.AdGold >= AdGoldLimit)
                        return Services.Fail("今日观看广告次数已用完");
                    purse.AdGold++;
                    me.Gold += AdGold;
                    return Services.Ok(new JsonObject { ["gold"] = AdGold });
                case "GetFreeGold":
                    if (purse.FreeGold >= FreeGoldLimit)
                        return Services.Fail("今日免费金币已领取");
                    purse.FreeGold++;
                    me.Gold += FreeGold;
                    return Services.Ok(new JsonObject { ["gold"] = FreeGold });

                case "ShareRewardService":
                {
                    // the first share of the day is rewarded
                    bool reward = purse.Shares == 0;
                    purse.Shares++;
                    if (reward)
                        me.Gold += ShareRewardGold;
                    return Services.Ok(new JsonObject { ["isreward"] = reward });
                }
            }
            return null;
        }
    }
}
