using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;

/// <summary>
/// 模拟服务端 of the single-player game. It keeps the table as the game shows it: the three decks
/// (top card last), the shown rows, the balls on the table and in the box, and every player's
/// bean. It deals the start, asks the seats in turn to act, answers every player action as the
/// room server does (code 4), draws the random balls that choose and order cards give (action 4),
/// plays the robots through Gizmos_AI and ends the game (code 125) when the round in which a
/// player reached the end is over.
/// </summary>
public class Gizmos_Master : AlvaraBaseMaster
{
    public List<Gizmos_CardBean> cards1;
    public List<Gizmos_CardBean> cards2;
    public List<Gizmos_CardBean> cards3;
    public List<Gizmos_CardBean> cards1_show;
    public List<Gizmos_CardBean> cards2_show;
    public List<Gizmos_CardBean> cards3_show;
    public List<int> showBalls = new List<int>();
    public bool isNeedPullBall;

    List<int> boxBalls;
    List<Gizmos_PlayerBean> playerBeans = new List<Gizmos_PlayerBean>();
    int turnSeat;
    int startSeat;
    bool isFirstAct;
    int nowSearchCardFrom;
    bool lastRound;//有玩家达成结束条件，本轮结束后游戏结束
    bool hasGameOver;
    int useStep;
    float startTime;

    public override void StartMaster(List<AlvaraBasePlayerBean> playerBeans)
    {
        base.StartMaster(playerBeans);
        startTime = UnityEngine.Time.time;
        foreach (AlvaraBasePlayerBean item in playerBeans)
        {
            Gizmos_PlayerBean bean = new Gizmos_PlayerBean();
            bean.RefreshBaseInfo(item);
            this.playerBeans.Add(bean);
        }

        Gizmos_Datas datas = new Gizmos_Datas();
        cards1 = RandomList(datas.cards1);
        cards2 = RandomList(datas.cards2);
        cards3 = RandomList(datas.cards3);
        // 13 balls of each of the four colours
        boxBalls = new List<int>();
        for (int color = 1; color < 5; color++)
        {
            for (int i = 0; i < 13; i++)
            {
                boxBalls.Add(color);
            }
        }
        boxBalls = RandomList(boxBalls);

        //游戏开始
        SendMsg(1, JsonMapper.ToJson(new Gizmos_GameDataBean() { cards1 = cards1, cards2 = cards2, cards3 = cards3, boxBalls = boxBalls }));

        // The game deals the rows (4, 3 and 2 cards) and six balls from the ends of these lists,
        // so the same cards are taken here.
        cards1_show = new List<Gizmos_CardBean>() { null, null, null, null };
        cards2_show = new List<Gizmos_CardBean>() { null, null, null };
        cards3_show = new List<Gizmos_CardBean>() { null, null };
        for (int j = 0; j < 4; j++)
        {
            RefillShowCard(1, j);
        }
        for (int j = 0; j < 3; j++)
        {
            RefillShowCard(2, j);
        }
        for (int j = 0; j < 2; j++)
        {
            RefillShowCard(3, j);
        }
        for (int i = 0; i < 6; i++)
        {
            showBalls.Add(TakeBoxBall());
        }

        //初始发牌, one start card for every seat
        List<Gizmos_CardBean> starts = RandomList(datas.cardsStart).GetRange(0, players.Count);
        for (int i = 0; i < starts.Count; i++)
        {
            this.playerBeans[i].BuildACard(starts[i]);
        }
        SendMsg(2, JsonMapper.ToJson(starts));

        turnSeat = 0;
        startSeat = 0;
        // The game lays out the rows and the balls 2.5 s after the start (InvokeShowCards), so the
        // first seat is asked after that: a robot that begins would act on cards not yet shown.
        DOTween.Sequence().AppendInterval(3f).AppendCallback(AskPlayerAction);
    }

