/*
 * Plays a short fade-in of one card over the table. Play starts a coroutine on the caller's
 * MonoBehaviour that builds a temporary copy of the card, fades it from transparent to opaque in
 * 0.5 seconds, destroys it and then calls the finish callback. The card's type picks the prefab
 * and the start point: type 3 builds a score card at the fifth score slot, and any other type
 * builds a trader card at the sixth trader slot.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spice_AnimCardComeOut
{
    public delegate void EventOnAnimFinish();
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime = 0.5f;

    private MonoBehaviour monoBehaviour = null;
    private int cardid = -1;

    /// <summary>
    /// The callback may be null; OnAnimFinish then skips it.
    /// </summary>
    public Spice_AnimCardComeOut(MonoBehaviour monoBehaviour, int cardid, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.cardid = cardid;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    /// <summary>
    /// The coroutine runs on the passed MonoBehaviour, so disabling or destroying that object stops
    /// the animation before the callback fires.
    /// </summary>
    public void Play()
    {
        monoBehaviour.StartCoroutine(CardComeOutStart());
    }

    private IEnumerator CardComeOutStart()
    {
        Transform cvs = GameObject.Find("Canvas").transform;
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);
        GameObject objectCard = null;
        if (cardData.type == 3)
        {
            // The copy starts at the position of the slot's parent transform, not the slot itself.
            Transform transCard5 = Spice_Game.Instance().panelTable.tableScoreCardList[4].transform.parent;
            objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableScoreCard);
            objectCard.transform.SetParent(cvs);
            objectCard.transform.position = transCard5.position;
            // SetParent keeps the world scale, which turns the local scale into prefab scale
            // divided by canvas scale. Multiplying by the canvas scale restores the prefab's own
            // local scale. For example, a prefab scale of 1 under a 0.5 canvas becomes 2 and then
            // 1 again.
            objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);

            Spice_TableScoreCard tableScoreCard = objectCard.transform.GetComponent<Spice_TableScoreCard>();
            tableScoreCard.InitCommonCard(cardData.ID);

            Image imageBg = objectCard.GetComponent<Image>();
            // Setting white with zero alpha removes any tint from the prefab and gives DOFade an
            // invisible starting point.
            imageBg.color = new Color32(255, 255, 255, 0);
            imageBg.DOFade(1.0f, 0.5f);

            Text textTip = objectCard.transform.Find("Text").GetComponent<Text>();
            textTip.color = new Color32(255, 255, 255, 0);
            textTip.DOFade(1.0f, 0.5f);

            Transform transRegion = objectCard.transform.Find("Region");
            for (int i = 0; i < transRegion.childCount; i++)
            {
                Image image = transRegion.GetChild(i).GetComponent<Image>();
                image.color = new Color32(255, 255, 255, 0);
                image.DOFade(1.0f, 0.5f);
            }
        }
        else
        {
            Transform transCard6 = Spice_Game.Instance().panelTable.tableTraderCardList[5].transform.parent;
            objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
            objectCard.transform.SetParent(cvs);
            objectCard.transform.position = transCard6.position;
            objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);

            Spice_TableTraderCard tableTraderCard = objectCard.transform.GetComponent<Spice_TableTraderCard>();
            tableTraderCard.InitCommonCard(new Spice_TableTraderCardData(cardData.ID));

            Image imageBg = objectCard.GetComponent<Image>();
            imageBg.color = new Color32(255, 255, 255, 0);
            imageBg.DOFade(1.0f, 0.5f);

            Transform transRegion = objectCard.transform.Find("Region");
            for (int i = 0; i < transRegion.childCount; i++)
            {
                Image image = transRegion.GetChild(i).GetComponent<Image>();
                image.color = new Color32(255, 255, 255, 0);
                image.DOFade(1.0f, 0.5f);
            }
        }

        // The wait equals the 0.5 s fades, so the copy is destroyed the moment it becomes fully
        // opaque.
        yield return new WaitForSeconds(0.5f);
        GameObject.Destroy(objectCard);
        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }
}
