//确认框类型
public enum ConfirmType
{
    /// <summary>
    /// No values are given, so Giveup is 0 and Return is 1.
    /// </summary>
    Giveup,     //认输
    Return,     //返回
}
