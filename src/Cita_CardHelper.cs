/*
 * Builds the card table from the cards strings and serves it. GetCardDataByID and
 * InitGameFreeCardids both parse the strings when the dictionary is empty, so neither needs
 * InitCards to be called first. One shared instance is created on the first Instance call.
 */
using System.Collections.Generic;

/// <summary>
/// Holds the building cards of the game. Regular buildings 1-17 come in several copies, the special
/// buildings 18-30 (Cita_UniqueCardID) once each.
/// </summary>
public class Cita_CardHelper
{
    private static Cita_CardHelper instance = null;

    /// <summary>
    /// Each entry is ID:type:cost:num, type as in Cita_CardType. Entry n must have ID n.
    /// </summary>
    private string[] cards = new string[]
    {
        "1:0:1:3",      //神庙
        "2:0:2:3",      //教堂
        "3:0:3:3",      //修道院
        "4:0:5:2",      //大教堂
        "5:1:1:3",      //瞭望塔
        "6:1:2:3",      //监狱
        "7:1:3:3",      //兵营
        "8:1:5:2",      //要塞
        "9:2:3:5",      //庄园
        "10:2:4:4",     //城堡
        "11:2:5:3",     //宫殿
        "12:3:1:5",     //酒馆
        "13:3:2:4",     //市集
        "14:3:2:3",     //商栈
        "15:3:3:3",     //码头
        "16:3:4:3",     //港口
        "17:3:5:2",     //市政厅
        "18:4:2:1",     //梦鬼街
        "19:4:3:1",     //堡垒
        "20:4:3:1",     //雕像
        "21:4:5:1",     //许愿井
        "22:4:5:1",     //铁匠铺
        "23:4:5:1",     //工厂
        "24:4:5:1",     //财宝库
        "25:4:5:1",     //实验室
        "26:4:5:1",     //地图室
        "27:4:5:1",     //采石场
        "28:4:6:1",     //魔法学院
        "29:4:6:1",     //龙门
        "30:4:6:1"      //图书馆
    };

    private Dictionary<int, Cita_CardData> cardDataDic = new Dictionary<int, Cita_CardData>();

    public static Cita_CardHelper Instance()
    {
        if (instance == null)
        {
            instance = new Cita_CardHelper();
        }
        return instance;
    }

    /// <summary>
    /// 解析卡牌数据
    /// </summary>
    public void InitCards()
    {
        // Cleared first, so a repeat call starts again from the strings alone.
        cardDataDic.Clear();
        foreach (string item in cards)
        {
            // An entry such as 9:2:3:5 becomes ID 9, type 2, cost 3 and num 5. A malformed field
            // makes int.Parse throw, and a repeated ID overwrites the earlier entry.
            string[] fields = item.Split(':');
            Cita_CardData data = new Cita_CardData();
            data.ID = int.Parse(fields[0]);
            data.type = int.Parse(fields[1]);
            data.cost = int.Parse(fields[2]);
            data.num = int.Parse(fields[3]);
            cardDataDic[data.ID] = data;
        }
    }

    public Cita_CardData GetCardDataByID(int cardid)
    {
        if (cardDataDic.Count == 0)
        {
            InitCards();
        }
        Cita_CardData data = null;
        // An unknown id leaves data null, and null is returned.
        cardDataDic.TryGetValue(cardid, out data);
        return data;
    }

    /// <summary>
    /// 牌堆：每张卡牌按其数量放入
    /// </summary>
    public List<int> InitGameFreeCardids()
    {
        if (cardDataDic.Count == 0)
        {
            InitCards();
        }
        List<int> freeCardids = new List<int>();
        // All copies of one ID are added next to each other, and nothing here shuffles them. With
        // the table above the list holds 67 ids: 54 for IDs 1-17 plus 13 single cards.
        foreach (Cita_CardData data in cardDataDic.Values)
        {
            for (int i = 0; i < data.num; i++)
            {
                freeCardids.Add(data.ID);
            }
        }
        return freeCardids;
    }
}
