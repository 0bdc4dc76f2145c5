/*
 * Keeps one player's era cards in hand as UI objects sorted into per-color heap transforms, and
 * re-stacks every heap vertically after each add or discard. AddCard builds a card from the
 * hand-card prefab, gives it its data and sprite, and parents it under the heap picked by the
 * card's type. AbandonEraCard finds a card by ID in one heap and removes it, and InitPanel empties
 * every heap. Heaps are addressed by type minus one, so type 1 maps to the first array element.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家时代卡管理面板
/// Duel_PanelPlayerInfo预制件的子类
/// </summary>
public class Duel_PanelPlayerEraCard : MonoBehaviour
{
    // 手牌颜色堆数组
    public Transform[] transformColorHeaps;

    /// <summary>
    /// c#函数，添加手中的时代牌
    /// </summary>
    /// <param name="cardNo">时代卡牌号</param>
    public void AddCard(int cardNo)
    {
        // Only -1 is rejected here; any other value goes straight to the data and sprite lookups.
        if (cardNo == -1)
        {
            return;
        }

        //初始化时代卡
        GameObject newGameObject = Instantiate<GameObject>(Duel_Game.Instance().resourceRoot.prefab_HandEraCard);
        Duel_HandEraCard duel_handEraCard = newGameObject.GetComponent<Duel_HandEraCard>();
        duel_handEraCard.SetCardData(Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo));

        Image image = newGameObject.GetComponent<Image>();
        image.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(cardNo);

        // Card type is 1-based, so type 1 goes to transformColorHeaps[0]; the array needs at least
        // as many heaps as the largest type.
        newGameObject.transform.SetParent(transformColorHeaps[duel_handEraCard.GetCardData().type - 1]);
        newGameObject.transform.localPosition = new Vector3(0, 0, 0);
        newGameObject.SetActive(true);

        //成功加入手牌后，重新排列手牌
        Refresh_HandCard();
    }
    /// <summary>
    /// c#函数，废弃卡牌操作
    /// </summary>
    /// <param name="cardNo">卡牌牌号</param>
    /// <param name="cardType">卡牌颜色</param>
    public void AbandonEraCard(int cardNo, int cardType)
    {
        if (cardNo <= 0)
        {
            return;
        }
        // Valid types are 1 through transformColorHeaps.Length, checked before the heap is
        // indexed.
        if (cardType<1 || cardType > transformColorHeaps.Length)
        {
            return;
        }

        for(int i=0;i< transformColorHeaps[cardType - 1].childCount; i++)
        {
            Duel_HandEraCard duel_HandEraCard = transformColorHeaps[cardType - 1].GetChild(i).GetComponent<Duel_HandEraCard>();
            if (duel_HandEraCard.GetCardData().ID == cardNo)
            {
                // Destroy only takes effect at the end of the frame, so the card is detached first
                // and the heap is laid out again without it.
                GameObject abandoned = transformColorHeaps[cardType - 1].GetChild(i).gameObject;
                abandoned.transform.SetParent(null);
                Destroy(abandoned);
                // Only the first card with a matching ID is removed, even if the heap holds more
                // than one.
                break;
            }
        }

        Refresh_HandCard();
    }
    /// <summary>
    /// c#函数，初始化面板
    /// </summary>
    public void InitPanel()
    {
        if (transformColorHeaps == null || transformColorHeaps.Length <= 0)
        {
            return;
        }
        foreach (Transform t in transformColorHeaps)
        {
            for (int i=0;i<t.childCount;i++)
            {
                Destroy(t.GetChild(i).gameObject);
            }
            // Destroy is deferred to the end of the frame, so DetachChildren is what empties
            // childCount at once; a later AddCard in the same frame then lays out only the new
            // cards.
            t.DetachChildren();
        }
    }
    /// <summary>
    /// c#函数，刷新手牌列表
    /// </summary>
    private void Refresh_HandCard()
    {
        // Up to five cards sit 20 units apart from -60, so five cards land at -60, -80, -100, -120
        // and -140. Above five, the stack is squeezed into the same 80-unit span: six cards step
        // by 16 (80 / 5) from -60 to -140. The x position is left as it was.
        foreach(Transform t in transformColorHeaps)
        {
            //根据个数排列手牌
            if(t.childCount <= 5)   //每项少于5个
            {
                for (int i = 0; i < t.childCount; i++)
                {
                    //necessary to reset position
                    RectTransform rectTransform = t.GetChild(i).GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -60 -20*i);
                }
            }
            else    //大于5个
            {
                for (int i = 0; i < t.childCount; i++)
                {
                    //necessary to reset position
                    RectTransform rectTransform = t.GetChild(i).GetComponent<RectTransform>();
                    // childCount is above 5 in this branch, so the divisor is at least 5 and never
                    // zero.
                    float offset = 80f / (t.childCount - 1) * i;
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -60 - offset);
                }
            }
        }
    }
}