    /// <summary>
    /// A player's action (code 301) is taken into the table and goes back to the game as a server
    /// action; ending the action (PASS) hands the turn to the next seat.
    /// </summary>
    public override void ReceiveMessage(string message)
    {
        AlvaraBaseMessageBean messageBean = JsonMapper.ToObject<AlvaraBaseMessageBean>(message);
        if (messageBean.code != 301 || hasGameOver)
        {
            return;
        }
        Gizmos_PlayerActionBean actionBean = JsonMapper.ToObject<Gizmos_PlayerActionBean>(messageBean.body);
        // Only the seat whose turn it is acts.
        if (actionBean.playerSeat != turnSeat)
        {
            return;
        }
        Gizmos_PlayerBean playerBean = playerBeans[turnSeat];
        useStep += 1;
        SendMsg(4, messageBean.body);
        switch (actionBean.actionType)
        {
            case (int)Gizmos_PlayerActionType.CHOOSE_BALL:
                SpendAction(playerBean, 1);
                int ball = showBalls[actionBean.chooseBallIndex];
                showBalls.RemoveAt(actionBean.chooseBallIndex);
                showBalls.Add(TakeBoxBall());
                playerBean.AddBall(ball);
                foreach (Gizmos_CardBean card in playerBean.chooseCards)
                {
                    BoomACard(playerBean, card, ball, false, null);
                }
                break;
            case (int)Gizmos_PlayerActionType.BUILD_CARD:
                {
                    Gizmos_CardBean card = GetCard(playerBean, actionBean.cardFrom, actionBean.cardIndex);
                    SpendBuild(playerBean, card, actionBean.cardFrom);
                    // Paid balls go back to the bottom of the box, as the game puts them.
                    if (actionBean.payBalls != null && actionBean.payBalls.payBalls != null)
                    {
                        foreach (int payBall in actionBean.payBalls.payBalls)
                        {
                            playerBean.MinusBall(payBall);
                            boxBalls.Insert(0, payBall);
                        }
                    }
                    TakeCard(playerBean, actionBean.cardFrom, actionBean.cardIndex);
                    playerBean.BuildACard(card);
                    foreach (Gizmos_CardBean buildCard in playerBean.buildCards)
                    {
                        if (buildCard != card)
                        {
                            BoomACard(playerBean, buildCard, 0, actionBean.cardFrom == (int)Gizmos_PlayerActionCardFrom.BOZ_WANT, card);
                        }
                    }
                }
                break;
            case (int)Gizmos_PlayerActionType.ORDER_CARD:
                {
                    SpendAction(playerBean, actionBean.cardFrom < 4 ? 3 : 6);
                    Gizmos_CardBean card = GetCard(playerBean, actionBean.cardFrom, actionBean.cardIndex);
                    TakeCard(playerBean, actionBean.cardFrom, actionBean.cardIndex);
                    playerBean.wantCards.Add(card);
                    foreach (Gizmos_CardBean orderCard in playerBean.orderCards)
                    {
                        BoomACard(playerBean, orderCard, 0, false, null);
                    }
                }
                break;
            case (int)Gizmos_PlayerActionType.SEARCH:
                SpendAction(playerBean, 5);
                nowSearchCardFrom = actionBean.cardFrom;
                break;
            case 8://关闭搜索
                if (nowSearchCardFrom != 0)
                {
                    if (playerBean.addSearchOrder)
                    {
                        playerBean.addSearchOrder = false;
                        playerBean.enableOrderNum--;
                    }
                    playerBean.enableBuildCardNum--;
                    PutBackSearchingCards(playerBean, true);
                }
                break;
            case (int)Gizmos_PlayerActionType.PULL_BALLS:
                foreach (int pullBall in actionBean.pullBalls)
                {
                    playerBean.MinusBall(pullBall);
                    boxBalls.Insert(0, pullBall);
                }
                break;
        }

        // The random balls the cards gave are drawn from the box.
        while (playerBean.randomBallNum > 0 && boxBalls.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, boxBalls.Count);
            playerBean.AddBall(boxBalls[randomIndex]);
            boxBalls.RemoveAt(randomIndex);
            playerBean.randomBallNum -= 1;
            SendMsg(4, JsonMapper.ToJson(new Gizmos_PlayerActionBean() { playerId = playerBean.playerId, playerSeat = turnSeat, actionType = 4, randomBallIndex = randomIndex, isrobot = playerBean.isrobot }));
        }
        isNeedPullBall = playerBean.BallNum > playerBean.ballMaxNum;

