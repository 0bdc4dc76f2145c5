/*
 * Holds one player's profile, money and cards, plus a count of bought cards per Art_SellerType
 * colour that InitBuyCardNumData resets.
 */
using System.Collections.Generic;

public class Art_PlayerInfo {

    public string avatarUrl;
    public string skinUrl;
    public string nickname;
    public int seatnum;
    public int playerId;
    public int money;
    public int symbol;
    public bool isGiveUp;
    public bool isVip;
    public List<int> handCard = new List<int>(); //手牌
    public List<int> tableCard = new List<int>(); //桌面牌
    public Dictionary<int, int> buyCardNum = new Dictionary<int, int>(); //买猪牌数量

    /// <summary>
    /// 初始化买猪牌数量数据
    /// </summary>
    public void InitBuyCardNumData() {
        // Dictionary.Add throws on a key that is already present, so emptying the dictionary first
        // lets this method run again.
        if (buyCardNum != null || buyCardNum.Count > 0) {
            buyCardNum.Clear();
        }
        // Afterwards the dictionary has the five keys 0 to 4, each set to 0.
        buyCardNum.Add(Art_SellerType.SELLER_TYPE_PURPLE, 0);
        buyCardNum.Add(Art_SellerType.SELLER_TYPE_BLUE, 0);
        buyCardNum.Add(Art_SellerType.SELLER_TYPE_WHITE, 0);
        buyCardNum.Add(Art_SellerType.SELLER_TYPE_YELLOW, 0);
        buyCardNum.Add(Art_SellerType.SELLER_TYPE_GREEN, 0);
    }
}
