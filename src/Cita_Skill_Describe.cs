/// <summary>
/// Chinese description text for each hero skill, one constant per Cita_Skill hero entry under the
/// same name, with \n splitting lines. Card skills 100 and 101 have no text here, so any lookup by
/// skill name finds nothing for them.
/// </summary>
public class Cita_Skill_Describe {

    //技能描述
    public const string Hero_Kill = "宣告一个角色，该角色被刺杀。\n该角色的回合直接跳过。";
    public const string Hero_Steal = "宣告一个角色，该角色被扒窃。\n当被扒窃的角色卡翻开时，立刻拿取该玩家的所有金币。";
    public const string Hero_ResetCards = "丢弃任意数量手牌并重新抽取等数量的手牌。";
    public const string Hero_ExchangeCards = "与一位玩家交换手牌。";
    public const string Hero_Tax_King = "你城市中每个皇家(黄色边框)建筑，获得1枚金币。";
    public const string Hero_Crown = "获得皇冠。下一轮第一个选择角色。";
    public const string Hero_Tax_Monk = "你城市中每个宗教(蓝色边框)建筑，获得1枚金币。";
    public const string Hero_Guard = "8号角色不能对你的城市使用能力。";
    public const string Hero_Tax_Businessman = "你城市中每个商业(绿色边框)建筑，获得1枚金币。";
    public const string Hero_Trade = "额外获得1枚金币。";
    public const string Hero_GainCards2 = "额外获得2张卡牌。";
    public const string Hero_BuildCards3 = "你可以建造3个建筑。";
    public const string Hero_Tax_General = "你城市中每个军事(红色边框)建筑，获得1枚金币。";
    public const string Hero_DestroyCard1 = "摧毁一个建筑，支付其费用减1数量的金币。";
}
