using System.Collections.Generic;

/// <summary>
/// The table: the face-up trader cards (6) and score cards (5), the piles they are refilled from,
/// and the gold and silver coins left on the first two score cards.
/// </summary>
[System.Serializable]
public class Spice_TableData
{
    public List<Spice_TableTraderCardData> traderCards = new List<Spice_TableTraderCardData>();
    public List<int> scoreCards = new List<int>();
    public List<int> traderCardPile = new List<int>();
    public List<int> scoreCardPile = new List<int>();
    public int goldCoinNum;
    public int silverCoinNum;
}
