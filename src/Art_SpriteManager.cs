/*
 * Holds the sprite arrays assigned in the scene and maps game numbers to them. Instance finds the
 * object named SpriteManager lazily and caches it, and returns null while no such object exists.
 * Each getter turns its number into an array index, with a different fallback for each kind of
 * sprite.
 */
using UnityEngine;
public class Art_SpriteManager : MonoBehaviour
{
    private static Art_SpriteManager instance;

    public Sprite cardBg;

    public Sprite[] card_0;
    public Sprite[] card_1;
    public Sprite[] card_2;
    public Sprite[] card_3;
    public Sprite[] card_4;

    public Sprite[] bidTitle;
    public Sprite[] buyerFlag;
    public Sprite[] numIcon;
    public Sprite[] seasonIcon;
    public Sprite[] cardNumIcon;
    public Sprite[] bidPriceIcon;

    public static Art_SpriteManager Instance()
    {
        // While the object is missing, later calls keep searching until it appears.
        if (instance == null && GameObject.Find("SpriteManager") != null)
        {
            instance = GameObject.Find("SpriteManager").GetComponent<Art_SpriteManager>();
        }

        return instance;
    }

    /// <summary>
    /// IDs fall into hundreds-based blocks, each mapped from index 0 of its own array: 1–12 to
    /// card_0, 101–113 to card_1, and so on up to 401–416 for card_4. An ID of 205 gives card_2[4];
    /// IDs outside every block return null.
    /// </summary>
    public Sprite GetCardSprite(int cardID)
    {
        Sprite cardSprite = null;

        if (cardID >= 1 && cardID <= 12)
        {
            cardSprite = card_0[cardID - 1];
        }
        else if (cardID >= 101 && cardID <= 113)
        {
            cardSprite = card_1[cardID - 101];
        }
        else if (cardID >= 201 && cardID <= 214)
        {
            cardSprite = card_2[cardID - 201];
        }
        else if (cardID >= 301 && cardID <= 315)
        {
            cardSprite = card_3[cardID - 301];
        }
        else if (cardID >= 401 && cardID <= 416)
        {
            cardSprite = card_4[cardID - 401];
        }

        return cardSprite;
    }

    public Sprite GetGameSeasonIcom(int season)
    {
        // Seasons are 1-based, and out-of-range values fall back to the first icon.
        if (season < 1 || season > seasonIcon.Length)
            return seasonIcon[0];

        return seasonIcon[season - 1];
    }

    public Sprite GetCardNumIcon(int num)
    {
        // Zero-based, with out-of-range values falling back to the first icon.
        if (num < 0 || num >= cardNumIcon.Length)
            return cardNumIcon[0];

        return cardNumIcon[num];
    }

    public Sprite GetBuyerFlag(int flag)
    {
        if (flag < 0 || flag >= buyerFlag.Length)
            return buyerFlag[0];

        return buyerFlag[flag];
    }

    public Sprite GetNumberIcon(int num)
    {
        // Clamped rather than defaulted: negatives give the first icon and values past the end
        // give the last, so 15 with ten icons gives numIcon[9].
        if (num < 0)
        {
            return numIcon[0];
        }

        if (num >= numIcon.Length)
        {
            return numIcon[numIcon.Length - 1];
        }

        return numIcon[num];
    }

    public Sprite GetCardBg()
    {
        return cardBg;
    }
}
