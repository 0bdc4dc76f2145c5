/*
 * Holds sprite assets assigned in the Inspector and returns them by index or by card ID. It is
 * reached through the same find-by-name cached lookup as the prefab manager, here using the object
 * named "SpriteManager".
 */
using UnityEngine;

public class Spice_SpriteManager : MonoBehaviour {

    public Sprite[] cardSpice;
	public Sprite[] spice;
    public Sprite traderCardBg;
    public Sprite scoreCardBg;
    public Sprite[] cardBorder;
    public Sprite[] traderCardDesign;
    public Sprite[] scoreCardDesign;
    public Sprite goldCoin;
    public Sprite silverCoin;
    public Sprite[] repeatNumBig;

    private static Spice_SpriteManager instance;
    public static Spice_SpriteManager Instance()
    {
        if (instance == null && GameObject.Find("SpriteManager") != null)
        {
            instance = GameObject.Find("SpriteManager").GetComponent<Spice_SpriteManager>();
        }
        return instance;
    }

    public Sprite GetCardSpiceSprite(int spiceIndex)
    {
        return cardSpice[spiceIndex];
    }

    /// <summary>
    /// The non-little sprite for an index sits five entries after the little one. Example:
    /// spiceIndex 2 returns spice[2] when isLittle is true and spice[7] when it is false.
    /// </summary>
    public Sprite GetSpiceSprite(bool isLittle, int spiceIndex)
    {
        return isLittle? spice[spiceIndex] : spice[spiceIndex + 5];
    }

    public Sprite GetTraderCardBg()
    {
        return traderCardBg;
    }

    public Sprite GetScoreCardBg()
    {
        return scoreCardBg;
    }

    public Sprite GetCardBorder(int index)
    {
        return cardBorder[index];
    }

    /// <summary>
    /// designid is one-based: designid 1 selects element 0, while designid 0, or any value above
    /// the array length, throws IndexOutOfRangeException.
    /// </summary>
    public Sprite GetTraderCardDesignByID(int cardID)
    {
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(cardID);
        return traderCardDesign[cardData.designid - 1];
    
    }

    public Sprite GetScoreCardDesignByID(int cardID)
    {
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(cardID);
        return scoreCardDesign[cardData.designid - 1];
    }

    public Sprite GetGoldCoinSprite()
    {
        return goldCoin;
    }

    public Sprite GetSilverCoinSprite()
    {
        return silverCoin;
    }

    public Sprite GetRepeatNumBigSprite(int index)
    {
        return repeatNumBig[index];
    }
}
