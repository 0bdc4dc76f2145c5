namespace Stones
{
    /// <summary>
    /// 特殊牌型; 0 in a card's special means an ordinary card. These two take the colour of a
    /// card the player already has (贴图).
    /// </summary>
    public enum SpecialCardType
    {
        Special0 = 1,//任意色
        Special3 = 3 //使用技能1的全局变化卡
    }
}
