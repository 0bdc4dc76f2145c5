/// <summary>
/// Holds a count and a price for each of the five resources. The array constructor counts
/// Duel_Resource codes, so {1,1,5} gives stone 2 and silk 1. Other codes are ignored, and null
/// leaves every count at zero.
/// </summary>
public class Duel_ResourceBean
{
	public Duel_ResourceBean.Duel_ResourceInfo rsChina = new Duel_ResourceBean.Duel_ResourceInfo();

	public Duel_ResourceBean.Duel_ResourceInfo rsSilk = new Duel_ResourceBean.Duel_ResourceInfo();

	public Duel_ResourceBean.Duel_ResourceInfo rsClay = new Duel_ResourceBean.Duel_ResourceInfo();

	public Duel_ResourceBean.Duel_ResourceInfo rsWood = new Duel_ResourceBean.Duel_ResourceInfo();

	public Duel_ResourceBean.Duel_ResourceInfo rsStone = new Duel_ResourceBean.Duel_ResourceInfo();

	public Duel_ResourceBean()
	{
	}

	public Duel_ResourceBean(int[] resources)
	{
		if (resources != null)
		{
			foreach (int num in resources)
			{
				switch (num)
				{
				case 1:
					this.rsStone.resourceNum++;
					break;
				case 2:
					this.rsClay.resourceNum++;
					break;
				case 3:
					this.rsWood.resourceNum++;
					break;
				case 4:
					this.rsChina.resourceNum++;
					break;
				case 5:
					this.rsSilk.resourceNum++;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Defaults are ID -1, count 0 and price 2. Price 2 is the base that InitData also sets and the
	/// floor that RemoveResources will not go below.
	/// </summary>
	public class Duel_ResourceInfo
	{
		public int ID = -1;

		public int resourceNum = 0;

		public int resourcePrice = 2;

		public Duel_ResourceInfo()
		{
		}

		public Duel_ResourceInfo(int ID, int resourceNum, int resourcePrice)
		{
			this.ID = ID;
			this.resourceNum = resourceNum;
			this.resourcePrice = resourcePrice;
		}
	}
}
