/// <summary>
/// Building colour codes, matching the colours named in the tax skill texts.
/// </summary>
public class Cita_CardType {

	//卡牌颜色code
	public const int Religion 		= 0;//宗教--蓝色
	public const int Military 		= 1;//军事--红色
	public const int Royalty 		= 2;//皇家--黄色
	public const int Business 		= 3;//商业--绿色
	public const int Special		= 4;//特殊--紫色
	
}
