/*
 * Holds one card's data: color, level, cost, score and skill type, with one skill-data object per
 * skill kind; hasUse marks that the card's skill has already fired this turn.
 */
using System.Collections.Generic;

public class Gizmos_CardBean
{
    public int id;
    public int color;
    /// <summary>
    /// Selects the player list the card joins in BuildACard: 1 append, 2 exchange, 3 order, 4
    /// choose, 5 build.
    /// </summary>
    public int type;

    //等级
    public int level;

    //购买费用
    public int payNum;
    public int payColor;

    //分数
    public int score = 0;

    //技能模式
    public int skillType;

    //增益卡技能数据
    public Gizmos_AppendCardSkillBean appendCardSkillBean;

    //交易卡技能数据
    public Gizmos_ExchangeCardSkillBean exchangeCardSkillBean;

    //抓取卡技能数据
    public Gizmos_OrderCardSkillBean orderCardSkillBean;

    //选择卡的选择模式
    public List<int> chooseBallSkillToRandomColors;

    //建造卡技能数据
    public Gizmos_BuildCardSkillBean buildCardSkillBean;

    //操作参数
    //是否用过
    public bool hasUse;
}
