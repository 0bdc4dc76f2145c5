/*
 * Plays the recycle-trader-card animation for one player as a coroutine on a host MonoBehaviour.
 * It plays a sound first. When the action id is 2 and the player is the master user, it moves that
 * player's used trader cards back into the hand, refreshes both panel views, and fades the
 * returned cards in one after another. After that, the finish callback, if one was given, receives
 * the stored userid and action data.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Spice_AnimRecycleTraderCard
{
    public delegate void EventOnAnimFinish(int userid, Spice_ActionData actionData);

    public EventOnAnimFinish eventOnAnimFinish;
    MonoBehaviour monoBehaviour;
    int userid;
    Spice_ActionData actionData;

    public Spice_AnimRecycleTraderCard(MonoBehaviour monoBehaviour, int userid, Spice_ActionData actionData, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.actionData = actionData;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        // The coroutine runs on the supplied MonoBehaviour, so disabling or destroying that object
        // stops it before the callback fires.
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_trader_card_recycle");

        bool isMasterUser = (userid == Spice_Game.Instance().GetMasterUserid());
        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        if (actionData.actionid == 2 && isMasterUser)
        {
            // The copy is needed because the list is cleared next, and the copy is the only record
            // of which card IDs to move and animate.
            List<int> tempUsedTraderCards = new List<int>(playerData.usedTraderCards);
            playerData.usedTraderCards.Clear();
            panelPlayer.UpdateUsedTraderCards();
            playerData.traderCards.AddRange(tempUsedTraderCards);
            panelPlayer.UpdateHandTraderCards();
            List<Spice_HandTraderCard> handTraderCardList = panelPlayer.GetHandTraderCardList();
            // Every returned card is hidden first so none appears before its turn in the staggered
            // fade.
            foreach (Spice_HandTraderCard handTraderCard in handTraderCardList)
            {
                // Cards are matched by ID, so a card already in hand with the same ID is animated
                // too.
                if (tempUsedTraderCards.Contains(handTraderCard.GetCardData().ID))
                {
                    handTraderCard.gameObject.SetActive(false);
                }
            }
            foreach (Spice_HandTraderCard handTraderCard in handTraderCardList)
            {
                if (tempUsedTraderCards.Contains(handTraderCard.GetCardData().ID))
                {
                    handTraderCard.gameObject.SetActive(true);
                    Image imageCard = handTraderCard.GetComponent<Image>();
                    // Alpha starts at 0 so the 0.1 s tween rises from invisible.
                    imageCard.color = new Color32((byte)255, (byte)255, (byte)255, (byte)0);
                    imageCard.DOFade(1.0f, 0.1f);
                    Transform transRegion = handTraderCard.transform.Find("Region");
                    for (int i = 0; i < transRegion.childCount; ++i)
                    {
                        Image imageRegion = transRegion.GetChild(i).GetComponent<Image>();
                        imageRegion.color = new Color32((byte)255, (byte)255, (byte)255, (byte)0);
                        imageRegion.DOFade(1.0f, 0.1f);
                    }
                    // Waiting once per returned card staggers the fades, so three cards take about
                    // 0.3 s.
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(userid, actionData);
        }

    }
}
