using System.Collections.Generic;
using LitJson;

/// <summary>
/// 模拟服务端 of the single-player game. It keeps the table as the game shows it: the three decks
/// (top card last), the shown rows and the balls on the table, deals the start, asks the seats in
/// turn to act and answers every player action as the room server does (code 4).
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
    int turnSeat;

    public override void StartMaster(List<AlvaraBasePlayerBean> playerBeans)
    {
        base.StartMaster(playerBeans);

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
        SendMsg(2, JsonMapper.ToJson(starts));

        turnSeat = 0;
        AskPlayerAction();
    }

    /// <summary>
    /// A player's action (code 301) is taken into the table and goes back to the game as a server
    /// action; ending the action (PASS) hands the turn to the next seat.
    /// </summary>
    public override void ReceiveMessage(string message)
    {
        AlvaraBaseMessageBean messageBean = JsonMapper.ToObject<AlvaraBaseMessageBean>(message);
        if (messageBean.code != 301)
        {
            return;
        }
        Gizmos_PlayerActionBean actionBean = JsonMapper.ToObject<Gizmos_PlayerActionBean>(messageBean.body);
        switch (actionBean.actionType)
        {
            case (int)Gizmos_PlayerActionType.CHOOSE_BALL:
                showBalls.RemoveAt(actionBean.chooseBallIndex);
                showBalls.Add(TakeBoxBall());
                break;
            case (int)Gizmos_PlayerActionType.BUILD_CARD:
            case (int)Gizmos_PlayerActionType.ORDER_CARD:
                if (actionBean.cardFrom < 4)
                {
                    RefillShowCard(actionBean.cardFrom, actionBean.cardIndex);
                }
                // Paid balls go back to the bottom of the box, as the game puts them.
                if (actionBean.payBalls != null && actionBean.payBalls.payBalls != null)
                {
                    foreach (int ball in actionBean.payBalls.payBalls)
                    {
                        boxBalls.Insert(0, ball);
                    }
                }
                break;
            case (int)Gizmos_PlayerActionType.PULL_BALLS:
                foreach (int ball in actionBean.pullBalls)
                {
                    boxBalls.Insert(0, ball);
                }
                break;
        }
        SendMsg(4, messageBean.body);

        if (actionBean.actionType == (int)Gizmos_PlayerActionType.PASS)
        {
            turnSeat = (turnSeat + 1) % players.Count;
            AskPlayerAction();
        }
    }

    /// <summary>
    /// 请玩家行动. A robot seat ends its action at once.
    /// </summary>
    void AskPlayerAction()
    {
        SendMsg(3, turnSeat.ToString());
        AlvaraBasePlayerBean player = players[turnSeat];
        if (player.isrobot)
        {
            ReceiveMessage(JsonMapper.ToJson(new AlvaraBaseMessageBean()
            {
                code = 301,
                body = JsonMapper.ToJson(new Gizmos_PlayerActionBean() { playerId = player.playerId, playerSeat = turnSeat, actionType = (int)Gizmos_PlayerActionType.PASS, isrobot = true })
            }));
        }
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

    List<T> RandomList<T>(List<T> datas)
    {
        List<T> list = new List<T>(datas);
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
        return list;
    }
}
