/*
 * Flies the cards the winning bidder gained from the table to that player's info panel, then
 * reports completion through the callback given at construction. Play runs CardFlyStart as a
 * coroutine on the borrowed MonoBehaviour. For each table card, that coroutine removes it, spawns
 * a flying hand-card copy at its spot, and tweens the copy in an arc while shrinking it. Cards
 * leave 0.1 seconds apart, and the callback fires 1.2 seconds after the last one starts.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 竞拍成功 抢卡动画
/// </summary>
public class Art_AnimGainCard {

	public delegate void EventOnAnimFinish();
	public EventOnAnimFinish eventOnAnimFinish;

	/// <summary>
	/// Host for the coroutine, so the whole flight stops if this behaviour's GameObject is
	/// deactivated or destroyed.
	/// </summary>
	private MonoBehaviour monoBehaviour;
	private Art_PanelTable panelTable;
	private Art_PanelPlayerInfo panelPlayer;

	public Art_AnimGainCard(MonoBehaviour monoBehaviour, Art_PanelTable panelTable, Art_PanelPlayerInfo panelPlayer, EventOnAnimFinish eventOnAnimFinish) {

		this.monoBehaviour = monoBehaviour;
		this.panelTable = panelTable;
		this.panelPlayer = panelPlayer;
		this.eventOnAnimFinish = eventOnAnimFinish;
	}

	/// <summary>
	/// Play anim
	/// </summary>
	public void Play() {
		
	    monoBehaviour.StartCoroutine(CardFlyStart());
	}

	IEnumerator CardFlyStart() {

	    List<int> cardPosIndexList = panelTable.GetCardPosIndexList();
	    bool isLocateLeft = panelPlayer.IsLocateLeft();

        // With exactly two cards and a player not placed on the left, the fly order is reversed,
        // e.g. indices [3, 7] become [7, 3].
        if (cardPosIndexList != null && cardPosIndexList.Count == 2 && (!isLocateLeft)) {

            cardPosIndexList.Reverse();
		}

        // 如果我自己竞拍成功，则需要蹦卡相关的音效
		if(panelPlayer.GetPlayerID() == NetManager.Instance().userData.userid) {

            Art_AudioManager.Instance.PlayAnimSound ("Sound_BidEnd_GetCard");
        }

        for (int i = 0; i < cardPosIndexList.Count; i++) {

            Art_Card_Data cardData = panelTable.GetCardDataByIndex(cardPosIndexList[i]);

            // 测算起始牌的大小
            Image imageStartCard = panelTable.GetCardImage(cardPosIndexList[i]);
            // The table card's size is read before DismissCard is called, so the flying copy can
            // start at that size.
            float imageStartCardWith = imageStartCard.rectTransform.rect.width;
            float imageStartCardHeight = imageStartCard.rectTransform.rect.height;

            // 删除起始牌
            panelTable.DismissCard(cardPosIndexList[i]);

            // 创建飞向目的地的牌实例
            GameObject flyCardObject = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_HandCard);
            flyCardObject.transform.SetParent(GameObject.Find("Canvas").transform);
            flyCardObject.transform.position = imageStartCard.transform.position;

            // 设置图片
            Image flyCardImage = flyCardObject.transform.Find("Card").GetComponent<Image>();
            flyCardImage.sprite = Art_SpriteManager.Instance().GetCardSprite(cardData.ID);

            // 测算目的牌的大小
            Image imageOriginCard = flyCardObject.transform.Find("Card").GetComponent<Image>();
            float imageOriginCardWith = imageOriginCard.rectTransform.rect.width;
            float imageOriginCardHeight = imageOriginCard.rectTransform.rect.height;

            // 调整飞向目的地的牌的大小为大牌到小牌的过程
            imageOriginCard.transform.localScale = new Vector3(imageStartCardWith / imageOriginCardWith, imageStartCardHeight / imageOriginCardHeight, 1f);

            // 测度终点位置
            Vector3 endPosition = panelPlayer.gameObject.transform.Find("Info").transform.position;
            
            // 抛物线飞行
            flyCardObject.transform.DOJump(endPosition, 80f, 1, 1f);

            // 执行卡牌变小的动作，同时加入结束回调
            flyCardObject.transform.DOScale(0.4f, 1f).OnComplete(()=>{

                // Each copy destroys itself when its shrink ends; no other reference to it is
                // kept.
                GameObject.Destroy(flyCardObject);
            });

			yield return new WaitForSeconds (0.1f);
		}

        // 1.2 seconds is longer than the 1-second tweens, so the last card has landed before
        // completion is reported.
        yield return new WaitForSeconds(1.2f);
        OnAnimFinish();
	}

    void OnAnimFinish() {

        // When no callback was given, completion is silently skipped.
        if (eventOnAnimFinish != null) {

            eventOnAnimFinish();
        }
    }
}
