/*
 * 增益卡技能数据
 */
public class Gizmos_AppendCardSkillBean
{
    //定义持有并可选择的球总数
    public int addBallNum;

    //定义抓取次数增加值
    public int addOrderNum;

    //定义搜索次数增加值
    public int addSearchNum;

    //定义【建造--抓取卡】时减少的球量为1
    public bool buildOrderCardMinus1Ball;

    //定义【建造--搜索卡】时减少的球量为1
    public bool buildSearchCardMinus1Ball;

    //定义【建造--2级卡】时减少的球量为1
    public bool buildCard2Minus1Ball;

    //定义禁止玩家选择--搜索盒
    public bool forbidSearch;

    //定义禁止玩家选择--抓取球
    public bool forbidOrder;

    //定义分数等于数量的得分连的数量
    public bool addScoreEqualScoreCardsNum;

    //定义分数等于数量的球的数量
    public bool addScoreEqualBalls;
}
