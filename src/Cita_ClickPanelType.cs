/// <summary>
/// What a click on a player panel does while the panels are highlighted.
/// </summary>
public enum Cita_ClickPanelType
{
    None,
    Type_DestroyCard,       //拆建筑
    Type_ExchangeCards      //交换手牌
}
