/*
 * Tracks one player's state: ball counts by color, points, owned cards sorted by type, and
 * per-turn action counters. BuildACard files each new card and raises permanent limits and
 * discount counts. ResetActionNum then refills the per-turn discount counters from those permanent
 * counts and zeroes the other turn counters. ResetCards clears hasUse on exchange, order, choose
 * and build cards so they can fire again.
 */
using System.Collections.Generic;

public class Gizmos_PlayerBean : AlvaraBasePlayerBean
{
    //计分标记
    //玩家得分
    public int score = 0;

    //拥有的得分卡数量
    public int scoreCardsNum = 0;

    //拥有的宝石【球】数量
    //黑
    public int black = 0;

    //蓝
    public int blue = 0;

    //黄
    public int yellow = 0;

    //红
    public int red = 0;

    //拥有的3级卡数量
    public int level3CardsNum = 0;


    //能力参数，当拥有卡牌时产生
    //禁止搜索盒
    public bool forbidSearch = false;

    //禁止抓取球
    public bool forbidOrder = false;

    //建造 抓取卡时减少1球
    public int buildOrderCardMinus1BallNum = 0;

    //建造 搜索卡时减少1球
    public int buildSearchCardMinus1BallNum = 0;

    //2级技能卡减1球
    public int buildCard2Minus1BallNum = 0;

    //可抓取次数
    public int enableOrderNum = 0;

    //可选择球的次数
    public int enableChooseBallNum = 0;

    //建造续作次数
    public int enableBuildCardNum = 0;

    //搜索次数
    public int enableSearchNum = 0;

    //2级卡购买1级卡自由购买次数
    public int enableFreeBuildCard1Num = 0;

    //可用的减的钱减少的次数
    public int enableBuildOrderCardMinus1BallNum = 0;
    /// <summary>
    /// Each enable...Minus1BallNum counter holds the uses left this turn of the matching permanent
    /// discount count; BuildACard raises both, and ResetActionNum copies the permanent value back.
    /// </summary>
    public int enableBuildSearchCardMinus1BallNum = 0;
    public int enableBuildCard2Minus1BallNum = 0;

    //额外抓取的球的数量
    public int randomBallNum = 0;

    //添加哪个搜索栏的技能
    public bool addSearchOrder = false;


    //拥有的卡片数据
    //增益卡
    public List<Gizmos_CardBean> appendCards = new List<Gizmos_CardBean>();

    //交易卡
    public List<Gizmos_CardBean> exchangeCards = new List<Gizmos_CardBean>();

    //抓取卡
    public List<Gizmos_CardBean> orderCards = new List<Gizmos_CardBean>();

    //选择卡
    public List<Gizmos_CardBean> chooseCards = new List<Gizmos_CardBean>();

    //建造卡
    public List<Gizmos_CardBean> buildCards = new List<Gizmos_CardBean>();

    //想要的卡
    public List<Gizmos_CardBean> wantCards = new List<Gizmos_CardBean>();

    //球最大数量
    public int ballMaxNum = 5;

    //可抓取次数最大值
    public int orderMaxNum = 1;

    //搜索次数最大值
    public int searchMaxNum = 3;

    /// <summary>
    /// Total balls held across all four colors; AllScore adds this once for each append card with
    /// addScoreEqualBalls.
    /// </summary>
    public int BallNum
    {
        get
        {
            return black + blue + yellow + red;
        }
    }

    /// <summary>
    /// Counts owned cards of the five built types; wantCards is not included.
    /// </summary>
    public int CardNum
    {
        get
        {
            return appendCards.Count + exchangeCards.Count + chooseCards.Count + orderCards.Count + buildCards.Count;
        }
    }

    /// <summary>
    /// Final score is the base score plus one point per score card, plus bonuses from append cards.
    /// Example: score 5, scoreCardsNum 2, 3 balls and one append card with both bonus flags gives 5
    /// + 2 + 3 + 2 = 12.
    /// </summary>
    public int AllScore
    {
        get
        {
            int allScore = score + scoreCardsNum;
            foreach (Gizmos_CardBean ac in appendCards)
            {
                Gizmos_AppendCardSkillBean ass = ac.appendCardSkillBean;
                if (ass.addScoreEqualBalls)
                    allScore += BallNum;
                if (ass.addScoreEqualScoreCardsNum)
                    allScore += scoreCardsNum;
            }

            return allScore;
        }
    }

