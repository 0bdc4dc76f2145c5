/*
 * Describes one player action and its payment: the action type and target indexes, plus a
 * Gizmos_PayBallActionBean whose useCardActions list says which balls on which cards are spent and
 * what they turn into.
 */
using System.Collections.Generic;

public class Gizmos_PlayerActionBean
{
    //玩家id、座位号
    public int playerId;
    public int playerSeat;

    //操作类型
    public int actionType;

    //选择球时，所选球的序号
    public int chooseBallIndex;

    //购买卡时，卡片来自于哪一级
    public int cardFrom;

    //购买卡时，所购买卡的序号
    public int cardIndex;

    //触发选择球技能时的球
    public int randomBallIndex;

    //向盒子抓球时，所抓球的数量数据
    public List<int> pullBalls;

    //消耗案例
    //玩家消耗案例
    public Gizmos_PayBallActionBean payBalls;

    //客户端传值使用
    public bool isrobot;

    /// <summary>
    /// Starts at 10 on every new action object unless the sender sets another value.
    /// </summary>
    public int actionTime = 10;
}

public class Gizmos_PayBallActionBean
{
    //玩家从持有球、建造卡、应获球中提取【购买的卡牌费】的案例
    public List<int> payBalls;

    //玩家从建造卡中的球提取【购买的卡牌费】的案例
    public List<Gizmos_PayBallCardActionBean> useCardActions;
}

//卡片使用球案例数据
public class Gizmos_PayBallCardActionBean
{
    //卡片对应的序号
    public int cardIndex;

    //卡片上需要用的球的类型
    public int useBall;

    //想要用卡片上的球，消耗时自动变成什么样的球
    public int toBall;

    //想要用卡片上的球多少颗
    public int num;
}
