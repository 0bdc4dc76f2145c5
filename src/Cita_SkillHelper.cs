/// <summary>
/// Skill ids as the game controller switches on them; the values are those of Cita_Skill.
/// </summary>
public class Cita_SkillHelper
{
    /// <summary>
    /// Each value equals its Cita_Skill constant, so these stay compile-time constants usable as
    /// switch cases, and a change there carries over here.
    /// </summary>
    public const int HERO_SKILLID_0 = Cita_Skill.Hero_Kill;               //刺杀
    public const int HERO_SKILLID_1 = Cita_Skill.Hero_Steal;              //扒窃
    public const int HERO_SKILLID_2 = Cita_Skill.Hero_ResetCards;         //重置手牌
    public const int HERO_SKILLID_3 = Cita_Skill.Hero_ExchangeCards;      //交换手牌
    /// <summary>
    /// Four separate tax skills, one per taxing hero, each with its own id.
    /// </summary>
    public const int HERO_SKILLID_4 = Cita_Skill.Hero_Tax_King;           //国王收税
    public const int HERO_SKILLID_5 = Cita_Skill.Hero_Crown;              //领取皇冠
    public const int HERO_SKILLID_6 = Cita_Skill.Hero_Tax_Monk;           //和尚收税
    public const int HERO_SKILLID_7 = Cita_Skill.Hero_Guard;              //保护城市
    public const int HERO_SKILLID_8 = Cita_Skill.Hero_Tax_Businessman;    //商人收税
    /// <summary>
    /// Trade is kept apart from the merchant's tax skill above.
    /// </summary>
    public const int HERO_SKILLID_9 = Cita_Skill.Hero_Trade;              //商人额外金币
    public const int HERO_SKILLID_10 = Cita_Skill.Hero_GainCards2;        //额外卡牌2张
    public const int HERO_SKILLID_11 = Cita_Skill.Hero_BuildCards3;       //建造3个建筑牌
    public const int HERO_SKILLID_12 = Cita_Skill.Hero_Tax_General;       //将军收税
    public const int HERO_SKILLID_13 = Cita_Skill.Hero_DestroyCard1;      //摧毁一个建筑牌
    /// <summary>
    /// 100 and 101 alias Card_ constants of Cita_Skill, not Hero_ ones, despite the shared prefix.
    /// </summary>
    public const int HERO_SKILLID_100 = Cita_Skill.Card_TieJiangPu;       //铁匠铺技能
    public const int HERO_SKILLID_101 = Cita_Skill.Card_ShiYanShi;        //实验室技能
}
