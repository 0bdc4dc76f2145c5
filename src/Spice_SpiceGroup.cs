/// <summary>
/// A set of spices. Spice types in order: 0 yellow, 1 red, 2 green, 3 brown.
/// </summary>
[System.Serializable]
public class Spice_SpiceGroup
{
    public int yellow_num;
    public int red_num;
    public int green_num;
    public int brown_num;

    public int GetTotalNum()
    {
        return yellow_num + red_num + green_num + brown_num;
    }

    /// <summary>
    /// Type of the spice at this place when the group is laid out in type order; for example with 2
    /// yellow and 1 red, index 2 is red (1). -1 past the end.
    /// </summary>
    public int GetSpiceTypeByIndex(int index)
    {
        if (index < yellow_num)
        {
            return 0;
        }
        index -= yellow_num;
        if (index < red_num)
        {
            return 1;
        }
        index -= red_num;
        if (index < green_num)
        {
            return 2;
        }
        index -= green_num;
        if (index < brown_num)
        {
            return 3;
        }
        return -1;
    }
}
