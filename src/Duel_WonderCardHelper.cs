/*
 * Computes and applies the gold price of building a wonder card for a player, through one shared
 * instance created on first use. BuildBy prices the wonder with BuildConditions, which turns the
 * shortfall from GetBuildWonderNeedRes into gold. It then deducts that price, pays an opponent
 * holding develop card 403, and tells Duel_Game and the player that the wonder is built with the
 * given era card. The shortfall is lowered first by the player's tempResource entries and then by
 * the develop card 402 skill. This follows the era card logic in Duel_TableEraCard, but with no
 * gold need and no chain check.
 */
using DG.Tweening;
using System.Collections.Generic;
using System;
using UnityEngine;
public class Duel_WonderCardHelper
{
    /// <summary>
    /// Created by the first GetInstance call and reused after that; the helper keeps no other
    /// state.
    /// </summary>
    private static Duel_WonderCardHelper instance = null;
    /// <summary>
    /// Same meaning as the era card result, minus the chain flag: costs are -1 and canTake is false
    /// when the wonder is unaffordable or there is no player.
    /// </summary>
    public class BuildConditionsResult
    {
        public int resCost;
        public int totalCost;
        public bool canTake;
    }

    public static Duel_WonderCardHelper GetInstance()
    {
        if (instance == null)
            instance = new Duel_WonderCardHelper();
        return instance;
    }

    /// <summary>
    /// Card numbers of 0 or below return null without asking Duel_Create_WonderCard.
    /// </summary>
    public Duel_WonderCard_Data GetWonderCardData(int wonderCardNo)
    {
        if (wonderCardNo <= 0)
            return null;
        return Duel_Create_WonderCard.GetInstance().GetWonderCardData(wonderCardNo);
    }

    /// <summary>
    /// The price is only the shortfall at the player's per-unit rates; no wonder gold need is
    /// added. For example, 1 stone at 3 plus 1 clay at 2 costs 5: holding 4 gold gives -1/-1 and
    /// not takeable, while exactly 5 gold is enough.
    /// </summary>
    public Duel_WonderCardHelper.BuildConditionsResult BuildConditions(Duel_PlayerInfo playerInfo, int cardNo)
    {
        Duel_WonderCardHelper.BuildConditionsResult result = new Duel_WonderCardHelper.BuildConditionsResult();
        result.resCost = 0;
        result.totalCost = 0;
        result.canTake = true;
        // Called before the null check, because GetBuildWonderNeedRes skips all its work for a
        // null player.
        Duel_BuildCardResourece needRes = GetBuildWonderNeedRes(cardNo,playerInfo);
        if (playerInfo != null)
        {
            Duel_ResourceBean RSBean = playerInfo.resource;
            result.resCost += RSBean.rsChina.resourcePrice * needRes.china + RSBean.rsSilk.resourcePrice * needRes.silk + RSBean.rsStone.resourcePrice * needRes.stone + RSBean.rsWood.resourcePrice * needRes.wood + RSBean.rsClay.resourcePrice* needRes.clay;
            result.totalCost += result.resCost;
            if (result.totalCost > playerInfo.rGold)
            {
                result.totalCost = -1;
                result.resCost = -1;
                result.canTake = false;
            }
        }
        else
        {
            result.totalCost = -1;
            result.resCost = -1;
            result.canTake = false;
        }
        return result;
    }
    /// <summary>
    /// The shortfall for each resource is need minus held when positive; for example, need 2 stone
    /// with 0 held gives stone 2. GetWonderCardData returns null for cardNo 0 or below and data is
    /// used right away, so callers must pass a valid wonder number.
    /// </summary>
    public Duel_BuildCardResourece GetBuildWonderNeedRes(int cardNo, Duel_PlayerInfo playerInfo)
    {
       Duel_BuildCardResourece ret = new Duel_BuildCardResourece();
        if (playerInfo != null)
        {
            Duel_WonderCard_Data data = GetWonderCardData(cardNo);
            Duel_ResourceBean needRes = new Duel_ResourceBean(data.need.resources);
            Duel_ResourceBean playerRes = playerInfo.resource;
            int tempRes = 0;
            tempRes = playerRes.rsChina.resourceNum - needRes.rsChina.resourceNum;
            if (tempRes < 0)
                ret.china = Mathf.Abs(tempRes);
            tempRes = playerRes.rsClay.resourceNum - needRes.rsClay.resourceNum;
            if (tempRes < 0)
                ret.clay = Mathf.Abs(tempRes);
            tempRes = playerRes.rsSilk.resourceNum - needRes.rsSilk.resourceNum;
            if (tempRes < 0)
                ret.silk = Mathf.Abs(tempRes);
            tempRes = playerRes.rsStone.resourceNum - needRes.rsStone.resourceNum;
            if (tempRes < 0)
                ret.stone = Mathf.Abs(tempRes);
            tempRes = playerRes.rsWood.resourceNum - needRes.rsWood.resourceNum;
            if (tempRes < 0)
                ret.wood = Mathf.Abs(tempRes);
            this.OrResourceReplaceRes(ret, playerInfo);

            this.CivilSkillLessTwoResources(ret, playerInfo);
        }
        return ret;
    }

