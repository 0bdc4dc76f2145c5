/*
 * Manages the face-down draw pile and the dealing animation. Start caches the pile card size.
 * InitReadyRootCard rebuilds the pile from plain back images. InitPlayerRootCard deals each
 * player's first hand card one at a time, and Choupai deals a single card from the top. Each deal
 * swaps a pile image for a real card prefab and tweens it to the local hand, flipping it face up,
 * or to another player's seat, leaving it face down. InitRemoveCard separately lays out the
 * removed cards.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LLReadyCardRootController : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so building cards before Start runs gives them zero size.
    /// </summary>
    Vector2 size = Vector2.zero;

    [SerializeField] private Sprite bg;

    private void Start()
    {
        LLGame game = LLGame.GetLLGameScript();
        // For example, card size 200x300 at ready scale 0.5x0.5 gives 100x150; the Vector3's z is
        // dropped.
        size = new Vector3(game.CardSize.x * game.ReadyCardScale.x, game.CardSize.y * game.ReadyCardScale.y);
    }

    /// <summary>
    /// The pile holds cardCodesCount plus every card already in players' hands, so those can be
    /// dealt from it afterwards: 10 with two hands of one card each gives 12 images.
    /// </summary>
    public void InitReadyRootCard(int cardCodesCount)
    {
        ClearReadyRoot();

        foreach (var item in LLData.Instance().allPlayerData)
        {
            cardCodesCount += item.playerhandcard.Count;
        }
        for (int i = 0; i < cardCodesCount; i++)
        {
            GameObject image = new GameObject("card", typeof(Image));
            image.GetComponent<RectTransform>().sizeDelta = size;
            image.GetComponent<Image>().sprite = bg;
            image.GetComponent<Image>().raycastTarget = false;
            image.transform.SetParent(transform, false);
            // Each new image goes first among the siblings, so the last child is the top of the
            // pile that ChoupaiOneCard takes.
            image.transform.SetAsFirstSibling();
        }
        // The layout is rebuilt at once so each image has its final localPosition, which
        // ChangeImageToPrefab copies.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    public void InitRemoveCard()
    {
        List<int> cards = LLData.Instance().removecard;
        List<int> cardForTwo = LLData.Instance().removecardfortwo;
        LLGame game = LLGame.GetLLGameScript();
        Transform removeCardRoot = game.removeCardRoot.Find("RemoveCard");
        Transform removeCardForTwoRoot = game.removeCardRoot.Find("RemoveCardForTwo");
        // Cards in removecard are rotated 90 degrees about Y with their back image enabled;
        // removecardfortwo cards below keep identity rotation and the prefab's back state.
        foreach (int cardCode in cards)
        {
            string cardName = LL_Static_Data.GetCardPrefabName(cardCode);
            GameObject cardGo = Instantiate(game.GetCardPrefab(cardName), removeCardRoot.position,
                Quaternion.Euler(0, 90f, 0), removeCardRoot);
            cardGo.name = cardName;
            cardGo.transform.Find("ImageBack").gameObject.SetActive(true);
            cardGo.GetComponent<Image>().raycastTarget = false;
            cardGo.GetComponent<RectTransform>().sizeDelta = size;
        }

        foreach (int cardCode in cardForTwo)
        {
            string cardName = LL_Static_Data.GetCardPrefabName(cardCode);
            GameObject cardGo = Instantiate(game.GetCardPrefab(cardName), removeCardForTwoRoot.position,
                Quaternion.identity, removeCardForTwoRoot);
            cardGo.name = cardName;
            cardGo.GetComponent<Image>().raycastTarget = false;
            cardGo.GetComponent<RectTransform>().sizeDelta = size;
        }
    }

    public void ClearReadyRoot()
    {
        // Destroy is deferred, so DetachChildren is what drops childCount to zero at once; without
        // it, images added right after would be indexed among the old ones.
        foreach (Transform item in transform)
        {
            Destroy(item.gameObject);
        }
        transform.DetachChildren();
    }

    public void InitPlayerRootCard(System.Action callback = null)
    {
        // Maps each userid to the first card in that player's hand, skipping empty hands; a
        // repeated userid would make Add throw.
        Dictionary<int, int> dic = new Dictionary<int, int>();
        foreach (var item in LLData.Instance().allPlayerData)
        {
            if (item.playerhandcard.Count <= 0)
                continue;
            dic.Add(item.userid, item.playerhandcard[0]);
        }
        if (dic.Count == 0)
        {
            if (callback != null)
                callback();
            return;
        }
        List<Transform> imgList = new List<Transform>();
        // Collects images from the top of the pile downward and stops before child 0, so the
        // bottom image is never dealt here: 5 children give 4 entries.
        for (int i = transform.childCount - 1; i > 0; i--)
        {
            imgList.Add(transform.GetChild(i));
        }
        // If the pile is too short, an error is logged and the callback still runs, so the caller
        // is not left waiting.
        if (imgList.Count < dic.Count)
        {
            Debug.LogError("发牌数超出牌堆");
            if (callback != null)
                callback();
            return;
        }
        StartCoroutine(IInitCard(dic, imgList, callback));
    }

    IEnumerator IInitCard(Dictionary<int, int> dic, List<Transform> transList, System.Action callback)
    {
        WaitForSeconds waitTime = new WaitForSeconds(0.5f);
        int i = 0;
        foreach (KeyValuePair<int, int> item in dic)
        {
            // Deals one card every 0.5 seconds in dictionary order using the i-th image from the
            // top; only the last deal receives the callback, so with 3 players it fires after the
            // third card lands.
            ChoupaiOneCard(item.Key, item.Value, transList[i], i < dic.Count - 1 ? null : callback);
            i++;
            yield return waitTime;
        }
    }

    public GameObject ChangeImageToPrefab(int cardCode, Transform childTrans)
    {
        LLGame game = LLGame.GetLLGameScript();
        string cardName = LL_Static_Data.GetCardPrefabName(cardCode);
        // The card is created under the pile root at the image's position, edge-on at 90 degrees
        // about Y with its back showing.
        GameObject cardGo = Instantiate(game.GetCardPrefab(cardCode), transform, false);
        cardGo.transform.localRotation = Quaternion.Euler(0, 90f, 0);
        cardGo.transform.localPosition = childTrans.localPosition;
        RectTransform childTransRect = childTrans.GetComponent<RectTransform>();
        // Uniform scale matching the image's displayed width: an image 100 wide at scale 1 with a
        // card width of 200 gives 0.5.
        float size = childTransRect.localScale.x * childTransRect.sizeDelta.x / game.CardSize.x;
        cardGo.transform.localScale = new Vector3(size, size, size);
        cardGo.transform.Find("ImageBack").gameObject.SetActive(true);
        cardGo.name = cardName;
        // The temporary canvas layer and layout element are removed by the completion handlers in
        // ChoupaiOneCard.
        LLGame.GetLLGameScript().AddLayer(cardGo.transform);
        LLGame.GetLLGameScript().AddLayoutElement(cardGo.transform);
        return cardGo;
    }

    public void Choupai(int userId, int cardCode, System.Action callback = null)
    {
        ChoupaiOneCard(userId, cardCode, null, callback);
    }

    private void ChoupaiOneCard(int userId, int cardCode, Transform childImage, System.Action callback = null)
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);
        float time = 1f;
        if (null == childImage)
        {
            // Without an explicit image, the top of the pile is used.
            childImage = transform.GetChild(transform.childCount - 1);
        }

        LLGame llGame = LLGame.GetLLGameScript();
        GameObject cardGo = ChangeImageToPrefab(cardCode, childImage);
        // The image is destroyed only after its position and size have been copied into the card.
        Destroy(childImage.gameObject);

        if (userId == NetManager.Instance().userData.userid)
        {
            Transform selfHanCardRoot = llGame.handCardRoot;
            LLHandCardRoot handCtrl = selfHanCardRoot.GetComponent<LLHandCardRoot>();
            Vector3 scale = llGame.HandCardScale;
            Vector3 handCardPosition = handCtrl.GetHandCardPosition();

            // An existing hand card slides to the first two-card slot to make room before the new
            // card is parented.
            if (handCtrl.transform.childCount >= 1)
            {
                handCtrl.transform.GetChild(0).DOLocalMove(handCtrl.twoCard1Position, 0.5f);
            }

            cardGo.transform.SetParent(selfHanCardRoot, true);
            Sequence seq = DOTween.Sequence();
            Transform back = cardGo.transform.Find("ImageBack");
            // Move and scale take 1 second. The back turns to 90 degrees over the first half and
            // is then hidden, while the card turns from 90 to 0 over the second half, revealing
            // its face.
            seq.Append(cardGo.transform.DOLocalMove(handCardPosition, time).SetEase(Ease.InOutSine));
            seq.Join(cardGo.transform.DOScale(scale, time));
            seq.Join(back.DORotate(Vector3.up * 90, time / 2).OnComplete(() => { back.gameObject.SetActive(false); }));
            seq.Insert(time / 2, cardGo.transform.DORotate(Vector3.zero, time / 2));

            seq.OnComplete(() =>
            {
                // After the flip, the card gets a collider, loses its temporary layout element and
                // canvas, and each hand card's rest position is set for a one- or two-card hand.
                BoxCollider2D bc = cardGo.GetComponent<BoxCollider2D>();
                if (bc == null)
                {
                    bc = cardGo.AddComponent<BoxCollider2D>();
                }
                bc.size = llGame.CardColliderSize;

                if (cardGo.GetComponent<LayoutElement>())
                    Destroy(cardGo.GetComponent<LayoutElement>());

                if (cardGo.GetComponent<Canvas>())
                    Destroy(cardGo.GetComponent<Canvas>());

                if (handCtrl.transform.childCount == 2)
                {
                    handCtrl.transform.GetChild(0).GetComponent<LLCard>().cardBeginPosition =
                        handCtrl.twoCard1Position;
                    handCtrl.transform.GetChild(1).GetComponent<LLCard>().cardBeginPosition =
                        handCtrl.twoCard2Position;
                }
                else if (handCtrl.transform.childCount == 1)
                {
                    handCtrl.transform.GetChild(0).GetComponent<LLCard>().cardBeginPosition = handCtrl.oneCardPosition;
                }
                back.localRotation = Quaternion.Euler(0, 90f, 0);
                if (callback != null)
                    callback();
            });
        }
        else
        {
            int index = LLData.GetPlayerIndex(userId);
            // Unknown users end the deal here without running the callback, leaving the created
            // card in place.
            if (index < 0)
                return;
            Transform playerRoot = LLGame.GetLLGameScript().playerRoot;
            Transform playerCardTransform = playerRoot.GetChild(index).Find("PlayerCard");
            Vector3 playerCardPosition = playerRoot.GetComponent<LLPlayerRoot>().GetPlayerCardPosition(index);
            Vector3 playerCardScale = LLGame.GetLLGameScript().PlayerRootCardScale;

            cardGo.transform.SetParent(playerCardTransform, true);
            Sequence seq = DOTween.Sequence();
            // Other players' cards only move and scale, so their back stays visible.
            seq.Append(cardGo.transform.DOLocalMove(playerCardPosition, time));
            seq.Join(cardGo.transform.DOScale(playerCardScale, time));
            seq.OnComplete(() =>
            {
                if (cardGo.GetComponent<LayoutElement>())
                    UnityEngine.Object.Destroy(cardGo.GetComponent<LayoutElement>());
                if (cardGo.GetComponent<Canvas>())
                    UnityEngine.Object.Destroy(cardGo.GetComponent<Canvas>());
                if (callback != null)
                    callback();
            });
        }
    }
}
