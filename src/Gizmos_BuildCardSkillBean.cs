/*
 * 建造卡技能数据
 */
public class Gizmos_BuildCardSkillBean
{
    //定义C1 选择 1 颗球
    public bool blackChooseBall;
    /// <summary>
    /// One flag per marble colour, in the same order as the colour codes 1 to 4; the effect runs
    /// when a card of that colour is obtained.
    /// </summary>
    public bool blueChooseBall;
    public bool yellowChooseBall;
    public bool redChooseBall;

    //定义C1 加 1 分
    public bool blackAdd1Score;
    public bool blueAdd1Score;
    public bool yellowAdd1Score;
    public bool redAdd1Score;

    //定义C1 加 2分
    public bool blackAdd2Score;
    public bool blueAdd2Score;
    public bool yellowAdd2Score;
    public bool redAdd2Score;
    
    //定义C1 增加可抓取次数
    public bool blackAppendOrder;
    public bool blueAppendOrder;
    public bool yellowAppendOrder;
    public bool redAppendOrder;

    //定义C1 增加可搜索次数
    public bool blackAppendSearch;
    public bool blueAppendSearch;
    public bool yellowAppendSearch;
    public bool redAppendSearch;

    //定义C1 增加自由建造1级卡次数
    public bool blackAppendFreeBuyBuildLevel1Card;
    public bool blueAppendFreeBuyBuildLevel1Card;
    public bool yellowAppendFreeBuyBuildLevel1Card;
    public bool redAppendFreeBuyBuildLevel1Card;
    
    //定义C2 自由选择2个球
    public bool buildOrderCardChoose2Ball;

    //定义C2 增加分数2分
    public bool buildOrderCardAdd2Score;
    
    //定义C2 自由选择2个球
    public bool buildCard2Choose2Ball;

    //定义C2 消耗的球数量-1
    public bool buildCard2Minus1Ball;
}
