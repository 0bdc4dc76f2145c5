/*
 * Carries out a player's build and order actions. A card is taken from a source chosen by a shared
 * code: 1–3 is a slot in cards1_show to cards3_show, 4 is the player's wantCards, and 5–7 is a
 * position counted from the end of cards1 to cards3. The card is recorded in the player's bean and
 * animated to the player's area. Then each unused card in buildCards or orderCards is triggered in
 * turn through PlayerBoomACard. Every path ends with ChangeBoomStatus(false) followed by
 * JudgeAfterBoom, either directly or after the last chained card. Because the chaining runs in
 * DOTween completion callbacks, on-screen refreshes happen only after the movement ends, while
 * bean changes happen at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Linq;
using System;
using DG.Tweening;
public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
    //根据类型、索引获取对应卡牌Bean
    private Gizmos_CardBean GetTheCardBean(Gizmos_PlayerBean playerBean, int cardFrom, int cardIndex)
    {
        GameObject card=null;
        Gizmos_CardControl cc = null;
        Gizmos_CardBean cardBean = null;
        // Codes 1–3 read the face-up slot directly, 4 indexes the player's wantCards, and 5–7
        // count from the end of the deck list, so index 0 is its last element; e.g. with 10 cards
        // in cards2, code 6 and index 2 reads cards2[7]. Any other code leaves cardBean null.
        switch (cardFrom)
        {
            case 1:
                card = cards1_show[cardIndex];
                cc = card.GetComponent<Gizmos_CardControl>();
                cardBean = cc.cardBean;
                break;
            case 2:
                card = cards2_show[cardIndex];
                cc = card.GetComponent<Gizmos_CardControl>();
                cardBean = cc.cardBean;
                break;
            case 3:
                card = cards3_show[cardIndex];
                cc = card.GetComponent<Gizmos_CardControl>();
                cardBean = cc.cardBean;
                break;
            case 4:
                cardBean = playerBean.wantCards[cardIndex];
                break;
            case 5:
                card = cards1[cards1.Count - 1 - cardIndex];
                cc = card.GetComponent<Gizmos_CardControl>();
                cardBean = cc.cardBean;
                break;
            case 6:
                card = cards2[cards2.Count - 1 - cardIndex];
                cc = card.GetComponent<Gizmos_CardControl>();
                cardBean = cc.cardBean;
                break;
            case 7:
                card = cards3[cards3.Count - 1 - cardIndex];
                cc = card.GetComponent<Gizmos_CardControl>();
                cardBean = cc.cardBean;
                break;
        }
        return cardBean;
    }


    //玩家本轮出牌操作后，开始对玩家行动后情况进行判断，是否胜利
    private bool JudgeGameOver(Gizmos_PlayerBean playerBean)
    {
        //胜利条件1.玩家的3级牌数量超过3张
        if (playerBean.level3CardsNum > 3)
        {
            // The check is strict: 3 level-3 cards return false and a fourth returns true. The
            // field hasGameOver is set here as well as the return value.
            hasGameOver = true;
            return true;
        }
        //胜利条件2.当玩家行动后牌盖满所有区域
        else if (playerBean.appendCards.Count + playerBean.exchangeCards.Count + playerBean.orderCards.Count + playerBean.chooseCards.Count + playerBean.buildCards.Count > 15)
        {
            // The five lists must hold at least 16 cards together; e.g. 4+3+3+3+3 = 16 ends the
            // game, while a total of 15 does not.
            hasGameOver = true;
            return true;
        }
        //条件均未满足，正常自然结束
        else
        {
            // hasGameOver is left as it was, not cleared.
            return false;
        }
    }
    //玩家回合内盖牌（params(操作玩家座位号,卡牌类型,卡牌索引)）
    private void PlayerBuildCard(int seatNum, int cardFrom, int cardIndex)
    {
        // Used for each move and scale leg below; the flip halves use their own fixed 0.30.
        float buildDuration = 0.30f;
        Gizmos_PlayerControl playerControl = playerControls[seatNum];
        GameObject card = null;
        Gizmos_CardControl cardControl = null;
        Gizmos_CardBean cardBean = null;
        // Codes 1–3 empty the face-up slot before AddACard is given the same row and slot; codes
        // 5–7 remove the object from its deck list.
        switch (cardFrom)
        {
            case 1:
                card = cards1_show[cardIndex];
                cards1_show[cardIndex] = null;
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                AddACard(1, cardIndex);
                break;
            case 2:
                card = cards2_show[cardIndex];
                cards2_show[cardIndex] = null;
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                AddACard(2, cardIndex);
                break;
            case 3:
                card = cards3_show[cardIndex];
                cards3_show[cardIndex] = null;
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                AddACard(3, cardIndex);
                break;
            case 4:
                // The bean is found by index and then removed by reference. The on-screen object
                // exists only for the local seat, so for any other seat card stays null, and the
                // else branch further down creates one.
                cardBean = playerControl.playerBean.wantCards[cardIndex];
                playerControl.playerBean.wantCards.Remove(cardBean);
                if (seatNum == meSeat)
                {
                    card = wantedCards[cardIndex];
                    cardControl = card.GetComponent<Gizmos_CardControl>();
                    wantedCards.Remove(card);
                    // The remaining wantedCards are laid out again from transform_wantCards, each
                    // 20 units further left than the one before; e.g. after removing the middle of
                    // three cards, the other two sit at offsets 0 and -20.
                    for (int i = 0; i < wantedCards.Count; i++)
                    {
                        GameObject card1 = wantedCards[i];
                        Vector3 posi1 = this.transform_wantCards.position;
                        posi1 = this.layer_activeShow.transform.InverseTransformPoint(posi1);
                        posi1.x -= i * 20;
                        card1.transform.localPosition = posi1;
                    }
                }
                break;
            case 5:
                // The end of the list is the top card. Removing it here leaves one searched card
                // fewer for PutBackSearchingCards to return.
                card = cards1[cards1.Count - 1 - cardIndex];
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                cards1.Remove(card);
                break;
            case 6:
                card = cards2[cards2.Count - 1 - cardIndex];
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                cards2.Remove(card);
                break;
            case 7:
                card = cards3[cards3.Count - 1 - cardIndex];
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                cards3.Remove(card);
                break;
        }
        // Bean state and score change immediately; only the on-screen refresh waits for the tween
        // callbacks.
        playerControl.playerBean.BuildACard(cardBean);
        PlayerAddScore(seatNum, cardBean.score);

        //如果目标牌不是来自无缺损，则更新针对该玩家的渲染（将装载最新状态的卡牌重新装入玩家列表）
        if (cardFrom > 4)
        {
            // Puts the remaining searched cards back under the pile before the flip starts,
            // relying on nowSearchCardFrom still naming the searched deck.
            PutBackSearchingCards(playerControl.playerBean, false);
            // Rotating to 90 degrees on Y turns the face-down card edge-on. It is replaced by a
            // new face-up card at the same angle, which is rotated back to zero, so the card
            // appears to flip. Unity's Destroy takes effect at the end of the frame, so the old
            // card's position can still be read right after.
            card.transform.DOLocalRotate(new Vector3(0, 90, 0), 0.30f).onComplete = () =>
            {
                Destroy(card);
                GameObject card1 = CreateACard(cardBean);//创建正面卡牌对象
                card1.transform.SetParent(this.layer_activeShow, false);
                card1.transform.position = card.transform.position;
                card1.transform.eulerAngles = new Vector3(0, 90, 0);
                card = card1;
                cardControl = card.GetComponent<Gizmos_CardControl>();
                card.transform.SetAsLastSibling();
                // After the flip the card pauses, moves to image_card_num1 while shrinking to 0.8,
                // waits, and shrinks to 0.3 before it is destroyed.
                DOTween.Sequence()
                .Append(card1.transform.DORotate(Vector3.zero, 0.30f))
                .AppendInterval(0.3f)
                .Append(card.transform.DOMove(playerControl.image_card_num1.transform.position, buildDuration))
                .Join(card.transform.DOScale(0.8f, buildDuration))
                .AppendInterval(0.5f)
                .Append(card.transform.DOScale(0.3f, buildDuration))
                .onComplete = () =>
               {
                   audioPlayer.playSound(sound_receiveCard);
                   Destroy(card);
                   RefreshPlayerActionNum(false);
                   RefreshPlayerData(seatNum);
                   RefreshPlayerSkillBox(seatNum);
                   // The build chain starts at the first buildCards entry and StartBuildBoom walks
                   // forward from there; with no entries, the boom state is closed and
                   // JudgeAfterBoom runs straight away.
                   if (playerControl.playerBean.buildCards.Count > 0)
                   {
                       StartBuildBoom(seatNum, playerControl.playerBean.buildCards[0], cardFrom == 4, cardBean);
                   }
                   else
                   {
                       ChangeBoomStatus(false);
                       JudgeAfterBoom(playerControl.playerBean);
                   }

               };
            };
            //如果来自无缺损，则直接开始盖牌动画
        }
        else
        {
            //派上一步动画中未能创建的，此处需要创建
            if (card == null)
            {
                // Reached when the card came from wantCards of a seat other than the local one. No
                // object exists, so one is created at that player's image_order_num2, grown from
                // zero scale, and then moved like the others.
                card = CreateACard(cardBean);
                card.transform.SetParent(this.layer_activeShow, false);
                card.transform.position = playerControl.image_order_num2.transform.position;
                card.transform.localScale = Vector2.zero;
                card.transform.SetAsLastSibling();
                DOTween.Sequence()
                 .Append(card.transform.DOScale(1.0f, 0.3f))
                 .Join(card.transform.DOScale(0.8f, buildDuration))
                 .AppendInterval(0.5f)
                 .Append(card.transform.DOMove(playerControl.image_card_num1.transform.position, buildDuration))
                 .Join(card.transform.DOScale(0.3f, buildDuration))
                 .onComplete = () =>
                 {
                     audioPlayer.playSound(sound_receiveCard);
                     Destroy(card);
                     RefreshPlayerActionNum(false);
                     RefreshPlayerData(seatNum);
                     RefreshPlayerSkillBox(seatNum);
                     if (playerControl.playerBean.buildCards.Count > 0)
                     {
                         StartBuildBoom(seatNum, playerControl.playerBean.buildCards[0], cardFrom == 4, cardBean);
                     }
                     else
                     {
                         ChangeBoomStatus(false);
                         JudgeAfterBoom(playerControl.playerBean);
                     }

                 };
                //已经存在，则从原处直接动画过去
            }
            else
            {
                // The existing object, a face-up slot card or the local seat's wanted card, moves
                // from where it lies without a flip.
                card.transform.SetAsLastSibling();
                DOTween.Sequence()
                .Append(card.transform.DOMove(playerControl.image_card_num1.transform.position, buildDuration))
                .Join(card.transform.DOScale(0.8f, buildDuration))
                .AppendInterval(0.5f)
                .Append(card.transform.DOScale(0.3f, buildDuration))
                .onComplete = () =>
               {
                   audioPlayer.playSound(sound_receiveCard);
                   Destroy(card);
                   RefreshPlayerActionNum(false);
                   RefreshPlayerData(seatNum);
                   RefreshPlayerSkillBox(seatNum);
                   if (playerControl.playerBean.buildCards.Count > 0)
                   {
                       // cardFrom == 4 tells StartBuildBoom whether the built card came from
                       // wantCards. cardBean is passed so the chain can skip the card that was
                       // just built.
                       StartBuildBoom(seatNum, playerControl.playerBean.buildCards[0], cardFrom == 4, cardBean);
                   }
                   else
                   {
                       ChangeBoomStatus(false);
                       JudgeAfterBoom(playerControl.playerBean);
                   }

               };
            }
        }
    }
    //开始从缺损区爆炸卡牌（params(操作玩家座位号,卡牌Bean.List)）
    private void StartBuildBoom(int seatNum, Gizmos_CardBean cardBean, bool isOrder, Gizmos_CardBean nowCardBean)
    {
        Gizmos_PlayerControl playerControl = playerControls[seatNum];
        Gizmos_PlayerBean playerBean = playerControl.playerBean;

        //如果是本次盖牌牌，跳过
        if (cardBean == nowCardBean)
        {
            // The chain advances by finding the current card's position and calling itself with
            // the next entry; since IndexOf returns the first match, each bean is expected to
            // appear once. Example: with buildCards A, B, C and B just built, A is triggered, B is
            // skipped, C is handled, and the chain ends after C.
            int newIndex = playerBean.buildCards.IndexOf(cardBean);
            if (newIndex != playerBean.buildCards.Count - 1)
            {
                newIndex += 1;
                StartBuildBoom(seatNum, playerBean.buildCards[newIndex], isOrder, nowCardBean);
            }
            else
            {
                ChangeBoomStatus(false);
                JudgeAfterBoom(playerBean);

            }
            //从缺损区爆炸
        }
        else if (!cardBean.hasUse)
        {
            // Only unused cards are triggered. The next step runs inside PlayerBoomACard's
            // callback, so each card's effect finishes before the next begins, whereas skipped
            // cards recurse immediately.
            PlayerBoomACard(seatNum, cardBean, 0, isOrder, nowCardBean, () =>
            {
                // The index is looked up again when the callback fires, so it reflects buildCards
                // as it stands after the trigger.
                int newIndex = playerBean.buildCards.IndexOf(cardBean);
                if (newIndex != playerBean.buildCards.Count - 1)
                {
                    newIndex += 1;
                    StartBuildBoom(seatNum, playerBean.buildCards[newIndex], isOrder, nowCardBean);
                }
                else
                {
                    ChangeBoomStatus(false);
                    JudgeAfterBoom(playerBean);
                }
            });
            //如果该牌已经爆炸，执行下一张缺损牌爆
        }
        else
        {
            // Cards already marked hasUse are passed over the same way as the just-built card.
            int newIndex = playerBean.buildCards.IndexOf(cardBean);
            if (newIndex != playerBean.buildCards.Count - 1)
            {
                newIndex += 1;
                StartBuildBoom(seatNum, playerBean.buildCards[newIndex], isOrder, nowCardBean);
            }
            else
            {
                ChangeBoomStatus(false);
                JudgeAfterBoom(playerBean);
            }

        }

    }
    //将正在查找的牌回收至无缺损区域(所查的牌必须不能更换回合，否则全都回收)（params(操作玩家Bean，玩家操作是否超时关闭)）
    private void PutBackSearchingCards(Gizmos_PlayerBean playerBean, bool isClose)
    {

        // In the normal case one fewer card is returned, because the chosen card has already left
        // the deck list. On a timed-out close nothing was taken, so all searchMaxNum cards go
        // back; e.g. searchMaxNum 3 returns 2 cards normally and 3 on close.
        int timeAdd = 1;
        if (isClose)
        {
            timeAdd = 0;
        }
        //根据本次查牌位置索引获取本次查牌牌堆对象列表
        List<GameObject> searched_cards = null;//本次查牌牌堆对象列表
        // nowSearchCardFrom must hold 5, 6 or 7 here and is set back to 0 when the method ends.
        // The chosen list is the deck field itself, so the reordering below changes the deck.
        switch (nowSearchCardFrom)
        {
            case 5:
                searched_cards = cards1;
                break;
            case 6:
                searched_cards = cards2;
                break;
            case 7:
                searched_cards = cards3;
                break;
        }

        //将正在查的牌按照次数限制放回顶部
        for (int i = 0; i < playerBean.searchMaxNum - timeAdd; i++)
        {
            // Each pass moves the last (top) card to index 0, the bottom; an empty deck ends the
            // loop early.
            if (searched_cards.Count > 0)
            {
                GameObject oneCard = searched_cards[searched_cards.Count - 1];
                searched_cards.Remove(oneCard);
                searched_cards.Insert(0, oneCard);
            }
            else
            {
                break;
            }
        }

        //一次性重新定位卡牌位置、刷新层级
        Vector3 basePosi = Vector3.zero;
        switch (nowSearchCardFrom)
        {
            case 5:
                basePosi = transform_deskCard1.position;
                break;
            case 6:
                basePosi = transform_deskCard2.position;
                break;
            case 7:
                basePosi = transform_deskCard3.position;
                break;

        }


        // Each card is first placed at the deck's world position so its local position can then be
        // offset. The first five fan out 3 units apart (0, 3, 6, 9, 12), any later ones stay at
        // 12, and the top card is raised 6. Sibling order follows list order, so the top card
        // draws last.
        for (int i = 0; i < searched_cards.Count; i++)
        {
            Vector3 posi1 = basePosi;
            GameObject card1 = searched_cards[i];
            card1.transform.position = posi1;

            posi1 = card1.transform.localPosition;
            if (i < 5)
            {

                posi1.x += i * 3;
            }
            else
            {
                posi1.x += 12;
            }
            if (i == searched_cards.Count - 1)
            {
                posi1.y += 6;
            }
            card1.transform.localPosition = posi1;
            card1.transform.SetSiblingIndex(i);

        }
        //清空标记
        nowSearchCardFrom = 0;

    }

    //玩家回合内执行派指令（params(操作玩家座位号,卡牌类型,卡牌索引)）
    private void PlayerOrderCard(int seatNum, int cardFrom, int cardIndex)
    {
        // Source codes are handled as in PlayerBuildCard, but there is no case 4.
        float orderDuration = 0.30f;
        Gizmos_PlayerControl playerControl = playerControls[seatNum];
        GameObject card = null;
        Gizmos_CardControl cardControl = null;
        Gizmos_CardBean cardBean = null;
        switch (cardFrom)
        {
            case 1:
                card = cards1_show[cardIndex];
                cards1_show[cardIndex] = null;
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                AddACard(1, cardIndex);
                break;
            case 2:
                card = cards2_show[cardIndex];
                cards2_show[cardIndex] = null;
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                AddACard(2, cardIndex);
                break;
            case 3:
                card = cards3_show[cardIndex];
                cards3_show[cardIndex] = null;
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                AddACard(3, cardIndex);
                break;
            case 5:
                card = cards1[cards1.Count - 1 - cardIndex];
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                cards1.Remove(card);
                break;
            case 6:
                card = cards2[cards2.Count - 1 - cardIndex];
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                cards2.Remove(card);
                break;
            case 7:
                card = cards3[cards3.Count - 1 - cardIndex];
                cardControl = card.GetComponent<Gizmos_CardControl>();
                cardBean = cardControl.cardBean;
                cards3.Remove(card);
                break;
        }
        // The bean joins wantCards at once, and the boom state is opened before any animation. No
        // score is added here and JudgeGameOver is not called.
        playerControl.playerBean.wantCards.Add(cardBean);
        ChangeBoomStatus(true);

        //如果目标牌不是来自无缺损，则更新针对该玩家的渲染（将装载最新状态的卡牌重新装入玩家列表）
        if (cardFrom > 4)
        {
            PutBackSearchingCards(playerControl.playerBean, false);
            // Deck cards flip face up the same way as in PlayerBuildCard before they go to the
            // player.
            card.transform.DOLocalRotate(new Vector3(0, 90, 0), 0.30f).onComplete = () =>
            {
                Destroy(card);
                GameObject card1 = CreateACard(cardBean);//创建正面卡牌对象
                card1.transform.SetParent(this.layer_activeShow, false);
                card1.transform.position = card.transform.position;
                card1.transform.eulerAngles = new Vector3(0, 90, 0);
                card = card1;
                cardControl = card.GetComponent<Gizmos_CardControl>();
                card.transform.SetAsLastSibling();
                DOTween.Sequence()
               .Append(card1.transform.DORotate(Vector3.zero, 0.30f))
               .AppendInterval(0.3f).onComplete = () =>
               {
                   Sequence sequence = DOTween.Sequence();
                   // For the local seat the card stays on screen. Its slot is computed from the
                   // wantedCards count before the card is added; e.g. with two wanted cards it
                   // lands 40 units left of transform_wantCards. Its cardFrom becomes 4, so later
                   // picks treat it as a wanted card.
                   if (seatNum == meSeat)
                   {
                       Vector3 posi1 = this.transform_wantCards.position;
                       posi1 = this.layer_activeShow.transform.InverseTransformPoint(posi1);
                       posi1.x -= this.wantedCards.Count * 20;
                       cardControl.cardFrom = 4;
                       this.wantedCards.Add(card);
                       RefreshSiblingIndexs(wantedCards);
                       sequence.Append(card.transform.DOScale(0.325f, 0.5f))
                        .Join(card.transform.DOLocalMove(posi1, 0.5f));
                   }
                   else
                   {
                       // For other seats the card flies to image_order_num2 and is destroyed; only
                       // the bean stays in wantCards.
                       card.transform.SetAsLastSibling();
                       audioPlayer.playSound(sound_receiveCard);


                       sequence.Append(card.transform.DOMove(playerControl.image_order_num2.transform.position, orderDuration))
                                .Join(card.transform.DOScale(0.8f, orderDuration))
                                .AppendInterval(0.5f)
                                .Append(card.transform.DOScale(0.3f, orderDuration))
                                .onComplete = () =>
                                {
                                    Destroy(card);
                                };
                   }

                   // Added with += so it runs after the Destroy handler set above for other seats;
                   // for the local seat it is the only handler. The order chain then starts at
                   // orderCards[0].
                   sequence.onComplete += () =>
                   {
                       RefreshPlayerData(seatNum);
                       if (playerControl.playerBean.orderCards.Count > 0)
                       {
                           StartOrderBoom(seatNum, playerControl.playerBean.orderCards[0]);
                       }
                       else
                       {
                           ChangeBoomStatus(false);
                           JudgeAfterBoom(playerControl.playerBean);
                       }
                   };
               };

            };
            //如果来自无缺损，则从原处直接动画过去
        }
        else
        {
            Sequence sequence = DOTween.Sequence();
            // Same placement as the flipped case: the local seat's card is added to wantedCards at
            // the next slot to the left and marked cardFrom 4.
            if (seatNum == meSeat)
            {
                Vector3 posi1 = this.transform_wantCards.position;
                posi1 = this.layer_activeShow.transform.InverseTransformPoint(posi1);
                posi1.x -= this.wantedCards.Count * 20;
                cardControl.cardFrom = 4;
                this.wantedCards.Add(card);
                RefreshSiblingIndexs(wantedCards);
                sequence.Append(card.transform.DOScale(0.325f, 0.5f))
                        .Join(card.transform.DOLocalMove(posi1, 0.5f));
            }
            else
            {
                card.transform.SetAsLastSibling();
                audioPlayer.playSound(sound_receiveCard);


                sequence.Append(card.transform.DOMove(playerControl.image_order_num2.transform.position, orderDuration))
                        .Join(card.transform.DOScale(0.8f, orderDuration))
                        .AppendInterval(0.5f)
                        .Append(card.transform.DOScale(0.3f, orderDuration))
                        .onComplete = () =>
                        {
                            Destroy(card);
                        };
            }

            // Runs after the Destroy handler for other seats. It refreshes the player data and
            // then walks orderCards from the first entry, or closes the boom state when the list
            // is empty.
            sequence.onComplete += () =>
            {
                RefreshPlayerData(seatNum);
                if (playerControl.playerBean.orderCards.Count > 0)
                {
                    StartOrderBoom(seatNum, playerControl.playerBean.orderCards[0]);
                }
                else
                {
                    ChangeBoomStatus(false);
                    JudgeAfterBoom(playerControl.playerBean);
                }
            };
        }
    }
    //开始爆派卡牌（params(操作玩家座位号,卡牌Bean))
    private void StartOrderBoom(int seatNum, Gizmos_CardBean cardBean)
    {
        Gizmos_PlayerControl playerControl = playerControls[seatNum];
        Gizmos_PlayerBean playerBean = playerControl.playerBean;
        // Works like StartBuildBoom over orderCards, without a just-placed card to skip. Unused
        // cards are triggered one after another through PlayerBoomACard's callback, used ones are
        // passed over at once, and after the last entry the boom state closes and JudgeAfterBoom
        // runs.
        if (!cardBean.hasUse)
        {
            PlayerBoomACard(seatNum, cardBean, 0, false, null, () =>
            {
                int newIndex = playerBean.orderCards.IndexOf(cardBean);
                if (newIndex != playerBean.orderCards.Count - 1)
                {
                    newIndex += 1;
                    StartOrderBoom(seatNum, playerBean.orderCards[newIndex]);
                }
                else
                {
                    ChangeBoomStatus(false);
                    JudgeAfterBoom(playerBean);
                }
            });
        }
        else
        {
            int newIndex = playerBean.orderCards.IndexOf(cardBean);
            if (newIndex != playerBean.orderCards.Count - 1)
            {
                newIndex += 1;
                StartOrderBoom(seatNum, playerBean.orderCards[newIndex]);
            }
            else
            {
                ChangeBoomStatus(false);
                JudgeAfterBoom(playerBean);
            }
        }
    }

    //根据给出的列表重置兄弟节点索引(用于交换、设定目标后刷新显示用)
    private void RefreshSiblingIndexs(List<GameObject> cards)
    {
        // Indexes count down from the last child of layer_activeShow, so the first list entry
        // draws on top; e.g. with 10 children and 3 cards, they get 9, 8 and 7. The cards must be
        // children of layer_activeShow for these indexes to line up.
        int siblingNum = this.layer_activeShow.childCount;
        for (int i = 0; i < cards.Count; i++)
        {
            GameObject card = cards[i];
            card.transform.SetSiblingIndex(siblingNum - 1 - i);
        }
    }

}
