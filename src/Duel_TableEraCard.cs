/*
 * Represents one era card lying on the shared table. It decides whether the card can be picked,
 * works out what the card costs a given player, and applies the gold and state changes when the
 * card is abandoned, built or covered. Cost starts in GetBuildCardNeedRes, which finds the
 * shortfall for each resource and lowers it using the player's tempResource entries and a develop
 * card skill. BuildConditions then prices that shortfall in gold, and both UpdateHighLightIcon and
 * BuildBy use its result. useType records what happened to the card, and EnableSelected reads the
 * useType of the cards listed in childCardIDs through Duel_Game, so click and highlight state
 * depend on other table cards. Abandoning, building and covering all end in Dismiss, which only
 * hides the object, while CardDestroy removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Duel_TableEraCard : MonoBehaviour
{
    /// <summary>
    /// UpdateHighLightIcon uses index 0 when the player can take the card at zero cost, 1 when they
    /// can afford a cost, and 2 when they cannot afford it.
    /// </summary>
    public Sprite[] spriteHighLight;
    public GameObject highLightObject;
    /// <summary>
    /// Supplies the card data (ID, gold need, resource need, type) that every cost and selection
    /// check reads; only EnableSelected checks it for null.
    /// </summary>
    public Duel_EraCard eraCard;
    /// <summary>
    /// Records what happened to this table card. Free means it is still on the table, and
    /// EnableSelected on other cards treats a Free child as blocking.
    /// </summary>
    public Duel_TableEraCard.UseType useType;
    /// <summary>
    /// Chooses which panel a click opens: the wonder foundation panel when true, the era card build
    /// panel otherwise.
    /// </summary>
    private bool isBuildWonder=false;
    /// <summary>
    /// IDs of the two table cards passed to Init, with -1 meaning no card. This card can only be
    /// selected once none of them is still Free.
    /// </summary>
    public int[] childCardIDs = new int[2];
    /// <summary>
    /// Outcome of a cost check. When canTake is false both costs are -1. When isChain is true, the
    /// other fields keep their starting values: costs 0 and canTake true.
    /// </summary>
    public class BuildConditionsResult
    {
        public bool isChain;
        public int resCost;
        public int totalCost;
        public bool canTake;
    }
    public enum HighLightType
    {
        Free,Pay,Untake
    }
    public enum UseType
    {
        Free,
        Abandon,
        Build,
        Cover
    }
    /// <summary>
    /// If the card ID is found in the player's chainFlag, this returns at once at zero cost.
    /// Otherwise total = card gold need + shortfall units times the player's per-unit prices. For
    /// example, gold need 1 and a shortfall of 2 stone at price 3 give resCost 6 and totalCost 7; a
    /// player holding only 6 gold then gets -1/-1 with canTake false. A null player gets the same
    /// unaffordable result.
    /// </summary>
    public Duel_TableEraCard.BuildConditionsResult BuildConditions(Duel_PlayerInfo playerInfo)
    {
        Duel_TableEraCard.BuildConditionsResult result = new Duel_TableEraCard.BuildConditionsResult();
        Duel_EraCard_Data data = this.eraCard.GetCardData();
        Duel_ResourceBean RSBean = playerInfo != null ? playerInfo.resource : null;
        result.resCost = 0;
        result.totalCost = 0;
        result.canTake = true;
        if (playerInfo != null)
        {
            foreach (int chainID in playerInfo.chainFlag)
            {
                if (chainID == data.ID)
                {
                    result.isChain = true;
                    return result;
                }
            }
            Duel_BuildCardResourece buildCardRes = GetBuildCardNeedRes(playerInfo);
            result.totalCost += data.need.gold;
            // Only the shortfall is priced, so resources the player already produces add nothing.
            result.resCost += RSBean.rsChina.resourcePrice * buildCardRes.china + RSBean.rsSilk.resourcePrice * buildCardRes.silk + RSBean.rsStone.resourcePrice * buildCardRes.stone + RSBean.rsWood.resourcePrice * buildCardRes.wood + RSBean.rsClay.resourcePrice*buildCardRes.clay;
            result.totalCost += result.resCost;
            // Holding exactly the total is enough; only a strictly larger total fails.
            if(result.totalCost > playerInfo.rGold)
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
    /// Picks the highlight sprite from the cost check and then hides the highlight; SetClickEnable
    /// can show it again. A null player leaves the sprite unchanged.
    /// </summary>
    public void UpdateHighLightIcon(Duel_PlayerInfo playerInfo)
    {
        if (playerInfo == null)
            return;
        Duel_TableEraCard.BuildConditionsResult conditionRet =  BuildConditions(playerInfo);
        if (conditionRet.canTake && conditionRet.totalCost == 0)
           this.highLightObject.GetComponent<SpriteRenderer>().sprite = this.spriteHighLight[0];
        else if (conditionRet.canTake && conditionRet.totalCost > 0)
            this.highLightObject.GetComponent<SpriteRenderer>().sprite = this.spriteHighLight[1];
        else if (!conditionRet.canTake)
            this.highLightObject.GetComponent<SpriteRenderer>().sprite = this.spriteHighLight[2];
        this.highLightObject.SetActive(false);
    }
    /// <summary>
    /// Children are stored before SetClickEnable runs, because it calls EnableSelected, which reads
    /// childCardIDs.
    /// </summary>
    public void Init(int leftChild, int rightChild)
    {
        this.childCardIDs[0] = leftChild;
        this.childCardIDs[1] = rightChild;
        this.SetClickEnable(false);
    }
    /// <summary>
    /// True only when the card has real data (ID not -1) and no child card on the table is still
    /// Free. Child IDs of -1, and IDs for which Duel_Game returns no table card, are skipped, so a
    /// card with no children is selectable.
    /// </summary>
    public bool EnableSelected()
    {
        if (this.eraCard == null || this.eraCard.GetCardData().ID == -1)
            return false;
        foreach (int id in this.childCardIDs)
        {
            if (id != -1)
            {
                Duel_TableEraCard tec = Duel_Game.Instance().GetTableEraCard(id);
                if (tec != null && tec.useType == Duel_TableEraCard.UseType.Free)
                    return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Unity calls this when the mouse is released over the same collider it was pressed on, so it
    /// only fires while SetClickEnable has left the BoxCollider2D enabled. Clicks are ignored in
    /// replays; in the tutorial, the guide step is finished after the panel is shown.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (Duel_Game.runMode == RunMode.Replay)
            return;
        GameObject Canvas = GameObject.Find("/Canvas");
        if(this.isBuildWonder)
        {
            Duel_PanelConfirmWonderFoundation pcbec = Canvas.transform.Find("PanelConfirmWonderFoundation").GetComponent<Duel_PanelConfirmWonderFoundation>();
            pcbec.ShowWonderFoundation(this.eraCard.GetCardData().ID);
        }
        else
        {
            Duel_PanelBuildEraCard pbec = Canvas.transform.Find("PanelBuildEraCard").GetComponent<Duel_PanelBuildEraCard>();
            pbec.Show(this.eraCard.GetCardData().ID);
        }

        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            Duel_Guide.Instance().OnStepFinish();
        }
    }
    public void SetBuildWonder(bool isBuildWonder)
    {
        this.isBuildWonder = isBuildWonder;
    }
    /// <summary>
    /// The collider and the highlight are both on only when enable is true and EnableSelected
    /// holds, so a blocked card is never clickable or highlighted. A missing BoxCollider2D only
    /// skips the collider part.
    /// </summary>
    public void SetClickEnable(bool enable)
    {
        BoxCollider2D col = this.gameObject.GetComponent<BoxCollider2D>();
        if (col != null)
        {
            if (this.EnableSelected())
            {
                col.enabled = enable;
            }
            else
            {
                col.enabled = false;
            }
        }
        if (enable)
            this.highLightObject.SetActive(this.EnableSelected());
        else
            this.highLightObject.SetActive(false);
    }
    public void SetDisplayFront(bool isFront)
    {
        this.eraCard.DisplayFront(isFront);
    }
    public bool IsDisplayFront()
    {
        return this.eraCard.IsDisplayFront();
    }
    public bool IsAbandoned()
    {
        return this.useType == Duel_TableEraCard.UseType.Abandon;
    }
    public bool IsFree()
    {
        return this.useType == Duel_TableEraCard.UseType.Free;
    }
    /// <summary>
    /// Marks the card abandoned and pays the player 2 gold plus one for each element in
    /// earCards[3]; for example, 3 elements there give 5 gold. The card is then hidden.
    /// </summary>
    public void AbandonBy(int playerId)
    {
        this.useType = Duel_TableEraCard.UseType.Abandon;
        Duel_PlayerInfo playerInfo = Duel_Game.Instance().GetPlayerInfoById(playerId);
        if (!playerInfo.earCards.ContainsKey(3))
            playerInfo.rGold += 2;
        else
            playerInfo.rGold += 2 + playerInfo.earCards[3].Count;
        this.Dismiss();
    }

    /// <summary>
    /// 中立区的卡被拿去建造了
    /// </summary>
    /// <param name="playerId"></param>
    public void BuildBy(int playerId, bool canDirectTake)
    {
        // BuildConditions runs before BuildCardToUpdatePlayerInfo adds this card, so the price
        // reflects the player's resources at the moment of taking. With canDirectTake set, every
        // gold change below is skipped.
        this.useType = Duel_TableEraCard.UseType.Build;
        Duel_PlayerInfo playerInfo = Duel_Game.Instance().GetPlayerInfoById(playerId);
        Duel_PlayerInfo oppoPlayerInfo = Duel_Game.Instance().GetOppoPlayerInfoById(playerId);

        Duel_TableEraCard.BuildConditionsResult buildResult = BuildConditions(playerInfo);

        if(!canDirectTake)
        {
            // A chain result has totalCost 0, so nothing is deducted for it.
            if (buildResult.canTake && buildResult.totalCost > 0)
            {
                playerInfo.rGold -= buildResult.totalCost;
            }
            //只有链的时候走的派系技能索要连锁卡的黄金
            if (buildResult.isChain && playerInfo.HasDevelopCard(410))
            {
                playerInfo.rGold += 4;
            }
            // An opponent holding develop card 403 receives only the resource part of the price.
            // For example, totalCost 7 with resCost 6 gives the opponent 6.
            if (oppoPlayerInfo.HasDevelopCard(403))
            {
                oppoPlayerInfo.rGold += buildResult.resCost;
            }
        }
        // Passes the card ID to the game to add it to the player, then hides this table object
        // without destroying it.
        Duel_Game.Instance().BuildCardToUpdatePlayerInfo(playerId,this.eraCard.GetCardData().ID);
        this.Dismiss();
    }
    public void CoverBy(int playerId)
    {
        // A covered card is hidden with no gold change.
        this.useType = Duel_TableEraCard.UseType.Cover;
        this.Dismiss();
    }
    private void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Removes the GameObject permanently, unlike Dismiss, which only deactivates it.
    /// </summary>
    public void CardDestroy()
    {
        if (this.gameObject != null) 
            GameObject.Destroy(this.gameObject);
    }
    /// <summary>
    /// For each of the five resources, the shortfall is need minus held when that is positive; for
    /// example, need 3 wood with 1 held gives wood 2. A surplus leaves the field as InitData set
    /// it. The shortfall is lowered first by tempResource entries and then by the develop card 405
    /// skill, so the skill works on what the entries left.
    /// </summary>
    public Duel_BuildCardResourece GetBuildCardNeedRes(Duel_PlayerInfo playerInfo)
    {
        Duel_BuildCardResourece ret = new Duel_BuildCardResourece();
        ret.InitData();
        Duel_EraCard_Data data = this.eraCard.GetCardData();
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
        this.CraftSkillLessTwoResources(ret, data, playerInfo);

        return ret;
    }
    /// <summary>
    /// Each tempResource entry holding exactly one china and one silk removes one unit from
    /// whichever of those two is still short, preferring the higher price and china on a tie. For
    /// example, china short at price 3 and silk short at price 4 lowers silk. An entry with one
    /// stone, one wood and one clay works the same way across those three, with ties going to
    /// stone, then wood, then clay. No field is lowered below zero.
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
    /// Applies only with develop card 405 and a card of type 6, and removes up to two shortfall
    /// units, taking the most expensive first. A total of 2 or less is cleared outright. For
    /// example, stone short 1 at price 4 and wood short 3 at price 3 end as stone 0 and wood 2.
    /// </summary>
    private void CraftSkillLessTwoResources(Duel_BuildCardResourece needRes, Duel_EraCard_Data cardData, Duel_PlayerInfo playerInfo)
    {
        if (playerInfo.HasDevelopCard(405) && cardData.type == 6)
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
            // IDs 1 to 5 only tag each entry so the switch below can write it back to the right
            // field after sorting.
            List<Duel_ResourceBean.Duel_ResourceInfo> sortList = new List<Duel_ResourceBean.Duel_ResourceInfo>();
            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(1, needRes.stone, playerInfo.resource.rsStone.resourcePrice));
            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(2, needRes.clay, playerInfo.resource.rsClay.resourcePrice));
            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(3, needRes.wood, playerInfo.resource.rsWood.resourcePrice));

            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(4, needRes.china, playerInfo.resource.rsChina.resourcePrice));
            sortList.Add(new Duel_ResourceBean.Duel_ResourceInfo(5, needRes.silk, playerInfo.resource.rsSilk.resourcePrice));
            // List.Sort is not stable, so resources with equal prices may be reduced in either
            // order.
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
                    // Carries the unmet part forward: an entry short by 1 with 2 still to take
                    // leaves 1, and an entry short by 0 leaves 2. Because the total is above 2
                    // here, the loop always breaks before the list runs out.
                    tmpNum = Mathf.Abs(item.resourceNum - tmpNum);
                    item.resourceNum = 0;
                }
            }
            // The loop variable was changed in place above, so the entries are class instances and
            // the list holds the reduced counts to copy back.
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
    /// Descending by price, so the costliest resource is reduced first.
    /// </summary>
    private int SortResource(Duel_ResourceBean.Duel_ResourceInfo a, Duel_ResourceBean.Duel_ResourceInfo b)
    {
        return b.resourcePrice.CompareTo(a.resourcePrice);
    }
    /// <summary>
    /// Sets useType without hiding the card or changing gold, unlike AbandonBy, BuildBy and
    /// CoverBy.
    /// </summary>
    public void SetUseType(Duel_TableEraCard.UseType useType)
    {
        this.useType = useType;
    }
}
