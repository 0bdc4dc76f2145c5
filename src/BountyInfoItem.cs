//奖励项
public class BountyInfoItem
{
	/// <summary>
	/// All fields default to zero until they are set.
	/// </summary>
	public int bountyid;
	public int gameid;
	public int level;
	public int rewardtype;
	public int basereward;
	public int maxreward;
	public int rate;
	public int isdefault;
}
