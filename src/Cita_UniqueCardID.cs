/// <summary>
/// Card ids 18 to 30 for unique cards; ResetHeroInfo checks 22 and 25 to grant card skills 100 and
/// 101.
/// </summary>
public class Cita_UniqueCardID {

	//独立拿牌牌型
	public const int MengGuiJie = 18;
	public const int BaoLei = 19;
	public const int DiaoXiang = 20;
	public const int XuYuanJing = 21;
	public const int TieJiangPu = 22;
	public const int GongChang = 23;
	public const int CaiBaoKu = 24;
	public const int ShiYanShi = 25;
	public const int DiTuShi = 26;
	public const int CaiShiChang = 27;
	public const int MoFaXueYuan = 28;
	public const int LongMen = 29;
	public const int TuShuGuan = 30;
}
