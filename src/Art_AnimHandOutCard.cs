/*
 * Deals face-down cards from a pile on the Canvas to each seat at the start of a season, then lets
 * Art_AnimManager run the next game step. PlayHandOutCardAnim looks up the cards per seat by seat
 * count and season, registers the next hit-card action, and starts the coroutine overload. That
 * coroutine builds the pile under Canvas/HandOutCard, lays it out, and tweens cards to each seat
 * in turn. Card completions report the player's cards through animFinished, and after a wait sized
 * to the deal it calls Art_AnimManager.PlayAnimFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Art_AnimHandOutCard
{
    /// <summary>
    /// 每一季 n个房间，发给每个人的卡牌
    /// </summary>
    private static int[] roomType3 = new int[] { 10, 6, 6, 0 };

    private static int[] roomType4 = new int[] { 9, 4, 4, 0 };

    private static int[] roomType5 = new int[] { 8, 3, 3,0 };

	/// <summary>
	/// Keyed by seat count (3, 4 or 5) and rebuilt before each deal, so it always holds exactly
	/// these three entries.
	/// </summary>
	private static Dictionary<int, int[]> handOutCardInfo = new Dictionary<int, int[]>();
	
    public delegate void PlayAnimFinished(int cardNo);//发牌动画播放后回调方法
    public PlayAnimFinished animFinished;

    private static Art_AnimHandOutCard instance = null;
    /// <summary>
    /// Creates the single instance on first use and fills the lookup table.
    /// </summary>
    public static Art_AnimHandOutCard GetInstance()
    {
        if (instance == null)
        {
            instance = new Art_AnimHandOutCard();
            InitHandoutCardInfo();
        }
        return instance;
    }
	
	private static void InitHandoutCardInfo(){
		if (handOutCardInfo == null) {
            handOutCardInfo = new Dictionary<int, int[]> ();
		} else if (handOutCardInfo.Count > 0) {
			handOutCardInfo.Clear ();
		}
		
		handOutCardInfo.Add (3, roomType3);
		handOutCardInfo.Add (4, roomType4);
		handOutCardInfo.Add (5, roomType5);
	}

    public void PlayHandOutCardAnim(int season, int nextPlayerId, Vector3[] position,MonoBehaviour behaviour,List<int> handCards)
    {
        // Returns without dealing or touching Art_AnimManager when the host or seat positions are
        // missing or the season is not positive.
        if (behaviour == null || position == null || position.Length <= 0 || season <= 0)
        {
            return; 
        }
        // Registers the hit-card step now; the PlayAnimFinished call at the end of the coroutine
        // performs it.
        Art_AnimManager.Instance.NextActionHitCard(nextPlayerId);

		InitHandoutCardInfo ();
        // Seat counts other than 3, 4 or 5 deal nothing, although the hit-card step is already
        // registered.
        if (handOutCardInfo.ContainsKey(position.Length))
        {
            int everyPeopleNum = handOutCardInfo[position.Length][season - 1]; 
			// E.g. 4 seats in season 2 give 4 cards per seat and 16 cards in the pile.
			int cardsNum =handOutCardInfo [position.Length] [season - 1] * position.Length;
            behaviour.StartCoroutine(PlayHandOutCardAnim(cardsNum, everyPeopleNum, position,season,handCards));
        }
    }

    public IEnumerator PlayHandOutCardAnim(int cardsNum, int everyPeopleNum, Vector3[] position, int season, List<int> handCards)
    {
        Transform cvs = GameObject.Find("Canvas").transform;
        Transform root = GameObject.Find("Canvas/HandOutCard").transform;
        for (int i = 0; i < cardsNum; i++)
        {
            GameObject card = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_BgImageCard) as GameObject;
            // Multiplies the prefab scale by the Canvas scale, since the card is created before it
            // is parented.
            card.transform.localScale = new Vector3(card.transform.localScale.x * cvs.localScale.x,
                                    card.transform.localScale.y * cvs.localScale.y,
                                    card.transform.localScale.z * cvs.localScale.z);
            card.transform.SetParent(root);
        }
        for (int i = 0; i < root.childCount; i++) //根据顺序给位置
        {
            RectTransform rect = root.GetChild(i).GetComponent<RectTransform>();
            // Cards step right by 0.5 × season units, e.g. 1.5 units apart in season 3.
            rect.anchoredPosition = new Vector2(i * 0.5f * season, 0);
        }

        int num = 0;
        //播放发牌动画
        for (int i = 0; i < position.Length; i++) //三个人已发牌的个数(0 10 20)
        {
            // The number of cards that should remain in the pile before seat i is served, e.g. 30,
            // 20, then 10 for three seats of 10.
            int talble_cars = cardsNum - i * everyPeopleNum;
            if (i != 0)
            {
                yield return new WaitForSeconds(0.2f);
            }
            for (int j = 0; j < everyPeopleNum; j++) //(每个人一轮已发)
            {
                Art_AudioManager.Instance.PlayAnimSound("Sound_Handout_Card");

                Transform childCard = null;
                if (j != 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                // Difference between the expected and actual pile size. Cards dealt earlier can
                // still be children while their 0.4-second tween runs.
                int destory_num = talble_cars - root.childCount;
                int child_index = j;
                if (destory_num == 0)
                {
                    // With no difference, seat i takes cards from the top of the pile down.
                    child_index = root.childCount - 1 - j;
                }
                else
                {
                    // Otherwise the difference shifts the index past cards still in flight. E.g.
                    // 20 expected and 23 children give 23 - 1 - 0 + (-3) = 19 for j = 0.
                    child_index = root.childCount - 1 - j + destory_num;
                }
                // An out-of-range index leaves childCard null, and that card is skipped.
                if (child_index < root.childCount && child_index >= 0)
                {
                    childCard = root.GetChild(child_index).transform;
                }

                if (childCard != null)
                {
                    childCard.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f);
                    // Each card shrinks to 0.2 scale while moving to its seat over 0.4 seconds,
                    // then is destroyed.
                    childCard.transform.DOMove(position[i], 0.4f).OnComplete(() =>
                    {
                        GameObject.Destroy(childCard.gameObject);
                        if ((j < everyPeopleNum && i == 0) || (j == everyPeopleNum && i == 1))
                        {
                            // A null or empty handCards list reports -1. Otherwise cards are
                            // reported in order through num, which all completions share.
                            if (handCards == null || handCards.Count <= 0)
                            {
                                animFinished(-1);
                            }
                            else
                            {
                                animFinished(handCards[num++]);     
                            }
                        }
                    });
                }
            }
        }
        // Waits one 0.1-second step per dealt card plus the 0.4-second tween before handing
        // control back, e.g. 3 × 10 × 0.1 + 0.4 = 3.4 seconds.
        yield return new WaitForSeconds(position.Length * everyPeopleNum * 0.1f + 0.4f);

        Art_AnimManager.Instance.PlayAnimFinished();
    }
}
