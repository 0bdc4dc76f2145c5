using System.Collections.Generic;

/*
 * 交易卡技能数据
 */
public class Gizmos_ExchangeCardSkillBean
{
    //交易兑换表
    public List<Gizmos_ExchangeBallBean> exchangeList;
}

/*
 * 交易兑换具体数据
 */
public class Gizmos_ExchangeBallBean
{
    //从哪种球兑换
    public int fromColor;

    //从几颗球兑换
    public int fromNum;

    //兑换成什么球
    public int toColor;

    //兑换成几颗球
    public int toNum;
}
