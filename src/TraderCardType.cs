/// <summary>
/// Trader card types as in Spice_CardData.type.
/// </summary>
public enum TraderCardType
{
    SWAP = 2    //交换香料
}
