using System.Collections.Generic;
using LitJson;

/// <summary>
/// 模拟服务端 of the single-player game: deals the piles, the start maps and the start cards, asks
/// the first seat to act and answers every player action as the room server does (code 5).
/// </summary>
public class BearsPark_Master : AlvaraBaseMaster
{
    public override void StartMaster(List<AlvaraBasePlayerBean> playerBeans)
    {
        base.StartMaster(playerBeans);

        // 游戏开始: the piles, each shuffled
        List<BearsPark_MapBean> maps = RandomList(BearsPark_GameDatas.normalMapList);
        int half = maps.Count / 2;
        BearsPark_GameBean gameBean = new BearsPark_GameBean
        {
            wcCards = TypeCards(1),
            playgrounds = TypeCards(2),
            foodStreets = TypeCards(3),
            rivers = TypeCards(4),
            houses_bjx = TypeCards(5),
            houses_xm = TypeCards(6),
            houses_gbx = TypeCards(7),
            houses_wwx = TypeCards(8),
            fences = RandomList(BearsPark_GameDatas.cards_fence),
            maps1 = maps.GetRange(0, half),
            maps2 = maps.GetRange(half, maps.Count - half),
            goldCardBeansList = BearsPark_GameDatas.goldList,
            scoreCards = new List<BearsPark_ScoreCardBean>()
        };
        SendMsg(1, JsonMapper.ToJson(gameBean));

        // 起始地图, a different one for every seat
        List<int> startMaps = new List<int>();
        for (int i = 0; i < BearsPark_GameDatas.StartMapList.Count; i++)
        {
            startMaps.Add(i + 1);
        }
        startMaps = RandomList(startMaps).GetRange(0, players.Count);
        SendMsg(2, JsonMapper.ToJson(startMaps));

        // 起始卡牌, one tier-1 card for every seat
        List<int> startCards = new List<int>();
        for (int i = 0; i < players.Count; i++)
        {
            startCards.Add(UnityEngine.Random.Range(1, 5));
        }
        SendMsg(3, JsonMapper.ToJson(startCards));

        SendMsg(4, JsonMapper.ToJson(new Dictionary<string, object> { { "code", 1 }, { "seatNum", 0 } }));
    }

    /// <summary>
    /// A player's action (code 301) goes back to the game as a server action.
    /// </summary>
    public override void ReceiveMessage(string message)
    {
        BearsPark_MessageBean messageBean = JsonMapper.ToObject<BearsPark_MessageBean>(message);
        if (messageBean.code == 301)
        {
            SendMsg(5, messageBean.body);
        }
    }

    List<BearsPark_CardBean> TypeCards(int type)
    {
        return RandomList(BearsPark_GameDatas.cards.FindAll(card => card.type == type));
    }

    List<T> RandomList<T>(List<T> datas)
    {
        List<T> list = new List<T>(datas);
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
        return list;
    }
}