        if (actionBean.actionType == (int)Gizmos_PlayerActionType.PASS)
        {
            FinishTurn(playerBean);
        }
        else if (playerBean.isrobot)
        {
            RobotAction(playerBean);
        }
    }

    /// <summary>
    /// 请玩家行动: the seat gets one build, one ball, an order and a search where its cards allow.
    /// A robot seat then plays at once.
    /// </summary>
    void AskPlayerAction()
    {
        Gizmos_PlayerBean playerBean = playerBeans[turnSeat];
        playerBean.ResetCards();
        playerBean.ResetActionNum();
        playerBean.enableBuildCardNum = 1;
        if (!playerBean.forbidOrder && playerBean.wantCards.Count < playerBean.orderMaxNum)
        {
            playerBean.enableOrderNum = 1;
        }
        playerBean.enableChooseBallNum = 1;
        if (!playerBean.forbidSearch)
        {
            playerBean.enableSearchNum = 1;
        }
        isFirstAct = true;
        isNeedPullBall = false;
        nowSearchCardFrom = 0;

        SendMsg(3, turnSeat.ToString());
        if (playerBean.isrobot)
        {
            RobotAction(playerBean);
        }
    }

    /// <summary>
    /// The robot's next step: Gizmos_AI picks it; in a search it builds or files one of the cards
    /// looked at, or closes the search.
    /// </summary>
    void RobotAction(Gizmos_PlayerBean playerBean)
    {
        Gizmos_PlayerActionBean actionBean = null;
        if (nowSearchCardFrom != 0)
        {
            if (playerBean.enableBuildCardNum > 0)
            {
                actionBean = Gizmos_AI.ComputePlayerSearchBuildCard(playerBean, this, nowSearchCardFrom);
            }
            if (actionBean == null && playerBean.enableOrderNum > 0)
            {
                actionBean = Gizmos_AI.ComputePlayerSearchOrderCard(playerBean, this, nowSearchCardFrom);
            }
            if (actionBean == null)
            {
                actionBean = new Gizmos_PlayerActionBean() { playerId = playerBean.playerId, playerSeat = playerBean.seatNum, actionType = 8, isrobot = true };
            }
        }
        else
        {
            actionBean = Gizmos_AI.ComputePlayerAction(playerBean, this);
        }
        ReceiveMessage(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(actionBean) }));
    }

    /// <summary>
    /// A player who has four level 3 cards or more than fifteen built cards ends the game; the
    /// round is played out, so the game ends before the start seat would act again.
    /// </summary>
    void FinishTurn(Gizmos_PlayerBean playerBean)
    {
        playerBean.ResetCards();
        playerBean.ResetActionNum();
        if (playerBean.level3CardsNum > 3 || playerBean.CardNum > 15)
        {
            lastRound = true;
        }
        if (lastRound)
        {
            playerBean.hasFinishLastTurn = true;
        }
        turnSeat = (turnSeat + 1) % players.Count;
        if (lastRound && turnSeat == startSeat)
        {
            GameOver();
            return;
        }
        AskPlayerAction();
    }

    /// <summary>
    /// 游戏结束: the players by final score, more built cards first on a tie.
    /// </summary>
    void GameOver()
    {
        hasGameOver = true;
        List<Gizmos_PlayerBean> sorted = playerBeans.OrderByDescending(p => p.AllScore).ThenByDescending(p => p.CardNum).ToList();
        for (int i = 0; i < sorted.Count; i++)
        {
            sorted[i].sortnum = i + 1;
            sorted[i].iswin = i == 0 ? 1 : 0;
        }
        SendMsg(125, JsonMapper.ToJson(new Gizmos_GameOverBean() { players = sorted, useStep = useStep, useTime = (int)(UnityEngine.Time.time - startTime) }));
    }

    /// <summary>
    /// Spends the allowance of an action as the game does; the first action of a turn also ends
    /// the turn's base allowances, and a search grants a build (and an order where there is room).
    /// </summary>
    void SpendAction(Gizmos_PlayerBean playerBean, int actionType)
    {
        switch (actionType)
        {
            case 1:
                playerBean.enableChooseBallNum--;
                break;
            case 3:
                playerBean.enableOrderNum--;
                break;
            case 5:
                playerBean.enableSearchNum--;
                break;
            case 6:
                playerBean.enableOrderNum--;
                playerBean.addSearchOrder = false;
                playerBean.enableBuildCardNum--;
                break;
        }
        EndFirstAct(playerBean, actionType);
    }

    void SpendBuild(Gizmos_PlayerBean playerBean, Gizmos_CardBean card, int cardFrom)
    {
        if (card.level == 1 && playerBean.enableFreeBuildCard1Num > 0)
        {
            playerBean.enableFreeBuildCard1Num--;
        }
        else
        {
            playerBean.enableBuildCardNum--;
            int num = card.payNum;
            if (cardFrom == (int)Gizmos_PlayerActionCardFrom.BOZ_WANT)
            {
                while (num > 0 && playerBean.enableBuildOrderCardMinus1BallNum > 0)
                {
                    playerBean.enableBuildOrderCardMinus1BallNum--;
                    num--;
                }
            }
            if (cardFrom > 4)
            {
                while (num > 0 && playerBean.enableBuildSearchCardMinus1BallNum > 0)
                {
                    playerBean.enableBuildSearchCardMinus1BallNum--;
                    num--;
                }
            }
            if (card.level == 2)
            {
                while (num > 0 && playerBean.enableBuildCard2Minus1BallNum > 0)
                {
                    playerBean.enableBuildCard2Minus1BallNum--;
                    num--;
                }
            }
        }
        if (cardFrom > 4 && playerBean.addSearchOrder)
        {
            playerBean.addSearchOrder = false;
            playerBean.enableOrderNum--;
        }
        EndFirstAct(playerBean, cardFrom > 4 ? 7 : 2);
    }

    void EndFirstAct(Gizmos_PlayerBean playerBean, int actionType)
    {
        if (isFirstAct)
        {
            isFirstAct = false;
            playerBean.enableOrderNum = 0;
            playerBean.enableSearchNum = 0;
            playerBean.enableBuildCardNum = 0;
            playerBean.enableChooseBallNum = 0;
        }
        if (actionType == 5)
        {
            if (playerBean.wantCards.Count < playerBean.orderMaxNum && !playerBean.forbidOrder)
            {
                playerBean.addSearchOrder = true;
                playerBean.enableOrderNum++;
            }
            playerBean.enableBuildCardNum++;
        }
    }

    /// <summary>
    /// A card's skill goes off once a turn: a choose card on a ball of its colours, a build card on
    /// the card just built, an order card on filing.
    /// </summary>
    void BoomACard(Gizmos_PlayerBean playerBean, Gizmos_CardBean cardBean, int ballColor, bool isOrder, Gizmos_CardBean nowCardBean)
    {
        if (cardBean.hasUse)
        {
            return;
        }
        bool isBoom = false;
        int addScore = 0;
        if (cardBean.type == 3 && cardBean.orderCardSkillBean != null)
        {
            Gizmos_OrderCardSkillBean skill = cardBean.orderCardSkillBean;
            if (skill.choose1Ball)
            {
                playerBean.enableChooseBallNum += 1;
            }
            if (skill.random1Ball)
            {
                playerBean.randomBallNum += 1;
            }
            if (skill.random3Ball)
            {
                playerBean.randomBallNum += 3;
            }
            if (skill.add1Score)
            {
                addScore += 1;
            }
            isBoom = skill.choose1Ball || skill.random1Ball || skill.random3Ball;
        }
        else if (cardBean.type == 4 && cardBean.chooseBallSkillToRandomColors != null)
        {
            if (cardBean.chooseBallSkillToRandomColors.Contains(ballColor))
            {
                playerBean.randomBallNum += 1;
                isBoom = true;
            }
        }
        else if (cardBean.type == 5 && cardBean.buildCardSkillBean != null && nowCardBean != null)
        {
            Gizmos_BuildCardSkillBean skill = cardBean.buildCardSkillBean;
            int color = nowCardBean.color;
            if ((color == 1 && skill.blackChooseBall) || (color == 2 && skill.blueChooseBall) || (color == 3 && skill.yellowChooseBall) || (color == 4 && skill.redChooseBall))
            {
                playerBean.enableChooseBallNum += 1;
                isBoom = true;
            }
            if ((color == 1 && skill.blackAdd1Score) || (color == 2 && skill.blueAdd1Score) || (color == 3 && skill.yellowAdd1Score) || (color == 4 && skill.redAdd1Score))
            {
                addScore += 1;
            }
            if ((color == 1 && skill.blackAdd2Score) || (color == 2 && skill.blueAdd2Score) || (color == 3 && skill.yellowAdd2Score) || (color == 4 && skill.redAdd2Score))
            {
                addScore += 2;
            }
            if ((color == 1 && skill.blackAppendOrder) || (color == 2 && skill.blueAppendOrder) || (color == 3 && skill.yellowAppendOrder) || (color == 4 && skill.redAppendOrder))
            {
                if (!playerBean.forbidOrder && playerBean.wantCards.Count < playerBean.orderMaxNum)
                {
                    playerBean.enableOrderNum += 1;
                }
                isBoom = true;
            }
            if ((color == 1 && skill.blackAppendSearch) || (color == 2 && skill.blueAppendSearch) || (color == 3 && skill.yellowAppendSearch) || (color == 4 && skill.redAppendSearch))
            {
                if (!playerBean.forbidSearch)
                {
                    playerBean.enableSearchNum += 1;
                }
                isBoom = true;
            }
            if ((color == 1 && skill.blackAppendFreeBuyBuildLevel1Card) || (color == 2 && skill.blueAppendFreeBuyBuildLevel1Card) || (color == 3 && skill.yellowAppendFreeBuyBuildLevel1Card) || (color == 4 && skill.redAppendFreeBuyBuildLevel1Card))
            {
                playerBean.enableFreeBuildCard1Num += 1;
                isBoom = true;
            }
            if (isOrder && skill.buildOrderCardChoose2Ball)
            {
                playerBean.enableChooseBallNum += 2;
                isBoom = true;
            }
            if (isOrder && skill.buildOrderCardAdd2Score)
            {
                addScore += 2;
            }
            if (nowCardBean.level == 2 && skill.buildCard2Choose2Ball)
            {
                playerBean.enableChooseBallNum += 2;
                isBoom = true;
            }
        }
        if (isBoom || addScore > 0)
        {
            cardBean.hasUse = true;
            playerBean.score += addScore;
        }
    }

    Gizmos_CardBean GetCard(Gizmos_PlayerBean playerBean, int cardFrom, int cardIndex)
    {
        switch (cardFrom)
        {
            case 1:
                return cards1_show[cardIndex];
            case 2:
                return cards2_show[cardIndex];
            case 3:
                return cards3_show[cardIndex];
            case 4:
                return playerBean.wantCards[cardIndex];
            default:
                List<Gizmos_CardBean> deck = GetDeck(cardFrom);
                return deck[deck.Count - 1 - cardIndex];
        }
    }

    /// <summary>
    /// The card leaves the table: a shown card is replaced from its deck, a filed card leaves the
    /// file, a searched card leaves its deck and the other cards looked at go to the bottom.
    /// </summary>
    void TakeCard(Gizmos_PlayerBean playerBean, int cardFrom, int cardIndex)
    {
        if (cardFrom < 4)
        {
            RefillShowCard(cardFrom, cardIndex);
        }
        else if (cardFrom == 4)
        {
            playerBean.wantCards.RemoveAt(cardIndex);
        }
        else
        {
            List<Gizmos_CardBean> deck = GetDeck(cardFrom);
            deck.RemoveAt(deck.Count - 1 - cardIndex);
            PutBackSearchingCards(playerBean, false);
        }
    }

    void PutBackSearchingCards(Gizmos_PlayerBean playerBean, bool isClose)
    {
        List<Gizmos_CardBean> deck = GetDeck(nowSearchCardFrom);
        for (int i = 0; i < playerBean.searchMaxNum - (isClose ? 0 : 1) && deck.Count > 0; i++)
        {
            Gizmos_CardBean card = deck[deck.Count - 1];
            deck.RemoveAt(deck.Count - 1);
            deck.Insert(0, card);
        }
        nowSearchCardFrom = 0;
    }

    List<Gizmos_CardBean> GetDeck(int cardFrom)
    {
        return cardFrom == (int)Gizmos_PlayerActionCardFrom.DOUBLE5 ? cards1 : (cardFrom == (int)Gizmos_PlayerActionCardFrom.DOUBLE4 ? cards2 : cards3);
    }

    void RefillShowCard(int row, int index)
    {
        List<Gizmos_CardBean> deck = row == 1 ? cards1 : (row == 2 ? cards2 : cards3);
        List<Gizmos_CardBean> show = row == 1 ? cards1_show : (row == 2 ? cards2_show : cards3_show);
        if (deck.Count > 0)
        {
            show[index] = deck[deck.Count - 1];
            deck.RemoveAt(deck.Count - 1);
        }
        else
        {
            show[index] = null;
        }
    }

    int TakeBoxBall()
    {
        int ball = boxBalls[boxBalls.Count - 1];
        boxBalls.RemoveAt(boxBalls.Count - 1);
        return ball;
    }
}
