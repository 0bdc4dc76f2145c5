//游戏结束原因，数值即 game_end 消息中的 overtype
public enum EndMode
{
    /// <summary>
    /// Values follow declared order, 0 to 5, so the order must match overtype.
    /// </summary>
    JackEscape,         //杰克逃脱
    CatchJackWrong,     //抓错人
    TimeOut,            //八天结束杰克未被抓
    CatchJackCorrect,   //抓到杰克
    OffLine,            //对手掉线
    GiveUp              //认输
}
