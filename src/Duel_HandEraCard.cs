/*
 * Holds the era card data for one card in hand: SetCardData stores the reference, and GetCardData
 * returns it, null until set.
 */
using UnityEngine;

/// <summary>
/// 玩家手中的时代卡
/// </summary>
public class Duel_HandEraCard : MonoBehaviour
{
    private Duel_EraCard_Data cardData;

    public void SetCardData(Duel_EraCard_Data cardData)
    {
        this.cardData = cardData;
    }

    public Duel_EraCard_Data GetCardData()
    {
        return cardData;
    }
}
