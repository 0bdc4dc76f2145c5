/// <summary>
/// 排行榜类型，数值即服务器的sorttype（从1开始）
/// </summary>
public enum RankType
{
    Meili = 1,
    Score = 2,
    Power = 3
}
