/// <summary>
/// 面板属于自己还是对手
/// </summary>
public enum PlayerDiff
{
    self,
    oppo
}
