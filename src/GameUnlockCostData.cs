/// <summary>
/// Unlock pricing for one game: stone and gold prices with double discounts, and discount content,
/// start and expiry kept as strings.
/// </summary>
public class GameUnlockCostData
{
	public string discountcontent;
	public string discountexpire;
	public string discountstart;
	public int gameid;
	public double golddiscount;
	public int goldprice;
	public double stonediscount;
	public int stoneprice;
}
