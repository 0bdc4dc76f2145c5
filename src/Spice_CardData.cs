/// <summary>
/// A card. type 0 produces the spices of content1, 1 upgrades content1 times, 2 turns content1
/// into content2, 3 is a score card costing content1 and worth content2 points. Spice groups are
/// written "yellow,red,green,brown".
/// </summary>
public class Spice_CardData
{
    public int ID;
    public int type;
    public string content1;
    public string content2;
    public int designid;    //卡面图案编号，从1开始
}
