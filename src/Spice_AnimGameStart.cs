/*
 * Plays the deal at game start. Every trader and score slot on the table is hidden, and one
 * temporary card is spawned on the canvas for each entry in the table data. All copies glide from
 * a deck point to their slots in one second. The copies are then destroyed, every real slot is
 * shown again, and the callback receives the same table data. The caller's MonoBehaviour runs the
 * coroutine, so the animation stops if that object is disabled.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spice_AnimGameStart
{
    public delegate void EventOnAnimFinish(Spice_TableData tableData);
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime;

    private MonoBehaviour monoBehaviour = null;
    private Spice_TableData tableData;

    private List<Spice_TableTraderCard> tableTraderCardList;
    private List<Spice_TableScoreCard> tableScoreCardList;

    public Spice_AnimGameStart(MonoBehaviour monoBehaviour, Spice_TableData tableData, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.eventOnAnimFinish = eventOnAnimFinish;
        this.tableData = tableData;

        this.tableTraderCardList = new List<Spice_TableTraderCard>();
        this.tableScoreCardList = new List<Spice_TableScoreCard>();
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Transform cvs = GameObject.Find("Canvas").transform;

        Spice_PanelTable panelTable = Spice_Game.Instance().panelTable;
        // Hiding the real slots keeps them from showing under the moving copies. The loops after
        // the wait show all of them again, including slots with no matching data.
        foreach (Spice_TableTraderCard tableTraderCard in panelTable.tableTraderCardList)
        {
            tableTraderCard.gameObject.SetActive(false);
        }
        foreach (Spice_TableScoreCard tableScoreCard in panelTable.tableScoreCardList)
        {
            tableScoreCard.gameObject.SetActive(false);
        }

        // Cards are spawned from last to first, so list index i holds traderCards[Count - 1 - i].
        // Each SetParent makes the copy the last sibling, so the card for slot 0 is created last
        // and draws on top of the starting stack.
        for (int i = tableData.traderCards.Count - 1; i >= 0; --i)
        {
            // Every copy starts at the sixth trader slot's parent, so the panel needs at least six
            // trader slots; the score loop likewise needs five score slots.
            Transform transCard6 = panelTable.tableTraderCardList[5].transform.parent;
            GameObject objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
            objectCard.transform.SetParent(cvs);
            objectCard.transform.position = transCard6.position;
            // SetParent divides the local scale by the canvas scale to keep the world scale;
            // multiplying by the canvas scale restores the prefab's local scale.
            objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);

            Spice_TableTraderCard tableTraderCard = objectCard.transform.GetComponent<Spice_TableTraderCard>();
            tableTraderCard.InitCommonCard(tableData.traderCards[i]);
            tableTraderCardList.Add(tableTraderCard);
        }

        for (int i = tableData.scoreCards.Count - 1; i >= 0; --i)
        {
            Transform transCard5 = panelTable.tableScoreCardList[4].transform.parent;
            int cardid = tableData.scoreCards[i];
            GameObject objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableScoreCard);
            objectCard.transform.SetParent(cvs);
            objectCard.transform.position = transCard5.position;
            objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);

            Spice_TableScoreCard tableScoreCard = objectCard.transform.GetComponent<Spice_TableScoreCard>();
            tableScoreCard.InitCommonCard(cardid);
            tableScoreCardList.Add(tableScoreCard);
        }

        for (int i = 0; i < tableTraderCardList.Count; i++)
        {
            Spice_TableTraderCard tableTraderCard = tableTraderCardList[i];
            // Reversing the index undoes the reversed spawn order. With 6 trader cards, list[0]
            // holds traderCards[5] and moves to slot 5, so traderCards[k] lands in slot k. The
            // data must not hold more cards than the panel has slots.
            Transform transPlace = panelTable.tableTraderCardList[tableTraderCardList.Count - i - 1].transform.parent;
            tableTraderCard.transform.DOMove(transPlace.position, 1);
        }

        for (int i = 0; i < tableScoreCardList.Count; i++)
        {
            Spice_TableScoreCard tableScoreCard = tableScoreCardList[i];
            Transform transPlace = panelTable.tableScoreCardList[tableScoreCardList.Count - i - 1].transform.parent;
            tableScoreCard.transform.DOMove(transPlace.position, 1);
        }

        // The wait matches the one-second DOMove, so the copies are removed as they arrive.
        yield return new WaitForSeconds(1);

        foreach (Spice_TableTraderCard tableTraderCard in tableTraderCardList)
        {
            GameObject.Destroy(tableTraderCard.gameObject);
        }
        foreach (Spice_TableScoreCard tableScoreCard in tableScoreCardList)
        {
            GameObject.Destroy(tableScoreCard.gameObject);
        }

        foreach (Spice_TableTraderCard tableTraderCard in panelTable.tableTraderCardList)
        {
            tableTraderCard.gameObject.SetActive(true);
        }
        foreach (Spice_TableScoreCard tableScoreCard in panelTable.tableScoreCardList)
        {
            tableScoreCard.gameObject.SetActive(true);
        }

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(tableData);
        }
    }
}
