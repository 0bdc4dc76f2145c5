/*
 * Holds the Spice Road card table as strings and turns it into Spice_CardData on demand through
 * one shared instance. GetCardDataByID parses the whole table through InitCards on the first
 * lookup, then answers from a dictionary keyed by ID. GetSpiceGroup turns a content field into
 * four spice counts. GetCommonTraderCards and GetScoreCards build ID lists from the range
 * constants without touching the parsed data.
 */
using System.Collections.Generic;

/// <summary>
/// Holds the cards of the game: the two starting trader cards (1, 2), the trader cards of the
/// market (3-45) and the score cards (46-81).
/// </summary>
public class Spice_CardHelper
{
    private static Spice_CardHelper instance = null;

    /// <summary>
    /// Each entry is ID:type:content1:content2:designid as in Spice_CardData. Entry n must have ID n.
    /// </summary>
    private string[] cards = new string[]
    {
        "1:0:2,0,0,0::1",
        "2:1:2::2",
        "3:0:3,0,0,0::3",
        "4:0:4,0,0,0::4",
        "5:0:1,1,0,0::5",
        "6:0:0,2,0,0::6",
        "7:0:1,0,1,0::7",
        "8:0:0,0,1,0::8",
        "9:0:0,0,0,1::9",
        "10:0:2,1,0,0::10",
        "11:1:3::11",
        "12:2:2,0,0,0:0,2,0,0:12",
        "13:2:3,0,0,0:0,0,1,0:13",
        "14:2:4,0,0,0:0,0,2,0:14",
        "15:2:3,0,0,0:0,0,0,1:15",
        "16:2:0,2,0,0:2,0,1,0:16",
        "17:2:0,2,0,0:0,0,2,0:17",
        "18:2:2,0,0,0:0,0,1,0:18",
        "19:2:0,3,0,0:0,0,0,2:19",
        "20:2:0,2,0,0:3,0,0,1:20",
        "21:2:0,0,1,0:0,2,0,0:21",
        "22:2:0,0,2,0:0,0,0,2:22",
        "23:2:0,0,1,0:3,0,0,0:23",
        "24:2:0,0,2,0:1,2,0,1:24",
        "25:2:0,0,0,1:0,0,2,0:25",
        "26:2:0,0,0,1:0,3,0,0:26",
        "27:2:0,0,0,1:2,2,0,0:27",
        "28:2:0,0,0,2:0,0,3,1:28",
        "29:2:1,1,0,0:0,0,0,1:29",
        "30:2:2,0,0,0:0,1,0,0:30",
        "31:2:2,1,0,0:0,0,0,2:31",
        "32:2:3,0,0,0:1,0,0,1:32",
        "33:2:4,0,0,0:0,0,0,2:33",
        "34:2:5,0,0,0:0,0,0,3:34",
        "35:2:0,3,0,0:0,0,3,0:35",
        "36:2:1,0,0,1:0,3,0,0:36",
        "37:2:1,1,1,0:0,0,0,2:37",
        "38:2:0,1,1,0:0,0,0,2:38",
        "39:2:0,0,3,0:0,0,0,3:39",
        "40:2:2,0,1,0:0,0,0,2:40",
        "41:2:1,1,0,0:0,0,1,0:41",
        "42:2:0,0,0,1:1,0,2,0:42",
        "43:2:3,0,0,0:0,3,0,0:43",
        "44:2:0,2,0,0:0,0,0,1:44",
        "45:2:1,0,1,0:0,0,0,1:45",
        "46:3:1,3,0,1:14:1",
        "47:3:2,2,0,0:8:2",
        "48:3:0,4,0,0:9:3",
        "49:3:2,0,2,0:10:4",
        "50:3:3,2,0,0:9:5",
        "51:3:2,1,0,1:11:6",
        "52:3:2,0,1,1:12:7",
        "53:3:5,0,1,0:10:8",
        "54:3:1,1,4,0:18:9",
        "55:3:0,0,2,4:24:10",
        "56:3:1,0,2,2:18:11",
        "57:3:0,0,3,0:9:12",
        "58:3:0,0,3,1:15:13",
        "59:3:2,0,2,1:15:14",
        "60:3:0,1,0,1:7:15",
        "61:3:1,2,0,2:16:16",
        "62:3:1,0,0,1:6:17",
        "63:3:3,1,0,1:12:18",
        "64:3:0,2,0,3:18:19",
        "65:3:0,0,2,2:16:20",
        "66:3:3,0,0,3:17:21",
        "67:3:2,0,3,1:18:22",
        "68:3:3,0,0,0:3:23",
        "69:3:2,0,0,4:20:24",
        "70:3:4,0,2,0:12:25",
        "71:3:0,2,2,0:12:26",
        "72:3:0,0,1,1:8:27",
        "73:3:0,3,2,1:19:28",
        "74:3:0,2,1,3:22:29",
        "75:3:1,2,1,2:20:30",
        "76:3:0,1,3,1:18:31",
        "77:3:0,0,5,0:16:32",
        "78:3:0,1,1,0:6:33",
        "79:3:0,0,3,2:19:34",
        "80:3:3,1,2,0:14:35",
        "81:3:3,0,3,0:14:36"
    };

