/*
 * Play runs a coroutine through the game that shows one card image, taken from the sprite manager.
 * The card grows to 1.5 times its size in the first half of costTime, then moves while shrinking
 * back to the panel's BuildCards child, or to the panel itself if that child is missing. During
 * the first half, coins leave the player's avatar for the table. The player's data changes and the
 * finish callback runs only after the card tween ends, and both still run when no panel is found.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A building flies from a player's hand to the player's city while its price goes to the table.
/// The card leaves the hand, the cost is paid and the building's value is scored; the finish
/// event then adds the building to the city.
/// </summary>
public class Cita_AnimCardBuild
{
    public delegate void EventOnAnimFinish(int userid, int cardid);
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime = 0.8f;

    private Cita_Game game = null;
    private int userid = -1;
    private int cardid = -1;
    private int cost = 0;

    public Cita_AnimCardBuild(Cita_Game game, int userid, int cardid, int cost, EventOnAnimFinish eventOnAnimFinish)
    {
        this.game = game;
        this.userid = userid;
        this.cardid = cardid;
        this.cost = cost;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Cita_PanelPlayer panelPlayer = game.GetPanelPlayerByUserid(userid);
        Cita_PlayerData playerData = game.GetPlayerDataByUserid(userid);
        if (panelPlayer != null)
        {
            Transform cvs = GameObject.Find("Canvas").transform;
            Transform transBuildCards = panelPlayer.transform.Find("Content/BuildCards");
            Vector3 toPosition = transBuildCards != null ? transBuildCards.position : panelPlayer.transform.position;

            GameObject objectCard = Object.Instantiate(game.resourceRoot.prefab_AnimCard);
            objectCard.transform.SetParent(cvs);
            objectCard.transform.position = panelPlayer.transform.position;
            objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);
            objectCard.GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(cardid);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(objectCard.transform.DOScale(objectCard.transform.localScale * 1.5f, costTime / 2));
            sequence.Append(objectCard.transform.DOMove(toPosition, costTime / 2));
            // The target scale is read now, before the first tween has run, so the card returns to
            // its spawn size.
            sequence.Join(objectCard.transform.DOScale(objectCard.transform.localScale, costTime / 2));

            // Coin i leaves 0.1 s × i late; with cost 7 only five fly, and the fifth lands at 0.4
            // + 0.4 = 0.8 s, the same moment the card wait ends.
            for (int i = 0; i < cost && i < 5; i++)
            {
                GameObject objectCoin = Object.Instantiate(game.resourceRoot.prefab_AnimCoin);
                objectCoin.transform.SetParent(cvs);
                objectCoin.transform.position = panelPlayer.imageSkin.transform.position;
                objectCoin.transform.localScale = Vector3.Scale(objectCoin.transform.localScale, cvs.localScale);
                objectCoin.transform.DOMove(game.panelTable.transform.position, costTime / 2).SetDelay(0.1f * i);
                Object.Destroy(objectCoin, costTime / 2 + 0.1f * i);
            }

            yield return new WaitForSeconds(costTime);
            Object.Destroy(objectCard);
        }

        if (playerData != null)
        {
            playerData.cards.Remove(cardid);
            playerData.coin -= cost;
            // Coins drop by the cost passed in, while score rises by the cost held in the card's
            // data.
            playerData.score += Cita_CardHelper.Instance().GetCardDataByID(cardid).cost;
        }
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(userid, cardid);
        }
    }
}
