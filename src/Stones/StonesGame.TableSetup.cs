/*
 * Builds the table's on-screen state from the bean data held by the partial class. It fills a seat
 * panel with one player's data, lays out the three tiers of face-down card stacks, the six
 * coloured stone piles, and the city or noble cards with their cost badges. Every object is placed
 * at the local position of a fixed child of cardGroup, or of cardGroup_east when needShowEastCard
 * is set, so the child indices differ between the two layouts. When animated is set, cards and
 * stones start at z = -1000 and tween back to 0, and city and noble cards play a scale pulse.
 * initStoneCards creates the card objects first and only then calls initStoneCardsData, which
 * binds the beans to those objects by index.
 */
using DG.Tweening;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using System.Linq;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// Copies the incoming bean into the Player on seat bean.seatnum, then redraws that seat's
        /// nickname, VIP mark, avatar and seat background according to GameRuleSetting's mode.
        /// Hint, Online/History and Guide each have their own branch. Any other mode updates only
        /// the nickname and the VIP mark.
        /// </summary>
        private void RefreshplayerState(PlayerBean bean)
        {
            // seatnum is used directly as an index into players, so it must fall inside that
            // collection's range or the lookup throws.
            GameObject target = players[bean.seatnum];
            Player player = target.GetComponent<Player>();

            // The fields are copied one by one into the existing player.bean, not by replacing the
            // object, so player.bean must already be non-null.
            player.bean.nickname = bean.nickname;
            player.bean.iconurl = bean.iconurl;
            player.bean.userid = bean.userid;
            player.bean.isready = bean.isready;
            player.bean.isonline = bean.isonline;
            player.bean.seatnum = bean.seatnum;
            player.bean.isvip = bean.isvip;

            //显示玩家昵称
            Text t1 = target.transform.GetChild(2).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>();
            // The nickname Text sits at child path 2/0/2/0 of the seat object, and its sibling at
            // 2/0/2/1 is the VIP marker, which the next line shows or hides.
            t1.text = player.bean.nickname;

            target.transform.GetChild(2).GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(player.bean.isvip);


            // In Hint mode the local seat is found by comparing with meSeat, not by user id, and
            // meSeat itself is not changed here.
            if (GameRuleSetting.instance().mode == GameMode.Hint)
            {
                GameObject icon = target.transform.GetChild(2).GetChild(0).GetChild(0).gameObject;
                GameObject back = target.transform.GetChild(2).gameObject;

                // The seat background Image is child 3 of the panel at child 2, and all three mode
                // branches use this same path.
                Image back_img = back.transform.GetChild(3).GetComponent<Image>();

                // Only the local seat downloads its avatar, and every other seat in Hint mode gets
                // the robort sprite as its icon.
                if (bean.seatnum == meSeat)
                {
                    // seatnum is zero-based, so 1 is added before matching; seatnum 2 becomes case
                    // 3 and gets ownSeat3. A value outside 0 to 3 falls to default and leaves the
                    // background sprite as it was.
                    switch (bean.seatnum + 1)
                    {
                        case 1:
                            back_img.sprite = this.ownSeat1;
                            break;
                        case 2:
                            back_img.sprite = this.ownSeat2;
                            break;
                        case 3:
                            back_img.sprite = this.ownSeat3;
                            break;
                        case 4:
                            back_img.sprite = this.ownSeat4;
                            break;
                        default:
                            break;
                    }
                    // me keeps a reference to the local player's seat GameObject for the rest of
                    // the class.
                    me = target;
                    AsyncImageDownload img = icon.GetComponent<AsyncImageDownload>();
                    img.SetAsyncImage(player.bean.iconurl, icon.GetComponent<Image>());
                }
                else
                {
                    // Non-local seats in Hint mode show a fixed sprite instead of a downloaded
                    // avatar, so their iconurl is ignored.
                    icon.GetComponent<Image>().sprite = robort;
                    switch (bean.seatnum + 1)
                    {
                        case 1:
                            back_img.sprite = this.seat1;
                            break;
                        case 2:
                            back_img.sprite = this.seat2;
                            break;
                        case 3:
                            back_img.sprite = this.seat3;
                            break;
                        case 4:
                            back_img.sprite = this.seat4;
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
            {//在线-头像
                // In Online and History modes every seat, local or not, starts an asynchronous
                // avatar download from iconurl into the icon Image.
                GameObject icon = target.transform.GetChild(2).GetChild(0).GetChild(0).gameObject;
                AsyncImageDownload img = icon.GetComponent<AsyncImageDownload>();
                img.SetAsyncImage(player.bean.iconurl, icon.GetComponent<Image>());

                //更换背景
                GameObject back = target.transform.GetChild(2).gameObject;
                Image back_img = back.transform.GetChild(3).GetComponent<Image>();

                // The offline mask at child 5 is hidden first and shown again only for an offline
                // player, so a player who comes back online has it cleared on the next refresh.
                GameObject icon_mask = target.transform.GetChild(5).gameObject;
                icon_mask.SetActive(false);

                if (bean.isonline)
                {
                    // The background tint also follows isonline: white when online, gray when
                    // offline, so the state flips both ways on each call.
                    back_img.color = Color.white;
                }
                else
                {
                    back_img.color = Color.gray;
                    icon_mask.SetActive(true);
                }

                // Here the local seat is found by matching the logged-in user's id, and meSeat is
                // updated from it, so in these modes meSeat follows the seat the data reports.
                if (bean.userid == NetManager.Instance().userData.userid)
                {
                    switch (bean.seatnum + 1)
                    {
                        case 1:
                            back_img.sprite = this.ownSeat1;
                            break;
                        case 2:
                            back_img.sprite = this.ownSeat2;
                            break;
                        case 3:
                            back_img.sprite = this.ownSeat3;
                            break;
                        case 4:
                            back_img.sprite = this.ownSeat4;
                            break;
                        default:
                            break;
                    }
                    me = target;
                    meSeat = bean.seatnum;
                }
                else
                {
                    // Other players get the plain seat sprite for their seat number, with the same
                    // +1 mapping and the same no-op for out-of-range values.
                    switch (bean.seatnum + 1)
                    {
                        case 1:
                            back_img.sprite = this.seat1;
                            break;
                        case 2:
                            back_img.sprite = this.seat2;
                            break;
                        case 3:
                            back_img.sprite = this.seat3;
                            break;
                        case 4:
                            back_img.sprite = this.seat4;
                            break;
                        default:
                            break;
                    }
                }
            }//引导学习头像
            else if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                // Guide mode sets seat backgrounds like the online branch but applies no online
                // tint or mask. Only the local player's avatar is downloaded, and other seats keep
                // whatever icon sprite they already show.
                GameObject icon = target.transform.GetChild(2).GetChild(0).GetChild(0).gameObject;
                GameObject back = target.transform.GetChild(2).gameObject;
                Image back_img = back.transform.GetChild(3).GetComponent<Image>();
                if (bean.userid == NetManager.Instance().userData.userid)
                {
                    switch (bean.seatnum + 1)
                    {
                        case 1:
                            back_img.sprite = this.ownSeat1;
                            break;
                        case 2:
                            back_img.sprite = this.ownSeat2;
                            break;
                        case 3:
                            back_img.sprite = this.ownSeat3;
                            break;
                        case 4:
                            back_img.sprite = this.ownSeat4;
                            break;
                        default:
                            break;
                    }
                    me = target;
                    // meSeat is updated here as in Online mode, unlike the Hint branch, which only
                    // reads it.
                    meSeat = bean.seatnum;
                    AsyncImageDownload img = icon.GetComponent<AsyncImageDownload>();
                    img.SetAsyncImage(player.bean.iconurl, icon.GetComponent<Image>());
                }
                else
                {
                    switch (bean.seatnum + 1)
                    {
                        case 1:
                            back_img.sprite = this.seat1;
                            break;
                        case 2:
                            back_img.sprite = this.seat2;
                            break;
                        case 3:
                            back_img.sprite = this.seat3;
                            break;
                        case 4:
                            back_img.sprite = this.seat4;
                            break;
                        default:
                            break;
                    }
                }
            }

        }



        /// <summary>
        /// Creates one card-back object per entry in cardBeans3, cardBeans2 and cardBeans1, storing
        /// them in level3Cards, level2Cards and level1Cards. Each tier is stacked at its own anchor
        /// child: 18, 19, 20 in the east layout, or 12, 13, 14 otherwise. It then hands the three
        /// bean lists to initStoneCardsData.
        /// </summary>
        private void initStoneCards()
        {
            // The list is created anew before the loop, so after this call it holds only the cards
            // made below, in bean order.
            level3Cards = new List<GameObject>();
            Transform t = null;
            if (needShowEastCard)
            {
                t = cardGroup_east.transform.GetChild(18);
            }
            else
            {
                t = cardGroup.transform.GetChild(12);
            }

            // One card object is created per bean, so the tier list ends up with exactly
            // cardBeans3.Count entries, and an empty bean list leaves the tier with no cards.
            for (int i = 0; i < cardBeans3.Count; i++)
            {
                GameObject card = GameObject.Instantiate(Prefab_cards);
                if (needShowEastCard)
                {
                    // The east layout shrinks each card to 90% on x and y and sets z scale to 1.
                    card.transform.localScale = new Vector3(card.transform.localScale.x * 0.9f, card.transform.localScale.y * 0.9f, 1);
                }
                Image img = card.GetComponent<Image>();
                img.sprite = cards3;
                level3Cards.Add(card);
                // Worked example with anchor (100, 50) and three cards: card 0 goes to x = 100 -
                // 34 + 0 = 66, y = 59, and card 1 to x = 67, y = 59. The last card, card 2, gets
                // the extra +4 x and -4 y, giving x = 72, y = 55. Each card steps 1 unit right,
                // and the top card stands a little apart.
                Vector3 final_position = t.transform.localPosition;

                if (i == cardBeans3.Count - 1)
                {
                    final_position.y -= 4;
                    final_position.x += 4;
                }
                final_position.x -= 34;
                final_position.x += i;
                final_position.y += 9;
                if (animated)
                {
                    // Only the z is pushed back, so the card appears at its final x and y and
                    // slides forward in depth.
                    final_position.z = -1000;
                }

                if (animated)
                {
                    // While animating, the card is first parented under this game object, and the
                    // localPosition set at the end of the loop is read relative to it. Once the
                    // tween ends, the card moves under showCardsLayer with its world position
                    // kept.
                    card.transform.SetParent(transform, false);
                    // The tween lasts AnimationTime_Init * i, so card 0 has zero duration and
                    // later cards take longer, which staggers the stack. The onComplete assignment
                    // replaces any earlier handler on this tween.
                    card.transform.DOLocalMoveZ(0, AnimationTime_Init * i).onComplete = delegate ()
                    {
                        card.transform.SetParent(showCardsLayer.transform, true);
                    };
                }
                else
                {
                    // Without animation the card goes straight under showCardsLayer, so its
                    // localPosition is relative to that layer instead of to this object.
                    card.transform.SetParent(showCardsLayer.transform, false);
                }
                // The position is set after parenting because localPosition is read in the current
                // parent's space, so setting it first would place the card against a different
                // origin.
                card.transform.localPosition = final_position;
            }
            // The level-2 tier repeats the level-3 steps with anchor child 19 in the east layout
            // or 13 otherwise, and the cards2 sprite.
            level2Cards = new List<GameObject>();
            Transform t1 = null;
            if (needShowEastCard)
            {
                t1 = cardGroup_east.transform.GetChild(19);
            }
            else {
                t1 = cardGroup.transform.GetChild(13);
            }
            for (int i = 0; i < cardBeans2.Count; i++)
            {
                GameObject card = GameObject.Instantiate(Prefab_cards);
                if (needShowEastCard)
                {
                    card.transform.localScale = new Vector3(card.transform.localScale.x * 0.9f, card.transform.localScale.y * 0.9f, 1);
                }
                Image img = card.GetComponent<Image>();
                img.sprite = cards2;
                level2Cards.Add(card);
                // The same offsets apply here: -34 and +i on x and +9 on y, with the last card
                // shifted 4 right and 4 down.
                Vector3 final_position = t1.transform.localPosition;

                if (i == cardBeans2.Count - 1)
                {
                    final_position.y -= 4;
                    final_position.x += 4;
                }
                final_position.x -= 34;
                final_position.x += i;
                final_position.y += 9;
                if (animated)
                {
                    final_position.z = -1000;
                }
                if (animated)
                {
                    card.transform.SetParent(transform, false);
                    card.transform.DOLocalMoveZ(0, AnimationTime_Init * i).onComplete = delegate ()
                    {
                        card.transform.SetParent(showCardsLayer.transform, true);
                    };
                }
                else
                {
                    card.transform.SetParent(showCardsLayer.transform, false);
                }
                card.transform.localPosition = final_position;
            }
            // The level-1 tier uses anchor child 20 in the east layout or 14 otherwise, and the
            // cards1 sprite.
            level1Cards = new List<GameObject>();
            Transform t2 = null;
            if (needShowEastCard)
            {
                t2 = cardGroup_east.transform.GetChild(20);
            }
            else
            {
                t2 = cardGroup.transform.GetChild(14);
            }
            for (int i = 0; i < cardBeans1.Count; i++)
            {
                GameObject card = GameObject.Instantiate(Prefab_cards);
                if (needShowEastCard)
                {
                    card.transform.localScale = new Vector3(card.transform.localScale.x * 0.9f, card.transform.localScale.y * 0.9f, 1);
                }
                Image img = card.GetComponent<Image>();
                img.sprite = cards1;
                level1Cards.Add(card);
                Vector3 final_position = t2.transform.localPosition;

                if (i == cardBeans1.Count - 1)
                {
                    final_position.y -= 4;
                    final_position.x += 4;
                }
                final_position.x -= 34;
                final_position.x += i;
                final_position.y += 9;
                if (animated)
                {
                    final_position.z = -1000;
                }

                if (animated)
                {
                    card.transform.SetParent(transform, false);
                    card.transform.DOLocalMoveZ(0, AnimationTime_Init * i).onComplete = delegate ()
                    {
                        card.transform.SetParent(showCardsLayer.transform, true);
                    };
                }
                else
                {
                    card.transform.SetParent(showCardsLayer.transform, false);
                }
                card.transform.localPosition = final_position;
            }

            // Binding has to come after the three loops, because initStoneCardsData reads the tier
            // lists filled above.
            initStoneCardsData(cardBeans3, cardBeans2, cardBeans1);
        }

        /// <summary>
        /// Pairs each bean with the card object at the same index in the matching tier list and
        /// wires the click and long-tap handlers. Each tier list needs at least as many entries as
        /// its bean list, or the indexer throws. A null bean list throws when Count is read.
        /// </summary>
        private void initStoneCardsData(List<CardBean> c3, List<CardBean> c2, List<CardBean> c1)
        {
            //3级
            for (int i = 0; i < c3.Count; i++)
            {
                // In this tier, bean i always goes to the card object created for index i by
                // initStoneCards, so the order of each bean list must match the order of its
                // cards.
                CardBean bean = c3[i];
                GameObject obj = level3Cards[i];
                Card card = obj.GetComponent<Card>();
                card.bean = bean;
                // clickCallBack is assigned, so it replaces any earlier handler, but
                // longTapCallBack is added with +=. Binding the same card again would therefore
                // register longTapCard twice.
                card.clickCallBack = clickCard;
                card.longTapCallBack += longTapCard;
            }

            //2级
            for (int i = 0; i < c2.Count; i++)
            {
                // The level-2 pairing follows the same index rule, using level2Cards.
                CardBean bean = c2[i];
                GameObject obj = level2Cards[i];
                Card card = obj.GetComponent<Card>();
                card.bean = bean;
                card.clickCallBack = clickCard;
                card.longTapCallBack += longTapCard;
            }

            //1级
            for (int i = 0; i < c1.Count; i++)
            {
                // The level-1 pairing follows the same index rule, using level1Cards.
                CardBean bean = c1[i];
                GameObject obj = level1Cards[i];
                Card card = obj.GetComponent<Card>();
                card.bean = bean;
                card.clickCallBack = clickCard;
                card.longTapCallBack += longTapCard;
            }
        }

        /// <summary>
        /// Creates the stone piles for white, blue, green, red, brown and gold, one object per unit
        /// in the matching stoneBeans count, and stores each colour in its own list. Each pile's
        /// anchor is cardGroup_east child 21 to 26, or cardGroup child 15 to 20, in that colour
        /// order. Stone.index holds the Colours value, and clickStone is the shared click handler.
        /// </summary>
        private void initStones()
        {
            whiteStones = new List<GameObject>();
            Transform t = null;

            if (needShowEastCard)
            {
                t = cardGroup_east.transform.GetChild(21);
            }
            else
            {
                t = cardGroup.transform.GetChild(15);
            }

            // A count of zero creates no stones for that colour and also skips the showStonesNum
            // call, which sits inside the loop.
            for (int i = 0; i < stoneBeans.white; i++)
            {
                GameObject obj = GameObject.Instantiate(Prefab_stone);

                Image img = obj.GetComponent<Image>();
                img.sprite = whiteStone;
                Stone stone = obj.GetComponent<Stone>();
                // index stores the Colours enum as an int, which lets the shared clickStone
                // handler tell the piles apart.
                stone.index = (int)Colours.White;
                stone.clickCallBack = clickStone;

                // Each stone's child 0 holds a DeleteStone that gets clickDeleteStone. The five
                // non-gold piles wire it, but the gold loop does not.
                DeleteStone deletestone = obj.transform.GetChild(0).GetComponent<DeleteStone>();
                deletestone.clickCallBack = clickDeleteStone;

                whiteStones.Add(obj);

                // ChangeStonePosition fans the pile out from the anchor by the stone's index in
                // it.
                Vector3 v = ChangeStonePosition(t.localPosition, i);

                if (animated)
                {
                    v.z = -1000;
                }
                // Parenting comes before the position is set, so v is read in stonesLayer's local
                // space.
                obj.transform.SetParent(stonesLayer.transform, false);
                obj.transform.localPosition = v;

                if (animated)
                {
                    // The depth tween lasts 0.06 * i seconds, so the first stone arrives at once
                    // and each later one takes 0.06 s longer.
                    obj.transform.DOLocalMoveZ(0, 0.06f * i);
                }

                // showStonesNum runs once per stone created, not once per pile. Its argument is
                // the anchor child index in the east layout and the Colours value otherwise.
                if (needShowEastCard)
                {
                    showStonesNum(21);
                }
                else
                {
                    showStonesNum((int)Colours.White);
                }
            }

            //blue
            blueStones = new List<GameObject>();
            // Blue follows the white pattern with anchor child 22 in the east layout or 16
            // otherwise.
            t = null;
            if (needShowEastCard)
            {
                t = cardGroup_east.transform.GetChild(22);
            }
            else
            {
                t = cardGroup.transform.GetChild(16);
            }

            for (int i = 0; i < stoneBeans.blue; i++)
            {
                GameObject obj = GameObject.Instantiate(Prefab_stone);

                Image img = obj.GetComponent<Image>();
                img.sprite = blueStone;

                Stone stone = obj.GetComponent<Stone>();
                stone.index = (int)Colours.Blue;
                stone.clickCallBack = clickStone;

                DeleteStone deletestone = obj.transform.GetChild(0).GetComponent<DeleteStone>();
                deletestone.clickCallBack = clickDeleteStone;

                blueStones.Add(obj);

                Vector3 v = ChangeStonePosition(t.localPosition, i);

                if (animated)
                {
                    v.z = -1000;
                }
                obj.transform.SetParent(stonesLayer.transform, false);
                obj.transform.localPosition = v;

                if (animated)
                {
                    obj.transform.DOLocalMoveZ(0, 0.06f * i);
                }

                if (needShowEastCard)
                {
                    showStonesNum(22);
                }
                else
                {
                    showStonesNum((int)Colours.Blue);
                }
            }

            //green
            t = null;
            // Green uses anchor child 23 in the east layout or 17 otherwise. Its list is created
            // after the anchor is chosen, unlike white and blue, which has no effect on the
            // result.
            if (needShowEastCard)
            {
                t = cardGroup_east.transform.GetChild(23);
            }
            else
            {
                t = cardGroup.transform.GetChild(17);
            }

            greenStones = new List<GameObject>();
            for (int i = 0; i < stoneBeans.green; i++)
            {
                GameObject obj = GameObject.Instantiate(Prefab_stone);

                Image img = obj.GetComponent<Image>();
                img.sprite = greenStone;
                Stone stone = obj.GetComponent<Stone>();
                stone.index = (int)Colours.Green;
                stone.clickCallBack = clickStone;

                DeleteStone deletestone = obj.transform.GetChild(0).GetComponent<DeleteStone>();
                deletestone.clickCallBack = clickDeleteStone;

                greenStones.Add(obj);

                Vector3 v = ChangeStonePosition(t.localPosition, i);

                if (animated)
                {
                    v.z = -1000;
                }
                obj.transform.SetParent(stonesLayer.transform, false);
                obj.transform.localPosition = v;

                if (animated)
                {
                    obj.transform.DOLocalMoveZ(0, 0.06f * i);
                }

                if (needShowEastCard)
                {
                    showStonesNum(23);
                }
                else
                {
                    showStonesNum((int)Colours.Green);
                }
            }

            //red
            t = null;
            // Red uses anchor child 24 in the east layout or 18 otherwise.
            if (needShowEastCard)
            {
                t = cardGroup_east.transform.GetChild(24);
            }
            else
            {
                t = cardGroup.transform.GetChild(18);
            }

            redStones = new List<GameObject>();
            for (int i = 0; i < stoneBeans.red; i++)
            {
                GameObject obj = GameObject.Instantiate(Prefab_stone);

                Image img = obj.GetComponent<Image>();
                img.sprite = redStone;
                Stone stone = obj.GetComponent<Stone>();
                stone.index = (int)Colours.Red;
                stone.clickCallBack = clickStone;

                DeleteStone deletestone = obj.transform.GetChild(0).GetComponent<DeleteStone>();
                deletestone.clickCallBack = clickDeleteStone;

                redStones.Add(obj);

                Vector3 v = ChangeStonePosition(t.localPosition, i);

                if (animated)
                {
                    v.z = -1000;
                }
                obj.transform.SetParent(stonesLayer.transform, false);
                obj.transform.localPosition = v;

                if (animated)
                {
                    obj.transform.DOLocalMoveZ(0, 0.06f * i);
                }

                if (needShowEastCard)
                {
                    showStonesNum(24);
                }
                else
                {
                    showStonesNum((int)Colours.Red);
                }
            }

            //brown
            t = null;
            // Brown uses anchor child 25 in the east layout or 19 otherwise.
            if (needShowEastCard)
            {
                t = cardGroup_east.transform.GetChild(25);
            }
            else
            {
                t = cardGroup.transform.GetChild(19);
            }

            brownStones = new List<GameObject>();
            for (int i = 0; i < stoneBeans.brown; i++)
            {
                GameObject obj = GameObject.Instantiate(Prefab_stone);

                Image img = obj.GetComponent<Image>();
                img.sprite = brownStone;

                Stone stone = obj.GetComponent<Stone>();
                stone.index = (int)Colours.Brown;
                stone.clickCallBack = clickStone;

                DeleteStone deletestone = obj.transform.GetChild(0).GetComponent<DeleteStone>();
                deletestone.clickCallBack = clickDeleteStone;

                brownStones.Add(obj);

                Vector3 v = ChangeStonePosition(t.localPosition, i);

                if (animated)
                {
                    v.z = -1000;
                }
                obj.transform.SetParent(stonesLayer.transform, false);
                obj.transform.localPosition = v;

                if (animated)
                {
                    obj.transform.DOLocalMoveZ(0, 0.06f * i);
                }

                if (needShowEastCard)
                {
                    showStonesNum(25);
                }
                else
                {
                    showStonesNum((int)Colours.Brown);
                }
            }

            //yelow
            t = null;
            // Gold uses anchor child 26 in the east layout or 20 otherwise, and the yellowStone
            // sprite.
            if (needShowEastCard)
            {
                t = cardGroup_east.transform.GetChild(26);
            }
            else
            {
                t = cardGroup.transform.GetChild(20);
            }

            goldStones = new List<GameObject>();
            // Gold stones get clickStone but no DeleteStone callback, so their child 0 is left as
            // the prefab has it.
            for (int i = 0; i < stoneBeans.gold; i++)
            {
                GameObject obj = GameObject.Instantiate(Prefab_stone);

                Image img = obj.GetComponent<Image>();
                img.sprite = yellowStone;
                Stone stone = obj.GetComponent<Stone>();
                stone.index = (int)Colours.Gold;
                stone.clickCallBack = clickStone;

                goldStones.Add(obj);

                Vector3 v = ChangeStonePosition(t.localPosition, i);

                if (animated)
                {
                    v.z = -1000;
                }

                obj.transform.SetParent(stonesLayer.transform, false);
                obj.transform.localPosition = v;

                if (animated)
                {
                    obj.transform.DOLocalMoveZ(0, 0.06f * i);
                }

                if (needShowEastCard)
                {
                    showStonesNum(26);
                }
                else
                {
                    showStonesNum((int)Colours.Gold);
                }
            }
        }

        /// <summary>
        /// 处理石子变化后的位置
        /// </summary>
        private Vector3 ChangeStonePosition(Vector3 thePosition, int theIndex)
        {
            // Each stone moves 3 units right per index and starts 5 below the anchor, rising 1 per
            // index. Index 0 gives (+0, -5) and index 2 gives (+6, -3), so the pile climbs
            // diagonally, and from index 6 on the stones sit above the anchor.
            thePosition.x += 3 * theIndex;
            thePosition.y -= 5 - theIndex;

            return thePosition;
        }

        /// <summary>
        /// Builds one city card per non-null entry in cityBeans, with a random background, an
        /// optional score badge and packed cost badges. Each card goes to cardGroup child 21 + i,
        /// whatever the layout flag. A null cityBeans leaves showCitys untouched.
        /// </summary>
        private void initShowCitys()
        {
            if (cityBeans == null)
            {
                return;
            }
            // showCitys is sized to match cityBeans, and a null bean leaves its slot null, so slot
            // i always lines up with bean i.
            showCitys = new GameObject[cityBeans.Count];
            for (int i = 0; i < cityBeans.Count; i++)
            {
                CityCardBean bean = cityBeans[i];

                if (bean != null)
                {
                    // Each card object is created from Prefab_city and bound to its bean further
                    // down.
                    GameObject obj = GameObject.Instantiate(Prefab_city);

                    Image img = obj.GetComponent<Image>();

                    //随机贵族图片
                    switch (UnityEngine.Random.Range(1, 10))
                    {
                        case 1:
                            img.sprite = this.bg_noble1;
                            break;
                        case 2:
                            img.sprite = this.bg_noble2;
                            break;
                        case 3:
                            img.sprite = this.bg_noble3;
                            break;
                        case 4:
                            img.sprite = this.bg_noble4;
                            break;
                        case 5:
                            img.sprite = this.bg_noble5;
                            break;
                        case 6:
                            img.sprite = this.bg_noble6;
                            break;
                        case 7:
                            img.sprite = this.bg_noble7;
                            break;
                        case 8:
                            img.sprite = this.bg_noble8;
                            break;
                        case 9:
                            img.sprite = this.bg_noble9;
                            break;
                        case 10:
                            img.sprite = this.bg_noble10;
                            break;
                    }
                    // The score badge lives at child 0/0. Scores 11 to 17 map to num1_stone
                    // through num7_stone, so 13 shows num3_stone. Any other positive score shows
                    // the badge with its prefab sprite.
                    if (bean.score > 0)
                    {
                        Transform t = obj.transform.GetChild(0).GetChild(0);
                        t.gameObject.SetActive(true);
                        Image image = t.GetComponent<Image>();

                        switch (bean.score)
                        {
                            case 11:
                                image.sprite = this.num1_stone;
                                break;
                            case 12:
                                image.sprite = this.num2_stone;
                                break;
                            case 13:
                                image.sprite = this.num3_stone;
                                break;
                            case 14:
                                image.sprite = this.num4_stone;
                                break;
                            case 15:
                                image.sprite = this.num5_stone;
                                break;
                            case 16:
                                image.sprite = this.num6_stone;
                                break;
                            case 17:
                                image.sprite = this.num7_stone;
                                break;
                        }
                    }

                    Transform self = null;
                    Transform backround = null;
                    Transform text_transfrom = null;

                    // The costs are read in the order white, blue, green, red, brown, any, and
                    // index starts at 1 because child 0 holds the score badge.
                    int[] lst = new int[] { bean.white, bean.blue, bean.green, bean.red, bean.brown, bean.any };
                    int index = 1;
                    for (int j = 0; j < lst.Length; j++)
                    {
                        int c = lst[j];
                        // Only non-zero costs take a slot, and each one fills the next child, so
                        // the badges are packed. With white 0, blue 2 and red 3, child 1 shows
                        // blue 2 and child 2 shows red 3, while unused slots keep the prefab's
                        // active state.
                        if (c > 0)
                        {
                            self = obj.transform.GetChild(index);
                            self.gameObject.SetActive(true);
                            backround = self.GetChild(0);
                            text_transfrom = self.GetChild(1);

                            Text text_1 = text_transfrom.GetComponent<Text>();
                            text_1.text = c.ToString();

                            Image background_1 = backround.GetComponent<Image>();
                            // The switch uses j, the colour's position in lst, not index, the slot
                            // it fills, so a slot's colour depends on which costs came before it.
                            switch (j)
                            {
                                case 0:
                                    background_1.sprite = bg_whiteCardNum;
                                    // Each colour gets a matching background sprite and a text
                                    // colour parsed from a hex string by CommonFunc.HexToColor.
                                    text_1.color = CommonFunc.HexToColor("717171FF");
                                    break;
                                case 1:
                                    background_1.sprite = bg_blueCardNum;
                                    text_1.color = CommonFunc.HexToColor("AEFCFFFF");
                                    break;
                                case 2:
                                    background_1.sprite = bg_greenCardNum;
                                    text_1.color = CommonFunc.HexToColor("E3FFBCFF");
                                    break;
                                case 3:
                                    background_1.sprite = bg_redCardNum;
                                    text_1.color = CommonFunc.HexToColor("FFD7B6FF");
                                    break;
                                case 4:
                                    background_1.sprite = bg_brownCardNum;
                                    text_1.color = CommonFunc.HexToColor("FFB866FF");
                                    break;
                                case 5:
                                    background_1.sprite = bg_anyCardNum;
                                    text_1.color = CommonFunc.HexToColor("DBDBDBFF");
                                    // The "any" cost text gets "=" appended after the number, so a
                                    // cost of 3 reads "3=".
                                    text_1.text = c.ToString() + "=";
                                    break;
                            }

                            index++;
                        }
                    }

                    CityCard card = obj.GetComponent<CityCard>();
                    card.bean = bean;
                    // The card keeps its slot i, which lets ClickCity map a click back to
                    // showCitys and cityBeans.
                    card.index = i;
                    card.clickCallBack = ClickCity;
                    showCitys[i] = obj;

                    // Cities are placed from cardGroup only, at children 21 onward, which are the
                    // same anchors nobles use in the non-east layout.
                    Transform t1 = cardGroup.transform.GetChild(21 + i);

                    obj.transform.SetParent(stonesLayer.transform, false);
                    obj.transform.localPosition = t1.localPosition;
                    //飞出来加一点动效
                    if (animated)
                    {
                        // The pulse scales the card to 1.1 and back to 1.0, each step taking
                        // AnimationTime. It runs only when animated is set.
                        DOTween.Sequence().
                            Append(obj.transform.DOScale(1.1f, AnimationTime)).
                            Append(obj.transform.DOScale(1.0f, AnimationTime));
                    }
                }
            }
        }

        /// <summary>
        /// 初始化贵族卡牌
        /// </summary>
        private void initShowNobles()
        {
            // With no noble data the method returns before touching showNobles.
            if (nobleBeans == null)
            {
                return;
            }
            // showNobles mirrors nobleBeans by index, so a null bean leaves a null slot.
            showNobles = new GameObject[nobleBeans.Count];
            for (int i = 0; i < nobleBeans.Count; i++)
            {
                NobleCardBean bean = nobleBeans[i];
                if (bean != null)
                {
                    GameObject obj = GameObject.Instantiate(Prefab_noble);

                    Image img = obj.GetComponent<Image>();

                    // The noble sprite is picked by bean.id from 1 to 10. Any other id keeps the
                    // prefab's sprite.
                    switch (bean.id)
                    {
                        case 1:
                            img.sprite = this.bg_noble1;
                            break;
                        case 2:
                            img.sprite = this.bg_noble2;
                            break;
                        case 3:
                            img.sprite = this.bg_noble3;
                            break;
                        case 4:
                            img.sprite = this.bg_noble4;
                            break;
                        case 5:
                            img.sprite = this.bg_noble5;
                            break;
                        case 6:
                            img.sprite = this.bg_noble6;
                            break;
                        case 7:
                            img.sprite = this.bg_noble7;
                            break;
                        case 8:
                            img.sprite = this.bg_noble8;
                            break;
                        case 9:
                            img.sprite = this.bg_noble9;
                            break;
                        case 10:
                            img.sprite = this.bg_noble10;
                            break;
                    }
                    // Unlike cities, the noble score badge is child 0 directly, and scores 1 to 7
                    // map straight to num1_stone through num7_stone.
                    if (bean.score > 0)
                    {
                        Transform t = obj.transform.GetChild(0);
                        t.gameObject.SetActive(true);
                        Image image = t.GetComponent<Image>();

                        switch (bean.score)
                        {
                            case 1:
                                image.sprite = this.num1_stone;
                                break;
                            case 2:
                                image.sprite = this.num2_stone;
                                break;
                            case 3:
                                image.sprite = this.num3_stone;
                                break;
                            case 4:
                                image.sprite = this.num4_stone;
                                break;
                            case 5:
                                image.sprite = this.num5_stone;
                                break;
                            case 6:
                                image.sprite = this.num6_stone;
                                break;
                            case 7:
                                image.sprite = this.num7_stone;
                                break;
                        }
                    }

                    Transform self = null;
                    Transform backround = null;
                    Transform text_transfrom = null;

                    // Nobles list only the five colours, with no "any" cost, and pack non-zero
                    // costs into children 1 onward, as cities do.
                    int[] lst = new int[] { bean.white, bean.blue, bean.green, bean.red, bean.brown };
                    int index = 1;
                    for (int j = 0; j < lst.Length; j++)
                    {
                        int c = lst[j];
                        if (c > 0)
                        {
                            self = obj.transform.GetChild(index);
                            self.gameObject.SetActive(true);
                            backround = self.GetChild(0);
                            text_transfrom = self.GetChild(1);

                            Text text_1 = text_transfrom.GetComponent<Text>();
                            text_1.text = c.ToString();

                            Image background_1 = backround.GetComponent<Image>();
                            // Here too the colour choice follows j, the position in lst, while
                            // index only picks which child slot is filled.
                            switch (j)
                            {
                                case 0:
                                    background_1.sprite = bg_whiteCardNum;
                                    text_1.color = CommonFunc.HexToColor("717171FF");
                                    break;
                                case 1:
                                    background_1.sprite = bg_blueCardNum;
                                    text_1.color = CommonFunc.HexToColor("AEFCFFFF");
                                    break;
                                case 2:
                                    background_1.sprite = bg_greenCardNum;
                                    text_1.color = CommonFunc.HexToColor("E3FFBCFF");
                                    break;
                                case 3:
                                    background_1.sprite = bg_redCardNum;
                                    text_1.color = CommonFunc.HexToColor("FFD7B6FF");
                                    break;
                                case 4:
                                    background_1.sprite = bg_brownCardNum;
                                    text_1.color = CommonFunc.HexToColor("FFB866FF");
                                    break;
                            }

                            index++;
                        }
                    }

                    Noble noble = obj.GetComponent<Noble>();
                    noble.bean = bean;
                    noble.index = i;
                    // bean is a reference type, since it is null-checked above, so setting userid
                    // to -1 also changes the entry held in nobleBeans[i].
                    noble.bean.userid = -1;
                    noble.clickCallBack = ClickNoble;
                    showNobles[i] = obj;
                    Transform t1 = null;
                    // The east layout places nobles at cardGroup_east children 27 onward, and the
                    // standard layout at cardGroup children 21 onward.
                    if (needShowEastCard)
                    {
                        t1 = cardGroup_east.transform.GetChild(27 + i);
                    }
                    else
                    {
                        t1 = cardGroup.transform.GetChild(21 + i);
                    }
                    obj.transform.SetParent(stonesLayer.transform, false);
                    obj.transform.localPosition = t1.localPosition;

                    //飞出来加一点动效
                    if (animated)
                    {

                        // The same 1.1 to 1.0 scale pulse as the city cards plays when animated is
                        // set.
                        DOTween.Sequence().
                            Append(obj.transform.DOScale(1.1f, AnimationTime)).
                            Append(obj.transform.DOScale(1.0f, AnimationTime));
                    }
                }
            }
        }
    }
}
