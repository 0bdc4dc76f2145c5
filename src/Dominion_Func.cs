/*
 * Looks up fixed facts about a card (Chinese name, type, cost, attack flag) in a table of rows
 * keyed by card code, using one linear search shared by all getters. The English prefab name comes
 * from the CardKind enum instead. Unknown codes never throw; each getter falls back to a default.
 */
using System;

/// <summary>
/// Card facts by card code (see CardKind).
/// </summary>
public static class Dominion_Func
{
    /// <summary>
    /// 卡牌类型
    /// </summary>
    public const int CARD_TYPE_ACTION = 1;//行动
    public const int CARD_TYPE_TREASURE = 2;//钱币
    public const int CARD_TYPE_VICTORY = 3;//分数
    public const int CARD_TYPE_CURSE = 4;//诅咒

    // code, 名字, 类型, 费用, 是否攻击
    private static readonly object[,] CARDS = new object[,]
    {
        { 101, "地窖", CARD_TYPE_ACTION, 2, 0 },
        { 102, "礼拜堂", CARD_TYPE_ACTION, 2, 0 },
        { 103, "护城河", CARD_TYPE_ACTION, 2, 0 },
        { 104, "先驱者", CARD_TYPE_ACTION, 3, 0 },
        { 105, "商人", CARD_TYPE_ACTION, 3, 0 },
        { 106, "封臣", CARD_TYPE_ACTION, 3, 0 },
        { 107, "村庄", CARD_TYPE_ACTION, 3, 0 },
        { 108, "工场", CARD_TYPE_ACTION, 3, 0 },
        { 109, "官僚", CARD_TYPE_ACTION, 4, 1 },
        { 110, "花园", CARD_TYPE_VICTORY, 4, 0 },
        { 111, "民兵", CARD_TYPE_ACTION, 4, 1 },
        { 112, "放债人", CARD_TYPE_ACTION, 4, 0 },
        { 113, "偷猎者", CARD_TYPE_ACTION, 4, 0 },
        { 114, "改建", CARD_TYPE_ACTION, 4, 0 },
        { 115, "铁匠铺", CARD_TYPE_ACTION, 4, 0 },
        { 116, "王座厅", CARD_TYPE_ACTION, 4, 0 },
        { 117, "强盗", CARD_TYPE_ACTION, 5, 1 },
        { 118, "议会厅", CARD_TYPE_ACTION, 5, 0 },
        { 119, "节日", CARD_TYPE_ACTION, 5, 0 },
        { 120, "实验室", CARD_TYPE_ACTION, 5, 0 },
        { 121, "图书馆", CARD_TYPE_ACTION, 5, 0 },
        { 122, "市场", CARD_TYPE_ACTION, 5, 0 },
        { 123, "矿山", CARD_TYPE_ACTION, 5, 0 },
        { 124, "哨兵", CARD_TYPE_ACTION, 5, 0 },
        { 125, "女巫", CARD_TYPE_ACTION, 5, 1 },
        { 126, "工匠", CARD_TYPE_ACTION, 6, 0 },
        { 127, "铜币", CARD_TYPE_TREASURE, 0, 0 },
        { 128, "银币", CARD_TYPE_TREASURE, 3, 0 },
        { 129, "金币", CARD_TYPE_TREASURE, 6, 0 },
        { 130, "庄园", CARD_TYPE_VICTORY, 2, 0 },
        { 131, "公爵领地", CARD_TYPE_VICTORY, 5, 0 },
        { 132, "行省", CARD_TYPE_VICTORY, 8, 0 },
        { 133, "诅咒", CARD_TYPE_CURSE, 0, 0 },
    };

    /// <summary>
    /// The table holds boxed values, and the getters unbox them with exact casts, so each column
    /// must keep its type (int code, string name, int type, int cost, int 0/1 attack) or the cast
    /// throws.
    /// </summary>
    private static int IndexOf(int cardCode)
    {
        // Scans all 33 rows on every call; a code listed twice would resolve to its first row.
        for (int i = 0; i < CARDS.GetLength(0); i++)
        {
            if ((int)CARDS[i, 0] == cardCode)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 英文名，即预制体的名字；不是卡牌时为null
    /// </summary>
    public static string GetCardEnName(int cardCode)
    {
        // Comes from CardKind, not the table, so it can be null for a code the table knows or
        // non-null for one it lacks; Enum.GetName gives null when no member has that value.
        return Enum.GetName(typeof(CardKind), cardCode);
    }

    /// <summary>
    /// 中文名；不是卡牌时为空字符串
    /// </summary>
    public static string GetCardName(int cardCode)
    {
        int index = IndexOf(cardCode);
        return index == -1 ? "" : (string)CARDS[index, 1];
    }

    /// <summary>
    /// 卡牌类型，CARD_TYPE_*；不是卡牌时为0
    /// </summary>
    public static int GetCardType(int cardCode)
    {
        int index = IndexOf(cardCode);
        return index == -1 ? 0 : (int)CARDS[index, 2];
    }

    /// <summary>
    /// 费用
    /// </summary>
    public static int GetCardCost(int cardCode)
    {
        int index = IndexOf(cardCode);
        // Unknown codes give 0, the same as 127 and 133, so a cost of 0 does not prove the code
        // exists. Example: 123 gives 5.
        return index == -1 ? 0 : (int)CARDS[index, 3];
    }

    /// <summary>
    /// 是否攻击卡，1是0否
    /// </summary>
    public static int GetCardIsAttack(int cardCode)
    {
        int index = IndexOf(cardCode);
        return index == -1 ? 0 : (int)CARDS[index, 4];
    }
}