    /// <summary>
    /// Follows the same rule as the era card version. Each entry of one china plus one silk, or of
    /// one stone, one wood and one clay, removes one short unit of the costliest matching resource.
    /// Ties go to china, or to stone and then wood, and no count drops below zero.
    /// </summary>
    private void OrResourceReplaceRes(Duel_BuildCardResourece needRes, Duel_PlayerInfo playerInfo)
    {
        if (playerInfo.tempResource != null && playerInfo.tempResource.Count > 0)
        {
            foreach (Duel_ResourceBean item in playerInfo.tempResource)
            {
                if (item.rsChina.resourceNum == 1 && item.rsSilk.resourceNum == 1)
                {
                    if (needRes.china > 0 && needRes.silk > 0)
                    {
                        if (playerInfo.resource.rsChina.resourcePrice >= playerInfo.resource.rsSilk.resourcePrice)
                            --needRes.china;
                        else
                            --needRes.silk;
                    }
                    else if (needRes.china > 0 && needRes.silk <= 0)
                    {
                        --needRes.china;
                    }
                    else if (needRes.china <= 0 && needRes.silk > 0)
                    {
                        --needRes.silk;
                    }
                }
                else if (item.rsStone.resourceNum == 1 && item.rsWood.resourceNum == 1 && item.rsClay.resourceNum == 1)
                {
                    if (needRes.stone > 0 && needRes.wood > 0 && needRes.clay > 0)
                    {
                        if (playerInfo.resource.rsStone.resourcePrice >= playerInfo.resource.rsWood.resourcePrice
                            && playerInfo.resource.rsStone.resourcePrice >= playerInfo.resource.rsClay.resourcePrice)
                            --needRes.stone;
                        else if (playerInfo.resource.rsWood.resourcePrice >= playerInfo.resource.rsStone.resourcePrice
                            && playerInfo.resource.rsWood.resourcePrice >= playerInfo.resource.rsClay.resourcePrice)
                            --needRes.wood;
                        else if (playerInfo.resource.rsClay.resourcePrice >= playerInfo.resource.rsWood.resourcePrice
                            && playerInfo.resource.rsClay.resourcePrice >= playerInfo.resource.rsStone.resourcePrice)
                            --needRes.clay;
                    }
                    else if (needRes.stone > 0 && needRes.wood > 0 && needRes.clay <= 0)
                    {
                        if (playerInfo.resource.rsStone.resourcePrice >= playerInfo.resource.rsWood.resourcePrice)
                            --needRes.stone;
                        else
                            --needRes.wood;
                    }
                    else if (needRes.stone <= 0 && needRes.wood > 0 && needRes.clay > 0)
                    {
                        if (playerInfo.resource.rsWood.resourcePrice >= playerInfo.resource.rsClay.resourcePrice)
                            --needRes.wood;
                        else
                            --needRes.clay;
                    }
                    else if (needRes.stone > 0 && needRes.wood <= 0 && needRes.clay > 0)
                    {
                        if (playerInfo.resource.rsStone.resourcePrice >= playerInfo.resource.rsClay.resourcePrice)
                            --needRes.stone;
                        else
                            --needRes.clay;
                    }
                    else if (needRes.stone > 0 && needRes.wood <= 0 && needRes.clay <= 0)
                    {
                        --needRes.stone;
                    }
                    else if (needRes.stone <= 0 && needRes.wood > 0 && needRes.clay <= 0)
                    {
                        --needRes.wood;
                    }
                    else if (needRes.stone <= 0 && needRes.wood <= 0 && needRes.clay > 0)
                    {
                        --needRes.clay;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Unlike the era card skill, this applies to any wonder whenever the player has develop card
    /// 402. A shortfall of 2 or less is cleared. Otherwise 2 units are removed starting from the
    /// highest price; for example, china 2 at price 4 and silk 1 at price 2 become china 0 and silk
    /// 1.
    /// </summary>
    public void CivilSkillLessTwoResources(Duel_BuildCardResourece needRes, Duel_PlayerInfo playerInfo)
    {
        if (playerInfo.HasDevelopCard(402))
        {
            int num = needRes.silk + needRes.stone + needRes.wood + needRes.china + needRes.clay;
            if (num <= 2)
            {
                needRes.silk = 0;
                needRes.stone = 0;
                needRes.wood = 0;
                needRes.china = 0;
                needRes.clay = 0;
                return;
            }
            List<Duel_ResourceBean.Duel_ResourceInfo> sortList = new List<Duel_ResourceBean.Duel_ResourceInfo>();
            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(1, needRes.stone, playerInfo.resource.rsStone.resourcePrice));
            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(2, needRes.clay, playerInfo.resource.rsClay.resourcePrice));
            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(3, needRes.wood, playerInfo.resource.rsWood.resourcePrice));

            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(4, needRes.china, playerInfo.resource.rsChina.resourcePrice));
            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(5, needRes.silk, playerInfo.resource.rsSilk.resourcePrice));
            // List.Sort is not stable, so equal prices may come out in any order.
            sortList.Sort(new Comparison<Duel_ResourceBean.Duel_ResourceInfo>(this.SortResource));
            int tmpNum = 2;
            foreach (Duel_ResourceBean.Duel_ResourceInfo item in sortList)
            {
                if (item.resourceNum >= tmpNum)
                {
                    item.resourceNum -= tmpNum;
                    tmpNum = 0;
                    break;
                }
                else
                {
                    // Any amount still to take passes to the next entry. The loop ends once one
                    // entry covers it, which always happens because the total is above 2.
                    tmpNum = Mathf.Abs(item.resourceNum - tmpNum);
                    item.resourceNum = 0;
                }
            }
            foreach (Duel_ResourceBean.Duel_ResourceInfo item1 in sortList)
            {
                switch (item1.ID)
                {
                    case 4:
                        needRes.china = item1.resourceNum;
                        break;
                    case 2:
                        needRes.clay = item1.resourceNum;
                        break;
                    case 5:
                        needRes.silk = item1.resourceNum;
                        break;
                    case 1:
                        needRes.stone = item1.resourceNum;
                        break;
                    case 3:
                        needRes.wood = item1.resourceNum;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Descending by price, so the costliest resource is reduced first; public here, unlike the era
    /// card comparer.
    /// </summary>
    public int SortResource(Duel_ResourceBean.Duel_ResourceInfo a,Duel_ResourceBean.Duel_ResourceInfo b)
    {
        return b.resourcePrice.CompareTo(a.resourcePrice);
    }

    /// <summary>
    /// Prices the wonder against current resources before BuildWonderToUpdatePlayerInfo runs, and
    /// deducts nothing at zero cost. For wonders the opponent's 403 payout, resCost, equals the
    /// whole price. Finally, both the wonder and era card IDs go to BuildWonderCardFinished.
    /// </summary>
    public void BuildBy(int playerId,int eraCard, int wonderCard)
    {
        Duel_PlayerInfo playerInfo = Duel_Game.Instance().GetPlayerInfoById(playerId);
        Duel_PlayerInfo oppoPlayerInfo = Duel_Game.Instance().GetOppoPlayerInfoById(playerId);

        Duel_WonderCardHelper.BuildConditionsResult buildResult = BuildConditions(playerInfo, wonderCard);
        if (buildResult.canTake && buildResult.totalCost > 0)
        {
            playerInfo.rGold -= buildResult.totalCost;
        }
        if (oppoPlayerInfo.HasDevelopCard(403))
        {
            oppoPlayerInfo.rGold += buildResult.resCost;
        }

        Duel_Game.Instance().BuildWonderToUpdatePlayerInfo(playerId, wonderCard);
        playerInfo.BuildWonderCardFinished(wonderCard, eraCard);
    }
}
