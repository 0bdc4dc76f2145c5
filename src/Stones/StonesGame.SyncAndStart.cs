/*
 * Rebuilds the board for a card game from game data and sets up a new local game. SynPlayerData
 * copies a PlayerData record into a seat's bean. For the local player it also builds the reserved
 * card and reserved noble objects. SynShowCards creates the face-up market cards and their
 * fortress markers. initGame picks the normal or east board layout and creates the seat beans, and
 * it sets the needShowEastCard flag that both sync methods read to choose slot groups and offsets.
 * StartSingleGame fills seats with the local user and bots, shuffles decks, and queues the deal
 * animations with timed Invoke calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// 初始化玩家信息
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theData"></param>
        void SynPlayerData(GameObject thePlayer, PlayerData theData)
        {
            // The seat's Player component holds the bean that every later step writes into. Each
            // field is assigned straight from theData, replacing what initGame put there.
            Player thePlayerCpt = thePlayer.GetComponent<Player>();
            thePlayerCpt.bean.stones = theData.chips;
            thePlayerCpt.bean.nobles = theData.nobleList;
            thePlayerCpt.bean.wanteds = theData.book;
            thePlayerCpt.bean.whiteCards = theData.white;
            thePlayerCpt.bean.blueCards = theData.blue;
            thePlayerCpt.bean.greenCards = theData.green;
            thePlayerCpt.bean.redCards = theData.red;
            thePlayerCpt.bean.brownCards = theData.brown;
            thePlayerCpt.bean.score = theData.score;
            thePlayerCpt.bean.orderNoble = theData.bookNoble;
            // A null goldGroup keeps the bean's current gold list, for example the empty list
            // created in initGame, rather than nulling it.
            if (theData.goldGroup != null)
            {
                thePlayerCpt.bean.goldCards = theData.goldGroup;
            }
            // Both branches refresh the fortress display. Any value of zero or below is stored as
            // 0, so a count of -1 shows as 0.
            if (theData.fortresses > 0)
            {
                thePlayerCpt.bean.fortressNum = theData.fortresses;
                ShowPlayerFortressNum(thePlayer);
            }
            else
            {
                thePlayerCpt.bean.fortressNum = 0;
                ShowPlayerFortressNum(thePlayer);
            }
            // skillList must be non-null because Count is read directly. An empty list keeps
            // whatever skill list the bean already had.
            if (theData.skillList.Count > 0)
            {
                thePlayerCpt.bean.playerSkillList = theData.skillList;
            }
            // Only the local seat gets reserved cards and nobles built as objects. Other seats
            // receive bean data and the view refresh at the end.
            if (me == thePlayer)
            {
                // Called with false for the local seat only, before its reserved cards are built.
                ShowSelfStonesNum(false);
                if (theData.book.Count > 0)
                {
                    // Each reserved CardBean becomes a new object from Prefab_card. Its look is
                    // assembled in steps, and later steps overwrite the background chosen by
                    // earlier ones.
                    for (int i = 0, length = theData.book.Count; i < length; i++)
                    {
                        CardBean cb = theData.book[i];
                        GameObject cardObj = Instantiate(Prefab_card);
                        Image imgCpt = cardObj.GetComponent<Image>();
                        // The base background is chosen by fcolor 1 to 5 and level 1 to 3. For
                        // example, fcolor 3 with level 2 gives bg_green2. Any other combination
                        // leaves the prefab's own sprite.
                        switch (cb.fcolor)
                        {
                            case 1:
                                switch (cb.level)
                                {
                                    case 1:
                                        imgCpt.sprite = bg_white1;
                                        break;
                                    case 2:
                                        imgCpt.sprite = bg_white2;
                                        break;
                                    case 3:
                                        imgCpt.sprite = bg_white3;
                                        break;
                                }
                                break;
                            case 2:
                                switch (cb.level)
                                {
                                    case 1:
                                        imgCpt.sprite = bg_blue1;
                                        break;
                                    case 2:
                                        imgCpt.sprite = bg_blue2;
                                        break;
                                    case 3:
                                        imgCpt.sprite = bg_blue3;
                                        break;
                                }
                                break;
                            case 3:
                                switch (cb.level)
                                {
                                    case 1:
                                        imgCpt.sprite = bg_green1;
                                        break;
                                    case 2:
                                        imgCpt.sprite = bg_green2;
                                        break;
                                    case 3:
                                        imgCpt.sprite = bg_green3;
                                        break;
                                }
                                break;
                            case 4:
                                switch (cb.level)
                                {
                                    case 1:
                                        imgCpt.sprite = bg_red1;
                                        break;
                                    case 2:
                                        imgCpt.sprite = bg_red2;
                                        break;
                                    case 3:
                                        imgCpt.sprite = bg_red3;
                                        break;
                                }
                                break;
                            case 5:
                                switch (cb.level)
                                {
                                    case 1:
                                        imgCpt.sprite = bg_brown1;
                                        break;
                                    case 2:
                                        imgCpt.sprite = bg_brown2;
                                        break;
                                    case 3:
                                        imgCpt.sprite = bg_brown3;
                                        break;
                                }
                                break;
                        }
                        //score start
                        if (cb.score > 0)
                        {
                            // Child 0 is the score badge, shown for any positive score. Scores 1
                            // to 7 get a number sprite. A higher score shows the badge with the
                            // prefab's sprite.
                            Transform scoreTrans = cardObj.transform.GetChild(0);
                            scoreTrans.gameObject.SetActive(true);
                            Image scoreImg = scoreTrans.GetComponent<Image>();
                            switch (cb.score)
                            {
                                case 1:
                                    scoreImg.sprite = num1_stone;
                                    break;
                                case 2:
                                    scoreImg.sprite = num2_stone;
                                    break;
                                case 3:
                                    scoreImg.sprite = num3_stone;
                                    break;
                                case 4:
                                    scoreImg.sprite = num4_stone;
                                    break;
                                case 5:
                                    scoreImg.sprite = num5_stone;
                                    break;
                                case 6:
                                    scoreImg.sprite = num6_stone;
                                    break;
                                case 7:
                                    scoreImg.sprite = num7_stone;
                                    break;
                            }
                        }
                        //score end
                        //special start
                        if (cb.special > 0)
                        {
                            // Child 7 holds the special markers. Special 1 and 2 replace the whole
                            // background. Special 3, 4 and 5 turn on children 0, 2 and 1 of that
                            // group. Other values change nothing in this switch.
                            Transform specialTrans = cardObj.transform.GetChild(7);
                            switch (cb.special)
                            {
                                case 1:
                                    imgCpt.sprite = bg_anyColor1;
                                    break;
                                case 2:
                                    imgCpt.sprite = bg_goldCard;
                                    break;
                                case 3:
                                    specialTrans.GetChild(0).gameObject.SetActive(true);
                                    break;
                                case 4:
                                    specialTrans.GetChild(2).gameObject.SetActive(true);
                                    break;
                                case 5:
                                    specialTrans.GetChild(1).gameObject.SetActive(true);
                                    break;
                                default:
                                    break;
                            }
                            // Runs after the special switch. A level 2 card with any special
                            // except 4 takes the East background, which overrides bg_anyColor1 or
                            // bg_goldCard. For example, special 2, level 2 and fcolor 4 ends as
                            // bg_redEast2. fcolor 6 is mapped only here and in the fnum step.
                            if (cb.level == 2 && cb.special != 4)
                            {
                                switch (cb.fcolor)
                                {
                                    case 1:
                                        imgCpt.sprite = bg_whiteEast2;
                                        break;
                                    case 2:
                                        imgCpt.sprite = bg_blueEast2;
                                        break;
                                    case 3:
                                        imgCpt.sprite = bg_greenEast2;
                                        break;
                                    case 4:
                                        imgCpt.sprite = bg_redEast2;
                                        break;
                                    case 5:
                                        imgCpt.sprite = bg_brownEast2;
                                        break;
                                    case 6:
                                        imgCpt.sprite = bg_anyColor2;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        //special end
                        //fcolor
                        if (cb.fnum == 2)
                        {
                            // fnum 2 forces the East background whatever the special or level. It
                            // runs last, so it wins over every earlier choice. For example, fnum 2
                            // with fcolor 1 and special 1 ends as bg_whiteEast2.
                            switch (cb.fcolor)
                            {
                                case 1:
                                    imgCpt.sprite = bg_whiteEast2;
                                    break;
                                case 2:
                                    imgCpt.sprite = bg_blueEast2;
                                    break;
                                case 3:
                                    imgCpt.sprite = bg_greenEast2;
                                    break;
                                case 4:
                                    imgCpt.sprite = bg_redEast2;
                                    break;
                                case 5:
                                    imgCpt.sprite = bg_brownEast2;
                                    break;
                                case 6:
                                    imgCpt.sprite = bg_anyColor2;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // start star num
                        if (cb.rcolor > 0)//这个是新地图中多倍颜色卡
                        {
                            // A positive rcolor turns on child 3 of the special group and gives
                            // every one of its children the same card-colour icon. A value outside
                            // 1 to 5 shows the group with the prefab icons unchanged.
                            Transform starNumGroup = cardObj.transform.GetChild(7).GetChild(3);
                            starNumGroup.gameObject.SetActive(true);
                            Image starImg = null;
                            for (int i1 = 0; i1 < starNumGroup.childCount; i1++)
                            {
                                starImg = starNumGroup.GetChild(i1).GetChild(0).GetComponent<Image>();
                                switch (cb.rcolor)
                                {
                                    case 1:
                                        starImg.sprite = bg_whiteCardNum;
                                        break;
                                    case 2:
                                        starImg.sprite = bg_blueCardNum;
                                        break;
                                    case 3:
                                        starImg.sprite = bg_greenCardNum;
                                        break;
                                    case 4:
                                        starImg.sprite = bg_redCardNum;
                                        break;
                                    case 5:
                                        starImg.sprite = bg_brownCardNum;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        // end star num
                        //need start
                        Transform needTrans = null;
                        Transform needIconTrans = null;
                        Transform needNumTrans = null;
                        // Cost order is white, blue, green, red, brown, which the ii switch below
                        // relies on. Only nonzero costs take a slot, packed from child 1 upward,
                        // so a slot does not mark a colour. For example, costs {0,2,0,3,0} put
                        // blue in child 1 and red in child 2.
                        int[] groupArr = new int[] { cb.white, cb.blue, cb.green, cb.red, cb.brown };
                        int needStep = 1;
                        for (int ii = 0; ii < groupArr.Length; ii++)
                        {
                            int groupNum = groupArr[ii];
                            if (groupNum > 0)
                            {
                                needTrans = cardObj.transform.GetChild(needStep);
                                needTrans.gameObject.SetActive(true);
                                needIconTrans = needTrans.GetChild(0);
                                needNumTrans = needTrans.GetChild(1);
                                Text numTxt = needNumTrans.GetComponent<Text>();
                                numTxt.text = groupNum.ToString();
                                Image iconImg = needIconTrans.GetComponent<Image>();
                                switch (ii)
                                {
                                    case 0:
                                        iconImg.sprite = bg_whiteStoneNum;
                                        // The number text is tinted per colour so it matches the
                                        // icon beside it.
                                        numTxt.color = CommonFunc.HexToColor("717171FF");
                                        break;
                                    case 1:
                                        iconImg.sprite = bg_blueStoneNum;
                                        numTxt.color = CommonFunc.HexToColor("AEFCFFFF");
                                        break;
                                    case 2:
                                        iconImg.sprite = bg_greenStoneNum;
                                        numTxt.color = CommonFunc.HexToColor("E3FFBCFF");
                                        break;
                                    case 3:
                                        iconImg.sprite = bg_redStoneNum;
                                        numTxt.color = CommonFunc.HexToColor("FFD7B6FF");
                                        break;
                                    case 4:
                                        iconImg.sprite = bg_brownStoneNum;
                                        numTxt.color = CommonFunc.HexToColor("FFB866FF");
                                        break;
                                    default:
                                        break;
                                }
                                // needStep advances only when a slot was filled, which keeps the
                                // shown costs contiguous with no gaps.
                                needStep ++;
                            }
                        }
                        //need end
                        Card cardCpt = cardObj.GetComponent<Card>();
                        // IsOrder marks the card as reserved. Its index is placed past the market
                        // slots: 32 plus i in the east layout, 26 plus i otherwise. The index must
                        // match the slot child used for positioning below.
                        cardCpt.state = CardState.IsOrder;
                        if (needShowEastCard)
                        {
                            cardCpt.index = 32 + i;
                        }else
                        {
                            cardCpt.index = 26 + i;
                        }
                        // clickCard is the same handler that market cards use. Reserved cards get
                        // no long-tap handler.
                        cardCpt.clickCallBack += clickCard;
                        cardCpt.bean = cb;
                        // A fixed scale is set before parenting. SetParent with false keeps local
                        // values, so the scale is not changed by the new parent.
                        cardObj.transform.localScale = new Vector3(0.55714285f, 0.5555556f, 1);
                        Transform cardTrans = null;
                        if (needShowEastCard)
                        {
                            // Reserved card i reads its position from slot 32 plus i in
                            // cardGroup_east, or 26 plus i in cardGroup, which is the same offset
                            // used for its index.
                            cardTrans = cardGroup_east.transform.GetChild(32 + i);
                        }else
                        {
                            cardTrans = cardGroup.transform.GetChild(26 + i);
                        }
                        // The card is parented to playersLayer but takes the card group slot's
                        // localPosition.
                        cardObj.transform.SetParent(playersLayer.transform, false);
                        cardObj.transform.localPosition = cardTrans.localPosition;
                        // Each built reserved card is appended to cards_order.
                        cards_order.Add(cardObj);
                    }
                }
                // Null entries in bookNoble are skipped. Noble indices are reassigned later from
                // the order of myOrderNoble, so skipped entries leave no gaps.
                if (theData.bookNoble.Count > 0)
                {
                    for (int i = 0, length = theData.bookNoble.Count; i < length; i++)
                    {
                        NobleCardBean ncb = theData.bookNoble[i];
                        if (ncb != null)
                        {
                            GameObject nobleObj = Instantiate(Prefab_noble);
                            Image imgCpt = nobleObj.GetComponent<Image>();
                            // Noble ids 1 to 10 pick a portrait. Any other id keeps the prefab
                            // sprite.
                            switch (ncb.id)
                            {
                                case 1:
                                    imgCpt.sprite = bg_noble1;
                                    break;
                                case 2:
                                    imgCpt.sprite = bg_noble2;
                                    break;
                                case 3:
                                    imgCpt.sprite = bg_noble3;
                                    break;
                                case 4:
                                    imgCpt.sprite = bg_noble4;
                                    break;
                                case 5:
                                    imgCpt.sprite = bg_noble5;
                                    break;
                                case 6:
                                    imgCpt.sprite = bg_noble6;
                                    break;
                                case 7:
                                    imgCpt.sprite = bg_noble7;
                                    break;
                                case 8:
                                    imgCpt.sprite = bg_noble8;
                                    break;
                                case 9:
                                    imgCpt.sprite = bg_noble9;
                                    break;
                                case 10:
                                    imgCpt.sprite = bg_noble10;
                                    break;
                                default:
                                    break;
                            }
                            if (ncb.score > 0)
                            {
                                // Same score badge rule as for cards: scores 1 to 7 get a number
                                // sprite, and any positive score shows the badge.
                                Transform scoreTrans = nobleObj.transform.GetChild(0);
                                scoreTrans.gameObject.SetActive(true);
                                Image scoreImg = scoreTrans.GetComponent<Image>();
                                switch (ncb.score)
                                {
                                    case 1:
                                        scoreImg.sprite = num1_stone;
                                        break;
                                    case 2:
                                        scoreImg.sprite = num2_stone;
                                        break;
                                    case 3:
                                        scoreImg.sprite = num3_stone;
                                        break;
                                    case 4:
                                        scoreImg.sprite = num4_stone;
                                        break;
                                    case 5:
                                        scoreImg.sprite = num5_stone;
                                        break;
                                    case 6:
                                        scoreImg.sprite = num6_stone;
                                        break;
                                    case 7:
                                        scoreImg.sprite = num7_stone;
                                        break;
                                }
                            }
                            Transform _tempNeedIconTrans;
                            Transform _tempNeedNumTrans;
                            Transform _tempNeedTrans;
                            // Noble requirements use the card-count icons, not the stone icons
                            // used for card costs. Otherwise the same packing from child 1
                            // applies.
                            int[] _tempGroupArr = new int[] { ncb.white, ncb.blue, ncb.green, ncb.red, ncb.brown };
                            int _tempNeedStep = 1;
                            for (int j = 0; j < _tempGroupArr.Length; j++)
                            {
                                int _tempGroupNum = _tempGroupArr[j];
                                if (_tempGroupNum > 0)
                                {
                                    _tempNeedTrans = nobleObj.transform.GetChild(_tempNeedStep);
                                    _tempNeedTrans.gameObject.SetActive(true);
                                    _tempNeedIconTrans = _tempNeedTrans.GetChild(0);
                                    _tempNeedNumTrans = _tempNeedTrans.GetChild(1);
                                    Text numTxt = _tempNeedNumTrans.GetComponent<Text>();
                                    numTxt.text = _tempGroupNum.ToString();
                                    Image iconImg = _tempNeedIconTrans.GetComponent<Image>();
                                    switch (j)
                                    {
                                        case 0:
                                            iconImg.sprite = bg_whiteCardNum;
                                            numTxt.color = CommonFunc.HexToColor("717171FF");
                                            break;
                                        case 1:
                                            iconImg.sprite = bg_blueCardNum;
                                            numTxt.color = CommonFunc.HexToColor("AEFCFFFF");
                                            break;
                                        case 2:
                                            iconImg.sprite = bg_greenCardNum;
                                            numTxt.color = CommonFunc.HexToColor("E3FFBCFF");
                                            break;
                                        case 3:
                                            iconImg.sprite = bg_redCardNum;
                                            numTxt.color = CommonFunc.HexToColor("FFD7B6FF");
                                            break;
                                        case 4:
                                            iconImg.sprite = bg_brownCardNum;
                                            numTxt.color = CommonFunc.HexToColor("FFB866FF");
                                            break;
                                        default:
                                            break;
                                    }
                                    _tempNeedStep += 1;
                                }
                            }
                            Noble nobleCpt = nobleObj.GetComponent<Noble>();
                            nobleCpt.bean = ncb;
                            // The bean is stamped with the local user's id after being attached to
                            // the Noble component.
                            nobleCpt.bean.userid = NetManager.Instance().userData.userid;
                            // Assigning with = replaces any earlier click handler instead of
                            // adding to it.
                            nobleCpt.clickCallBack = ClickNoble;
                            myOrderNoble.Add(nobleObj);
                        }
                    }
                    // Child 41 of cardGroup_east holds a reserved-noble indicator. It is turned on
                    // whenever bookNoble has entries, even in the normal layout.
                    cardGroup_east.transform.GetChild(41).gameObject.SetActive(true);
                    GameObject starNumObj = cardGroup_east.transform.GetChild(41).GetChild(0).gameObject;
                    starNumObj.SetActive(true);
                    // The badge shows counts 1 to 5 as number sprites. A count of 0 or above 5
                    // leaves the prefab sprite in place.
                    switch (myOrderNoble.Count)
                    {
                        case 1:
                            starNumObj.GetComponent<Image>().sprite = num1_stone;
                            break;
                        case 2:
                            starNumObj.GetComponent<Image>().sprite = num2_stone;
                            break;
                        case 3:
                            starNumObj.GetComponent<Image>().sprite = num3_stone;
                            break;
                        case 4:
                            starNumObj.GetComponent<Image>().sprite = num4_stone;
                            break;
                        case 5:
                            starNumObj.GetComponent<Image>().sprite = num5_stone;
                            break;
                        default:
                            break;
                    }
                    // Each noble's index equals its position in myOrderNoble. Noble i goes to
                    // child i plus 1 of view_checkOrderNoble, so that view needs at least Count
                    // plus 1 children.
                    for (int i = 0; i < myOrderNoble.Count; i++)
                    {
                        GameObject _tempNoble = myOrderNoble[i];
                        _tempNoble.GetComponent<Noble>().index = i;
                        // The world position is set first. SetParent without a second argument
                        // keeps world position, so the noble stays on its slot after reparenting.
                        // The 1.2 scale is then applied relative to the new parent.
                        _tempNoble.transform.position = view_checkOrderNoble.transform.GetChild(i + 1).position;
                        _tempNoble.transform.SetParent(view_checkOrderNoble.transform.GetChild(i+1));
                        _tempNoble.transform.localScale = new Vector3(1.2f, 1.2f, 1);
                    }
                }
            }
            // Runs for every seat, local or not, after the bean has been updated.
            RefreshPlayerView(thePlayer);
        }

        /// <summary>
        /// 初始化发牌区卡牌
        /// </summary>
        /// <param name="cardBeans"></param>
        void SynShowCards(List<CardBean> cardBeans)
        {
            // A null list returns before showCards is replaced, so the previous array and its
            // cards are kept.
            if (cardBeans == null)
                return;
            // showCards is reallocated on each call: 18 slots in the east layout, 12 otherwise. A
            // list longer than that throws when showCards[i] is assigned.
            if (needShowEastCard)
            {
                showCards = new GameObject[18];
            }else
            {
                showCards = new GameObject[12];
            }
            for (int i = 0, length = cardBeans.Count; i < length; i++)
            {
                CardBean cb = cardBeans[i];
                // A null entry leaves its showCards slot null. Positions still follow the list
                // index, so later cards keep their own slots.
                if (cb != null)
                {
                    GameObject cardObj = Instantiate(Prefab_card);
                    if (needShowEastCard)
                    {
                        // In the east layout cards shrink to 93 percent of the prefab scale. For
                        // example, 1.0 becomes 0.93 on x and y.
                        cardObj.transform.localScale = new Vector3(cardObj.transform.localScale.x * 0.93f, cardObj.transform.localScale.y * 0.93f, 1);
                    }
                    Transform cardTrans = null;
                    if (needShowEastCard)
                    {
                        // Slot child i of the active group gives card i its position.
                        cardTrans = cardGroup_east.transform.GetChild(i);
                    }else
                    {
                        cardTrans = cardGroup.transform.GetChild(i);
                    }
                    // The background is built in the same order as for reserved cards: colour and
                    // level, then special, then the level 2 override, then fnum. Later steps
                    // overwrite earlier ones.
                    Image imgCpt = cardObj.GetComponent<Image>();
                    switch (cb.fcolor)
                    {
                        case 1:
                            switch (cb.level)
                            {
                                case 1:
                                    imgCpt.sprite = bg_white1;
                                    break;
                                case 2:
                                    imgCpt.sprite = bg_white2;
                                    break;
                                case 3:
                                    imgCpt.sprite = bg_white3;
                                    break;
                            }
                            break;
                        case 2:
                            switch (cb.level)
                            {
                                case 1:
                                    imgCpt.sprite = bg_blue1;
                                    break;
                                case 2:
                                    imgCpt.sprite = bg_blue2;
                                    break;
                                case 3:
                                    imgCpt.sprite = bg_blue3;
                                    break;
                            }
                            break;
                        case 3:
                            switch (cb.level)
                            {
                                case 1:
                                    imgCpt.sprite = bg_green1;
                                    break;
                                case 2:
                                    imgCpt.sprite = bg_green2;
                                    break;
                                case 3:
                                    imgCpt.sprite = bg_green3;
                                    break;
                            }
                            break;
                        case 4:
                            switch (cb.level)
                            {
                                case 1:
                                    imgCpt.sprite = bg_red1;
                                    break;
                                case 2:
                                    imgCpt.sprite = bg_red2;
                                    break;
                                case 3:
                                    imgCpt.sprite = bg_red3;
                                    break;
                            }
                            break;
                        case 5:
                            switch (cb.level)
                            {
                                case 1:
                                    imgCpt.sprite = bg_brown1;
                                    break;
                                case 2:
                                    imgCpt.sprite = bg_brown2;
                                    break;
                                case 3:
                                    imgCpt.sprite = bg_brown3;
                                    break;
                            }
                            break;
                    }
                    //score start
                    if (cb.score > 0)
                    {
                        // Child 0 is the score badge. Scores 1 to 7 map to number sprites.
                        Transform scoreTrans = cardObj.transform.GetChild(0);
                        scoreTrans.gameObject.SetActive(true);
                        Image scoreImg = scoreTrans.GetComponent<Image>();
                        switch (cb.score)
                        {
                            case 1:
                                scoreImg.sprite = num1_stone;
                                break;
                            case 2:
                                scoreImg.sprite = num2_stone;
                                break;
                            case 3:
                                scoreImg.sprite = num3_stone;
                                break;
                            case 4:
                                scoreImg.sprite = num4_stone;
                                break;
                            case 5:
                                scoreImg.sprite = num5_stone;
                                break;
                            case 6:
                                scoreImg.sprite = num6_stone;
                                break;
                            case 7:
                                scoreImg.sprite = num7_stone;
                                break;
                        }
                    }
                    //score end
                    //special start
                    if (cb.special > 0)
                    {
                        // Special 1 and 2 swap the background. Special 3, 4 and 5 turn on children
                        // 0, 2 and 1 of child 7.
                        Transform specialTrans = cardObj.transform.GetChild(7);
                        switch (cb.special)
                        {
                            case 1:
                                imgCpt.sprite = bg_anyColor1;
                                break;
                            case 2:
                                imgCpt.sprite = bg_goldCard;
                                break;
                            case 3:
                                specialTrans.GetChild(0).gameObject.SetActive(true);
                                break;
                            case 4:
                                specialTrans.GetChild(2).gameObject.SetActive(true);
                                break;
                            case 5:
                                specialTrans.GetChild(1).gameObject.SetActive(true);
                                break;
                            default:
                                break;
                        }
                        // A level 2 card with a special other than 4 takes the East background,
                        // overriding a background set by special 1 or 2.
                        if (cb.level == 2 && cb.special != 4)
                        {
                            switch (cb.fcolor)
                            {
                                case 1:
                                    imgCpt.sprite = bg_whiteEast2;
                                    break;
                                case 2:
                                    imgCpt.sprite = bg_blueEast2;
                                    break;
                                case 3:
                                    imgCpt.sprite = bg_greenEast2;
                                    break;
                                case 4:
                                    imgCpt.sprite = bg_redEast2;
                                    break;
                                case 5:
                                    imgCpt.sprite = bg_brownEast2;
                                    break;
                                case 6:
                                    imgCpt.sprite = bg_anyColor2;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    //special end
                    //fcolor
                    if(cb.fnum == 2)
                    {
                        // fnum 2 forces the East background last, whatever was chosen before.
                        switch (cb.fcolor)
                        {
                            case 1:
                                imgCpt.sprite = bg_whiteEast2;
                                break;
                            case 2:
                                imgCpt.sprite = bg_blueEast2;
                                break;
                            case 3:
                                imgCpt.sprite = bg_greenEast2;
                                break;
                            case 4:
                                imgCpt.sprite = bg_redEast2;
                                break;
                            case 5:
                                imgCpt.sprite = bg_brownEast2;
                                break;
                            case 6:
                                imgCpt.sprite = bg_anyColor2;
                                break;
                            default:
                                break;
                        }
                    }
                    // start star num
                    if (cb.rcolor > 0)//这个是新地图中多倍颜色卡
                    {
                        // A positive rcolor shows child 3 of child 7 and paints each of its
                        // entries with the same colour icon.
                        Transform starNumGroup = cardObj.transform.GetChild(7).GetChild(3);
                        starNumGroup.gameObject.SetActive(true);
                        Image starImg = null;
                        for (int ii = 0; ii < starNumGroup.childCount; ii++)
                        {
                            starImg = starNumGroup.GetChild(ii).GetChild(0).GetComponent<Image>();
                            switch (cb.rcolor)
                            {
                                case 1:
                                    starImg.sprite = bg_whiteCardNum;
                                    break;
                                case 2:
                                    starImg.sprite = bg_blueCardNum;
                                    break;
                                case 3:
                                    starImg.sprite = bg_greenCardNum;
                                    break;
                                case 4:
                                    starImg.sprite = bg_redCardNum;
                                    break;
                                case 5:
                                    starImg.sprite = bg_brownCardNum;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // end star num
                    //need start
                    Transform needTrans = null;
                    Transform needIconTrans = null;
                    Transform needNumTrans = null;
                    // Nonzero costs fill slots from child 1 in white, blue, green, red, brown
                    // order. The slot number does not identify the colour.
                    int[] groupArr = new int[] { cb.white, cb.blue, cb.green, cb.red, cb.brown };
                    int needStep = 1;
                    for (int ii = 0; ii < groupArr.Length; ii++)
                    {
                        int groupNum = groupArr[ii];
                        if (groupNum > 0)
                        {
                            needTrans = cardObj.transform.GetChild(needStep);
                            needTrans.gameObject.SetActive(true);
                            needIconTrans = needTrans.GetChild(0);
                            needNumTrans = needTrans.GetChild(1);
                            Text numTxt = needNumTrans.GetComponent<Text>();
                            numTxt.text = groupNum.ToString();
                            Image iconImg = needIconTrans.GetComponent<Image>();
                            switch (ii)
                            {
                                case 0:
                                    iconImg.sprite = bg_whiteStoneNum;
                                    numTxt.color = CommonFunc.HexToColor("717171FF");
                                    break;
                                case 1:
                                    iconImg.sprite = bg_blueStoneNum;
                                    numTxt.color = CommonFunc.HexToColor("AEFCFFFF");
                                    break;
                                case 2:
                                    iconImg.sprite = bg_greenStoneNum;
                                    numTxt.color = CommonFunc.HexToColor("E3FFBCFF");
                                    break;
                                case 3:
                                    iconImg.sprite = bg_redStoneNum;
                                    numTxt.color = CommonFunc.HexToColor("FFD7B6FF");
                                    break;
                                case 4:
                                    iconImg.sprite = bg_brownStoneNum;
                                    numTxt.color = CommonFunc.HexToColor("FFB866FF");
                                    break;
                                default:
                                    break;
                            }
                            needStep++;
                        }
                    }
                    //need end
                    Card cardCpt = cardObj.GetComponent<Card>();
                    cardCpt.bean = cb;
                    cardCpt.index = i;
                    cardCpt.state = CardState.IsShowing;
                    cardCpt.clickCallBack += clickCard;
                    // Market cards get a long-tap handler in addition to the click handler that
                    // reserved cards also use.
                    cardCpt.longTapCallBack += longTapCard;
                    showCards[i] = cardObj;
                    // SetParent with false keeps the scaled local size. SetAsLastSibling draws the
                    // card above earlier siblings.
                    cardObj.transform.SetParent(showCardsLayer.transform, false);
                    cardObj.transform.localPosition = cardTrans.localPosition;
                    cardObj.transform.SetAsLastSibling();
                    // Fortress markers on a card go into child 6, one child per entry in the
                    // fortresses list. Each marker takes the seat color of the player whose userid
                    // is at that position in the list.
                    if (cb.fortresses.Count > 0)
                    {
                        // This first pass finds a seat whose userid is anywhere in the list. The
                        // loop below reassigns ownPlayer for each entry. If an entry matches no
                        // seat, that marker keeps the colour of the previously found seat.
                        GameObject ownPlayer = null;
                        foreach (GameObject player in players)
                        {
                            Player playerCpt = player.GetComponent<Player>();
                            if (cb.fortresses.Contains(playerCpt.bean.userid))
                            {
                                ownPlayer = player;
                                break;
                            }
                        }
                        GameObject needShowCardObj = null;
                        // The card is looked up again by bean id among showCards. With duplicate
                        // ids the first match wins, and its index picks the card to mark.
                        foreach (GameObject card in showCards)
                        {
                            if(card != null && card.GetComponent<Card>().bean.id == cb.id)
                            {
                                needShowCardObj = card;
                                break;
                            }
                        }
                        Image imgCpt2 = null;
                        for (int ii = 0; ii < cb.fortresses.Count; ii++)
                        {
                            // Marker ii is child ii of child 6, so the card needs at least as many
                            // marker children as there are fortress entries.
                            showCards[needShowCardObj.GetComponent<Card>().index].transform.GetChild(6).GetChild(ii).gameObject.SetActive(true);
                            imgCpt2 = showCards[needShowCardObj.GetComponent<Card>().index].transform.GetChild(6).GetChild(ii).GetComponent<Image>();
                            foreach (GameObject player in players)
                            {
                                if (player.GetComponent<Player>().bean.userid == cb.fortresses[ii])
                                {
                                    ownPlayer = player;
                                    break;
                                }
                            }
                            // Seats 0 to 3 map to four marker colours. Any other seat number keeps
                            // the prefab sprite.
                            switch (ownPlayer.GetComponent<Player>().bean.seatnum)
                            {
                                case 0:
                                    imgCpt2.sprite = fort_yellow;
                                    break;
                                case 1:
                                    imgCpt2.sprite = fort_green;
                                    break;
                                case 2:
                                    imgCpt2.sprite = fort_blue;
                                    break;
                                case 3:
                                    imgCpt2.sprite = fort_red;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        void initGame()
        {
            // Only EastDoorExpand sets needShowEastCard. Other versions do not clear it here. One
            // card group is shown and the other hidden.
            if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.EastDoorExpand)//东大附属地图
            {
                needShowEastCard = true;
                cardGroup.SetActive(false);
                cardGroup_east.SetActive(true);
            }else
            {
                cardGroup.SetActive(true);
                cardGroup_east.SetActive(false);
            }
            int playerNum = 0;
            // Online and History take the seat count from room.maxnum and replace gameRule with a
            // new GameRuleItem with only num set. Other modes read num from the existing gameRule.
            if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
            {
                playerNum = GameRuleSetting.instance().room.maxnum;
                GameRuleSetting.instance().gameRule = new GameRuleItem();
                GameRuleSetting.instance().gameRule.num = playerNum;
            }
            else {
                playerNum = GameRuleSetting.instance().gameRule.num;
            }
            // Seats are the first playerNum children of playersLayer, so that layer must have at
            // least that many children.
            players = new GameObject[playerNum];
            for (int i = 0; i < playerNum; i++)
            {
                Transform playerTrans = playersLayer.transform.GetChild(i);
                playerTrans.gameObject.SetActive(true);
                Player pc = playerTrans.GetComponent<Player>();
                // Each seat's index matches its position in players, and clickPlayer is added to
                // its click handlers.
                pc.clickCallBack += clickPlayer;
                pc.index = i;
                // Every list and the stone bean start empty rather than null. SynPlayerData can
                // then leave gold or skills untouched and still find usable lists.
                PlayerBean pb = new PlayerBean
                {
                    stones = new StonesBean(),
                    whiteCards = new List<CardBean>(),
                    blueCards = new List<CardBean>(),
                    greenCards = new List<CardBean>(),
                    redCards = new List<CardBean>(),
                    brownCards = new List<CardBean>(),
                    wanteds = new List<CardBean>() ,
                    nobles = new List<NobleCardBean>() ,
                    goldCards = new List<CardBean>(),
                    orderNoble = new List<NobleCardBean>()
                };
                pc.bean = pb;
                players[i] = playerTrans.gameObject;
                if(GameRuleSetting.instance().stoneVersion == StoneGameVersion.HonourExPand)
                {
                    // HonourExPand turns on child 7 of every seat.
                    players[i].transform.GetChild(7).gameObject.SetActive(true);//荣耀扩展附属地图使用
                }
            }
            // Each of the six stone boxes follows one pattern: take the east version when
            // needShowEastCard is set, otherwise the normal one, then give it its Colours index
            // and clickStoneBox. The box from the other layout is not set up.
            StoneBox stCpt = stoneBox_white.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                stCpt = stoneBox_whiteEast.GetComponent<StoneBox>();
            }
            stCpt.index = (int)Colours.White;
            stCpt.clickCallBack = clickStoneBox;
            stCpt = stoneBox_blue.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                stCpt = stoneBox_blueEast.GetComponent<StoneBox>();
            }
            stCpt.index = (int)Colours.Blue;
            stCpt.clickCallBack = clickStoneBox;
            stCpt = stoneBox_green.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                stCpt = stoneBox_greenEast.GetComponent<StoneBox>();
            }
            stCpt.index = (int)Colours.Green;
            stCpt.clickCallBack = clickStoneBox;
            stCpt = stoneBox_red.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                stCpt = stoneBox_redEast.GetComponent<StoneBox>();
            }
            stCpt.index = (int)Colours.Red;
            stCpt.clickCallBack = clickStoneBox;
            stCpt = stoneBox_brown.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                stCpt = stoneBox_brownEast.GetComponent<StoneBox>();
            }
            stCpt.index = (int)Colours.Brown;
            stCpt.clickCallBack = clickStoneBox;
            stCpt = stoneBox_gold.GetComponent<StoneBox>();
            if (needShowEastCard)
            {
                stCpt = stoneBox_goldEast.GetComponent<StoneBox>();
            }
            stCpt.index = (int)Colours.Gold;
            stCpt.clickCallBack = clickStoneBox;
        }
        /// <summary>
        /// 开始单机游戏
        /// </summary>
        void StartSingleGame()
        {
            // The version is forced to Normal and the normal card group is shown. needShowEastCard
            // is not changed here.
            GameRuleSetting.instance().stoneVersion = StoneGameVersion.Normal;
            cardGroup.SetActive(true);
            cardGroup_east.SetActive(false);
            // dateStart records when the game began.
            state = GameState.Start;
            dateStart = DateTime.Now;
            // Random.Range with int bounds excludes the maximum. With num 4, meSeat is 0 to 3.
            meSeat = UnityEngine.Random.Range(0, GameRuleSetting.instance().gameRule.num);
            // Seats are filled only in SinglePlayer mode. Each seat gets a fresh bean passed to
            // RefreshplayerState.
            if (GameRuleSetting.instance().mode == GameMode.SinglePlayer)
            {
                for (int i = 0; i < GameRuleSetting.instance().gameRule.num; i++)
                {
                    if (i == meSeat)
                    {
                        PlayerBean pb = new PlayerBean();
                        pb.userid = NetManager.Instance().userData.userid;
                        pb.nickname = NetManager.Instance().userData.nickname;
                        pb.isonline = true;
                        pb.isready = true;
                        pb.iconurl = NetManager.Instance().userData.iconurl;
                        pb.seatnum = i;
                        pb.isvip = NetManager.Instance().userData.isvip;
                        RefreshplayerState(pb);
                    }
                    else {
                        PlayerBean pb = new PlayerBean();
                        // Bot ids and names come from the seat number. Seat 2 gets userid 10003
                        // and the name "机器人3号".
                        pb.userid = 10000 + (i + 1);
                        pb.nickname = "机器人" + (i + 1) + "号";
                        pb.isonline = true;
                        pb.isready = true;
                        pb.iconurl = string.Empty;
                        pb.seatnum = i;
                        RefreshplayerState(pb);
                    }
                }
            }
            // Each level's deck is shuffled separately from its card data.
            cardBeans3 = DataResources.instance().RandomCardList(DataResources.instance().level3CardDatas);
            cardBeans2 = DataResources.instance().RandomCardList(DataResources.instance().level2CardDatas);
            cardBeans1 = DataResources.instance().RandomCardList(DataResources.instance().level1CardDatas);
            // The bank's stone counts come straight from the current gameRule.
            stoneBeans = new StonesBean();
            stoneBeans.white = GameRuleSetting.instance().gameRule.white;
            stoneBeans.blue = GameRuleSetting.instance().gameRule.blue;
            stoneBeans.green = GameRuleSetting.instance().gameRule.green;
            stoneBeans.red = GameRuleSetting.instance().gameRule.red;
            stoneBeans.brown = GameRuleSetting.instance().gameRule.brown;
            stoneBeans.gold = GameRuleSetting.instance().gameRule.gold;
            // The Normal version takes a shuffled noble list cut to gameRule.noble entries. Other
            // versions take the first three shuffled cities. GetRange throws if more are requested
            // than the list holds.
            if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.Normal)
            {
                nobleBeans = DataResources.instance().RandomNobleList(DataResources.instance().nobleDatas).GetRange(0, GameRuleSetting.instance().gameRule.noble);
                Invoke("initShowNobles", 2.2f);
            }else
            {
                cityBeans = DataResources.instance().RandomCityList(DataResources.instance().cityDatas).GetRange(0,3);
                Invoke("initShowCitys", 2.2f);
            }
            // The animated flag is set and sound 0 plays before the timed steps begin.
            animated = true;
            audioPlayer.playSound(audioPlayer.sounds[0]);
            // Invoke calls methods on this component by name after the given delay. The order is
            // initStoneCards after AnimationTime, then initStones at 1.5 s, nobles or cities at
            // 2.2 s, initShowCards at 2.5 s, and startTurn last at 3.5 s. Renaming a method
            // without changing its string here stops that step from running.
            Invoke("initStoneCards", AnimationTime);
            Invoke("initStones", 1.5f);
            Invoke("initShowCards", 2.5f);
            Invoke("startTurn", 3.5f);
        }
    }
}
