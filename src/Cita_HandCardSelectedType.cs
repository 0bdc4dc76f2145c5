/// <summary>
/// Selection mode of the local player's hand cards.
/// </summary>
public enum Cita_HandCardSelectedType
{
    Type_Build,         //建造：单选
    Type_Reset,         //重置手牌：多选
    Type_AbandonCard    //弃牌：单选
}