    /// <summary>
    /// Market trader cards are IDs 3 up to 45, and score cards are 46 up to the table length. With
    /// 81 entries that gives 43 trader cards and 36 score cards. These constants must be kept in
    /// step with the table.
    /// </summary>
    private const int COMMON_TRADER_CARD_FIRST = 3;
    private const int SCORE_CARD_FIRST = 46;

    /// <summary>
    /// Filled by InitCards; an empty dictionary is taken to mean the table has not been parsed yet.
    /// </summary>
    private Dictionary<int, Spice_CardData> cardDataDic = new Dictionary<int, Spice_CardData>();

    public static Spice_CardHelper Instance()
    {
        if (instance == null)
        {
            instance = new Spice_CardHelper();
        }
        return instance;
    }

    /// <summary>
    /// 解析卡牌数据
    /// </summary>
    public void InitCards()
    {
        // Clearing first lets InitCards run again and rebuild the dictionary. The indexer
        // assignment below means a repeated ID keeps its last entry instead of throwing.
        cardDataDic.Clear();
        foreach (string item in cards)
        {
            // Each entry must split into five fields. An empty field stays as "", so
            // "1:0:2,0,0,0::1" gives ID 1, type 0, content1 "2,0,0,0", content2 "" and designid 1.
            // A shorter entry throws IndexOutOfRangeException, and a non-numeric ID, type or
            // designid makes int.Parse throw FormatException.
            string[] fields = item.Split(':');
            Spice_CardData data = new Spice_CardData();
            data.ID = int.Parse(fields[0]);
            data.type = int.Parse(fields[1]);
            data.content1 = fields[2];
            data.content2 = fields[3];
            data.designid = int.Parse(fields[4]);
            cardDataDic[data.ID] = data;
        }
    }

    public Spice_CardData GetCardDataByID(int cardid)
    {
        // Lookups parse the table lazily, so callers do not need to call InitCards first.
        if (cardDataDic.Count == 0)
        {
            InitCards();
        }
        Spice_CardData data = null;
        // An ID not in the table, such as 0 or 82, returns null rather than throwing, so callers
        // must check the result.
        cardDataDic.TryGetValue(cardid, out data);
        return data;
    }

    /// <summary>
    /// "yellow,red,green,brown" to a spice group; "2,0,1,0" is 2 yellow and 1 green.
    /// </summary>
    public Spice_SpiceGroup GetSpiceGroup(string content)
    {
        Spice_SpiceGroup spiceGroup = new Spice_SpiceGroup();
        // Null or empty content returns the new group with none of its counts set here.
        if (string.IsNullOrEmpty(content))
        {
            return spiceGroup;
        }
        string[] nums = content.Split(',');
        // Positions that are missing count as 0, so "3,1" gives 3 yellow, 1 red, 0 green and 0
        // brown. Positions past the fourth are ignored, and a non-numeric position makes int.Parse
        // throw.
        spiceGroup.yellow_num = nums.Length > 0 ? int.Parse(nums[0]) : 0;
        spiceGroup.red_num = nums.Length > 1 ? int.Parse(nums[1]) : 0;
        spiceGroup.green_num = nums.Length > 2 ? int.Parse(nums[2]) : 0;
        spiceGroup.brown_num = nums.Length > 3 ? int.Parse(nums[3]) : 0;
        return spiceGroup;
    }

    /// <summary>
    /// 市场交易卡牌堆（不含初始卡）
    /// </summary>
    public List<int> GetCommonTraderCards()
    {
        List<int> traderCards = new List<int>();
        // Builds IDs 3 to 45 in ascending order from the constants alone; it does not check that
        // those IDs exist in the dictionary.
        for (int cardid = COMMON_TRADER_CARD_FIRST; cardid < SCORE_CARD_FIRST; cardid++)
        {
            traderCards.Add(cardid);
        }
        return traderCards;
    }

    /// <summary>
    /// 得分卡牌堆
    /// </summary>
    public List<int> GetScoreCards()
    {
        List<int> scoreCards = new List<int>();
        // The upper bound comes from cards.Length, which relies on entry n having ID n; with 81
        // entries this yields 46 to 81.
        for (int cardid = SCORE_CARD_FIRST; cardid <= cards.Length; cardid++)
        {
            scoreCards.Add(cardid);
        }
        return scoreCards;
    }
}
