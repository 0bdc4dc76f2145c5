using System.Collections.Generic;

/// <summary>
/// A trader card on the table with the spices players put on it (spice types) when they took a
/// card further along the row.
/// </summary>
[System.Serializable]
public class Spice_TableTraderCardData
{
    public int ID;
    public List<int> paySpiceOnCardList = new List<int>();

    public Spice_TableTraderCardData()
    {
    }

    public Spice_TableTraderCardData(int ID)
    {
        this.ID = ID;
    }

    public Spice_TableTraderCardData(int ID, List<int> paySpiceOnCardList)
    {
        this.ID = ID;
        this.paySpiceOnCardList = new List<int>(paySpiceOnCardList);
    }
}
