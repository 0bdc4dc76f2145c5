//情书卡牌，数值即牌的点数（cardcode）
public enum eLLCardType
{
    /// <summary>
    /// Numbering starts at 1, so default(eLLCardType), which is 0, names no card.
    /// </summary>
    Guard = 1,      //守卫
    Priest = 2,     //牧师
    Baron = 3,      //男爵
    Handmaid = 4,   //侍女
    Prince = 5,     //王子
    King = 6,       //国王
    Countess = 7,   //伯爵夫人
    Princess = 8    //公主
}
