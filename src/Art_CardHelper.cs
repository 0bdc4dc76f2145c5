using System.Collections.Generic;

/// <summary>
/// The card table. A card id is the artist (its type) times 100 plus its number within the
/// artist, counted from 1: artist 0 has 12 cards, then 13, 14, 15 and 16 (as Art_SpriteManager
/// holds them). Each artist's cards go round the five auction ways of Art_BidType in turn.
/// </summary>
public class Art_CardHelper
{
    private static Art_CardHelper instance;

    private static readonly int[] CARD_COUNTS = new int[] { 12, 13, 14, 15, 16 };

    private Dictionary<int, Art_Card_Data> cards = new Dictionary<int, Art_Card_Data>();

    public static Art_CardHelper Instance()
    {
        if (instance == null)
        {
            instance = new Art_CardHelper();
        }
        return instance;
    }

    public void Init()
    {
        cards.Clear();
        for (int type = 0; type < CARD_COUNTS.Length; type++)
        {
            for (int i = 1; i <= CARD_COUNTS[type]; i++)
            {
                Art_Card_Data card = new Art_Card_Data();
                card.ID = type * 100 + i;
                card.type = type;
                card.bidType = (i - 1) % Art_BidType.BID_TYPE_PRICE_UNION + 1;
                card.name = card.ID.ToString();
                cards.Add(card.ID, card);
            }
        }
    }

    /// <summary>
    /// Returns null for an id that is no card.
    /// </summary>
    public Art_Card_Data GetCardDataByID(int cardID)
    {
        if (cards.Count == 0)
        {
            Init();
        }
        Art_Card_Data card;
        cards.TryGetValue(cardID, out card);
        return card;
    }
}
