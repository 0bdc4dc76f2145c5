//当前玩家要执行的指令
public enum CMD
{
    /// <summary>
    /// Values are implicit, 0 to 8 in this order, so inserting a member shifts every later value.
    /// </summary>
    system_allocation_role,         //系统分配角色
    jack_choose_card,               //杰克抽取身份牌
    showJackCard,                   //展示杰克身份
    system_allocation_card,         //系统分配角色卡
    detective_choose_firstcard,     //警探选择第一张牌
    detective_choose_secondcard,    //警探选择第二张牌
    jack_choose_firstcard,          //杰克选择第一张牌
    jack_choose_secondcard,         //杰克选择第二张牌
    holmes_choose_innocent          //福尔摩斯抽取不在场证明
}
