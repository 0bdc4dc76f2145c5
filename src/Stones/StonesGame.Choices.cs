/*
 * Resolves a player's pick in the gem game. playerChooseCard flies a clicked face-up card to the
 * player's animation anchor. playerChoosed then applies the card, reservation or gems to the
 * player's bean after an optional pause, and swaps in the final card visuals once the choice box
 * closes. AfterPlayerChoosed posts the move online, checks the game result and clears the choice;
 * offline it also returns excess gems and passes the turn. Every stage reads the player's
 * UserActionBean and shares showCards, cards_order, the wanteds list and the needShowEastCard
 * layout flag, while removeEastCards and PlayerAutoPullStones act as helpers.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        //事件

        /// <summary>
        /// 玩家选择卡片
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theIndex"></param>
        /// <returns></returns>
        Tweener playerChooseCard(GameObject thePlayer, int theIndex)
        {
            // The player's UserActionBean is the shared record of the current pick; playerChoosed
            // and AfterPlayerChoosed later read the fields set here, such as index_click and
            // card_click.
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
            actionBean.index_click = theIndex;
            // The slot on the table is emptied at once, so that code reading showCards, such as
            // PlayerAutoPullStones, no longer sees this card.
            actionBean.card_click = showCards[theIndex];
            showCards[theIndex] = null;
            // The card's world position is recorded before the card is reparented and moved.
            actionBean.position_click = actionBean.card_click.transform.position;
            // A fixed scale is used while the card flies; the order area later sets its own
            // smaller scale.
            actionBean.card_click.transform.localScale = new Vector3(0.8857143f, 0.8888889f, 1f);
			// Plays the card's first configured sound, so the card's AlvaraAudioPlayer needs at
			// least one entry in sounds.
			AlvaraAudioPlayer ap = actionBean.card_click.GetComponent<AlvaraAudioPlayer>();
			ap.playSound(ap.sounds[0]);

            //移动到玩家动画层
            Transform playerAnimationLayer = thePlayer.transform.GetChild(1);
            // The player object's child 1 is its animation layer, and that layer's child 0 is the
            // landing anchor; the prefab hierarchy has to keep this order.
            Transform animationLayerPosition = playerAnimationLayer.GetChild(0);
            // Reparenting with worldPositionStays keeps the card where it is on screen;
            // SetAsLastSibling draws it above its siblings while it flies to the player's
            // animation anchor.
            actionBean.card_click.transform.SetParent(playerAnimationLayer, true);
            // Restates the position in the new parent's local space from the current world
            // position, which leaves the card where it already is.
            actionBean.card_click.transform.localPosition = playerAnimationLayer.InverseTransformPoint(actionBean.card_click.transform.position);
            actionBean.card_click.transform.SetAsLastSibling();
            // The tween is returned so the caller can act when the flight ends; it lasts
            // AnimationTime.
            return actionBean.card_click.transform.DOMove(animationLayerPosition.position, AnimationTime);
        }

        /// <summary>
        /// 玩家选择了一个物体
        /// </summary>
        void playerChoosed(GameObject thePlayer)
        {
            // Works in two delayed stages: bean changes after the pause, then visuals after the
            // choice box closes. Both stages read the same actionBean, so it must not be reset
            // until AfterPlayerChoosed has run.
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
            Sequence mypb_s = DOTween.Sequence();
            // A short pause lets the choice be seen before it resolves for other players or in
            // replay: 0.3s when gems were taken, 1.0s otherwise. The local live player's move gets
            // no pause.
            if (thePlayer != me || GameRuleSetting.instance().mode == GameMode.History)
            {
                // Only the clicked gems decide the pause length, so a reservation or purchase with
                // no clicked gems waits the longer 1.0s.
                if (actionBean.stones_click.Count > 0)
                    mypb_s.AppendInterval(0.3f);
                else
                    mypb_s.AppendInterval(1.0f);
            }

            // All holdings changes run only after the pause ends; RefreshPlayerView at 635 runs
            // first, so it still shows the state from before the move.
            mypb_s.onComplete = () => {
                // First stage: updates the player's bean. The visual stage later branches again on
                // the same fields, isWanted and card_click, so those fields must not change
                // between the two stages.
                Player playerScript = thePlayer.GetComponent<Player>();
                #region 判断计算玩家的分数及资产
                // Branch order matters: a reservation first, then a card purchase, and otherwise a
                // gem pick.
                if (actionBean.isWanted)
                {
                    // The reserved card loses its long-tap callback and is marked IsOrder before
                    // its order slot is computed.
                    Card myCard = actionBean.card_click.GetComponent<Card>();
                    myCard.longTapCallBack = null;
                    myCard.state = CardState.IsOrder;
                    if (needShowEastCard)
                    {
                        // Order cards sit in a fixed slot range after the table cards: 32+ with
                        // the east layout, 26+ otherwise. The slot index is based on the count
                        // before the Add below. Example: the east layout with 2 existing orders
                        // gives index 34.
                        myCard.index = 32 + playerScript.bean.wanteds.Count; //重点！注意！
                    }
                    else
                    {
                        myCard.index = 26 + playerScript.bean.wanteds.Count; //重点！注意！
                    }
                    // Added after the index is computed, so wanteds.Count - 1 later points back at
                    // this card's slot; the anchors at 264, 268, 545 and 549 rely on that.
                    playerScript.bean.wanteds.Add(myCard.bean);
                    // A gold gem comes with a reservation only when one was picked up with it.
                    if (actionBean.stone_gold != null)
                        playerScript.bean.stones.gold++;

                    //拿到要塞卡且选中的是我自己
                    if (me == thePlayer && myCard.bean.fortresses.Count > 0)
                    {
                        // Fortress icons are counted into the player's total and then stripped
                        // from the card, so they cannot be counted again if the card is bought
                        // later from the order area.
                        playerScript.bean.fortressNum += myCard.bean.fortresses.Count;
                        //要塞图标显示几个
                        ShowPlayerFortressNum(me);
                        // Fortress icons sit under the card's child 6, one child per fortress in
                        // order, so the card needs at least as many icon children as it has
                        // fortresses.
                        for (int i = 0; i < myCard.bean.fortresses.Count; i++)
                        {
                            actionBean.card_click.transform.GetChild(6).GetChild(i).GetComponent<Image>().sprite = null;
                            actionBean.card_click.transform.GetChild(6).GetChild(i).gameObject.SetActive(false);
                        }

                        myCard.bean.fortresses.Clear();

                    }

                }
                else if (actionBean.card_click != null)
                {
                    // Purchase branch: a clicked card that is not being reserved. This covers both
                    // table cards and cards taken from the order area.
                    Card cardScript = actionBean.card_click.GetComponent<Card>();
                    if (!isFreePickCard) {
                        // Free picks skip payment; otherwise the cost is paid before the card's
                        // colour bonus is added, so the new bonus does not reduce this card's own
                        // price.
                        PlayerPayBackStones(thePlayer, actionBean.card_click);
                    }
                    // fcolor 1 to 5 selects the white, blue, green, red or brown list. Any other
                    // value puts the card in no colour list, but its score and special handling
                    // below still apply.
                    switch (cardScript.bean.fcolor)
                    {
                        case 1:
                            playerScript.bean.whiteCards.Add(cardScript.bean);
                            break;
                        case 2:
                            playerScript.bean.blueCards.Add(cardScript.bean);
                            break;
                        case 3:
                            playerScript.bean.greenCards.Add(cardScript.bean);
                            break;
                        case 4:
                            playerScript.bean.redCards.Add(cardScript.bean);
                            break;
                        case 5:
                            playerScript.bean.brownCards.Add(cardScript.bean);
                            break;
                        default:
                            break;
                    }
                    // The card's printed points are added at once; removeEastCards may take some
                    // back below.
                    playerScript.bean.score += cardScript.bean.score;
                    // Special 2 cards are also tracked in goldCards, on top of their colour list.
                    if (cardScript.bean.special == 2)
                    {
                        playerScript.bean.goldCards.Add(cardScript.bean);
                    }
                    // A double card (fnum 2) is added to its colour list twice so that it counts
                    // as two cards of that colour; removeEastCards relies on this.
                    if(cardScript.bean.fnum == 2)
                    {
                        switch (cardScript.bean.fcolor)
                        {
                            case 1:
                                playerScript.bean.whiteCards.Add(cardScript.bean);
                                break;
                            case 2:
                                playerScript.bean.blueCards.Add(cardScript.bean);
                                break;
                            case 3:
                                playerScript.bean.greenCards.Add(cardScript.bean);
                                break;
                            case 4:
                                playerScript.bean.redCards.Add(cardScript.bean);
                                break;
                            case 5:
                                playerScript.bean.brownCards.Add(cardScript.bean);
                                break;
                            default:
                                break;
                        }
                    }
                    //遍历所有卡片与颜色，判断需要配对颜色的卡片并贴图
                    if (cardScript.bean.special == (int)SpecialCardType.Special0 || cardScript.bean.special == (int)SpecialCardType.Special3)
                    {
                        // Special0 and Special3 cards get a colour pasted on through pasteCard,
                        // using actionBean.pasteColor; this runs after the card has joined its own
                        // colour list.
                        pasteCard(thePlayer, actionBean.pasteColor, actionBean.card_click);
                    }
                    //移除与得到的东道主颜色一样的卡片
                    if (cardScript.bean.rcolor > 0)
                    {
                        // rcolor names a colour whose cards the player loses. The trim runs after
                        // this card has joined its own list, so when rcolor equals fcolor the new
                        // card can be one of the entries removed.
                        switch (cardScript.bean.rcolor)
                        {
                            case 1:
                                removeEastCards(playerScript.bean.whiteCards, thePlayer);
                                break;
                            case 2:
                                removeEastCards(playerScript.bean.blueCards, thePlayer);
                                break;
                            case 3:
                                removeEastCards(playerScript.bean.greenCards, thePlayer);
                                break;
                            case 4:
                                removeEastCards(playerScript.bean.redCards, thePlayer);
                                break;
                            case 5:
                                removeEastCards(playerScript.bean.brownCards, thePlayer);
                                break;
                            default:
                                break;
                        }
                    }

                    // An index above the table range marks a card bought from the order area:
                    // above 18 with the east layout, above 12 otherwise. Such a card leaves
                    // wanteds and, for the local player, cards_order; the visual stage then
                    // renumbers the remaining orders.
                    if (needShowEastCard)
                    {
                        //拿到的卡片是订单里的-从订单里面移除
                        if (cardScript.index > 18) //重点！注意！
                        {
                            playerScript.bean.wanteds.Remove(cardScript.bean);
                            if (me == thePlayer)
                            {
                                cards_order.Remove(actionBean.card_click);
                            }

                        }
                    }
                    else
                    {
                        //拿到的卡片是订单里的-从订单里面移除
                        if (cardScript.index > 12) //重点！注意！
                        {
                            playerScript.bean.wanteds.Remove(cardScript.bean);
                            if (me == thePlayer)
                            {
                                cards_order.Remove(actionBean.card_click);
                            }

                        }
                    }
                    //拿到要塞卡且选中的是我自己
                    if (me == thePlayer && cardScript.bean.fortresses.Count > 0)
                    {
                        // Fortress icons on a purchased card count only for the local player;
                        // other players' fortressNum is not raised here.
                        playerScript.bean.fortressNum += cardScript.bean.fortresses.Count;
                        //要塞图标显示几个
                        ShowPlayerFortressNum(thePlayer);
                    }
                }
                else
                {
                    // Gem pick branch: each clicked gem adds one to the colour given by its
                    // Stone.index. An index outside the five colours is ignored, so no gold is
                    // credited here.
                    foreach (GameObject mySn in actionBean.stones_click)
                    {
                        Stone stoneScript = mySn.GetComponent<Stone>();
                        switch (stoneScript.index)
                        {
                            case (int)Colours.White:
                                playerScript.bean.stones.white++;
                                break;
                            case (int)Colours.Blue:
                                playerScript.bean.stones.blue++;
                                break;
                            case (int)Colours.Green:
                                playerScript.bean.stones.green++;
                                break;
                            case (int)Colours.Red:
                                playerScript.bean.stones.red++;
                                break;
                            case (int)Colours.Brown:
                                playerScript.bean.stones.brown++;
                                break;
                            default:
                                break;
                        }
                    }
                }
                #endregion
                //判断选择卡片或石头之后-显示动画-隐藏选择框
                CloseChooseBox(thePlayer).onComplete = () =>
                {
                    #region 玩家拿的是卡片
                    // Second stage: visuals and follow-up only. Every path ends in exactly one
                    // call to AfterPlayerChoosed, and any new branch must keep that.
                    if (actionBean.card_click != null)
                    {
                        #region 玩家拿的是订单
                        if (actionBean.isWanted)
                        {
                            if (thePlayer == me)
                            {
                                //copy卡片并添加到我的玩家订单区
                                if (actionBean.index_click < 12) //重点！注意！
                                {
                                    // A table card (index_click below 12) is reused: it is shrunk
                                    // to order size, moved under playersLayer with its screen
                                    // position kept, then flown to its order slot.
                                    actionBean.card_click.transform.localScale = new Vector3(0.55714285f, 0.5555556f, 1f);
                                    actionBean.card_click.transform.SetParent(playersLayer.transform, true);
                                    actionBean.card_click.transform.localPosition = playersLayer.transform.InverseTransformPoint(actionBean.card_click.transform.position);

                                    Transform anchor=null;
                                    if (needShowEastCard)
                                    {
                                        // wanteds already holds this card after the first stage,
                                        // so Count - 1 gives the slot computed there. Example:
                                        // with the east layout and two earlier orders, the card
                                        // flies to slot 34.
                                        anchor = cardGroup_east.transform.GetChild(32 + playerScript.bean.wanteds.Count - 1);
                                    }
                                    else
                                    {
                                        anchor = cardGroup.transform.GetChild(26 + playerScript.bean.wanteds.Count - 1);
                                    }
                                    actionBean.card_click.transform.DOMove(anchor.position, AnimationTime);
                                }
                                else
                                {
                                    // The clone copies the bean, index, state and click callback,
                                    // then replaces card_click, so later steps, including
                                    // cards_order.Add, work on the clone.
                                    GameObject newCard = Instantiate(Prefab_card);
                                    // The clone's face is rebuilt from the bean in the steps
                                    // below: background, score badge, special marks, removal
                                    // colour and cost slots.
                                    Card newCardScript = newCard.GetComponent<Card>();
                                    Card myCardScript = actionBean.card_click.GetComponent<Card>();
                                    newCardScript.bean = myCardScript.bean;
                                    newCardScript.index = myCardScript.index;
                                    newCardScript.state = myCardScript.state;
                                    newCardScript.clickCallBack = myCardScript.clickCallBack;
                                    // Parented without keeping the world position; the next line
                                    // then places it at the original card's spot, in
                                    // playersLayer's space.
                                    newCard.transform.SetParent(playersLayer.transform, false);
                                    newCard.transform.localPosition = playersLayer.transform.InverseTransformPoint(actionBean.card_click.transform.position);
                                    Destroy(actionBean.card_click);
                                    actionBean.card_click = newCard;
                                    //贴图                                    
                                    CardBean cardBean = newCardScript.bean;
                                    Image newCardBg = newCard.GetComponent<Image>();
                                    // The background depends on colour 1 to 5 and level 1 to 3;
                                    // other values keep the prefab's own sprite. Later steps may
                                    // override it.
                                    switch (cardBean.fcolor)
                                    {
                                        case 1:
                                            switch (cardBean.level)
                                            {
                                                case 1:
                                                    newCardBg.sprite = bg_white1;
                                                    break;
                                                case 2:
                                                    newCardBg.sprite = bg_white2;
                                                    break;
                                                case 3:
                                                    newCardBg.sprite = bg_white3;
                                                    break;
                                            }
                                            break;
                                        case 2:
                                            switch (cardBean.level)
                                            {
                                                case 1:
                                                    newCardBg.sprite = bg_blue1;
                                                    break;
                                                case 2:
                                                    newCardBg.sprite = bg_blue2;
                                                    break;
                                                case 3:
                                                    newCardBg.sprite = bg_blue3;
                                                    break;
                                            }
                                            break;
                                        case 3:
                                            switch (cardBean.level)
                                            {
                                                case 1:
                                                    newCardBg.sprite = bg_green1;
                                                    break;
                                                case 2:
                                                    newCardBg.sprite = bg_green2;
                                                    break;
                                                case 3:
                                                    newCardBg.sprite = bg_green3;
                                                    break;
                                            }
                                            break;
                                        case 4:
                                            switch (cardBean.level)
                                            {
                                                case 1:
                                                    newCardBg.sprite = bg_red1;
                                                    break;
                                                case 2:
                                                    newCardBg.sprite = bg_red2;
                                                    break;
                                                case 3:
                                                    newCardBg.sprite = bg_red3;
                                                    break;
                                            }
                                            break;
                                        case 5:
                                            switch (cardBean.level)
                                            {
                                                case 1:
                                                    newCardBg.sprite = bg_brown1;
                                                    break;
                                                case 2:
                                                    newCardBg.sprite = bg_brown2;
                                                    break;
                                                case 3:
                                                    newCardBg.sprite = bg_brown3;
                                                    break;
                                            }
                                            break;
                                    }
                                    if (cardBean.score > 0)
                                    {
                                        // Child 0 holds the score badge. Only scores 1 to 7 set a
                                        // digit sprite; any other positive score shows the badge
                                        // with its default sprite.
                                        Transform score = newCard.transform.GetChild(0);
                                        score.gameObject.SetActive(true);
                                        Image scoreNum = score.GetComponent<Image>();
                                        switch (cardBean.score)
                                        {
                                            case 1:
                                                scoreNum.sprite = num1_stone;
                                                break;
                                            case 2:
                                                scoreNum.sprite = num2_stone;
                                                break;
                                            case 3:
                                                scoreNum.sprite = num3_stone;
                                                break;
                                            case 4:
                                                scoreNum.sprite = num4_stone;
                                                break;
                                            case 5:
                                                scoreNum.sprite = num5_stone;
                                                break;
                                            case 6:
                                                scoreNum.sprite = num6_stone;
                                                break;
                                            case 7:
                                                scoreNum.sprite = num7_stone;
                                                break;
                                        }
                                    }
                                    if (cardBean.special > 0)
                                    {
                                        // Child 7 holds the special marks. Special 1 and 2 swap
                                        // the background, while 3, 5 and 4 turn on marks 0, 1 and
                                        // 2.
                                        Transform specialTF = newCard.transform.GetChild(7);
                                        switch (cardBean.special)
                                        {
                                            case 1:
                                                newCardBg.sprite = bg_anyColor1;
                                                break;
                                            case 2:
                                                newCardBg.sprite = bg_goldCard;
                                                break;
                                            case 3:
                                                specialTF.GetChild(0).gameObject.SetActive(true);
                                                break;
                                            case 4:
                                                specialTF.GetChild(2).gameObject.SetActive(true);
                                                break;
                                            case 5:
                                                specialTF.GetChild(1).gameObject.SetActive(true);
                                                break;
                                            default:
                                                break;
                                        }
                                        // Level-2 cards with a special value other than 4 use the
                                        // "East2" background, which overrides the sprite chosen
                                        // just above.
                                        if(cardBean.level == 2 && cardBean.special != 4)
                                        {
                                            switch (cardBean.fcolor)
                                            {
                                                case 1:
                                                    newCardBg.sprite = bg_whiteEast2;
                                                    break;
                                                case 2:
                                                    newCardBg.sprite = bg_blueEast2;
                                                    break;
                                                case 3:
                                                    newCardBg.sprite = bg_greenEast2;
                                                    break;
                                                case 4:
                                                    newCardBg.sprite = bg_redEast2;
                                                    break;
                                                case 5:
                                                    newCardBg.sprite = bg_brownEast2;
                                                    break;
                                                case 6:
                                                    newCardBg.sprite = bg_anyColor2;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    // Double cards also get the East2 background. This runs after
                                    // the special checks, so it wins over them; fcolor 6 maps to
                                    // the any-colour sprite.
                                    if (cardBean.fnum == 2)
                                    {
                                        switch (cardBean.fcolor)
                                        {
                                            case 1:
                                                newCardBg.sprite = bg_whiteEast2;
                                                break;
                                            case 2:
                                                newCardBg.sprite = bg_blueEast2;
                                                break;
                                            case 3:
                                                newCardBg.sprite = bg_greenEast2;
                                                break;
                                            case 4:
                                                newCardBg.sprite = bg_redEast2;
                                                break;
                                            case 5:
                                                newCardBg.sprite = bg_brownEast2;
                                                break;
                                            case 6:
                                                newCardBg.sprite = bg_anyColor2;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    if (cardBean.rcolor > 0)
                                    {
                                        // Child 3 of child 7 is the removal mark. Each of its
                                        // children has an icon as child 0, and every icon is set
                                        // to the rcolor sprite.
                                        Transform removeColor = newCard.transform.GetChild(7).GetChild(3);
                                        removeColor.gameObject.SetActive(true);
                                        Image removeColor_sprite = null;
                                        for (int i = 0; i < removeColor.childCount; i++)
                                        {
                                            removeColor_sprite = removeColor.GetChild(i).GetChild(0).GetComponent<Image>();
                                            switch (cardBean.rcolor)
                                            {
                                                case 1:
                                                    removeColor_sprite.sprite = bg_whiteCardNum;
                                                    break;
                                                case 2:
                                                    removeColor_sprite.sprite = bg_blueCardNum;
                                                    break;
                                                case 3:
                                                    removeColor_sprite.sprite = bg_greenCardNum;
                                                    break;
                                                case 4:
                                                    removeColor_sprite.sprite = bg_redCardNum;
                                                    break;
                                                case 5:
                                                    removeColor_sprite.sprite = bg_brownCardNum;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    Transform moneyTF = null;
                                    Transform iconTF = null;
                                    Transform textTF = null;
                                    // Only costs above zero get a cost slot. Slots fill from child
                                    // 1 upward in the order white, blue, green, red, brown, so the
                                    // child used depends on how many earlier colours are non-zero.
                                    int[] stones = { cardBean.white, cardBean.blue, cardBean.green, cardBean.red, cardBean.brown };
                                    // Child 0 is the score badge, so cost slots start at child 1.
                                    // Example: costs of white 0, blue 2, green 0, red 3 and brown
                                    // 0 fill child 1 with blue 2 and child 2 with red 3; later
                                    // children stay as the prefab has them.
                                    int index = 1;
                                    for (int i = 0; i < stones.Length; i++)
                                    {
                                        int num = stones[i];
                                        if (num > 0)
                                        {
                                            moneyTF = newCard.transform.GetChild(index);
                                            moneyTF.gameObject.SetActive(true);
                                            iconTF = moneyTF.GetChild(0);
                                            textTF = moneyTF.GetChild(1);
                                            Text numText = textTF.GetComponent<Text>();
                                            numText.text = num.ToString();
                                            Image mySprite = iconTF.GetComponent<Image>();
                                            // Each colour sets both the icon sprite and the colour
                                            // of the number's text.
                                            switch (i)
                                            {
                                                case 0:
                                                    mySprite.sprite = bg_whiteStoneNum;
                                                    numText.color = CommonFunc.HexToColor("717171FF");
                                                    break;
                                                case 1:
                                                    mySprite.sprite = bg_blueStoneNum;
                                                    numText.color = CommonFunc.HexToColor("AEFCFFFF");
                                                    break;
                                                case 2:
                                                    mySprite.sprite = bg_greenStoneNum;
                                                    numText.color = CommonFunc.HexToColor("E3FFBCFF");
                                                    break;
                                                case 3:
                                                    mySprite.sprite = bg_redStoneNum;
                                                    numText.color = CommonFunc.HexToColor("FFD7B6FF");
                                                    break;
                                                case 4:
                                                    mySprite.sprite = bg_brownStoneNum;
                                                    numText.color = CommonFunc.HexToColor("FFB866FF");
                                                    break;
                                            }
                                            index++;
                                        }
                                    }

                                    // Uses the same order-area scale as the table-card path; the
                                    // clone then flies to the same slot.
                                    actionBean.card_click.transform.localScale = new Vector3(0.55714285f, 0.5555556f, 1f);
                                    Transform anchor = null;
                                    if (needShowEastCard)
                                    {
                                        anchor = cardGroup_east.transform.GetChild(32 + playerScript.bean.wanteds.Count - 1);
                                    }
                                    else
                                    {
                                        anchor = cardGroup.transform.GetChild(26 + playerScript.bean.wanteds.Count - 1);
                                    }
                                    actionBean.card_click.transform.DOMove(anchor.position, AnimationTime);
                                }

                                if (me == thePlayer)
                                {
                                    // In the clone path this records the clone, because card_click
                                    // was replaced above.
                                    cards_order.Add(actionBean.card_click);
                                }
                            }
                            else
                            {
                                // Other players' reserved cards are only hidden; only the local
                                // player's orders are shown and tracked in cards_order.
                                actionBean.card_click.SetActive(false);
                            }
                            // The gold gem that came with the reservation is hidden once the card
                            // has been placed.
                            if (actionBean.stone_gold != null)
                                actionBean.stone_gold.SetActive(false);
                            AfterPlayerChoosed(thePlayer);
                        }
                        #endregion
                        #region 玩家拿的不是订单
                        else
                        {
                            // A bought card is hidden, not destroyed.
                            actionBean.card_click.SetActive(false);
                            if (needShowEastCard)
                            {
                                //调整订单卡的位置
                                if (actionBean.index_click > 18 && me == thePlayer) //重点！注意！
                                {
                                    // Renumbers the remaining orders. cards_order lost the bought
                                    // card in the first stage, so each remaining card j gets slot
                                    // 32 + j and flies there if its index changed. Example: orders
                                    // in slots 32, 33 and 34; buying 33 leaves two, and the card
                                    // from 34 moves to 33.
                                    for (int j = 0; j < cards_order.Count; j++)
                                    {
                                        GameObject a_card = cards_order[j];
                                        // Null entries are skipped but still use up a slot number.
                                        if (a_card != null)
                                        {
                                            Card cardScript = a_card.GetComponent<Card>();
                                            if (cardScript.index != (32 + j)) //重点！注意！
                                            {
                                                cardScript.index = (32 + j); //重点！注意！

                                                //移动卡片
                                                Transform anchor = cardGroup_east.transform.GetChild(32 + j); //重点！注意！
                                                a_card.transform.DOMove(anchor.position, AnimationTime);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //调整订单卡的位置
                                if (actionBean.index_click > 12 && me == thePlayer) //重点！注意！
                                {
                                    // Same renumbering for the standard layout, where order slots
                                    // start at 26.
                                    for (int j = 0; j < cards_order.Count; j++)
                                    {
                                        GameObject a_card = cards_order[j];
                                        if (a_card != null)
                                        {
                                            Card cardScript = a_card.GetComponent<Card>();
                                            if (cardScript.index != (26 + j)) //重点！注意！
                                            {
                                                cardScript.index = (26 + j); //重点！注意！

                                                //移动卡片
                                                Transform anchor = cardGroup.transform.GetChild(26 + j); //重点！注意！
                                                a_card.transform.DOMove(anchor.position, AnimationTime);
                                            }
                                        }
                                    }
                                }
                            }
                            AfterPlayerChoosed(thePlayer);
                        }
                        #endregion
                    }
                    #endregion
                    #region 玩家拿的是石头
                    else
                    {
                        // Picked gems are hidden from the table once the box has closed.
                        foreach (GameObject a_stone in actionBean.stones_click)
                        {
                            a_stone.SetActive(false);
                        }
                        AfterPlayerChoosed(thePlayer);
                    }
                    #endregion
                };
            };
            RefreshPlayerView(thePlayer);
        }

        /// <summary>
        /// 移除与得到的东道主颜色一样的卡片
        /// </summary>
        /// <param name="Cards"></param>
        /// <param name="thePlayer"></param>
        void removeEastCards(List<CardBean> Cards, GameObject thePlayer)
        {
            // Removes two entries from the given colour list in order of preference: double cards
            // first, then Special0 or Special3 cards, then the lowest-scored entries. Only the
            // last group costs points. The list is changed in place, so the player's own colour
            // list shrinks.
            Player playerScript = thePlayer.GetComponent<Player>();
            // num counts the entries removed so far; all three passes stop once it reaches two.
            int num = 0;
            // num starts at 0, so this first pass always runs. At most two cards are removed in
            // total across all passes.
            if (num < 2)
            {
                // Cards.Remove shifts later items down while i still advances, so the card right
                // after a removed one is not tested in this pass.
                for (int i = 0; i < Cards.Count; i++)
                {
                    if (num < 2)
                    {
                        CardBean cardBean = Cards[i];
                        // First preference: remove double-value cards (fnum == 2). Each such card
                        // was added to the colour list twice when taken, so one removal drops one
                        // of its two entries.
                        if (cardBean.fnum == 2)
                        {
                            // Removing by value takes out the first matching entry in the list.
                            Cards.Remove(cardBean);
                            num++;
                        }
                    }
                }
            }
            // Second preference: wildcard-style cards (special 1 or 3), considered only if fewer
            // than two entries were removed so far.
            if (num < 2)
            {
                for (int i = 0; i < Cards.Count; i++)
                {
                    if (num < 2)
                    {
                        CardBean cardBean = Cards[i];
                        // Cards removed in this pass keep their points; only the final pass
                        // subtracts score.
                        if (cardBean.special == (int)SpecialCardType.Special0 || cardBean.special == (int)SpecialCardType.Special3)
                        {
                            Cards.Remove(cardBean);
                            num++;
                        }
                    }
                }
            }
            //排序
            CardBean tempCard = null;
            // Selection-style swap sort into descending score, so the lowest-scoring cards end up
            // last and are the ones removed below.
            for (int i = 0; i < Cards.Count - 1; i++)
            {
                // Afterwards Cards runs from high score to low. Example: scores 1, 3, 0 become 3,
                // 1, 0 after the first outer pass, and the remaining pass changes nothing.
                for (int index = i + 1; index < Cards.Count; index++)
                {
                    CardBean theCardBean = Cards[i];
                    CardBean nextCardBean = Cards[index];
                    if (theCardBean.score < nextCardBean.score)
                    {
                        tempCard = Cards[i];
                        Cards[i] = Cards[index];
                        Cards[index] = tempCard;
                    }
                }
            }
            // Removes the remaining 2 - num entries from the end of the list, the lowest scores,
            // and subtracts their points. Example: one double card removed (num = 1) means one
            // more, lowest-scored entry is dropped. Entries removed in the two preference passes
            // take no points off. Cards[Cards.Count - 1] needs the list to still hold enough
            // entries for this.
            for (int i = 0; i < 2 - num; i++)
            {
                if (Cards[Cards.Count - 1].score > 0)
                {
                    playerScript.bean.score -= Cards[Cards.Count - 1].score;
                }
                Cards.Remove(Cards[Cards.Count - 1]);
            }
            // Score is clamped at zero after the deductions.
            if (playerScript.bean.score < 0)
            {
                playerScript.bean.score = 0;
            }

        }

        /// <summary>
        /// 玩家选择结束之后
        /// </summary>
        /// <param name="thePlayer"></param>
        void AfterPlayerChoosed(GameObject thePlayer)
        {
            // Card highlighting is switched off only after the local player's own move.
            if (me == thePlayer)
            {
                HandleCardHighlight(false);
            }

            // Refreshes the view with the updated bean, before any result check or turn change.
            RefreshPlayerView(thePlayer);

            // player is read only by the offline branches, to test the gem limit.
            Player player = thePlayer.GetComponent<Player>();

            // 在线模式
            if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                // Online play splits by rules version. The standard version can post both normal
                // turns and extra-gem choices, while CityExpand posts only normal turns; each
                // version uses its own result check.
                if (GameRuleSetting.instance().stoneVersion != StoneGameVersion.CityExpand)
                {
                    #region 在线标准模式
                    // Online, only the local player's own move is posted; other players' moves
                    // arrive from the network and are only replayed here.
                    if (me == thePlayer)
                    {
                        // The current game state decides which message is posted; in any other
                        // state, the local move posts nothing here.
                        if (state == GameState.PlayerTurn)
                        {
                            PostSelfChoose(thePlayer);
                        }

                        // Posts the extra-gem choice; only one of the two state checks can match
                        // for a given state.
                        if (state == GameState.ChooseExtStone)
                        {
                            PostPlayerExtChooseStone(thePlayer);
                        }
                    }


                    // The result check runs before the choice is cleared, and the clearing waits
                    // for the result animation when there is one.
                    Sequence s_judgeGameResult = judgeGameResult(thePlayer);
                    if (s_judgeGameResult != null)
                    {
                        s_judgeGameResult.onComplete += () => { ClearChoose(thePlayer); };
                    }
                    else
                        ClearChoose(thePlayer);
                    #endregion
                }
                else
                {
                    #region 在线城市拓展版规则

                    //在线模式下，只返回自己的消息
                    if (me == thePlayer)
                    {
                        if (state == GameState.PlayerTurn)
                        {
                            PostSelfChoose(thePlayer);
                        }
                    }

                    // CityExpand uses judgeCityExpandGameResult in place of judgeGameResult, and
                    // clearing follows it in the same way.
                    Sequence s_judgeGameResult = judgeCityExpandGameResult(thePlayer);
                    if (s_judgeGameResult != null)
                    {
                        s_judgeGameResult.onComplete += () => { ClearChoose(thePlayer); };
                    }
                    else
                        ClearChoose(thePlayer);
                    #endregion
                }

            }
            // 历史模式
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                // Replay only checks the result and clears the choice; nothing is posted and the
                // turn does not advance here.
                Sequence s_judgeGameResult = null;
                if (GameRuleSetting.instance().stoneVersion != StoneGameVersion.CityExpand)
                {
                    #region 历史标准模式
                    s_judgeGameResult = judgeGameResult(thePlayer);
                    if (s_judgeGameResult != null)
                    {
                        s_judgeGameResult.onComplete += () => { ClearChoose(thePlayer); };
                    }
                    else
                        ClearChoose(thePlayer);
                    #endregion
                }
                else
                {
                    #region 历史城市拓展
                    s_judgeGameResult = judgeCityExpandGameResult(thePlayer);
                    if (s_judgeGameResult != null)
                    {
                        s_judgeGameResult.onComplete += () => { ClearChoose(thePlayer); };
                    }
                    else
                        ClearChoose(thePlayer);
                    #endregion
                }

            }
            // 单机模式
            else
            {
                // Every mode that is neither Online nor History lands here. Only Single with
                // CityExpand uses the CityExpand rules; every other case uses the standard ones.
                if (GameRuleSetting.instance().mode == GameMode.Single && GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand)
                {
                    #region 单机城市拓展版规则

                    // Offline, a hand of more than 10 gems must be brought back down. The local
                    // player does this by hand in the PullStones state, so the turn does not pass
                    // here; other players return gems automatically after the result check and the
                    // clearing.
                    if (player.bean.stones.allStoneNum() > 10)
                    {
                        if (me == thePlayer)
                        {
                            // The local player's choice is cleared without waiting, and no result
                            // check or turn change happens on this path.
                            ClearChoose(thePlayer);

                            ShowToast("请退还多余的宝石");

                            if (GameRuleSetting.instance().mode == GameMode.Single)
                            {
                                // PullStones hands control to the player, and the arrow that
                                // matches the current layout shows where gems go back.
                                state = GameState.PullStones;

                                if (needShowEastCard)
                                {
                                    showBackStoneArrowEast();
                                }
                                else
                                {
                                    showBackStoneArrow();
                                }
                            }
                        }
                        else
                        {
                            // For other players, each step waits for the previous animation:
                            // result check, then clearing, then the automatic return, then the
                            // next turn. When a step returns no sequence, the next step runs at
                            // once.
                            Sequence s_judgeGameResult = judgeCityExpandGameResult(thePlayer);
                            if (s_judgeGameResult != null)
                            {
                                s_judgeGameResult.onComplete += () => {
                                    Sequence s_ClearChoose = ClearChoose(thePlayer);
                                    if (s_ClearChoose != null)
                                    {
                                        s_ClearChoose.onComplete += () =>
                                        {
                                            // Gems are returned before the turn passes, so the
                                            // next turn starts with the reduced total.
                                            PlayerAutoPullStones(thePlayer);
                                            // The turn passes only if the game has not ended and
                                            // no noble choice is pending.
                                            if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                            {
                                                nextTurn();
                                            }
                                        };
                                    }
                                    else
                                    {
                                        PlayerAutoPullStones(thePlayer);
                                        if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                        {
                                            nextTurn();
                                        }
                                    }
                                };
                            }
                            else
                            {
                                Sequence s_ClearChoose = ClearChoose(thePlayer);
                                if (s_ClearChoose != null)
                                {
                                    s_ClearChoose.onComplete += () =>
                                    {
                                        PlayerAutoPullStones(thePlayer);
                                        if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                        {
                                            nextTurn();
                                        }
                                    };
                                }
                                else
                                {
                                    PlayerAutoPullStones(thePlayer);
                                    if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                    {
                                        nextTurn();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // At ten gems or fewer, the chain is the same but has no return step.
                        Sequence s_judgeGameResult = judgeCityExpandGameResult(thePlayer);
                        if (s_judgeGameResult != null)
                        {
                            s_judgeGameResult.onComplete += () => {
                                Sequence s_ClearChoose = ClearChoose(thePlayer);
                                if (s_ClearChoose != null)
                                {
                                    s_ClearChoose.onComplete += () =>
                                    {
                                        if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                        {
                                            nextTurn();
                                        }
                                    };
                                }
                                else
                                {
                                    if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                    {
                                        nextTurn();
                                    }
                                }
                            };
                        }
                        else
                        {
                            Sequence s_ClearChoose = ClearChoose(thePlayer);
                            if (s_ClearChoose != null)
                            {
                                s_ClearChoose.onComplete += () =>
                                {
                                    if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                    {
                                        nextTurn();
                                    }
                                };
                            }
                            else
                            {
                                if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                {
                                    nextTurn();
                                }
                            }
                        }

                    }
                    #endregion
                }
                else
                {
                    #region 单机标准模式
                    // The standard rules repeat the same gem-limit flow, with judgeGameResult as
                    // the result check.
                    if (player.bean.stones.allStoneNum() > 10)
                    {
                        if (me == thePlayer)
                        {
                            ClearChoose(thePlayer);

                            ShowToast("请退还多余的宝石");

                            if (GameRuleSetting.instance().mode == GameMode.Single)
                            {
                                state = GameState.PullStones;

                                if (needShowEastCard)
                                {
                                    showBackStoneArrowEast();
                                }
                                else
                                {
                                    showBackStoneArrow();
                                }
                            }
                        }
                        else
                        {
                            Sequence s_judgeGameResult = judgeGameResult(thePlayer);
                            if (s_judgeGameResult != null)
                            {
                                s_judgeGameResult.onComplete += () => {
                                    Sequence s_ClearChoose = ClearChoose(thePlayer);
                                    if (s_ClearChoose != null)
                                    {
                                        s_ClearChoose.onComplete += () =>
                                        {
                                            PlayerAutoPullStones(thePlayer);
                                            if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                            {
                                                nextTurn();
                                            }
                                        };
                                    }
                                    else
                                    {
                                        PlayerAutoPullStones(thePlayer);
                                        if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                        {
                                            nextTurn();
                                        }
                                    }
                                };
                            }
                            else
                            {
                                Sequence s_ClearChoose = ClearChoose(thePlayer);
                                if (s_ClearChoose != null)
                                {
                                    s_ClearChoose.onComplete += () =>
                                    {
                                        PlayerAutoPullStones(thePlayer);
                                        if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                        {
                                            nextTurn();
                                        }
                                    };
                                }
                                else
                                {
                                    PlayerAutoPullStones(thePlayer);
                                    if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                    {
                                        nextTurn();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Example: a player who ends the move holding exactly 10 gems takes this
                        // path and keeps all of them.
                        Sequence s_judgeGameResult = judgeGameResult(thePlayer);
                        if (s_judgeGameResult != null)
                        {
                            s_judgeGameResult.onComplete += () => {
                                Sequence s_ClearChoose = ClearChoose(thePlayer);
                                if (s_ClearChoose != null)
                                {
                                    s_ClearChoose.onComplete += () =>
                                    {
                                        if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                        {
                                            nextTurn();
                                        }
                                    };
                                }
                                else
                                {
                                    if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                    {
                                        nextTurn();
                                    }
                                }
                            };
                        }
                        else
                        {
                            Sequence s_ClearChoose = ClearChoose(thePlayer);
                            if (s_ClearChoose != null)
                            {
                                s_ClearChoose.onComplete += () =>
                                {
                                    if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                    {
                                        nextTurn();
                                    }
                                };
                            }
                            else
                            {
                                if (state != GameState.End && state != GameState.ChooseNoble && GameRuleSetting.instance().mode == GameMode.Single)
                                {
                                    nextTurn();
                                }
                            }
                        }
                    }
                    #endregion
                }

            }

            // Refreshes again after possible automatic returns or state changes; asynchronous
            // callbacks may still change things after this.
            RefreshPlayerView(thePlayer);
        }

        /// <summary>
        /// 玩家-单机-退还多余宝石
        /// </summary>
        void PlayerAutoPullStones(GameObject thePlayer)
        {
            // Returns one gem at a time through PayStone until no more than 10 remain. It first
            // keeps enough of each colour for the face-up card with the lowest stonesNeed(), the
            // target card.
            Player player = thePlayer.GetComponent<Player>();
            // The target is the face-up card with the lowest stonesNeed(). The search starts from
            // slot 0, and an empty slot 0 is replaced by the first card found.
            GameObject myCard = showCards[0];
            // Empty slots are skipped. The method expects at least one face-up card in showCards.
            foreach (GameObject aCard in showCards)
            {
                if (aCard != null)
                {
                    if (myCard == null) myCard = aCard;
                    Card myCardScript = myCard.GetComponent<Card>();
                    Card aCardScript = aCard.GetComponent<Card>();
                    // Strictly greater, so on a tie the earlier card stays the target.
                    if (myCardScript.bean.stonesNeed() > aCardScript.bean.stonesNeed())
                    {
                        myCard = aCard;
                    }
                }
            }
            // The target card's white-to-brown costs are the amounts of each colour that are
            // protected at first.
            Card cardScript = myCard.GetComponent<Card>();
            // Gem slot indices 15..19 map to white, blue, green, red, brown, the same mapping used
            // when crediting collected gems; the loop cycles through them and wraps from 20 back
            // to 15, returning one gem of a colour per visit.
            int index = (int)Colours.White;
            // paid records whether the current round returned any gem. After a round in which
            // nothing was paid, ignoreCost turns on and lifts the protection of the target card's
            // cost.
            bool ignoreCost = false;
            bool paid = false;
            // Keeps paying until the total is at most 10. Each colour is first only paid while the
            // player holds more of it than the target card costs, so the target card's cost is
            // protected first. Example: 12 gems, target needs white 3 and the player has white 5:
            // white gives one on the first pass, then blue and the others are tried before white
            // comes round again.
            while (player.bean.stones.allStoneNum() > 10)
            {
                switch (index)
                {
                    case (int)Colours.White:
                        // The "> 0" check stops a colour going negative when the card needs none
                        // of it.
                        if ((player.bean.stones.white > cardScript.bean.white || ignoreCost) && player.bean.stones.white > 0)
                        {
                            // Returns one gem of this colour per visit; the total is checked again
                            // before the next colour.
                            PayStone(thePlayer, (int)Colours.White);
                            paid = true;
                        }
                        break;
                    case (int)Colours.Blue:
                        if ((player.bean.stones.blue > cardScript.bean.blue || ignoreCost) && player.bean.stones.blue > 0)
                        {
                            PayStone(thePlayer, (int)Colours.Blue);
                            paid = true;
                        }
                        break;
                    case (int)Colours.Green:
                        if ((player.bean.stones.green > cardScript.bean.green || ignoreCost) && player.bean.stones.green > 0)
                        {
                            PayStone(thePlayer, (int)Colours.Green);
                            paid = true;
                        }
                        break;
                    case (int)Colours.Red:
                        if ((player.bean.stones.red > cardScript.bean.red || ignoreCost) && player.bean.stones.red > 0)
                        {
                            PayStone(thePlayer, (int)Colours.Red);
                            paid = true;
                        }
                        break;
                    case (int)Colours.Brown:
                        if ((player.bean.stones.brown > cardScript.bean.brown || ignoreCost) && player.bean.stones.brown > 0)
                        {
                            PayStone(thePlayer, (int)Colours.Brown);
                            paid = true;
                        }
                        break;
                    default:
                        break;
                }
                index++;
                // Reaching Gold completes a round of the five colours.
                if (index == (int)Colours.Gold)
                {
                    index = (int)Colours.White;
                    // A round with no payment first turns on ignoreCost. A second empty round with
                    // ignoreCost already set ends the loop, even if more than 10 gems remain, when
                    // no colour can give a gem.
                    if (!paid)
                    {
                        if (ignoreCost) break;
                        ignoreCost = true;
                    }
                    // Each new round starts unpaid, so a round that pays anything keeps the loop
                    // going.
                    paid = false;
                }
            }
        }

    }
}
