/*
 * Flips a table era card from back to front with a two-stage rotation. The first stage turns it
 * edge-on, and the front face is swapped in while it is invisible. The second stage finishes the
 * turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Duel_AnimTurnEraCard{
  
    private MonoBehaviour monoBehaviour;
    private Duel_TableEraCard tableEraCard;

    public Duel_AnimTurnEraCard(MonoBehaviour monoBehaviour, Duel_TableEraCard tableEraCard)
    {
        this.monoBehaviour = monoBehaviour;
        this.tableEraCard = tableEraCard;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        // Unity's object truth test skips the animation when the card reference is null or
        // destroyed.
        if (tableEraCard)
        {
            //第一步先单纯的旋转至90度
            Tweener t1 = tableEraCard.transform.DOLocalRotate(new Vector3(0, -90, 0), 0.5f); ;
            t1.onComplete = OnAnim1Complete;
            yield return null;
        }
    }

    void OnAnim1Complete()
    {
        //这里翻转图片
        tableEraCard.eraCard.DisplayFront(true);

        //第二步从90到180与0度重合
        tableEraCard.transform.Rotate(new Vector3(0, -180, 0));
        tableEraCard.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
    }
}
