/*
 * Keeps the table's fixed slots for trader cards, score cards and coin markers in step with a
 * Spice_TableData snapshot, and animates cards sliding along when one is taken. The update methods
 * map data entry i to slot i, showing slots that have data and dismissing the rest. The two
 * animation coroutines hide slots from the taken index onward and fly temporary copies from each
 * later slot to the one before it over 0.5 s. Then they play a come-out animation for the sixth
 * trader card or fifth score card, if there is one, destroy the copies and redraw the slots from
 * the data. They build the copies from card data still held by the slots, so they must start
 * before any redraw with the new data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Spice_PanelTable : MonoBehaviour {
    public List<Spice_TableTraderCard>      tableTraderCardList;
    public List<Spice_TableScoreCard>       tableScoreCardList;
    public Transform                        transPos0GoldCoin;
    public Transform                        transPos0SilverCoin;
    public Transform                        transPos1SilverCoin;

    #region UpdateUI
    public void UpdateTableUI(Spice_TableData tableData) {
        UpdateTableTraderCards(tableData.traderCards);
        UpdateTableScoreCards(tableData.scoreCards);
        UpdateTableCoins(tableData, true);
    }

    /// <summary>
    /// Cards can be enabled only for the master user: if the caller asks to enable them, enable
    /// becomes false for everyone else.
    /// </summary>
    public void UpdateCardState(Spice_TableData tableData, bool enable) {
        int myUserid = Spice_Game.Instance().GetCurrentUserid();
        int masterUserid = Spice_Game.Instance().GetMasterUserid();
        if (enable) {
            enable = myUserid == masterUserid;
        }
        
        // Only slots that have data get a state update, and slots past the data count keep
        // whatever state they had.
        for (int i = 0; i < tableTraderCardList.Count; i++) { // 桌上的交易牌
            if (i < tableData.traderCards.Count) {
                tableTraderCardList[i].UpdateState(enable);
            }
        }

        for (int i = 0; i < tableScoreCardList.Count; i++) { // 桌上的分数牌
            if (i < tableData.scoreCards.Count) {
                tableScoreCardList[i].UpdateState(enable);
            }
        }
    }

    /// <summary>
    /// Slots past the end of traderCards are dismissed, so an empty list hides every trader slot.
    /// </summary>
    public void UpdateTableTraderCards(List<Spice_TableTraderCardData> traderCards) {
        for (int i = 0; i < tableTraderCardList.Count; i++) {
            Spice_TableTraderCard tableTraderCard = tableTraderCardList[i];
            if (i < traderCards.Count) {
                tableTraderCard.InitTableCard(traderCards[i], i);
                tableTraderCard.Show();
            } else {
                tableTraderCard.Dismiss();
            }
        }
    }

    public void UpdateTableScoreCards(List<int> scoreCards) {
        for (int i = 0; i < tableScoreCardList.Count; i++) {
            Spice_TableScoreCard tableScoreCard = tableScoreCardList[i];
            if (i < scoreCards.Count) {
                tableScoreCard.InitTableCard(scoreCards[i], i);
                tableScoreCard.Show();
            } else {
                tableScoreCard.Dismiss();
            }
        }
    }

    /// <summary>
    /// Gold, when present, always takes position 0, and silver then moves to position 1. For
    /// example, gold 2 and silver 3 show "2" at gold position 0 and "3" at silver position 1. Gold
    /// 0 and silver 3 show "3" at silver position 0. Each count label is the child named "Text"
    /// under its marker.
    /// </summary>
    public void UpdateTableCoins(Spice_TableData tableData, bool isShow) {
        if (isShow) {
            if (tableData.goldCoinNum > 0) {
                Text textGoldCoin = transPos0GoldCoin.Find("Text").GetComponent<Text>();
                textGoldCoin.text = tableData.goldCoinNum.ToString();
                transPos0GoldCoin.gameObject.SetActive(true);
                // Silver position 0 shares its place with gold, so it is hidden while gold is
                // shown.
                transPos0SilverCoin.gameObject.SetActive(false);

                if (tableData.silverCoinNum > 0) {
                    Text textSilverCoin1 = transPos1SilverCoin.Find("Text").GetComponent<Text>();
                    textSilverCoin1.text = tableData.silverCoinNum.ToString();
                    transPos1SilverCoin.gameObject.SetActive(true);
                } else {
                    transPos1SilverCoin.gameObject.SetActive(false);
                }
            } else {
                transPos0GoldCoin.gameObject.SetActive(false);
                // With no gold, silver uses position 0 and the position-1 marker is always hidden.
                transPos1SilverCoin.gameObject.SetActive(false);
                if (tableData.silverCoinNum > 0) {
                    Text textSilverCoin0 = transPos0SilverCoin.Find("Text").GetComponent<Text>();
                    textSilverCoin0.text = tableData.silverCoinNum.ToString();
                    transPos0SilverCoin.gameObject.SetActive(true);
                } else {
                    transPos0SilverCoin.gameObject.SetActive(false);
                }
            }
        } else {
            transPos0GoldCoin.gameObject.SetActive(false);
            transPos0SilverCoin.gameObject.SetActive(false);
            transPos1SilverCoin.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Animation
    /// <summary>
    /// toPosIndex is the slot that was emptied, and tableData is the table after the change. The
    /// coroutine redraws the slots from it when it ends.
    /// </summary>
    public void PlayAnimTraderCardsMove(int toPosIndex, Spice_TableData tableData) {
        StartCoroutine(AnimTraderCardsMove(toPosIndex, tableData));
    }

    public void PlayAnimScoreCardsMove(int toPosIndex, Spice_TableData tableData) {
        StartCoroutine(AnimScoreCardsMove(toPosIndex, tableData));
    }

    IEnumerator AnimTraderCardsMove(int toPosIndex, Spice_TableData tableData) {
        Transform cvs = GameObject.Find("Canvas").transform;
        List<GameObject> tempObjectTableTraderCards = new List<GameObject>();
        for (int i = 0; i < tableTraderCardList.Count; i++) {
            // Every slot from toPosIndex onward is hidden, so the copies below are the only cards
            // visible in that range while they move.
            if (i >= toPosIndex) {
                tableTraderCardList[i].Dismiss();
            }

            // A copy is made for each slot after toPosIndex up to the new card count. For example,
            // with toPosIndex 1 and three cards left, slots 2 and 3 get copies that fly to slots 1
            // and 2.
            if (i > toPosIndex && i <= tableData.traderCards.Count) { 
                GameObject go = Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
                go.transform.SetParent(transform);
                go.transform.position = tableTraderCardList[i].transform.parent.position;
                // SetParent above keeps the copy's world scale, which shrinks its local scale by
                // the parent's scale under a scaled canvas. Multiplying by the canvas scale
                // counters that.
                go.transform.localScale = Vector3.Scale(go.transform.localScale, cvs.localScale);
                Spice_TableTraderCard tableTraderCard = go.transform.GetComponent<Spice_TableTraderCard>();
                tableTraderCard.InitCommonCard(tableTraderCardList[i].GetTableTraderCardData()); // 初始化一个跟数据相同的交易牌对象
                
                go.transform.DOMove(tableTraderCardList[i - 1].transform.parent.position, 0.5f); // 初始化完成后，移动其到前一个位置
                
                tempObjectTableTraderCards.Add(go); // 加入到临时队列
            }
        }

        // This waits out the 0.5 s DOMove before the come-out animation starts.
        yield return new WaitForSeconds(0.5f);

        // Index 5 is the sixth card. It is the one that has just entered the table, so it is the
        // only card given a come-out animation.
        if (tableData.traderCards.Count >= 6) {
            Spice_TableTraderCardData tableTraderCardData = tableData.traderCards[5];
            Spice_AnimCardComeOut animCardComeOut = new Spice_AnimCardComeOut(this, tableTraderCardData.ID, null);
            animCardComeOut.Play();
            yield return new WaitForSeconds(animCardComeOut.costTime);
        }

        // 临时交易牌队列中的交易牌都是从正确目标位置飞出去的，所以不动它们就行，直接删除即可
        for (int i = 0; i < tempObjectTableTraderCards.Count; i++) {
            Destroy(tempObjectTableTraderCards[i]);
        }

        // The copies sit where the real cards will now be drawn, so destroying them and redrawing
        // makes the swap seamless.
        UpdateTableTraderCards(tableData.traderCards);
    }

    /// <summary>
    /// This mirrors AnimTraderCardsMove for score cards. Here the data entries are plain IDs, and
    /// the newcomer is the fifth card, at index 4.
    /// </summary>
    IEnumerator AnimScoreCardsMove(int toPosIndex, Spice_TableData tableData) {
        Transform cvs = GameObject.Find("Canvas").transform;
        List<GameObject> tempObjectTableScoreCards = new List<GameObject>();
        for (int i = 0; i < tableScoreCardList.Count; i++) {
            if (i >= toPosIndex) {
                tableScoreCardList[i].Dismiss();
            }
            
            // As with trader cards, a copy is made for each slot after toPosIndex up to the new
            // count. Each copy flies to the previous slot.
            if (i > toPosIndex && i <= tableData.scoreCards.Count) {
                GameObject go = Instantiate(Spice_PrefabsManager.Instance().tableScoreCard);
                go.transform.SetParent(transform);
                go.transform.position = tableScoreCardList[i].transform.parent.position;
                go.transform.localScale = Vector3.Scale(go.transform.localScale, cvs.localScale);
                Spice_TableScoreCard tableScoreCard = go.transform.GetComponent<Spice_TableScoreCard>();
                tableScoreCard.InitCommonCard(tableScoreCardList[i].GetTableScoreCardData().ID); // 初始化一个跟数据相同的分数牌对象
                
                go.transform.DOMove(tableScoreCardList[i - 1].transform.parent.position, 0.5f); // 初始化完成后，移动其到前一个位置
                
                tempObjectTableScoreCards.Add(go); // 加入到临时队列
            }
        }

        yield return new WaitForSeconds(0.5f);

        // The come-out runs only when a fifth score card exists. The coroutine waits for costTime
        // so the copies stay until it ends.
        if (tableData.scoreCards.Count >= 5) {
            int tableScoreCardData = tableData.scoreCards[4];
            Spice_AnimCardComeOut animCardComeOut = new Spice_AnimCardComeOut(this, tableScoreCardData, null);
            animCardComeOut.Play();
            yield return new WaitForSeconds(animCardComeOut.costTime);
        }

        // 临时分数牌队列中的分数牌都是从正确目标位置飞出去的，所以不动它们就行，直接删除即可
        for (int i = 0; i < tempObjectTableScoreCards.Count; i++) {
            Destroy(tempObjectTableScoreCards[i]);
        }

        UpdateTableScoreCards(tableData.scoreCards);
    }
    #endregion
}
