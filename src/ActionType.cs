/// <summary>
/// Spice Road actions, the values of Spice_ActionData.actionid.
/// </summary>
public enum ActionType
{
    BUY = 0,        //打出手牌
    SWAP = 1,       //拿取交易卡
    INCREMENT = 2,  //收回打出的手牌
    COIN = 3        //拿取得分卡
}
