/*
 * Models the deck as integer card IDs and decides which cards may be played. IDs 0 to 51 are four
 * colours of 13 ranks, with colour = ID / 13 and rank = ID % 13, and ranks 10 to 12 are draw-two,
 * reverse and skip; IDs 52 and 53 are the two wild kinds. The deck list is consumed through
 * nIndex, which is advanced before each read, and when the last card is reached the deck is
 * rebuilt from cards outside the hands and the face-up card, then reshuffled. CouldCastCard
 * compares a card with the controller's face-up card and chosen colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class Uno_Data
{

	/// <summary>
	/// 0-52为普通牌，除去颜色就是数字
	/// </summary>
	public enum CardType
	{ 
		eBlue = 0,		//0-12, general(最小数字)
		eGreen = 1,		//13-25, general(最小数字)
		eRed = 2,		//26-38, general(最小数字)
		eYellow = 3,	//39-51, general(最小数字)
		eGeneral = 4,   //52
		eKing = 5,   //53
	};

	/// <summary>
	/// 王牌类型
	/// </summary>
	public enum CardEffect
	{
		eDraw2 = 0,
		eDraw4 = 1,
		eDraw6 = 2,
		eSkip = 3,
		eUno = 4,
		eNoUno = 5
	}

	/// <summary>
	/// This is the position of the last drawn card in cardIDList; -1 means the next draw reads
	/// index 0.
	/// </summary>
	private int nIndex = 0;
	public const int MAX_CARD_NUM = 13;
	public const int DRAW2SKIP_NUM = 10;
	public const int REVERSE_NUM = 11;
	public const int SKIP_NUM = 12;
	public const int CARDID_KING = 53;
	public const int CARDID_GENERAL = 52;
    private List<int> cardIDList = new List<int>();

	public static string GetColorString(int color)
    {
		switch (color)
		{
			case (int)CardType.eBlue:
				return "蓝色";
			case (int)CardType.eGreen:
				return "绿色";
			case (int)CardType.eRed:
				return "红色";
			case (int)CardType.eYellow:
				return "黄色";
			default:
				return string.Empty;
		}
    }

    /// <summary>
	/// 根据CardID得到卡牌颜色
	/// </summary>
	/// <returns>The card color.</returns>
	/// <param name="nCardID">卡牌ID.</param>
	public static int GetCardColor(int nCardID)
	{
		if (nCardID < Uno_Data.CARDID_GENERAL)	//非王牌
		{
			return nCardID / Uno_Data.MAX_CARD_NUM;
		}
		else
		{
			if (nCardID == Uno_Data.CARDID_GENERAL)
			{
				return (int)CardType.eGeneral;
			}
			else if (nCardID == Uno_Data.CARDID_KING)
			{
				return (int)CardType.eKing;
			}
			else
			{
				return -1;
			}
		}
	}

	/// <summary>
	/// 初始化所有的卡牌
	/// </summary>
    private void InitCardIDList(List<int> list)
	{
		list.Clear();

		// Builds 108 cards: each colour gets one rank 0 and two of each rank from 1 to 12, for 25
		// cards, and then four copies each of IDs 52 and 53 are added.
		for (int i = 0; i < 4; i++)	//四种颜色的普通牌
		{
			for (int j = 0; j < Uno_Data.MAX_CARD_NUM; j++)	//每色13张
			{
				list.Add(i * Uno_Data.MAX_CARD_NUM + j);
                if(j!=0)
                    list.Add(i * Uno_Data.MAX_CARD_NUM + j);    //除0以外数字各2张
			}
		}

		for (int i = 0; i < 2; i++)	//王牌
		{
			for (int j = 0; j < 4; j++)	//每种4张
			{
				list.Add(Uno_Data.CARDID_GENERAL + i);
			}
		}
    }

    private void RandomCards()
    {
        int number = 0;
        int tmp = 0;
        int count = cardIDList.Count;
        // Each position is swapped with a random one anywhere in the list; the integer
        // Random.Range excludes its upper bound, so number is always a valid index.
        for (int i = 0; i < count; i++)	//洗牌
        {
            number = Random.Range(0, count);
            tmp = cardIDList[i];
            cardIDList[i] = cardIDList[number];
            cardIDList[number] = tmp;
        }
    }

    private void InitRemainCards()
    {
        List<int> remainCardList = new List<int>();
        InitCardIDList(remainCardList);

        List<Uno_Player> playerList = Uno_GameController.Instance().GetPlayerList();
        //去除手牌
        for (int i = 0; i < playerList.Count; i++)
        {
            playerList[i].ClearCardInHeap(remainCardList);
        }
        // The face-up card stays on the table, out of the new deck.
        remainCardList.Remove(Uno_GameController.Instance().curRevealCardID);

        cardIDList.Clear();
        cardIDList = remainCardList;
    }

    #region 洗牌发牌相关
    /// <summary>
	/// 生成牌堆，洗牌
	/// </summary>
	public void GenerateCards()
	{
		nIndex = -1;
		InitCardIDList(cardIDList);
        RandomCards();
	}

    public void ShuffleCards()
    {
        nIndex = -1;
        InitRemainCards();
        RandomCards();
    }

    /// <summary>
	/// 获取第一张必是普通牌的翻开牌
	/// </summary>
	/// <param name="playerCount">玩家数</param>
	/// <returns>The first reveal card ID.</returns>
	public int GetFirstRevealCardID(int playerCount)
	{
		// Expects the hands to be dealt from the front of the list already, so that nIndex sits
		// just before this slot; for example, 4 players with 7 cards each gives index 28.
		int nCardIndex = playerCount * Uno_GameController.Instance().dealCardCount;
		if (cardIDList[nCardIndex] == CARDID_GENERAL
			|| cardIDList[nCardIndex] == CARDID_KING)
        {
			// If a wild card sits in that slot, it is swapped with the first non-wild card after
			// it; if no such card follows, the wild card stays.
			for (int i = nCardIndex + 1; i<cardIDList.Count; i++)
			{
				if (cardIDList[i] != CARDID_GENERAL && cardIDList[i] != CARDID_KING)
				{
					int tmp = cardIDList[i];
					cardIDList[i] = cardIDList[nCardIndex];
					cardIDList[nCardIndex] = tmp;
					break;
				}
			}
        }

		return DrawOneCard();
    }

	/// <summary>
	/// 摸牌
	/// </summary>
	/// <returns>The one card.</returns>
	public int DrawOneCard()
	{
		int nCardID = -1;
		nIndex++;
		if (nIndex < cardIDList.Count)
		{
			nCardID = cardIDList[nIndex];
		}

		// Drawing the last card triggers the rebuild at once, so nIndex is -1 again afterwards,
		// and the returned card is still the one read before the rebuild.
		if (nIndex == cardIDList.Count - 1)
		{
			ShuffleCards();
			// The card just drawn is not in a hand yet, so it leaves the new deck here.
			cardIDList.Remove(nCardID);
		}

        // Cards left equals the list size minus the cards already drawn; for example, 40 cards
        // with nIndex 9 leaves 30.
        Uno_GameController.Instance().RefreshRemainCardCount(cardIDList.Count - nIndex - 1);

		return nCardID;
	}

	public void ClearCardIDList()
	{
        nIndex = -1;
		cardIDList.Clear();
	}

	public void PushOneCardFromServer(int cardID)
	{
		cardIDList.Add(cardID);
	}
    #endregion

    /// <summary>
    /// 出牌的关键接口
    /// </summary>
    /// <returns><c>true</c>, if the card can be cast, <c>false</c> otherwise.</returns>
    /// <param name="cardID">Card ID.</param>
    public bool CouldCastCard(int cardID)
    {
        // A numbered card may follow when its colour or rank matches; for example, red 5 (ID 31)
        // can go on blue 5 (ID 5) because both give 5 modulo 13. When the face-up card is wild,
        // the controller's onlyColor stands in for its colour. Wild cards (4 or 5) are accepted on
        // any valid face-up card, while an ID above 53 on either side gives -1 and is rejected.
        int curCardID = Uno_GameController.Instance().curRevealCardID;
        int curColor = GetCardColor(curCardID);
        int color = GetCardColor(cardID);
        if(curColor != -1 && color != -1)
        {
            if(curColor == 4 || curColor == 5)
            {
                //ID为4、5，色已修改
                if (Uno_GameController.Instance().onlyColor == color)
                {
                    return true;
                }
                else if(color == 4 || color == 5)
                {
                    return true;
                }
            }
            else
            {
                //颜色相同
                if (curColor == color)
                {
                    return true;
                }
                //数字相同
                else if (curCardID % MAX_CARD_NUM == cardID % MAX_CARD_NUM)
                {
                    return true;
                }
                else if (color == 4 || color == 5)
                {
                    return true;
                }
            } 
        }

        return false;
    }

    /// <summary>
    /// Builds a readable label for logs; for example, 36 gives "card ID: 36, &gt;&gt; eRed, Draw2".
    /// </summary>
    public static string DebugCardID(int cardID)
    {
        string res = string.Empty;
        if (cardID < CARDID_GENERAL)	//非王牌
        {
            int cardNum = cardID % MAX_CARD_NUM;
            int cardColor = GetCardColor(cardID);
            if (0 <= cardNum && cardNum <= 9)
            {
                res = string.Format("card ID: {0}, >> {1}, {2}", cardID, ((CardType)cardColor).ToString(), cardNum);
            }
            else if (cardNum == DRAW2SKIP_NUM)
            {
                res = string.Format("card ID: {0}, >> {1}, {2}", cardID, ((CardType)cardColor).ToString(), "Draw2");
            }
            else if (cardNum == REVERSE_NUM)
            {
                res = string.Format("card ID: {0}, >> {1}, {2}", cardID, ((CardType)cardColor).ToString(), "Reverse");
            }
            else if (cardNum == SKIP_NUM)
            {
                res = string.Format("card ID: {0}, >> {1}, {2}", cardID, ((CardType)cardColor).ToString(), "Skip");
            }
        }
        else
        {
            if(cardID == CARDID_GENERAL)
            {
                res = string.Format("card ID: {0}, >> {1}", cardID, "General");
            }
            else if (cardID == CARDID_KING)
            {
                res = string.Format("card ID: {0}, >> {1}", cardID, "King");
            }
            else
            {
                res = string.Format("Card ID is wrong : {0}", cardID);
            } 
        }
        return res;
    }

}
