/*
 * Holds one player's state as a serializable plain object: identity and seat, action order, score
 * and coin counts, the spices owned, and three lists of card ids for cards in hand, cards played
 * and scoring cards. The lists and the spice group are created with each instance, so a freshly
 * built instance never has them null.
 */
using System.Collections.Generic;

/// <summary>
/// 玩家数据
/// </summary>
[System.Serializable]
public class Spice_PlayerData
{
    public string nickName;                                     //昵称
    public int userid;                                          //用户id
    public string iconUrl;                                      //头像
    public List<string> skinUrlList = new List<string>();       //皮肤贴图url列表
    public int seatNum;                                         //座位号
    public bool isvip;                                          //是否是vip
    public int actionNo;                                        //行动顺序，从0开始

    public int score;                                           //得分
    public int goldCoin;                                        //金币数量（每枚3分）
    public int silverCoin;                                      //银币数量（每枚1分）
    public Spice_SpiceGroup spiceGroup = new Spice_SpiceGroup();    //拥有的香料

    public List<int> traderCards = new List<int>();             //手中的交易卡
    public List<int> usedTraderCards = new List<int>();         //打出的交易卡
    public List<int> scoreCards = new List<int>();              //得分卡
}
