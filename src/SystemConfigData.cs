/// <summary>
/// Carries client-wide settings as public fields: an int version, a trumpet server host and port,
/// per-action costs, a stone-to-gold rate, a game switch, notice text, a nested UpdateInfo, and
/// advertising, gift and sharing values. No field is checked or computed here.
/// </summary>
public class SystemConfigData
{
	public int version;
	public string trumpetServer;
	public int trumpetPort;

	public int changeNickNameCost;
	public int changeIconCost;
	public int createRoomNoPwdCost;
	public int createRoomPwdCost;
	public int sendTrumpetCost;
	public int kickUserCost;

	public int stoneExGoldRate; 

	public bool isOpenGame;

	public string notification;

    public UpdateInfo updateInfo;

    public string officialWebsite;

	public int shareRewardGold;

	//开屏广告
	public string welcome_pic_url;
	/// <summary>
	/// welcome_pic_delay is a string, whereas ad_gold_delay below is an int.
	/// </summary>
	public string welcome_pic_delay;
	public int ad_stone_limit;
	public int ad_standings_limit;
	public int ad_stone_count;
	public int ad_gold_count;
	public int ad_gold_limit;
	public int ad_gold_delay;

	//每日礼包
	public int gift_daily_gold_count;
	public int gift_daily_gold_limit;

	//指令礼包
	public int gift_sys_gold_count;
	public int gift_sys_gamecard_count;

	//录像分享平台
	public string record_share_key;
}

/// <summary>
/// Held by SystemConfigData.updateInfo. Its version is a string, unlike the int version on the
/// config, and ismust is an int rather than a bool.
/// </summary>
public class UpdateInfo
{
    public string version;
    public string updateinfo;
    public string downloadurl;
    public int ismust;
    public double size;
    public long createtime;
}
