/*
 * 抓取卡技能数据
 */
public class Gizmos_OrderCardSkillBean
{
    //选择1颗球
    public bool choose1Ball;

    //随机1颗球
    public bool random1Ball;

    //随机3颗球
    public bool random3Ball;

    //加1分
    public bool add1Score;
}
