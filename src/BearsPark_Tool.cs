/*
 * Applies the rules of a tile-laying game on a grid. Maps are shifted into a player's shared grid,
 * and cards are turned or mirrored into one of twelve orientations. A placed card fills the map
 * cells it covers. Later checks read those filled cells and the card positions to find finished
 * maps, claimable gold cards and game over. PlayerPutACard relies on the rotatePices list that
 * ChangeCardBeanForRotateCard builds, and both stamp data onto the cards that the chain searches
 * (ComputeLongestRiver, ComputeLongestConnect) read back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;

/// <summary>
/// 熊的乐园 工具类
/// </summary>
public static class BearsPark_Tool
{
    /// <summary>
    /// 为地图添加地图 更改MapBean的数据
    /// </summary>
    public static void ChangeMapBeanForAddMap(BearsPark_MapBean theMapBean, int[] placeXy)
    {
        // Each map slot is 4 cells wide and 4 high, so the slot index is scaled by 4. For example,
        // placeXy {1, 2} gives offsets 4 and 8, and a cell with local xy {3, 0} lands at mapXy {7,
        // 8}.
        int x_offset = placeXy[0] * 4;
        int y_offset = placeXy[1] * 4;

        // Every cell's mapXy is rebuilt from its local xy, so calling this again with another slot
        // moves the map rather than adding to the old offset.
        foreach (var pice in theMapBean.pices)
        {
            pice.mapXy = new int[] { pice.xy[0] + x_offset, pice.xy[1] + y_offset };
        }
    }

    /// <summary>
    /// 为卡旋转 改变CardBean的数据
    /// </summary>
    public static void ChangeCardBeanForRotateCard(BearsPark_CardBean theCardBean, int rotateIndex)
    {
        //位置改变
        theCardBean.rotateIndex = rotateIndex;
        // The list is rebuilt from the untouched pices on every call, so orientations never stack.
        // Turning to index 1 twice still gives index 1, not index 2.
        theCardBean.rotatePices = new List<BearsPark_CardPiceBean>();
        for (int i = 0; i < theCardBean.pices.Count; i++)
        {
            BearsPark_CardPiceBean pice = theCardBean.pices[i];
            int m = pice.xy[0];
            int n = pice.xy[1];
            int M = 1;
            int N = 0;
            // Indices 0 to 3 turn the card by 0, 90, 180 or 270 degrees about its local origin.
            // Indices 4 to 7 first mirror x, and 8 to 11 first mirror y, then apply the same four
            // turns. Any other index falls through with M = 1, N = 0 and leaves the cells
            // unchanged.
            switch (rotateIndex)
            {
                case 0:
                    break;
                case 1:
                    M = 0;
                    N = 1;
                    break;
                case 2:
                    M = -1;
                    N = 0;
                    break;
                case 3:
                    M = 0;
                    N = -1;
                    break;
                // Negating m mirrors the cell across the y axis before the turn chosen by M and N.
                case 4:
                    m = -m;
                    break;
                case 5:
                    m = -m;
                    M = 0;
                    N = 1;
                    break;
                case 6:
                    m = -m;
                    M = -1;
                    N = 0;
                    break;
                case 7:
                    m = -m;
                    M = 0;
                    N = -1;
                    break;
                // Negating n mirrors the cell across the x axis; cases 9 to 11 then add the same
                // turns as cases 1 to 3.
                case 8:
                    n = -n;
                    break;
                case 9:
                    n = -n;
                    M = 0;
                    N = 1;
                    break;
                case 10:
                    n = -n;
                    M = -1;
                    N = 0;
                    break;
                case 11:
                    n = -n;
                    M = 0;
                    N = -1;
                    break;
            }
            // The new cell is (m*M + n*N, n*M - m*N). With M = 0, N = 1 this is (n, -m), so {1, 0}
            // becomes {0, -1}. With M = -1, N = 0 it is (-m, -n). For case 5, {1, 0} is first
            // mirrored to {-1, 0} and then ends at {0, 1}.
            theCardBean.rotatePices.Add(new BearsPark_CardPiceBean() { xy = new int[] { m * M + n * N, n * M - m * N } });
        }
    }

    /// <summary>
    /// 玩家放置卡牌 改变玩家数据 返回更该后的地图数组
    /// </summary>
    public static List<BearsPark_MapPiceBean> PlayerPutACard(BearsPark_PlayerBean thePlayerBean, BearsPark_CardBean theCardBean, int[] firstPiceXyOnMap)
    {
        // The anchor is stored on the card because the chain searches later add it to every
        // rotated cell to get map positions.
        theCardBean.firstPiceXyOnMap = firstPiceXyOnMap;
        //地图强引用
        List<BearsPark_MapPiceBean> returnList = new List<BearsPark_MapPiceBean>();
        // rotatePices must already exist, so ChangeCardBeanForRotateCard has to run for this card
        // before it is placed. Each rotated cell is shifted by the anchor to find its map
        // position.
        foreach (var pice in theCardBean.rotatePices)
        {
            int center_x = pice.xy[0];
            int center_y = pice.xy[1];
            center_x += firstPiceXyOnMap[0];
            center_y += firstPiceXyOnMap[1];

            BearsPark_MapPiceBean finalPice = null;
            // This is a linear search over all map cells, and the first cell whose mapXy matches
            // is used.
            foreach (var mapPice in thePlayerBean.allMapPices)
            {
                if (mapPice.mapXy[0] == center_x && mapPice.mapXy[1] == center_y)
                {
                    finalPice = mapPice;
                    break;
                }
            }

            // Every shifted cell of the card must land on an existing map cell, since the code has
            // no branch for the case where finalPice stays null.
            finalPice.filled = true;
            returnList.Add(finalPice);

        }
        // The returned cells are the same objects held in allMapPices, so changes made through
        // either list show up in the other.
        return returnList;
    }

    /// <summary>
    /// 尝试判断玩家拼完了一张地图
    /// </summary>
    public static void JudgePlayerFinishAMap(BearsPark_PlayerBean thePlayerBean, Action<BearsPark_MapBean> callback)
    {
        // Maps already marked isFull are skipped, so each map is reported at most once over
        // repeated calls.
        foreach (var map in thePlayerBean.finishedMaps)
        {
            if (!map.isFull)
            {
                bool mapIsFull = true;
                foreach (var pice in map.pices)
                {
                    // Cells with actionType 5 count as complete even when empty, so a map made
                    // only of such cells is full at once.
                    if (!pice.filled && pice.actionType != 5)
                    {
                        mapIsFull = false;
                        break;
                    }
                }

                // isFull is set before the callback runs, so a callback that calls back into this
                // method will not see the same map again. The callback may be null, in which case
                // the flag is still set.
                if (mapIsFull)
                {
                    //该地图满
                    map.isFull = true;
                    if (callback != null)
                    {
                        callback(map);
                    }
                }
            }
        }



    }

    /// <summary>
    /// 尝试判断玩家可以收集一个金卡
    /// </summary>
    public static void JudgePlayerReceiveAGoldCard(BearsPark_PlayerBean thePlayerBean, List<List<BearsPark_GoldCardBean>> goldCardsList, Action<int, List<BearsPark_CardBean>, List<BearsPark_MapBean>> callback)
    {
        // Each list is one pile of gold cards and i is its index. The callback can fire for
        // several piles in one call. This method only reports a claim; it neither removes the card
        // from the pile nor adds it to the player.
        for (int i = 0; i < goldCardsList.Count; i++)
        {
            List<BearsPark_GoldCardBean> goldCards = goldCardsList[i];
            if (goldCards.Count > 0)
            {
                // Only the top card, at index 0, decides which rule is checked for this pile. An
                // empty pile is skipped, and a type outside 1 to 10 matches no case.
                BearsPark_GoldCardBean goldCard = goldCards[0];
                switch (goldCard.type)
                {
                    case 1:
                        // Owning a gold card of this type already blocks taking a second one.
                        bool owns_1 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 1)
                            {
                                owns_1 = true;
                                break;
                            }
                        }

                        // Types 1 to 4 share one rule: three finished cards whose bearType equals
                        // the gold type.
                        if (!owns_1)
                        {
                            List<BearsPark_CardBean> bearCards = new List<BearsPark_CardBean>();
                            foreach (BearsPark_CardBean myCard in thePlayerBean.finishedCards)
                            {
                                if (myCard.bearType == 1)
                                {
                                    bearCards.Add(myCard);
                                    // The check runs after each add, so the callback fires as soon
                                    // as the third match is found. It receives exactly the first
                                    // three matching cards in finishedCards order.
                                    if (bearCards.Count > 2)
                                    {
                                        if (callback != null)
                                        {
                                            callback(i, bearCards, null);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        break;

                    case 2:
                        bool owns_2 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 2)
                            {
                                owns_2 = true;
                                break;
                            }
                        }

                        if (!owns_2)
                        {
                            List<BearsPark_CardBean> bearCards = new List<BearsPark_CardBean>();
                            foreach (BearsPark_CardBean myCard in thePlayerBean.finishedCards)
                            {
                                if (myCard.bearType == 2)
                                {
                                    bearCards.Add(myCard);
                                    if (bearCards.Count > 2)
                                    {
                                        if (callback != null)
                                        {
                                            callback(i, bearCards, null);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        break;

                    case 3:
                        bool owns_3 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 3)
                            {
                                owns_3 = true;
                                break;
                            }
                        }

                        if (!owns_3)
                        {
                            List<BearsPark_CardBean> bearCards = new List<BearsPark_CardBean>();
                            foreach (BearsPark_CardBean myCard in thePlayerBean.finishedCards)
                            {
                                if (myCard.bearType == 3)
                                {
                                    bearCards.Add(myCard);
                                    if (bearCards.Count > 2)
                                    {
                                        if (callback != null)
                                        {
                                            callback(i, bearCards, null);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        break;

                    case 4:
                        bool owns_4 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 4)
                            {
                                owns_4 = true;
                                break;
                            }
                        }

                        if (!owns_4)
                        {
                            List<BearsPark_CardBean> bearCards = new List<BearsPark_CardBean>();
                            foreach (BearsPark_CardBean myCard in thePlayerBean.finishedCards)
                            {
                                if (myCard.bearType == 4)
                                {
                                    bearCards.Add(myCard);
                                    if (bearCards.Count > 2)
                                    {
                                        if (callback != null)
                                        {
                                            callback(i, bearCards, null);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        break;

                    case 5:
                        bool owns_5 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 5)
                            {
                                owns_5 = true;
                                break;
                            }
                        }

                        if (!owns_5)
                        {
                            BearsPark_CardBean bearCard1 = null;
                            BearsPark_CardBean bearCard2 = null;
                            BearsPark_CardBean bearCard3 = null;
                            BearsPark_CardBean bearCard4 = null;
                            // Type 5 needs one finished card each of card types 5, 6, 7 and 8.
                            // Only the first card of each type found is kept.
                            foreach (BearsPark_CardBean myCard in thePlayerBean.finishedCards)
                            {
                                switch (myCard.type)
                                {
                                    case 5:
                                        if (bearCard1 == null)
                                        {
                                            bearCard1 = myCard;
                                        }
                                        break;

                                    case 6:
                                        if (bearCard2 == null)
                                        {
                                            bearCard2 = myCard;
                                        }
                                        break;

                                    case 7:
                                        if (bearCard3 == null)
                                        {
                                            bearCard3 = myCard;
                                        }
                                        break;

                                    case 8:
                                        if (bearCard4 == null)
                                        {
                                            bearCard4 = myCard;
                                        }
                                        break;
                                }

                                // The test runs after every card, so the callback fires once, as
                                // soon as the fourth slot fills. If any type is missing, nothing
                                // is reported.
                                if (bearCard1 != null && bearCard2 != null && bearCard3 != null && bearCard4 != null)
                                {
                                    if (callback != null)
                                    {
                                        callback(i, new List<BearsPark_CardBean>() { bearCard1, bearCard2, bearCard3, bearCard4 }, null);
                                    }
                                    break;
                                }
                            }
                        }
                        break;

                    case 6:
                        bool owns_6 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 6)
                            {
                                owns_6 = true;
                                break;
                            }
                        }

                        if (!owns_6)
                        {
                            // Type 6 takes every finished card with type below 5 and asks for a
                            // connected group of at least six cards (Count > 5). An empty
                            // selection yields an empty chain and no claim.
                            List<BearsPark_CardBean> bearCards = new List<BearsPark_CardBean>();
                            foreach (BearsPark_CardBean myCard in thePlayerBean.finishedCards)
                            {
                                if (myCard.type < 5)
                                {
                                    bearCards.Add(myCard);
                                }
                            }
                            //判断这个List中最长的连续长度
                            List<BearsPark_CardBean> finishList_6 = ComputeLongestConnect(bearCards);
                            if (finishList_6.Count > 5)
                            {
                                if (callback != null)
                                {
                                    callback(i, finishList_6, null);
                                }
                            }
                        }
                        break;

                    case 7:
                        bool owns_7 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 7)
                            {
                                owns_7 = true;
                                break;
                            }
                        }

                        if (!owns_7)
                        {
                            List<BearsPark_CardBean> bearCards = new List<BearsPark_CardBean>();
                            foreach (BearsPark_CardBean myCard in thePlayerBean.finishedCards)
                            {
                                // Type 7 uses the river search over cards of type 3. At least
                                // three such cards are needed before the search runs, and the
                                // chain found must also hold at least three.
                                if (myCard.type == 3)
                                {
                                    bearCards.Add(myCard);
                                }
                            }

                            //判断这个List中最长的河流长度
                            if (bearCards.Count > 2)
                            {
                                List<BearsPark_CardBean> finishList_7 = ComputeLongestRiver(bearCards);
                                if (finishList_7.Count > 2)
                                {
                                    if (callback != null)
                                    {
                                        callback(i, finishList_7, null);
                                    }
                                }
                            }
                        }
                        break;

                    case 8:
                        bool owns_8 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 8)
                            {
                                owns_8 = true;
                                break;
                            }
                        }

                        if (!owns_8)
                        {
                            List<BearsPark_CardBean> bearCards = new List<BearsPark_CardBean>();
                            foreach (BearsPark_CardBean myCard in thePlayerBean.finishedCards)
                            {
                                // Type 8 uses the adjacency search over cards with type above 8,
                                // and needs a chain of at least three cards.
                                if (myCard.type > 8)
                                {
                                    bearCards.Add(myCard);
                                }
                            }

                            //判断这个List中最长的连续长度
                            if (bearCards.Count > 2)
                            {
                                List<BearsPark_CardBean> finishList_8 = ComputeLongestConnect(bearCards);
                                if (finishList_8.Count > 2)
                                {
                                    if (callback != null)
                                    {
                                        callback(i, finishList_8, null);
                                    }
                                }
                            }
                        }
                        break;

                    case 9:
                        bool owns_9 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 9)
                            {
                                owns_9 = true;
                                break;
                            }
                        }

                        if (!owns_9)
                        {
                            List<BearsPark_CardBean> bearCards = new List<BearsPark_CardBean>();
                            foreach (BearsPark_CardBean myCard in thePlayerBean.finishedCards)
                            {
                                // Type 9 uses the same river rule as type 7, applied to cards of
                                // type 4.
                                if (myCard.type == 4)
                                {
                                    bearCards.Add(myCard);
                                }
                            }

                            //判断这个List中最长的河流长度
                            if (bearCards.Count > 2)
                            {
                                List<BearsPark_CardBean> finishList_9 = ComputeLongestRiver(bearCards);
                                if (finishList_9.Count > 2)
                                {
                                    if (callback != null)
                                    {
                                        callback(i, finishList_9, null);
                                    }
                                }
                            }
                        }
                        break;

                    case 10:
                        bool owns_10 = false;
                        foreach (BearsPark_GoldCardBean myGold in thePlayerBean.goldCards)
                        {
                            if (myGold.type == 10)
                            {
                                owns_10 = true;
                                break;
                            }
                        }

                        if (!owns_10)
                        {
                            List<BearsPark_MapBean> maps = new List<BearsPark_MapBean>();
                            foreach (var map in thePlayerBean.finishedMaps)
                            {
                                // Type 10 runs the full-map test from JudgePlayerFinishAMap but
                                // does not set isFull. It skips maps already marked full, so its
                                // result depends on whether JudgePlayerFinishAMap ran earlier in
                                // the same turn.
                                if (!map.isFull)
                                {
                                    bool mapIsFull = true;
                                    foreach (var pice in map.pices)
                                    {
                                        if (!pice.filled && pice.actionType != 5)
                                        {
                                            mapIsFull = false;
                                            break;
                                        }
                                    }

                                    if (mapIsFull)
                                    {
                                        //该地图满
                                        maps.Add(map);
                                    }
                                }
                            }

                            //判断个数是否够要求的个数
                            if (maps.Count > 1)
                            {
                                // At least two newly complete maps are needed. Here the map list
                                // is passed and the card list is null.
                                if (callback != null)
                                {
                                    callback(i, null, maps);
                                }
                            }
                        }
                        break;
                }
            }
        }
    }



    //计算我拼到过的卡的包含的最长河流个数
    private static List<BearsPark_CardBean> ComputeLongestRiver(List<BearsPark_CardBean> aimList)
    {
        //贪婪算法实现 取最长的那一条
        List<BearsPark_CardBean> longestList = new List<BearsPark_CardBean>();
        // Every card is tried as a starting point. ComputeRiverLength only grows a chain away from
        // the newest card, so the full river is found when the search starts from one of its end
        // cards.
        foreach (var card in aimList)
        {
            List<BearsPark_CardBean> toList = new List<BearsPark_CardBean>();
            toList.Add(card);
            List<BearsPark_CardBean> theConnectList = ComputeRiverLength(toList, card, aimList);
            // The comparison is strict, so on a tie the chain found from the earlier start card is
            // kept. An empty aimList returns an empty list.
            if (theConnectList.Count > longestList.Count)
            {
                longestList = theConnectList;
            }
        }
        return longestList;
    }
    //计算从当前卡出发的河流长度
    private static List<BearsPark_CardBean> ComputeRiverLength(List<BearsPark_CardBean> toList, BearsPark_CardBean theCardBean, List<BearsPark_CardBean> aimList)
    {
        // Each entry holds the best chain reached through one extension of the current path; the
        // longest is kept at the end.
        List<List<BearsPark_CardBean>> connectListArray = new List<List<BearsPark_CardBean>>();

        //取得中心点 判断是横排还是竖排
        int[] center_xy = theCardBean.rotatePices[1].xy;
        // Every river card is expected to have at least three rotated cells, with index 1 in the
        // middle and indices 0 and 2 at the two ends. All three are turned into map positions with
        // the card's anchor.
        int[] center_xy_inMap = new int[] { center_xy[0] + theCardBean.firstPiceXyOnMap[0], center_xy[1] + theCardBean.firstPiceXyOnMap[1] };

        int[] left_right_xy = theCardBean.rotatePices[0].xy;
        int[] left_right_xy_inMap = new int[] { left_right_xy[0] + theCardBean.firstPiceXyOnMap[0], left_right_xy[1] + theCardBean.firstPiceXyOnMap[1] };

        int[] right_left_xy = theCardBean.rotatePices[2].xy;
        int[] right_left_xy_inMap = new int[] { right_left_xy[0] + theCardBean.firstPiceXyOnMap[0], right_left_xy[1] + theCardBean.firstPiceXyOnMap[1] };

        foreach (BearsPark_CardBean pice in aimList)
        {
            // Cards already on the path are skipped. Each recursive step adds a new card, so the
            // recursion ends once no unused card fits.
            if (!toList.Contains(pice))
            {
                //向左扩展
                bool canAdd_Left = false;
                // The direction to grow past end 0 comes from where that end sits relative to the
                // centre. For example, cells (0,0), (0,1), (0,2) with anchor (5,5) give end (5,5)
                // and centre (5,6). The centre is above the end, so a card fits below only if its
                // centre is at (5,3) and one of its ends is at (5,4).
                if (center_xy_inMap[0] == left_right_xy_inMap[0])
                {
                    //竖着的
                    if (center_xy_inMap[1] > left_right_xy_inMap[1])
                    {
                        //向下伸展
                        if (pice.rotatePices[1].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] && pice.rotatePices[1].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1] - 2)
                        {
                            // The middle cell alone is not enough: one end of the other card must
                            // also sit on the cell right next to this end, so the two rivers touch
                            // end to end.
                            if (pice.rotatePices[0].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] && pice.rotatePices[0].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1] - 1 ||
                            pice.rotatePices[2].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] && pice.rotatePices[2].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1] - 1)
                            {
                                canAdd_Left = true;
                            }
                        }
                    }
                    else
                    {
                        //向上伸展
                        if (pice.rotatePices[1].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] && pice.rotatePices[1].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1] + 2)
                        {
                            if (pice.rotatePices[0].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] && pice.rotatePices[0].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1] + 1 ||
                            pice.rotatePices[2].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] && pice.rotatePices[2].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1] + 1)
                            {
                                canAdd_Left = true;
                            }
                        }
                    }
                }
                else if (center_xy_inMap[0] > left_right_xy_inMap[0])
                {
                    //横着的  这个方向向左扩展
                    if (pice.rotatePices[1].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] - 2 && pice.rotatePices[1].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1])
                    {
                        if (pice.rotatePices[0].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] - 1 && pice.rotatePices[0].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1] ||
                        pice.rotatePices[2].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] - 1 && pice.rotatePices[2].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1])
                        {
                            canAdd_Left = true;
                        }
                    }
                }
                else
                {
                    //横着的  这个方向向右扩展
                    if (pice.rotatePices[1].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] + 2 && pice.rotatePices[1].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1])
                    {
                        if (pice.rotatePices[0].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] + 1 && pice.rotatePices[0].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1] ||
                        pice.rotatePices[2].xy[0] + pice.firstPiceXyOnMap[0] == left_right_xy_inMap[0] + 1 && pice.rotatePices[2].xy[1] + pice.firstPiceXyOnMap[1] == left_right_xy_inMap[1])
                        {
                            canAdd_Left = true;
                        }
                    }
                }

                if (canAdd_Left)
                {
                    // The path is copied before the card is added, so each branch of the search
                    // has its own list and sibling branches do not see each other's cards.
                    List<BearsPark_CardBean> toList_ = new List<BearsPark_CardBean>();
                    foreach (var theCard in toList)
                    {
                        toList_.Add(theCard);
                    }
                    toList_.Add(pice);
                    connectListArray.Add(ComputeRiverLength(toList_, pice, aimList));
                }

                //向右扩展
                bool canAdd_Right = false;
                // The same test is repeated for end 2, so a card can be extended from either of
                // its ends.
                if (center_xy_inMap[0] == right_left_xy_inMap[0])
                {
                    //竖着的
                    if (center_xy_inMap[1] > right_left_xy_inMap[1])
                    {
                        //向下伸展
                        if (pice.rotatePices[1].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] && pice.rotatePices[1].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1] - 2)
                        {
                            if (pice.rotatePices[0].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] && pice.rotatePices[0].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1] - 1 ||
                            pice.rotatePices[2].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] && pice.rotatePices[2].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1] - 1)
                            {
                                canAdd_Right = true;
                            }
                        }
                    }
                    else
                    {
                        //向上伸展
                        if (pice.rotatePices[1].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] && pice.rotatePices[1].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1] + 2)
                        {
                            if (pice.rotatePices[0].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] && pice.rotatePices[0].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1] + 1 ||
                            pice.rotatePices[2].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] && pice.rotatePices[2].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1] + 1)
                            {
                                canAdd_Right = true;
                            }
                        }
                    }
                }
                else if (center_xy_inMap[0] > right_left_xy_inMap[0])
                {
                    //横着的  这个方向向左扩展
                    if (pice.rotatePices[1].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] - 2 && pice.rotatePices[1].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1])
                    {
                        if (pice.rotatePices[0].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] - 1 && pice.rotatePices[0].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1] ||
                        pice.rotatePices[2].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] - 1 && pice.rotatePices[2].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1])
                        {
                            canAdd_Right = true;
                        }
                    }
                }
                else
                {
                    //横着的  这个方向向右扩展
                    if (pice.rotatePices[1].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] + 2 && pice.rotatePices[1].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1])
                    {
                        if (pice.rotatePices[0].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] + 1 && pice.rotatePices[0].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1] ||
                        pice.rotatePices[2].xy[0] + pice.firstPiceXyOnMap[0] == right_left_xy_inMap[0] + 1 && pice.rotatePices[2].xy[1] + pice.firstPiceXyOnMap[1] == right_left_xy_inMap[1])
                        {
                            canAdd_Right = true;
                        }
                    }
                }

                if (canAdd_Right)
                {
                    List<BearsPark_CardBean> toList_ = new List<BearsPark_CardBean>();
                    foreach (var theCard in toList)
                    {
                        toList_.Add(theCard);
                    }
                    toList_.Add(pice);
                    connectListArray.Add(ComputeRiverLength(toList_, pice, aimList));
                }
            }
        }

        //取里边最长的返回 两个参数一致说明认为是结束了
        if (connectListArray.Count > 0)
        {
            // The longest branch wins, with the earlier one kept on a tie. When no card could be
            // added, the current path itself is the result.
            List<BearsPark_CardBean> longestList = connectListArray[0];
            foreach (var theList in connectListArray)
            {
                if (theList.Count > longestList.Count)
                {
                    longestList = theList;
                }
            }
            return longestList;
        }

        return toList;
    }

    //计算我拼到过的卡的包含的最长桥梁个数
    private static List<BearsPark_CardBean> ComputeLongestConnect(List<BearsPark_CardBean> aimList)
    {
        //贪婪算法实现 取最长的那一条
        List<BearsPark_CardBean> longestList = new List<BearsPark_CardBean>();
        // Every card is tried as a start, and the longest connected chain found from any start is
        // returned. An empty input gives an empty list.
        foreach (var card in aimList)
        {
            List<BearsPark_CardBean> toList = new List<BearsPark_CardBean>();
            toList.Add(card);
            List<BearsPark_CardBean> theConnectList = ComputeLength(toList, card, aimList);
            if (theConnectList.Count > longestList.Count)
            {
                longestList = theConnectList;
            }
        }
        return longestList;
    }
    //计算从当前卡出发的桥梁长度
    private static List<BearsPark_CardBean> ComputeLength(List<BearsPark_CardBean> toList, BearsPark_CardBean theCardBean, List<BearsPark_CardBean> aimList)
    {
        // The current path is the fallback, so the result is never shorter than the chain that led
        // here.
        List<BearsPark_CardBean> maxList = toList;
        //计算每一个周围的 以免选到死亡的路线
        foreach (var pice in theCardBean.rotatePices)
        {
            int[] p_xy = pice.xy;
            int[] p_xy_inMap = new int[] { p_xy[0] + theCardBean.firstPiceXyOnMap[0], p_xy[1] + theCardBean.firstPiceXyOnMap[1] };

            // The search is started from every cell of the current card, because a neighbour can
            // touch any of its cells.
            List<BearsPark_CardBean> tempList = ComputeLengthStartFromPoint(toList, theCardBean, p_xy_inMap, aimList);
            if (tempList.Count > maxList.Count)
            {
                maxList = tempList;
            }
        }

        return maxList;
    }
    //计算从当前单元出发的桥梁长度
    private static List<BearsPark_CardBean> ComputeLengthStartFromPoint(List<BearsPark_CardBean> toList, BearsPark_CardBean theCardBean, int[] xy_atMap, List<BearsPark_CardBean> aimList)
    {
        // Holds the best chain found through each neighbouring card reached from this cell.
        List<List<BearsPark_CardBean>> connectListArray = new List<List<BearsPark_CardBean>>();

        //四个方向
        foreach (var theGuardPice in theCardBean.rotatePices)
        {
            // These are the four orthogonal neighbours of the given map cell, one step up, down,
            // left and right.
            int[] up = new int[] { xy_atMap[0], xy_atMap[1] + 1 };
            int[] down = new int[] { xy_atMap[0], xy_atMap[1] - 1 };
            int[] left = new int[] { xy_atMap[0] - 1, xy_atMap[1] };
            int[] right = new int[] { xy_atMap[0] + 1, xy_atMap[1] };

            bool notToCheck_up = false;
            bool notToCheck_down = false;
            bool notToCheck_left = false;
            bool notToCheck_right = false;

            //判断是否还有两个方向了 有则拆分 无则继续单方向递归
            foreach (var me in theCardBean.rotatePices)
            {
                // A neighbour covered by one of the current card's own cells is inside the card,
                // so that direction is not searched.
                int[] pice_xy_inMap = new int[] { me.xy[0] + theCardBean.firstPiceXyOnMap[0], me.xy[1] + theCardBean.firstPiceXyOnMap[1] };
                if (pice_xy_inMap[0] == up[0] && pice_xy_inMap[1] == up[1])
                {
                    notToCheck_up = true;
                }
                else if (pice_xy_inMap[0] == down[0] && pice_xy_inMap[1] == down[1])
                {
                    notToCheck_down = true;
                }
                else if (pice_xy_inMap[0] == left[0] && pice_xy_inMap[1] == left[1])
                {
                    notToCheck_left = true;
                }
                else if (pice_xy_inMap[0] == right[0] && pice_xy_inMap[1] == right[1])
                {
                    notToCheck_right = true;
                }
            }

            if (!notToCheck_up)
            {
                //for去判断 没有空位 则break不添加connectListArray中
                foreach (BearsPark_CardBean card in aimList)
                {
                    bool reBreak = false;
                    // Cards already on the path are ignored, which keeps each card from being
                    // counted twice and bounds the recursion.
                    if (!toList.Contains(card))
                    {
                        foreach (BearsPark_CardPiceBean theCardPice in card.rotatePices)
                        {
                            int[] pice_xy_inMap = new int[] { theCardPice.xy[0] + card.firstPiceXyOnMap[0], theCardPice.xy[1] + card.firstPiceXyOnMap[1] };
                            if (pice_xy_inMap[0] == up[0] && pice_xy_inMap[1] == up[1])
                            {
                                List<BearsPark_CardBean> toList_ = new List<BearsPark_CardBean>();
                                foreach (BearsPark_CardBean theCard in toList)
                                {
                                    toList_.Add(theCard);
                                }
                                toList_.Add(card);
                                // Recursing through ComputeLength lets the chain go on from any
                                // cell of the newly added card, not only the cell that touched
                                // this one.
                                connectListArray.Add(ComputeLength(toList_, card, aimList));
                                reBreak = true;
                                break;
                            }
                        }
                        if (reBreak)
                        {
                            // Only the first unused card covering this neighbour is followed,
                            // since each map cell can belong to one placed card.
                            break;
                        }
                    }
                }
            }

            if (!notToCheck_down)
            {
                //for去判断 没有空位 则break不添加connectListArray中
                foreach (BearsPark_CardBean card in aimList)
                {
                    bool reBreak = false;
                    if (!toList.Contains(card))
                    {
                        foreach (BearsPark_CardPiceBean theCardPice in card.rotatePices)
                        {
                            int[] pice_xy_inMap = new int[] { theCardPice.xy[0] + card.firstPiceXyOnMap[0], theCardPice.xy[1] + card.firstPiceXyOnMap[1] };
                            if (pice_xy_inMap[0] == down[0] && pice_xy_inMap[1] == down[1])
                            {
                                List<BearsPark_CardBean> toList_ = new List<BearsPark_CardBean>();
                                foreach (BearsPark_CardBean theCard in toList)
                                {
                                    toList_.Add(theCard);
                                }
                                toList_.Add(card);
                                connectListArray.Add(ComputeLength(toList_, card, aimList));
                                reBreak = true;
                                break;
                            }
                        }
                        if (reBreak)
                        {
                            break;
                        }
                    }
                }
            }

            if (!notToCheck_left)
            {
                //for去判断 没有空位 则break不添加connectListArray中
                foreach (BearsPark_CardBean card in aimList)
                {
                    bool reBreak = false;
                    if (!toList.Contains(card))
                    {
                        foreach (BearsPark_CardPiceBean theCardPice in card.rotatePices)
                        {
                            int[] pice_xy_inMap = new int[] { theCardPice.xy[0] + card.firstPiceXyOnMap[0], theCardPice.xy[1] + card.firstPiceXyOnMap[1] };
                            if (pice_xy_inMap[0] == left[0] && pice_xy_inMap[1] == left[1])
                            {
                                List<BearsPark_CardBean> toList_ = new List<BearsPark_CardBean>();
                                foreach (BearsPark_CardBean theCard in toList)
                                {
                                    toList_.Add(theCard);
                                }
                                toList_.Add(card);
                                connectListArray.Add(ComputeLength(toList_, card, aimList));
                                reBreak = true;
                                break;
                            }
                        }
                        if (reBreak)
                        {
                            break;
                        }
                    }
                }
            }

            if (!notToCheck_right)
            {
                //for去判断 没有空位 则break不添加connectListArray中
                foreach (BearsPark_CardBean card in aimList)
                {
                    bool reBreak = false;
                    if (!toList.Contains(card))
                    {
                        foreach (BearsPark_CardPiceBean theCardPice in card.rotatePices)
                        {
                            int[] pice_xy_inMap = new int[] { theCardPice.xy[0] + card.firstPiceXyOnMap[0], theCardPice.xy[1] + card.firstPiceXyOnMap[1] };
                            if (pice_xy_inMap[0] == right[0] && pice_xy_inMap[1] == right[1])
                            {
                                List<BearsPark_CardBean> toList_ = new List<BearsPark_CardBean>();
                                foreach (BearsPark_CardBean theCard in toList)
                                {
                                    toList_.Add(theCard);
                                }
                                toList_.Add(card);
                                connectListArray.Add(ComputeLength(toList_, card, aimList));
                                reBreak = true;
                                break;
                            }
                        }
                        if (reBreak)
                        {
                            break;
                        }
                    }
                }
            }
        }

        //取里边最长的返回 两个参数一致说明认为是结束了
        if (connectListArray.Count > 0)
        {
            // The longest chain from any direction is returned, with the earlier one kept on a
            // tie. With no neighbour found, the current path is returned unchanged.
            List<BearsPark_CardBean> longestList = connectListArray[0];
            foreach (var theList in connectListArray)
            {
                if (theList.Count > longestList.Count)
                {
                    longestList = theList;
                }
            }
            return longestList;
        }

        return toList;
    }

    /// <summary>
    /// 尝试判断玩家游戏是否该结束
    /// </summary>
    public static bool JudgeGameOver(BearsPark_PlayerBean thePlayerBean)
    {
        // The game is over only when every map cell is filled or has actionType 5. A player with
        // no map cells counts as finished.
        foreach (var pice in thePlayerBean.allMapPices)
        {
            //查看是否有还未填充的
            if (!pice.filled && pice.actionType != 5)
            {
                return false;
            }
        }
        //每个都填满 结束
        return true;
    }
}
