//断线重连时服务器告知的当前操作状态
public enum ResetGame_Status
{
    /// <summary>
    /// ServerUnknown is first and therefore 0, the default value; the named states after it take
    /// the values 1 through 9 in the order listed.
    /// </summary>
    ServerUnknown,
    ChooseJackCard,             //杰克抽取身份牌
    ChoosePlayerCard,           //选择角色卡
    ChooseSkillOrMoveWindow,    //选择先技能还是先移动
    ChooseSkillThing,           //选择技能操作的物件
    MoveSearchRoute,            //移动搜路
    HolmesChooseInnocent,       //福尔摩斯抽取不在场证明
    WatsonChooseSkill,          //华生选择灯光方向
    GoodleyChooseRole,          //咕洛召唤角色
    WaitForEnd                  //等待结束
}
