/// <summary>
/// Holds one game purchase result as public fields: separate stone and gold prices, double
/// discounts, costs, and stone and gold values.
/// </summary>
public class BuyGameResultData
{
	public int gameid;
	public string gamename;
	public int butype;
	public int stoneprice;
	public int goldprice;
	public double stonediscount;
	public double golddiscount;
	public int stonecost;
	public int goldcost;
	public int stone;
	public int gold;
}
