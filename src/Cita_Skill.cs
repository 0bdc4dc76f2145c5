/// <summary>
/// Skill ids; role skills use 0-13 and special building skills start at 100 so the two ranges never
/// overlap.
/// </summary>
public class Cita_Skill {
    //技能表
    public const int Hero_Kill = 0;//刺杀
    public const int Hero_Steal = 1;//扒窃
    public const int Hero_ResetCards = 2;//重置手牌
    public const int Hero_ExchangeCards = 3;//交换手牌
    public const int Hero_Tax_King = 4;//国王收税
    public const int Hero_Crown = 5;//领取皇冠
    public const int Hero_Tax_Monk = 6;//和尚收税
    public const int Hero_Guard = 7;//保护城市
    public const int Hero_Tax_Businessman = 8;//商人收税
    public const int Hero_Trade = 9;//商人额外金币
    public const int Hero_GainCards2 = 10;//额外卡牌2张
    public const int Hero_BuildCards3 = 11;//建造3个建筑牌
    public const int Hero_Tax_General = 12;//将军收税
    public const int Hero_DestroyCard1 = 13;//摧毁一个建筑牌

	//特殊牌技能表
	public const int Card_TieJiangPu = 100;  //铁匠铺技能
	/// <summary>
	/// Both card skill ids are matched to building ids in Cita_UniqueCardID by ResetHeroInfo.
	/// </summary>
	public const int Card_ShiYanShi = 101;  //实验室技能
	
}
