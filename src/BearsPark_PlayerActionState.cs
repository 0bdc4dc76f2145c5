/// <summary>
/// 自己的行动类型
/// </summary>
public enum BearsPark_PlayerActionState
{
    Idle,//等待别人
    CanAction,//轮到自己
    ChooseResource//选择资源
}
