/// <summary>
/// 运行模式. A seated player of an online game plays: Net and Play are the same mode.
/// </summary>
public enum Dominion_RunMode
{
    Net = 0,
    Play = Net,
    AI,
    Watch,
    PlayVideo
}
