/*
 * Lays out the hand cards parented under this transform, and animates the revealed hand card to a
 * player's seat and then into the discard pile. ShowHandCardAndMoveToAbandon takes the first child
 * card, reparents it under that player's ShowCardRoot and holds it there. It then hands the card
 * to MoveShownHandCardToAbandon, which flies it to the abandon pile's TopImage and destroys it.
 * callBack runs on every exit path, early returns included, so a caller can chain on it.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class LLHandCardRoot : MonoBehaviour
{
    public Vector3 oneCardPosition;
    public Vector3 twoCard1Position;
    public Vector3 twoCard2Position;

    private Transform playOutCardTrans; // 点击出的牌的变换
    public Transform PlayOutCardTrans
    {
        get { return playOutCardTrans; }
        set { playOutCardTrans = value; }
    }

    void Start()
    {
    }
    
    /// <summary>
    /// With one child, the card goes to oneCardPosition; with two or more, child 0 goes to
    /// twoCard1Position and every later child to twoCard2Position, each over 0.2 s.
    /// </summary>
    public void RefreshHandCardLayout()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform ht = transform.GetChild(i);

            if (transform.childCount == 1)
            {
                ht.transform.DOLocalMove(oneCardPosition, 0.2f);
            }
            else
            {
                ht.transform.DOLocalMove(i == 0 ? twoCard1Position : twoCard2Position, 0.2f);
            }
        }
    }

    /// <summary>
    /// Returns where the next card should land: oneCardPosition for an empty hand, otherwise the
    /// second slot.
    /// </summary>
    public Vector3 GetHandCardPosition()
    {
        int childCount = transform.childCount;
        if (childCount == 0)
        {
            return oneCardPosition;
        }
        else
        {
            return twoCard2Position;
        }
    }

    public void ShowHandCardAndMoveToAbandon(System.Action callBack = null)
    {
        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            if (callBack != null)
            {
                callBack();
            }

            return;
        }
        
        int userid = NetManager.Instance().userData.userid;
        // In Watch mode, the seat is looked up for the watched user instead of the local account.
        if (LLData.runMode == LLRunMode.Watch)
        {
            userid = LLData.Instance().watchUserid;
        }

        int curRoomMemberIndex = LLData.GetPlayerIndex(userid);
        
        if (transform.childCount == 0)
        {
            if (callBack != null)
            {
                callBack();
            }
            return;
        }

        Transform cardTrans = this.transform.GetChild(0);

        // 删除boxCollider2D 防止影响ontriggerenter
        if (cardTrans.GetComponent<BoxCollider2D>() != null)
        {
            GameObject.Destroy(cardTrans.GetComponent<BoxCollider2D>());
        }
        
        LLGame lLGame = LLGame.GetLLGameScript();
        Canvas cardCanvas = lLGame.AddLayer(cardTrans);

        // curRoomMemberIndex is used directly as a child index of playerRoot.
        Transform mineRoot = llGame.playerRoot.GetChild(curRoomMemberIndex);
        
        // 设置手牌到玩家身上
        cardTrans.SetParent(mineRoot.Find("ShowCardRoot"));

        // The move to the seat centre and the scale run together for 0.5 s, then a 2 s hold, so
        // the discard flight starts about 2.5 s later.
        Sequence seq = DOTween.Sequence();
        seq.Join(cardTrans.DOLocalMove(Vector3.zero, 0.5f));
        seq.Join(cardTrans.DOScale(LLGame.GetLLGameScript().SingleCardOnPlayerScale, 0.5f));
        seq.AppendInterval(2);
        seq.OnComplete(()=>
        {
            MoveShownHandCardToAbandon(cardTrans, cardCanvas, callBack);
        });
    }

    // 手牌移动到弃牌位置
    public void MoveShownHandCardToAbandon(Transform cardTrans, Canvas cardCanvas, System.Action callBack = null)
    {
        LLGame lLGame = LLGame.GetLLGameScript();

        if (lLGame == null)
        {
            if (callBack != null)
            {
                callBack();
            }
            return;
        }

        Sequence seq = DOTween.Sequence();

        // DOMove targets the TopImage world position because the card sits under a different
        // parent.
        seq.Append(cardTrans.DOMove(LLGame.GetLLGameScript().abandonCardRoot.Find("TopImage").position, 0.5f));
        seq.Join(cardTrans.DOScale(lLGame.AbandonCardScale, 0.5f));
        seq.OnComplete(
            ()=>
            {
                // The Canvas added earlier is destroyed, then the card is destroyed immediately,
                // so no card object is left when callBack runs.
                cardTrans.SetParent(lLGame.abandonCardRoot.Find("TopImage"), false);
                Destroy(cardCanvas);
                GameObject.DestroyImmediate(cardTrans.gameObject);

                if (callBack != null)
                {
                    callBack();
                }
            }
        );
    }
}