    //球数量增加
    public void AddBall(int ball)
    {
        // Color codes 1 to 4 map to black, blue, yellow and red; any other value changes nothing.
        switch (ball)
        {
            case 1:
                black += 1;
                break;
            case 2:
                blue += 1;
                break;
            case 3:
                yellow += 1;
                break;
            case 4:
                red += 1;
                break;
        }
    }

    //球数量减少
    public void MinusBall(int ball)
    {
        // Uses the same 1 to 4 color codes as AddBall; other values are ignored.
        switch (ball)
        {
            case 1:
                black -= 1;
                break;
            case 2:
                blue -= 1;
                break;
            case 3:
                yellow -= 1;
                break;
            case 4:
                red -= 1;
                break;
        }
    }

    //构建卡片增加
    public void BuildACard(Gizmos_CardBean cardBean)
    {
        //升级卡增加
        if (cardBean.level == 3)
            level3CardsNum += 1;

        //分数增加
        score += cardBean.score;

        //根据卡片类型，增加到响应卡组里
        switch (cardBean.type)
        {
            case 1:
                appendCards.Add(cardBean);
                Gizmos_AppendCardSkillBean asjb = cardBean.appendCardSkillBean;
                //修改基础参数
                ballMaxNum += asjb.addBallNum;
                orderMaxNum += asjb.addOrderNum;
                searchMaxNum += asjb.addSearchNum;

                // Each discount flag raises the permanent count and the per-turn count together,
                // so the discount can be used in the same turn it is gained.
                if (asjb.buildOrderCardMinus1Ball)
                {
                    buildOrderCardMinus1BallNum += 1;
                    enableBuildOrderCardMinus1BallNum += 1;
                }
                if (asjb.buildSearchCardMinus1Ball)
                {
                    buildSearchCardMinus1BallNum += 1;
                    enableBuildSearchCardMinus1BallNum += 1;
                }
                if (asjb.buildCard2Minus1Ball)
                {
                    buildCard2Minus1BallNum += 1;
                    enableBuildCard2Minus1BallNum += 1;
                }
                // Neither reset method clears these flags, so once a card sets them they stay set.
                if (asjb.forbidOrder)
                    forbidOrder = true;
                if (asjb.forbidSearch)
                    forbidSearch = true;
                break;
            case 2:
                exchangeCards.Add(cardBean);
                break;
            case 3:
                orderCards.Add(cardBean);
                break;
            case 4:
                chooseCards.Add(cardBean);
                break;
            case 5:
                buildCards.Add(cardBean);
                // Of the build card's skill flags, only buildCard2Minus1Ball is applied here, and
                // it shares its counters with the type 1 discount.
                Gizmos_BuildCardSkillBean bcsb = cardBean.buildCardSkillBean;
                if (bcsb.buildCard2Minus1Ball)
                {
                    buildCard2Minus1BallNum += 1;
                    enableBuildCard2Minus1BallNum += 1;
                }
                break;
        }
    }

    //操作结束时，重置所有卡牌使用值
    public void ResetCards()
    {
        // appendCards are not reset here; their effects are applied once in BuildACard.
        foreach (Gizmos_CardBean cardBean in exchangeCards)
            cardBean.hasUse = false;
        foreach (Gizmos_CardBean cardBean in orderCards)
            cardBean.hasUse = false;
        foreach (Gizmos_CardBean cardBean in chooseCards)
            cardBean.hasUse = false;
        foreach (Gizmos_CardBean cardBean in buildCards)
            cardBean.hasUse = false;
    }

    //重置操作值
    public void ResetActionNum()
    {
        // Clears the turn counters at the end of an action. The three discount counters are
        // refilled instead: two cards granting buildCard2Minus1Ball restore
        // enableBuildCard2Minus1BallNum to 2 even if both were spent.
        addSearchOrder = false;
        enableBuildCardNum = 0;
        enableOrderNum = 0;
        enableChooseBallNum = 0;
        enableSearchNum = 0;
        enableFreeBuildCard1Num = 0;
        enableBuildCard2Minus1BallNum = buildCard2Minus1BallNum;
        enableBuildOrderCardMinus1BallNum = buildOrderCardMinus1BallNum;
        enableBuildSearchCardMinus1BallNum = buildSearchCardMinus1BallNum;
    }
}
